/*
 * Drives the boy from input each frame, moving one body part at a time. Fire2 cycles through the
 * whole body, the head and the arm, and updates the energy bar's HUD label. Each part's input sets
 * the velocity of that part's Rigidbody2D and spends energy through LD_energyBar.AlterEnergy with
 * a key for the action. Holding Fire3 plays the cute clip in any part. Two hand slots, filled by
 * GetObjectInHand, track held objects, which UnintentionalThrow releases. GoToSleepBoy stops all
 * input handling. Start needs m_sprite and m_hand set, and active objects named BoyHead and
 * EnergyBar.
 */
using UnityEngine;

public class LD_PlayerMovement : MonoBehaviour
{
	/// <summary>
	/// The values follow SwitchBodyPart's cycle: Full, then Head, then Arm, then back to Full.
	/// </summary>
	public enum eBodyPart
	{
		Full,
		Head,
		Arm
	}

	#region Public Variables

	public GameObject m_sprite;
	public GameObject m_hand;

	[Header("Movement")]
	public float m_walkSpeed = 60.0f;
	public float m_jumpStrength = 150.0f;
	public float m_headSpeed = 60.0f;
	public float m_armSpeed = 80.0f;

	[Header("State")]
	public eBodyPart m_part = eBodyPart.Full;
	public bool m_cute = false;
	public bool m_facingRight = true;
	#endregion

	#region Private Variables

	/// <summary>
	/// Once GoToSleepBoy sets this, Update returns at once; nothing in this class clears it.
	/// </summary>
	private bool m_asleep = false;
	private GameObject m_leftHandObject;
	private GameObject m_rightHandObject;
	private Rigidbody2D m_rigidBody;
	private Rigidbody2D m_headRigidBody;
	private Rigidbody2D m_handRigidBody;
	private LD_PlayerDetectors m_detectors;
	private LD_PlayerAnim m_anim;
	private LD_energyBar m_energyBar;
	#endregion

	#region Methods
	// Use this for initialization
	void Start ()
	{
		m_rigidBody = GetComponent<Rigidbody2D> ();
		m_detectors = GetComponent<LD_PlayerDetectors> ();
		m_anim = m_sprite.GetComponent<LD_PlayerAnim> ();
		// Both lookups are by exact name, so these objects must exist and be active when Start
		// runs.
		m_headRigidBody = GameObject.Find ("BoyHead").GetComponent<Rigidbody2D> ();
		m_handRigidBody = m_hand.GetComponent<Rigidbody2D> ();
		m_energyBar = GameObject.Find ("EnergyBar").GetComponent<LD_energyBar> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_asleep)
		{
			return;
		}

		// The switch happens before movement, so input on the switch frame already moves the new
		// part.
		if (Input.GetButtonDown ("Fire2"))
		{
			SwitchBodyPart ();
		}

		Cute ();

		Vector2 input = new Vector2 (Input.GetAxisRaw ("Horizontal"), Input.GetAxisRaw ("Vertical"));

		if (m_part == eBodyPart.Full)
		{
			// Walk and jump as a whole
			m_rigidBody.velocity = new Vector2 (input.x * m_walkSpeed, m_rigidBody.velocity.y);

			if (input.x != 0.0f)
			{
				m_facingRight = input.x > 0.0f;
				m_energyBar.AlterEnergy ("walk");
			}

			// A jump needs at least one ground ray hit. In arm mode the same button throws held
			// objects instead.
			if (Input.GetButtonDown ("Jump") && m_detectors.bottomRayHits > 0)
			{
				m_rigidBody.velocity = new Vector2 (m_rigidBody.velocity.x, m_jumpStrength);
				m_energyBar.AlterEnergy ("jump");
			}
		}

		if (m_part == eBodyPart.Head)
		{
			// The velocity is set every frame, so releasing input stops the head at once. A
			// diagonal input such as (1, 1) moves it about 1.41 times faster.
			m_headRigidBody.velocity = input * m_headSpeed;

			if (input != Vector2.zero)
			{
				m_energyBar.AlterEnergy ("head");
			}
		}

		if (m_part == eBodyPart.Arm)
		{
			m_handRigidBody.velocity = input * m_armSpeed;

			if (input != Vector2.zero)
			{
				m_energyBar.AlterEnergy ("arm");
			}

			if (Input.GetButtonDown ("Jump"))
			{
				ThrowHeldObjects ();
			}
		}
	}

	void SwitchBodyPart ()
	{
		// All three bodies are stopped so the part being left does not keep drifting; the body
		// keeps its vertical speed so it can still fall.
		m_rigidBody.velocity = new Vector2 (0.0f, m_rigidBody.velocity.y);
		m_headRigidBody.velocity = Vector2.zero;
		m_handRigidBody.velocity = Vector2.zero;

		if (m_part == eBodyPart.Full)
		{
			m_part = eBodyPart.Head;
			m_energyBar.HUDText ("head");
		}

		else if (m_part == eBodyPart.Head)
		{
			m_part = eBodyPart.Arm;
			m_energyBar.HUDText ("arm");
		}

		else
		{
			m_part = eBodyPart.Full;
			m_energyBar.HUDText ("legs");
		}
	}

	void Cute ()
	{
		m_cute = Input.GetButton ("Fire3");

		// The clip is started only when it changes; calling PlayAnim every frame would keep
		// restarting it.
		if (m_cute && m_anim.m_current != m_anim.m_cute)
		{
			m_anim.PlayAnim (m_anim.m_cute);
		}

		else if (!m_cute && m_anim.m_current == m_anim.m_cute)
		{
			m_anim.PlayAnim (m_anim.m_idle);
		}
	}

	void ThrowHeldObjects ()
	{
		if (m_leftHandObject != null)
		{
			UnintentionalThrow (m_leftHandObject);
		}

		if (m_rightHandObject != null)
		{
			UnintentionalThrow (m_rightHandObject);
		}
	}

	public void GetObjectInHand (bool isLeftHand, GameObject obj)
	{
		if (isLeftHand)
		{
			m_leftHandObject = obj;
		}

		else
		{
			m_rightHandObject = obj;
		}
	}

	public void UnintentionalThrow (GameObject obj)
	{
		// Both slots are checked, so an object held in both is cleared from both before it is
		// thrown once.
		if (m_leftHandObject == obj)
		{
			m_leftHandObject = null;
		}

		if (m_rightHandObject == obj)
		{
			m_rightHandObject = null;
		}

		// The object must carry LD_getThrown, as LDScene's cookie does.
		obj.GetComponent<LD_getThrown> ().TriggerThrow ();
	}

	public void GoToSleepBoy ()
	{
		m_asleep = true;
		m_anim.PlayAnim (m_anim.m_sleep);
	}

	#endregion
}
