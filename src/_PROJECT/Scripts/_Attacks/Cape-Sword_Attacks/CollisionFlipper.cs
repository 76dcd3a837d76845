/*
 * Mirrors this object's local x offset and z rotation whenever the watched sprite's x scale
 * changes sign, easing toward the mirrored values at fixed rates rather than snapping. Start
 * records the unflipped offset and angle. Each Update picks a target from the sprite's facing,
 * steps the current values toward it and writes them back to the transform.
 */
using UnityEngine;

public class CollisionFlipper : MonoBehaviour
{
    public Transform m_sprite;
    float m_startingOffsetX;
    float m_targetOffsetX;
    float m_currentOffsetX;
    /// <summary>
    /// Speed in units per second toward the target x offset.
    /// </summary>
    public float m_moveSpeed = 70f;
    float m_startingOffsetRotation;
    float m_targetOffsetRotation;
    float m_currentOffsetRotation;
    /// <summary>
    /// Speed in degrees per second toward the target rotation.
    /// </summary>
    public float m_rotateSpeed = 550f;

	// Use this for initialization
	void Start ()
    {
        m_startingOffsetX = gameObject.transform.localPosition.x;
        m_currentOffsetX = m_startingOffsetX;
        m_startingOffsetRotation = gameObject.transform.eulerAngles.z;
        m_currentOffsetRotation = m_startingOffsetRotation;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Set initial direction of target
        
        //MOVE FACING RIGHT
        if (m_sprite.localScale.x > 0f)
             {
                m_targetOffsetX = m_startingOffsetX;
                m_targetOffsetRotation = m_startingOffsetRotation;
            }

            //MOVE OPPOSITE DIRECTION
            if (m_sprite.localScale.x < 0f)
            {
                // An x scale of exactly 0 matches neither branch, so the previous target is kept.
                m_targetOffsetX = (-m_startingOffsetX);
                m_targetOffsetRotation = (-m_startingOffsetRotation);
            }

            if (m_currentOffsetX > m_targetOffsetX)
            {
                // The step is clamped so it cannot pass the target. For example, offset 0.5
                // flipping to -0.5 at 70 units/s and 60 fps moves about 1.17 in one frame and is
                // clamped to -0.5 after that single frame.
                m_currentOffsetX -= m_moveSpeed * Time.deltaTime;
                    
                if (m_currentOffsetX < m_targetOffsetX)
                {
                    m_currentOffsetX = m_targetOffsetX;
                }
            }

            if (m_currentOffsetX < m_targetOffsetX)
            {
                m_currentOffsetX += m_moveSpeed * Time.deltaTime;

                if (m_currentOffsetX > m_targetOffsetX)
                {
                    m_currentOffsetX = m_targetOffsetX;
                }
            }

            if (m_currentOffsetRotation > m_targetOffsetRotation)
            {
                m_currentOffsetRotation -= m_rotateSpeed * Time.deltaTime;

                if (m_currentOffsetRotation < m_targetOffsetRotation)
                {
                    m_currentOffsetRotation = m_targetOffsetRotation;
                }
            }

            if (m_currentOffsetRotation < m_targetOffsetRotation)
            {
                m_currentOffsetRotation += m_rotateSpeed * Time.deltaTime;

                if (m_currentOffsetRotation > m_targetOffsetRotation)
                {
                    m_currentOffsetRotation = m_targetOffsetRotation;
                }
            }
        
        //MOVE 
        gameObject.transform.localPosition = new Vector3(m_currentOffsetX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
        // Position is written in local space, but rotation is written as world euler angles.
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, m_currentOffsetRotation);
    }
}
