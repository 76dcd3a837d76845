/*
 * Every m_flickerTime seconds, sets this object's X and Y scale to independent random values
 * within m_scaleBase ± m_scaleFlickerSize, keeping Z at 1. For example, base 1 and size 0.1 give
 * values in 0.9..1.1.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

	float m_timerStart;
	public float m_scaleFlickerSize= 0.1f;
	public float m_scaleBase = 1;
	public float m_brightnessFlickerSize= 0.1f;
	public float m_flickerTime = 1;

	// Use this for initialization
	void Start () 
	{
		m_timerStart = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( Time.time > m_timerStart + m_flickerTime )
		{
			float xScale = Random.Range(m_scaleBase - m_scaleFlickerSize, m_scaleBase + m_scaleFlickerSize);
			float yScale = Random.Range(m_scaleBase - m_scaleFlickerSize, m_scaleBase + m_scaleFlickerSize);
			transform.localScale = new Vector3(xScale, yScale, 1);
			m_timerStart = Time.time;
		}
	}
}
