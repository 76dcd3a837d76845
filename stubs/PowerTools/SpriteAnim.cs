// A small working replacement for the PowerTools sprite animator (a Unity plug-in that can't be had here):
// the members the scripts call. It plays one AnimationClip at a time and advances it each frame.
using UnityEngine;

namespace PowerTools
{
    public class SpriteAnim : MonoBehaviour
    {
        // the clip the sprite starts with when no script has played one
        public AnimationClip m_startClip;

        AnimationClip m_clip;
        float m_time;
        float m_speed = 1f;
        bool m_playing;

        public AnimationClip Clip { get { return m_clip; } }

        // false once a clip that doesn't loop reaches its length
        public bool Playing { get { return m_playing; } }

        public float Time
        {
            get { return m_time; }
            set
            {
                m_time = value;
                m_playing = m_clip != null && (m_clip.isLooping || m_time < m_clip.length);
            }
        }

        public float NormalizedTime
        {
            get { return m_clip == null || m_clip.length <= 0f ? 0f : m_time / m_clip.length; }
            set { Time = m_clip == null ? 0f : value * m_clip.length; }
        }

        public void Play(AnimationClip clip, float speed = 1f)
        {
            m_clip = clip;
            m_speed = speed;
            Time = 0f;
        }

        void Start()
        {
            if (m_clip == null && m_startClip != null)
            {
                Play(m_startClip);
            }
        }

        void Update()
        {
            if (!m_playing)
            {
                return;
            }
            m_time += UnityEngine.Time.deltaTime * m_speed;
            if (m_time >= m_clip.length)
            {
                if (m_clip.isLooping && m_clip.length > 0f)
                {
                    m_time %= m_clip.length;
                }
                else
                {
                    m_time = m_clip.length;
                    m_playing = false;
                }
            }
        }
    }
}
