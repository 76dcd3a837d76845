/*
 * Attaches a Pickupable object that touches this hand trigger to m_objectToAttachTo by turning on
 * the object's hinge joint, then tells the player script which hand holds it. Such objects need a
 * HingeJoint2D, a Rigidbody2D and an LD_getThrown.
 */
using UnityEngine;

public class LD_handGrabObject : MonoBehaviour
{
	public GameObject m_objectToAttachTo;
	public GameObject m_player;
	public bool m_isLeftHand = false;
	private Rigidbody2D m_rigidbody;
	private LD_PlayerMovement m_playerMovement;
	// Use this for initialization
	void Start ()
	{
		m_rigidbody = m_objectToAttachTo.GetComponent<Rigidbody2D> ();
		m_playerMovement = m_player.GetComponent <LD_PlayerMovement> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnTriggerEnter2D (Collider2D triggerCollider)
	{
		if (triggerCollider.tag == "Pickupable")
		{
			HingeJoint2D hingeJointTemp = triggerCollider.gameObject.GetComponent <HingeJoint2D>();
			hingeJointTemp.enabled = true;
			hingeJointTemp.connectedBody = m_rigidbody;
			// The anchor is the hand's position in the object's local space, so the object hangs
			// from the point where the hand touched it.
			hingeJointTemp.anchor = hingeJointTemp.transform.InverseTransformPoint (new Vector3 (transform.position.x, transform.position.y, 0.0f));

			Rigidbody2D rigidBodyTemp = triggerCollider.gameObject.GetComponent<Rigidbody2D> ();
			// Light and gravity-free, so the hinge can carry it with the hand. Layer 25 marks it
			// as held; TriggerThrow later restores full mass and gravity.
			rigidBodyTemp.mass = 0.4f;
			rigidBodyTemp.gravityScale = 0.0f;

			triggerCollider.gameObject.layer = 25;

			LD_getThrown getThrownTemp = triggerCollider.gameObject.GetComponent <LD_getThrown> ();
			// Cancels a pending layer reset from an earlier throw, so a re-grabbed object is not
			// moved back to layer 0 while held.
			getThrownTemp.m_lookingForTimeToTurnOn = false;

			m_playerMovement.GetObjectInHand (m_isLeftHand, triggerCollider.gameObject);
		}
	}
}
