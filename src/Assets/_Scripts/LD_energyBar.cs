/*
 * Tracks energy as a target that actions change, while the shown m_energy eases toward it: down at
 * 0.1 per second, up at 1.5 per second. When the eased value hits exactly 0 the player falls
 * asleep. After that, targets freeze and a timer shows a message and then reloads the current
 * scene.
 */
using UnityEngine;

public class LD_energyBar : MonoBehaviour
{
	public float m_energy = 1.0f;
	public float m_targetEnergy = 1.0f;
	public GameObject m_bar;
	public GameObject m_textLegs;
	public GameObject m_textArm;
	public GameObject m_textHead;
	public GameObject m_outOfEnergyMessage;
	public bool m_asleep = false;

	private float m_energyReduceRate = 0.1f;
	private float m_energyIncreaseRate = 1.5f;
	private float m_restartTimer = 0.0f;
	private GameObject m_player;

	// Use this for initialization
	void Start ()
	{
		m_player = GameObject.Find ("LD_Player");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_energy > m_targetEnergy)
		{
			m_energy -= m_energyReduceRate * Time.deltaTime;

			if (m_energy < m_targetEnergy)
			{
				m_energy = m_targetEnergy;
			}

			// Exactly 0 is reached only through the snap above, when the target is 0. It therefore
			// fires in one frame, and after that energy no longer exceeds the target.
			if (m_energy == 0)
			{
				GoToSleepBoy ();
			}
		}

		if (m_energy < m_targetEnergy)
		{
			m_energy += m_energyIncreaseRate * Time.deltaTime;

			if (m_energy > m_targetEnergy)
			{
				m_energy = m_targetEnergy;
			}
		}
	
		m_bar.transform.localScale = new Vector2 (Mathf.Clamp01 (m_energy), 1.0f);

		// Passive drain of 0.001 per second, applied every frame.
		AlterEnergy ("time");

		if (m_asleep)
		{
			m_restartTimer += Time.deltaTime;
		}

		// Timeline after falling asleep: the message appears at 1.5 s, hides at 4.5 s, and the
		// scene reloads at 5.5 s.
		if (m_restartTimer > 1.5f)
		{
			m_outOfEnergyMessage.SetActive (true);
		}

		if (m_restartTimer > 4.5f)
		{
			m_outOfEnergyMessage.SetActive (false);
		}

		if (m_restartTimer > 5.5f)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
		}
	}

	/// <summary>
	/// Unknown actions change nothing. Jump (-0.02) and food (+0.1) are one-off amounts; walk, arm
	/// and head are per-second rates, for example walk is 0.03 × 2 = 0.06 per second.
	/// </summary>
	public void AlterEnergy (string action)
	{
		float energyImpact = 0.0f;
		float MOVEMENT_DRAINER = 2.0f;

		if (action == "time")
		{
			energyImpact = -0.001f * Time.deltaTime;
		}

		if (action == "jump")
		{
			energyImpact = -0.01f * MOVEMENT_DRAINER;
		}

		if (action == "walk")
		{
			energyImpact = -0.03f * Time.deltaTime * MOVEMENT_DRAINER;
		}

		if (action == "arm")
		{
			energyImpact = -0.005f * Time.deltaTime * MOVEMENT_DRAINER;
		}

		if (action == "head")
		{
			energyImpact = -0.01f * Time.deltaTime * MOVEMENT_DRAINER;
		}

		if (action == "food")
		{
			energyImpact = 0.1f;
		}

		if (!m_asleep)
		{
			m_targetEnergy = Mathf.Clamp01 (m_targetEnergy + energyImpact);
		}
	}

	private void GoToSleepBoy ()
	{
		m_asleep = true;
		LD_PlayerMovement PlayerMovementScript = m_player.GetComponent <LD_PlayerMovement> ();
		PlayerMovementScript.GoToSleepBoy ();
	}

	/// <summary>
	/// A part name other than head, legs or arm leaves every text unchanged.
	/// </summary>
	public void HUDText (string bodyPart)
	{
		if (bodyPart == "head")
		{
			m_textHead.SetActive (true);
			m_textLegs.SetActive (false);
			m_textArm.SetActive (false);
		}

		if (bodyPart == "legs")
		{
			m_textHead.SetActive (false);
			m_textLegs.SetActive (true);
			m_textArm.SetActive (false);
		}

		if (bodyPart == "arm")
		{
			m_textHead.SetActive (false);
			m_textLegs.SetActive (false);
			m_textArm.SetActive (true);
		}
	}
}
