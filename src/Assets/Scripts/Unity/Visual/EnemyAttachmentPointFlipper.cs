/*
 * Keeps a HingeJoint2D's connected anchor X on the side the sprite faces, sliding it toward the
 * mirrored starting value instead of snapping.
 */
using UnityEngine;

public class EnemyAttachmentPointFlipper : MonoBehaviour
{
    public Transform        m_sprite = null;

    public float            m_moveSpeed = 50.0f;

    private HingeJoint2D    m_hingeJoint2D;

    private float           m_startingOffset;
    private float           m_targetOffset;
    private float           m_currentOffset;

    // Use this for initialization
    void Start ()
    {
        m_hingeJoint2D = GetComponent<HingeJoint2D>();
        m_startingOffset = m_hingeJoint2D.connectedAnchor.x;
        m_currentOffset = m_startingOffset;
    }
    
    // Update is called once per frame
    void Update ()
    {
        // An X scale of exactly zero keeps the previous target; until a positive or negative scale
        // is seen, the target is 0.
        if(m_sprite.localScale.x > 0)
        {
            m_targetOffset = m_startingOffset;
        }

        if (m_sprite.localScale.x < 0)
        {
            m_targetOffset = -m_startingOffset;
        }

        // update the current pos here
        // we have a target and current pos
        if(m_currentOffset > m_targetOffset)
        {
            m_currentOffset -= m_moveSpeed * Time.deltaTime;

            if(m_currentOffset < m_targetOffset)
            {
                m_currentOffset = m_targetOffset;
            }            
        }

        if(m_currentOffset < m_targetOffset)
        {
            m_currentOffset += m_moveSpeed * Time.deltaTime;

            if(m_currentOffset > m_targetOffset)
            {
                m_currentOffset = m_targetOffset;
            }
        }

        // The anchor's Y is kept as it is.
        m_hingeJoint2D.connectedAnchor = new Vector2(m_currentOffset, m_hingeJoint2D.connectedAnchor.y);

    }
}
