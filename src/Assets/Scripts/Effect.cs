/*
 * Spawns a one-off visual effect. On Start it shifts the object's local position, rotation and
 * scale by configured offsets plus random jitter. Each frame after that, it destroys the object
 * once its sprite animation has stopped or once a set lifetime has passed. m_flipMultiplier
 * mirrors the horizontal offset and the rotation, and it only takes effect if it is set before
 * Start runs.
 */
using UnityEngine;
using PowerTools;

public class Effect : MonoBehaviour
{
    public GameObject       m_sprite                ;
    public bool             m_destroyOnAnimEnd      ;
    /// <summary>
    /// Zero turns the timed destroy off; any other value is the number of seconds after Start.
    /// </summary>
    public float            m_destroyAfterTime      ;

    [Header("Transform")]
    public Vector2          m_positionOffset        ;
    public float            m_rotationOffset        ;
    public  Vector2         m_scale = new Vector2(1, 1);
    [HideInInspector]
    public  int             m_flipMultiplier = 1    ;

    [Header("Randomize")]
    public  Rando           m_randomData            ;
    /// <summary>
    /// Each value is a half-width, so 0.5 gives a draw in [-0.5, 0.5]; the scale ranges are
    /// fractions of m_scale.
    /// </summary>
    [System.Serializable]
    public struct Rando
    {
        public  Vector2     m_positionRandomize     ;
        public  float       m_rotationRandomize     ;
        public  Vector2     m_scaleRandomize        ;
        [Header("(uses X scale only unless unlinked)")]
        public  bool        m_unlinkXAndYScale      ;
    }
    private     bool        m_isStillPlaying        ;
    private  SpriteAnim     m_anim                  ;
    private     float       m_destroyTimer          ;
    // Use this for initialization
    void Start()
    {
        if (m_sprite != null)
        {
            m_anim = m_sprite.GetComponent<SpriteAnim>();
        }
        m_destroyTimer = Time.time;

        Vector2 posRand = new Vector2(m_positionOffset.x + Random.Range(-m_randomData.m_positionRandomize.x, m_randomData.m_positionRandomize.x), m_positionOffset.y + Random.Range(-m_randomData.m_positionRandomize.y, m_randomData.m_positionRandomize.y));
        float rotRand = m_rotationOffset + Random.Range(-m_randomData.m_rotationRandomize, m_randomData.m_rotationRandomize);
        Vector2 scaleRand = new Vector2(1,1);
        if  (m_randomData.m_unlinkXAndYScale)
        {
            scaleRand = new Vector2(m_scale.x + Random.Range(-m_randomData.m_scaleRandomize.x * m_scale.x, m_randomData.m_scaleRandomize.x * m_scale.x), m_scale.y + Random.Range(-m_randomData.m_scaleRandomize.y * m_scale.y, m_randomData.m_scaleRandomize.y * m_scale.y));
        }
        else
        {
            // Linked scaling draws one fraction from the X range and uses it for both axes; e.g.
            // m_scale (2,1), range 0.5 and a draw of 0.2 give (2.4, 1.2).
            float scaleRand2 = Random.Range(-m_randomData.m_scaleRandomize.x, m_randomData.m_scaleRandomize.x);
            scaleRand = new Vector2(m_scale.x + scaleRand2 * m_scale.x, m_scale.y + scaleRand2 * m_scale.y);
        }

        // The offsets add to the transform the object spawned with, and the scale multiplies it;
        // only X position and Z rotation are mirrored.
        transform.localPosition = new Vector3(transform.localPosition.x + posRand.x * m_flipMultiplier, transform.localPosition.y + posRand.y, transform.localPosition.z);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + rotRand * m_flipMultiplier);
        transform.localScale = new Vector3(transform.localScale.x * scaleRand.x, transform.localScale.y * scaleRand.y, transform.localScale.z);
    }

    void Update()
    {
        if (m_sprite != null)
        {
            m_isStillPlaying = m_anim.Playing;
        }
        if  (!m_isStillPlaying && m_destroyOnAnimEnd && m_sprite != null)
        {
            Destroy(gameObject);
        }

        // e.g. with Start at 3.0 s and m_destroyAfterTime 1.5, the object is destroyed on the
        // first frame after 4.5 s.
        if (m_destroyAfterTime != 0 && Time.time > m_destroyTimer + m_destroyAfterTime)
        {
            Destroy(gameObject);
        }
    }
}
