/*
 * Wraps a PowerTools SpriteAnim behind named clip slots and exposes the playing clip and its
 * playing flag as fields that other scripts can read.
 */
using UnityEngine;
using PowerTools;

public class PlayerAnim : MonoBehaviour {

    [Header("Animations")]
    public AnimationClip m_idle;
    public AnimationClip m_run;
    public AnimationClip m_jump;
    public AnimationClip m_fall;
    public AnimationClip m_land;
    public AnimationClip m_turnaround;
    public AnimationClip m_turnaroundAir;
    public AnimationClip m_wallStick;
    public AnimationClip m_wallStickFacingOut;
    public AnimationClip m_hit;
    public AnimationClip m_attack;

    [HideInInspector]
    public AnimationClip m_current;
    [HideInInspector]
    public bool m_isStillPlaying;

    // animation component
    SpriteAnim m_anim;

    // Use this for initialization
    void Start ()
    {
        m_anim = GetComponent<SpriteAnim>();
        // Starts on the idle clip.
        m_anim.Play(m_idle);
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Copied once per frame, so right after PlayAnim these still show the previous clip until
        // the next Update.
        m_current = m_anim.Clip;
        m_isStillPlaying = m_anim.Playing;
    }

    public void PlayAnim(AnimationClip animName)
    {
        m_anim.Play(animName);
    }

}
