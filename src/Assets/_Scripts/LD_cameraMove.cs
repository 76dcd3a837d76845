/*
 * Moves the camera along x to follow the player. It eases into a look-ahead offset on the facing
 * side after horizontal input is held long enough. The Left/Center/Right state decides whether the
 * offset grows toward 20 units or shrinks to 0. The camera's step toward the target x slows as the
 * gap closes.
 */
using UnityEngine;

public class LD_cameraMove : MonoBehaviour
{
	enum ePos
	{
		Left,
		Center,
		Right
	}

	private float m_tempLookAheadDistance = 0.0f;
	private GameObject m_player;
	private LD_PlayerMovement m_playerMovement;
	private float m_targetPosX;
	private float m_lookAheadTimer = 0.0f;

	private ePos m_pos = ePos.Center;
	private float m_moveSpeed = 230.0f;
	private float m_lookAheadTime = 0.75f;
	private float m_lookaheadDistance = 20.0f;
	private float m_targetMoveSpeed = 200.0f;
	
	// Use this for initialization
	void Start ()
	{
		m_player = GameObject.Find ("LD_Player");
		m_playerMovement = m_player.GetComponent <LD_PlayerMovement> ();
		transform.position = new Vector3 (m_player.transform.position.x, transform.position.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Look-ahead only builds while centered and while the player is in full-body mode; every
		// other case resets the timer.
		if (m_pos == ePos.Center && m_playerMovement.m_part == LD_PlayerMovement.eBodyPart.Full)							////Look ahead stuff
		{
			// Input past 0.5 in either direction counts. After 0.75 s of holding, the state moves
			// to whichever side the player faces.
			if (Input.GetAxisRaw ("Horizontal") > 0.5f || Input.GetAxisRaw ("Horizontal") < -0.5f)
			{
				m_lookAheadTimer += Time.deltaTime;

				if (m_lookAheadTimer > m_lookAheadTime)
				{
					if (m_playerMovement.m_facingRight)
					{
						m_pos = ePos.Right;
					}

					else
					{
						m_pos = ePos.Left;
					}
				}
			}

			else
			{
				m_lookAheadTimer = 0.0f;
			}
		}

		else
		{
			m_lookAheadTimer = 0.0f;
		}



		// Turning away from the look-ahead side drops back to center, so the offset starts
		// shrinking again.
		if (m_pos == ePos.Left && m_playerMovement.m_facingRight)
		{
			m_pos = ePos.Center;
			m_lookAheadTimer = 0.0f;
		}

		if (m_pos == ePos.Right && !m_playerMovement.m_facingRight)
		{
			m_pos = ePos.Center;
			m_lookAheadTimer = 0.0f;
		}

		if (m_pos == ePos.Center)
		{
			if (m_tempLookAheadDistance > 0.0f)
			{
				// The offset changes at 200 units per second and is clamped to 0..20 on both
				// paths.
				m_tempLookAheadDistance -= m_targetMoveSpeed * Time.deltaTime;
			}

			if (m_tempLookAheadDistance < 0.0f)
			{
				m_tempLookAheadDistance = 0.0f;
			}
		}

		else
		{
			if (m_tempLookAheadDistance < m_lookaheadDistance)
			{
				m_tempLookAheadDistance += m_targetMoveSpeed * Time.deltaTime;
			}

			if (m_tempLookAheadDistance > m_lookaheadDistance)
			{
				m_tempLookAheadDistance = m_lookaheadDistance;
			}
		}

		if (m_playerMovement.m_facingRight)
		{
			m_targetPosX = m_player.transform.position.x + m_tempLookAheadDistance;
		}

		else
		{
			m_targetPosX = m_player.transform.position.x - m_tempLookAheadDistance;
		}

		float mover;
		// The speed factor scales with the gap. A 49-unit gap gives (49+1)/50 = 1, the full 230
		// per second, and a 9-unit gap gives 0.2, or 46 per second. The +1 keeps tiny gaps moving.
		mover = (Vector2.Distance (new Vector2 (transform.position.x, 0.0f), new Vector2 (m_targetPosX, 0.0f)) + 1.0f) / 50.0f;
		mover = Mathf.Clamp01 (mover);

		//////Camera movement
		if (transform.position.x < m_targetPosX)
		{
			transform.position = new Vector3 (transform.position.x + m_moveSpeed * Time.deltaTime * mover, transform.position.y, transform.position.z);

			// Snapping to the target stops overshoot. After a snap, the check below finds no gap
			// and does nothing.
			if (transform.position.x > m_targetPosX)
			{
				transform.position = new Vector3 (m_targetPosX, transform.position.y, transform.position.z);
			}
		}

		if (transform.position.x > m_targetPosX)
		{
			transform.position = new Vector3 (transform.position.x - m_moveSpeed * Time.deltaTime * mover, transform.position.y, transform.position.z);

			if (transform.position.x < m_targetPosX)
			{
				transform.position = new Vector3 (m_targetPosX, transform.position.y, transform.position.z);
			}
		}

	}
}
