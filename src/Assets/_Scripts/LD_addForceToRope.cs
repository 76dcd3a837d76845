using UnityEngine;

public class LD_addForceToRope : MonoBehaviour
{
	Rigidbody2D m_rigidBody;

	// Use this for initialization
	void Start ()
	{
		m_rigidBody = GetComponent<Rigidbody2D> ();
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate ()
	{
		// Applied every physics step, so the pull stays steady whatever the frame rate.
		m_rigidBody.AddForce (new Vector2 (1000.0f, 0.0f));
	}
}
