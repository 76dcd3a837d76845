/*
 * Wraps a PowerTools SpriteAnim: it starts the idle clip on Start, copies the current clip and
 * playing state into public fields every frame, and lets other scripts switch clips through
 * PlayAnim.
 */
using UnityEngine;
using PowerTools;

public class LD_PlayerAnim : MonoBehaviour
{
	#region Public Variables

	[Header("Animations")]
	public AnimationClip m_idle;
	public AnimationClip m_bite;
	public AnimationClip m_sleep;
	public AnimationClip m_cute;

    [HideInInspector]
    public AnimationClip m_current;
    [HideInInspector]
    public bool m_isStillPlaying;
    #endregion

    #region Private Variables

    private SpriteAnim m_anim;
    #endregion
    #region Methods
    // Use this for initialization
    void Start()
    {
        m_anim = GetComponent<SpriteAnim>();
        m_anim.Play(m_idle, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed only here, so after PlayAnim these fields can hold the old clip until the next
        // Update.
        m_current = m_anim.Clip;
        m_isStillPlaying = m_anim.Playing;
    }

    public void PlayAnim(AnimationClip animName)
    {
        m_anim.Play(animName, 1f);
    }

	#endregion
}
