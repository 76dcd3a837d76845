/*
 * Wraps a PowerTools SpriteAnim for the heart approval bar. It starts the fill clip, whose
 * normalized time LD_adult sets from approval, and copies the clip and playing state every frame.
 */
using UnityEngine;
using PowerTools;

public class LD_heartBar : MonoBehaviour
{
	[Header ("Animations")]
	public AnimationClip m_fill;
	public AnimationClip m_flash;
	[HideInInspector]
	public AnimationClip m_current;
	public SpriteAnim m_anim;

	[HideInInspector]
	public bool m_isStillPlaying;

	
	// Use this for initialization
	void Start ()
	{
		m_anim = GetComponent<SpriteAnim> ();
		m_anim.Play (m_fill);
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_current = m_anim.Clip;
		m_isStillPlaying = m_anim.Playing;
	}

	public void PlayAnim (AnimationClip animName)
	{
		m_anim.Play (animName);
	}
}
