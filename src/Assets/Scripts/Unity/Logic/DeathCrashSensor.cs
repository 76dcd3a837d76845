/*
 * Passes a trigger touch with an object tagged "Obstacle" to the EnemyFloatFollowMovement on
 * m_messageReceiver, which starts its DeathCrash.
 */
using UnityEngine;

public class DeathCrashSensor : MonoBehaviour
{
    public GameObject       m_messageReceiver;

    private EnemyFloatFollowMovement        m_enemyFloatFollowMovement;

    // Use this for initialization
    void Start ()
    {
        if(m_messageReceiver != null)
        {
            m_enemyFloatFollowMovement = m_messageReceiver.GetComponent<EnemyFloatFollowMovement>();
        }
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Does nothing if m_messageReceiver was unset or had no such component at Start.
    /// </summary>
    void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        if (triggerCollider.tag == "Obstacle" && m_enemyFloatFollowMovement != null)
        {
            m_enemyFloatFollowMovement.DeathCrashSensorHit();
        }
    }
}
