/*
 * Makes a food object that shows one stage per bite: stage 0 at start and stage n after n bites.
 * It destroys itself once the bite count reaches the number of stages. Each bite also bounces the
 * sprite and adds 0.1 to target energy.
 */
using UnityEngine;

public class LD_getEaten : MonoBehaviour
{
	public GameObject[] m_eatenStages;
	private GameObject m_energyBar;
	private int m_damage = 0;
	private LD_energyBar m_energyBarScript;
	private ScaleBounceSprite m_scaleBounce;
	// Use this for initialization
	void Start ()
	{
		m_energyBar = GameObject.Find ("EnergyBar");
		m_energyBarScript = m_energyBar.GetComponent <LD_energyBar> ();

		m_scaleBounce = GetComponent<ScaleBounceSprite> ();

		int i = 0;

		foreach (GameObject stage in m_eatenStages)
		{
			if (i == 0)
			{
				stage.SetActive (true);
			}

			else
			{
				stage.SetActive (false);
			}

			i++;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void BiteTaken ()
	{
		m_damage++;
		m_scaleBounce.ScaleBounce (0.2f, -0.2f, 0.1f, -0.1f, 0.1f, 0.1f, 0.05f, -0.05f, 0.1f);

		// Example with 3 stages: bites 1 and 2 show stages 1 and 2, and bite 3 destroys the
		// object. Unity defers Destroy to the end of the frame, so the loop and the energy gain
		// still run.
		if (m_damage >= m_eatenStages.Length)
		{
			Destroy (gameObject);
		}

		int i = 0;

		foreach (GameObject stage in m_eatenStages)
		{
			if (i == m_damage)
			{
				stage.SetActive (true);
			}

			else
			{
				stage.SetActive (false);
			}

			i++;
		}

		m_energyBarScript.AlterEnergy ("food");
	}
}
