using UnityEngine;

public class LD_flashReticule : MonoBehaviour
{
	public GameObject m_flashThisOnOff;
	public float m_timer = 0.0f;
	public bool m_on = false;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		m_timer += Time.deltaTime;

		// Toggles every 0.08 s, about six blinks per second.
		if (m_timer > 0.08f)
		{
			m_on = !m_on;

			if (!m_on)
			{
				m_flashThisOnOff.SetActive (false);
			}

			else
			{
				m_flashThisOnOff.SetActive (true);
			}

			m_timer = 0.0f;
		}
	}
}
