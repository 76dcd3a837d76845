/*
 * Moves the object along z, toward negative z at 4 units per second for a random 0.15 to 0.35
 * seconds after Start, then toward positive z at 8 units per second; every frame also adds y times
 * 0.001.
 */
using UnityEngine;

public class TimeZMovement : MonoBehaviour {

    private float m_timer;
    private float m_turnaroundTime;
    
    void Start () {
        m_timer = Time.time;
        m_turnaroundTime = Random.Range(0.15f, 0.35f);
	}

    void Update () {

        
        if (Time.time < m_timer + m_turnaroundTime)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - Time.deltaTime * 4 + this.transform.position.y * 0.001f);

        }
        else {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z + Time.deltaTime * 8 + this.transform.position.y * 0.001f);
        }
     }
}
