/*
 * Raises an adult's approval from 0 to 1 while the player moves near it and updates the heart bar.
 * At full approval it swaps to the smitten art, adds this adult once to the exit door's tally, and
 * plays the win sound, animation and flash. Start looks up the player, head and exit door by scene
 * name, so those objects must already exist. Each Update builds a gain from distance, height, head
 * speed and the cute flag.
 */
using UnityEngine;

public class LD_adult : MonoBehaviour
{
	public GameObject m_approvalBar;
	public GameObject m_approvalBarBuffer;
	public GameObject m_fullApprovalBarBuffer;
	public GameObject m_artRegular;
	public GameObject m_artSmitten;
	public GameObject m_heartBarSprite;
	public GameObject m_sprite;
	public GameObject m_approveSound;
	public GameObject m_successTrumpet;
	public float m_approval = 0.0f;
	/// <summary>
	/// m_talliedMe makes the one-time win steps run once, although approval stays at 1 every later
	/// frame.
	/// </summary>
	private float m_approvalGain = 0.1f;	private float m_flashTimer = 0.0f;	private bool m_barVisible = false;	private bool m_talliedMe = false;
	private float m_flashTime = 4.0f;
	bool m_flashTimerToggled = false;

	private GameObject m_levelExit;
	private LD_heartBar m_heartBarScript;
	private LD_exitLevel m_levelExitScript;
	private GameObject m_boyHead;
	private GameObject m_player;
	private Rigidbody2D m_playerRigidBody;
	private Rigidbody2D m_playerHeadRigidBody;
	private LD_PlayerMovement m_playerMovement;
	private LD_adultAnims m_adultAnims;
	
	// Use this for initialization
	void Start ()
	{
		m_player = GameObject.Find ("LD_Player");
		m_boyHead = GameObject.Find ("BoyHead");
		m_levelExit = GameObject.Find ("LD_ExitDoor");
		m_playerRigidBody = m_player.GetComponent<Rigidbody2D> ();
		m_playerHeadRigidBody = m_boyHead.GetComponent<Rigidbody2D> ();
		m_levelExitScript = m_levelExit.GetComponent<LD_exitLevel> ();
		m_heartBarScript = m_heartBarSprite.GetComponent<LD_heartBar> ();
		m_playerMovement = m_player.GetComponent<LD_PlayerMovement> ();
		m_adultAnims = m_sprite.GetComponent<LD_adultAnims> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		float dist = Vector2.Distance (m_player.transform.position, transform.position);

		float headDist;
		headDist = Vector2.Distance (m_player.transform.position, new Vector2 (transform.position.x + 20.0f, transform.position.y));				//Player position adjusted so that distance counted is the distance between player and heart vs the player center and heart.

		// Within 90 units the bar shows. Once approval is 1 the else branch stops hiding it, so it
		// stays up for the win flash.
		if (headDist < 90.0f)
		{
			m_approvalBarBuffer.SetActive (true);
			m_barVisible = true;
		}

		else if (m_approval < 1.0f)
		{
			m_approvalBarBuffer.SetActive (false);
			m_barVisible = false;
		}

		if (m_barVisible && m_approval < 1.0f)
		{
			m_heartBarScript.m_anim.NormalizedTime = m_approval;
		}

		float cuteMultiplier = 0.3f;
		if (m_playerMovement.m_cute)
		{
			cuteMultiplier = 1.5f;
		}

		// Falls off linearly with distance. At 30 units it gives (80-30)*0.03 = 1.5, and at 80 or
		// more it gives 0, so far movement earns nothing.
		float distApprovalMultiplier = Mathf.Clamp (80.0f - dist, 0.0f, 80.0f) * 0.03f;

		float zPosApprovalMultiplier;
		// Rewards the player being higher than the adult. A player 40 above gives (40+40)/75 ≈
		// 1.07; anything lower is floored to 1 below.
		zPosApprovalMultiplier = (-(transform.position.y - m_playerRigidBody.position.y) + 40.0f) / 75.0f;

		if (zPosApprovalMultiplier < 1.0f)
		{
			zPosApprovalMultiplier = 1.0f;
		}

		float speedApprovalMultiplier;
		// Head speed 250 gives 250/250+1 = 2; standing still gives 1.
		speedApprovalMultiplier = Mathf.Abs (m_playerHeadRigidBody.velocity.x) / 250.0f + 1.0f;

		//SPEED CHECK----
		if (m_barVisible)
		{
			if (m_playerRigidBody.velocity.x > 50.0f || m_playerRigidBody.velocity.x < -50.0f || m_playerHeadRigidBody.velocity.x > 50.0f || m_playerHeadRigidBody.velocity.x < -50.0f)
			{
				// Example: 0.1 gain × 1.5 distance × 1 height × 2 speed × 1.5 cute = 0.45 approval
				// per second. Clamp01 keeps the result in 0..1.
				m_approval = Mathf.Clamp01 (m_approval + m_approvalGain * distApprovalMultiplier * zPosApprovalMultiplier * speedApprovalMultiplier * cuteMultiplier * Time.deltaTime);
			}

			//SPECIAL----
			else if (m_playerRigidBody.velocity.y > 50.0f || m_playerRigidBody.velocity.y < -50.0f || m_playerHeadRigidBody.velocity.y > 50.0f || m_playerHeadRigidBody.velocity.y < -50.0f)
			{
				m_approval = Mathf.Clamp01 (m_approval + m_approvalGain * distApprovalMultiplier * zPosApprovalMultiplier * speedApprovalMultiplier * cuteMultiplier * Time.deltaTime);
			}

			else
			{
				if (m_playerMovement.m_cute)
				{
					// A still but cute player gets a flat 0.1 per second, whatever the distance,
					// as long as the bar is visible.
					m_approval = Mathf.Clamp01 (m_approval + 0.1f * Time.deltaTime);
				}
			}
		}
		


		// Exact equality is reachable because Clamp01 returns exactly 1 at the cap.
		if (m_approval == 1.0f)
		{
			m_artRegular.SetActive (false);
			m_artSmitten.SetActive (true);
			m_flashTimer += Time.deltaTime;

			if (!m_talliedMe)
			{
				m_levelExitScript.m_adultCount++;
				m_talliedMe = true;
				m_adultAnims.PlayAnim (m_adultAnims.m_winOver);
				Instantiate (m_successTrumpet);
			}
		}

		// Flashes the heart 0.55 s after winning; the toggle keeps the flash and sound to one
		// play.
		if (m_flashTimer > 0.55f && !m_flashTimerToggled)
		{
			m_heartBarScript.m_anim.Play (m_heartBarScript.m_flash, 1.0f);
			m_flashTimerToggled = true;

			Instantiate (m_approveSound);
		}

		// After 4 s of full approval the heart bar is hidden.
		if (m_flashTimer > m_flashTime)
		{
			m_heartBarSprite.SetActive (false);
		}

		// Depends on LD_adultAnims refreshing m_current and m_isStillPlaying each frame. It
		// switches to the idle loop once the win clip ends.
		if (m_adultAnims.m_current == m_adultAnims.m_winOver && !m_adultAnims.m_isStillPlaying)
		{
			m_adultAnims.PlayAnim (m_adultAnims.m_wonOverIdle);
		}

		// The bar fills vertically in direct proportion to approval.
		m_approvalBar.transform.localScale = new Vector2 (1.0f, m_approval);
	}
}
