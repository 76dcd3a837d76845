using UnityEngine;

public class LD_appearOnCharm : MonoBehaviour
{

	public GameObject m_objectToAppear;
	public GameObject m_adult;

	private LD_adult m_adultScript;
	// Use this for initialization
	void Start ()
	{
		if (m_adult != null)
		{
			m_adultScript = m_adult.GetComponent <LD_adult> ();
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Reveals the object once the adult's approval is full. Nothing here hides it again.
		if (m_adultScript.m_approval == 1.0f)
		{
			m_objectToAppear.SetActive (true);
		}
	}
}
