/*
 * Sets the SpriteAnim's time to Time.time modulo m_syncInterval once at Start. Example: at time
 * 3.7 with interval 1 the animation starts at 0.7, matching copies started earlier.
 */
using UnityEngine;
using PowerTools;

public class ParticleAnimationSync : MonoBehaviour {

	SpriteAnim m_spriteAnim;
	public float m_syncInterval = 1f;
	// Use this for initialization
	void Start () 
	{
		m_spriteAnim = GetComponent<SpriteAnim>();
		float timeAsFloat = Time.time/ m_syncInterval;
		int timeAsInt = (int)timeAsFloat;	
		float timeStampedFrame = timeAsInt * m_syncInterval;
		float currentPretendTime = (Time.time - timeStampedFrame);
		m_spriteAnim.Time = currentPretendTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
