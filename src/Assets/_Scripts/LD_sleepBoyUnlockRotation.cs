/*
 * Once the energy bar reports the player asleep, sets this body's mass to 300 and removes all its
 * constraints, so it can move and rotate freely. It needs an object named EnergyBar at Start.
 */
using UnityEngine;

public class LD_sleepBoyUnlockRotation : MonoBehaviour
{
	private GameObject m_energyBar;
	private Rigidbody2D m_rigidBody;
	private LD_energyBar m_energyBarScript;
	// Use this for initialization
	void Start ()
	{
		m_energyBar = GameObject.Find ("EnergyBar");
		m_rigidBody = GetComponent <Rigidbody2D> ();
		m_energyBarScript = m_energyBar.GetComponent <LD_energyBar> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_energyBarScript.m_asleep)
		{
			m_rigidBody.mass = 300.0f;
			m_rigidBody.constraints = RigidbodyConstraints2D.None;
		}
	}
}
