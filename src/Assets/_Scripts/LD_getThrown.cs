/*
 * Lets a held object be thrown. While its hinge is on, a reaction torque or force above 5000 makes
 * the player let go. TriggerThrow launches it away from the player and puts it on layer 26 until
 * m_collidingWIthPlayer is false, then back to layer 0.
 */
using UnityEngine;

public class LD_getThrown : MonoBehaviour
{
	private Rigidbody2D m_rigidbody;
	private HingeJoint2D m_hingeJoint;
	private LD_PlayerMovement m_playerMovement;
	private GameObject m_player;
	public bool m_lookingForTimeToTurnOn = false;
	public bool m_collidingWIthPlayer = false;

	// Use this for initialization
	void Start ()
	{
		m_rigidbody = GetComponent<Rigidbody2D> ();
		m_hingeJoint = GetComponent <HingeJoint2D> ();
		m_player = GameObject.Find ("LD_Player");
		m_playerMovement = m_player.GetComponent <LD_PlayerMovement> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_hingeJoint.enabled)
		{
			if (m_hingeJoint.reactionTorque > 5000.0f || m_hingeJoint.reactionForce.magnitude > 5000.0f)
			{
				m_playerMovement.UnintentionalThrow (gameObject);
			}
		}
		// The layer resets only after a throw and only once the object is clear of the player.
		if (m_lookingForTimeToTurnOn && !m_collidingWIthPlayer)
		{
			gameObject.layer = 0;
		}
	}

	public void TriggerThrow ()
	{
		// Aims away from the player with the vertical part boosted. Direction (0.6, 0.8) becomes
		// (0.6, 0.96) × 130 = (78, 124.8).
		Vector2 forceToApply = (transform.position - m_player.transform.position).normalized;
		forceToApply = new Vector2 (forceToApply.x, forceToApply.y * 1.2f);
		m_rigidbody.velocity = forceToApply * 130.0f;
		m_rigidbody.gravityScale = 1.0f;
		m_rigidbody.mass = 200.0f;
		m_hingeJoint.enabled = false;
		gameObject.layer = 26;
		m_lookingForTimeToTurnOn = true;
	}
}
