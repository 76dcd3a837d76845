/*
 * Hides an object until the player's x passes m_proximity units left of this one, then shows it
 * once. An optional extra object with an energy bar is held at full energy until then and moved to
 * y 90 at the reveal.
 */
using UnityEngine;

public class LD_appearOnProximity : MonoBehaviour
{
	public GameObject m_stuffToAppear;
	public float m_proximity = 20.0f;
	public GameObject m_extraToMove;

	private bool m_appeared = false;
	private GameObject m_player;
	LD_energyBar m_energyBar;
	// Use this for initialization
	void Start ()
	{
		m_player = GameObject.Find ("LD_Player");
		m_stuffToAppear.SetActive (false);

		if (m_extraToMove != null)
		{
			m_energyBar = m_extraToMove.GetComponent <LD_energyBar> ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Pinning both values each frame keeps any drain from building up before the reveal.
		if (m_energyBar != null && !m_appeared)
		{
			m_energyBar.m_energy = 1.0f;
			m_energyBar.m_targetEnergy = 1.0f;
		}
		// Only x is tested. With proximity 20 and this object at x 100, the reveal happens once
		// the player's x exceeds 80.
		if (m_player.transform.position.x > transform.position.x - m_proximity && !m_appeared)
		{
			m_stuffToAppear.SetActive (true);
			m_appeared = true;

			if (m_extraToMove != null)
			{
				m_extraToMove.transform.position = new Vector3 (m_extraToMove.transform.position.x, 90.0f, m_extraToMove.transform.position.z);
			}
		}
	}
}
