/*
 * Plays the idle clip at Start and, each frame, copies the SpriteAnim's current clip and playing
 * flag into public fields so other scripts can read them, which means those fields lag by up to a
 * frame.
 */
using UnityEngine;
using PowerTools;

public class EnemyAnim : MonoBehaviour {

    [Header("Animations")]
    public AnimationClip m_idle;
    public AnimationClip m_turnaround;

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
        m_anim.Play(m_idle);
    }
    
    // Update is called once per frame
    void Update ()
    {
        m_current = m_anim.Clip;
        m_isStillPlaying = m_anim.Playing;
    }

    public void PlayAnim(AnimationClip animName)
    {
        m_anim.Play(animName);
    }

}
