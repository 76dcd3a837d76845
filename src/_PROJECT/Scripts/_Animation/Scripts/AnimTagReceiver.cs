/*
 * Turns animation tags on a sprite-animated object into effects. It enables or disables the hit
 * colliders of the listed DealDamage objects, asks the scene's SystemTimeManager for slow motion
 * or a pause, and jumps playback back to a marked time to repeat a section. Each frame, Update
 * reads the SpriteAnim's current clip, clears loop state when the clip changes, and ends slow
 * motion once its clip is replaced or stops. The tag methods are private, so they can be reached
 * only by calling them by name.
 */
using UnityEngine;
using PowerTools;

public class AnimTagReceiver : MonoBehaviour
{
    public GameObject[] m_tagReceivers;
    SystemTimeManager m_systemTimeManager;
    SpriteAnim m_spriteAnim;
    AnimationClip m_animCurrent;
    AnimationClip m_animWhenTriggeredSlowMo;
    bool m_slowMoOn;
    bool m_animIsStillPlaying;
    float m_loopStartTime;
    int m_loopsRemaining;
    int m_randomLoopChoice;
    bool m_looping;
    bool m_infiniteLoop;

    // Use this for initialization
    void Start ()
    {
        m_systemTimeManager = GameObject.Find("SystemTimeManager").GetComponent<SystemTimeManager>();
        m_spriteAnim = GetComponent<SpriteAnim>();
    }

    // Update is called once per frame
    void Update ()
    {
        //A loop that another clip interrupted doesn't carry over to the next one
        if (m_animCurrent != m_spriteAnim.Clip)
        {
            m_looping = false;
            m_infiniteLoop = false;
        }
        // This line comes after the clip-change check, so that check compares against last frame's
        // clip.
        m_animCurrent = m_spriteAnim.Clip;
        m_animIsStillPlaying = m_spriteAnim.Playing;

        if (m_slowMoOn == true)
        {
            // Slow motion ends when a different clip starts or the triggering clip finishes.
            // Storing the clip at trigger time lets a clip change end it even if playback never
            // stops.
            if (m_animWhenTriggeredSlowMo != m_animCurrent || m_animIsStillPlaying == false)
            {
                AnimSlowMoOff();
            }
        }
    }

    void AnimDamageOn()
    {
        //SENDS A MESSAGE TO EACH GAMEOBJECT IN M_TAGRECEIVERS TO SET DAMAGE TO ON
        if (m_tagReceivers.Length >= 1)
        {
            foreach (GameObject tagReceiver in m_tagReceivers)
            {
                DealDamage thisDealDamage = tagReceiver.GetComponent<DealDamage>();
                if (thisDealDamage != null)
                {
                    thisDealDamage.AnimDamageOn();
                }
            }
        }
    }

    void AnimDamageOff()
    {
        //SENDS A MESSAGE TO EACH GAMEOBJECT IN M_TAGRECEIVERS TO SET DAMAGE TO OFF
        if (m_tagReceivers.Length >= 1)
        {
            foreach (GameObject tagReceiver in m_tagReceivers)
            {
                DealDamage thisDealDamage = tagReceiver.GetComponent<DealDamage>();
                if (thisDealDamage != null)
                {
                    thisDealDamage.AnimDamageOff();
                }
            }
        }
    }

    void AnimSlowMoOn(float timeMultiplier)
    {
        if (m_systemTimeManager != null)
        {
            m_systemTimeManager.AnimSlowMoOn(timeMultiplier, gameObject);
            //This prevents momentary bug as the slow mo turns back on before the anim is finished
            m_animWhenTriggeredSlowMo = m_spriteAnim.Clip;
            m_slowMoOn = true;
        }
    }

    void AnimSlowMoOff()
    {
        if (m_systemTimeManager != null)
        {
            m_systemTimeManager.AnimSlowMoOff(gameObject);
            m_slowMoOn = false;
        }
    }

    void AnimPauseTime(float pauseLength)
    {
        if (m_systemTimeManager != null)
        {
            m_systemTimeManager.AnimPauseTime(pauseLength);
        }
    }

    void AnimLoopStart()
    {
        // AnimLoopEnd jumps back to this playback time.
        m_loopStartTime = m_spriteAnim.Time;
    }

    /// <summary>
    /// The count is taken only on the first call of a loop, and 0 means repeat until the clip
    /// changes. Example with 2: the first call jumps back leaving 1, the second jumps back leaving
    /// 0, and the third ends the loop, so the section plays three times.
    /// </summary>
    void AnimLoopEnd(int numberOfLoops = 0)
    {
        if (m_looping == false)
        {
            m_looping = true;
            m_loopsRemaining = numberOfLoops;

            if (m_loopsRemaining == 0)
            {
                m_infiniteLoop = true;
            }
        }

        if (m_loopsRemaining > 0 || m_infiniteLoop == true)
        {
            m_spriteAnim.Time = m_loopStartTime;
            m_loopsRemaining--;
        }

        else { m_looping = false; }
    }

    void AnimLoopEndRandom (int maxNumberOfLoops = 1)
    {
        int randomLoopChoice;
        // Integer Random.Range excludes its maximum, so this rolls 0 to maxNumberOfLoops. Later
        // passes reroll: a nonzero roll keeps the first count, and a 0 ends the loop there.
        randomLoopChoice = Random.Range(0, maxNumberOfLoops + 1);

        if (randomLoopChoice > 0)
        {
            AnimLoopEnd(randomLoopChoice);
        }
        else { m_looping = false; }
    }
}
