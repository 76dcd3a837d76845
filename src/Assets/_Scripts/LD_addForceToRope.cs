using UnityEngine;

public class LD_addForceToRope : MonoBehaviour
{
	Rigidbody2D m_rigidBody;

	// Use this for initialization
	void Start ()
	{
		m_rigidBody = GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_rigidBody.AddForce (new Vector2 (1000.0f, 0.0f));
	}
}
