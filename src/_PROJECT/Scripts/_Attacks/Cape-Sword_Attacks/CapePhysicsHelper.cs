/*
 * Lets a hinged cape swing through full turns. The joint's angle limits keep a fixed width, but
 * their center shifts by 360 degrees each time the joint angle passes halfway to the next turn.
 */
using UnityEngine;

public class CapePhysicsHelper : MonoBehaviour
{
    float m_halfLimitWidth;
    float m_angle;
    int m_spins; 
    HingeJoint2D m_hingeJoint2D;
    JointAngleLimits2D m_jointLimits;

	// Use this for initialization
	void Start ()
    {
        m_hingeJoint2D = GetComponent<HingeJoint2D>();
        m_jointLimits = new JointAngleLimits2D();
        // Only the inspector max is used, which makes the limits symmetric around the center.
        m_halfLimitWidth = m_hingeJoint2D.limits.max;
        m_jointLimits.min = -m_halfLimitWidth;
        m_jointLimits.max = m_halfLimitWidth;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_angle = m_hingeJoint2D.jointAngle;

        // Example with max 30: at angle 185 the center moves to 360 and the limits become 330 to
        // 390.
        if (m_angle >= 360 * m_spins + 180)
        {
            m_spins += 1;
            m_jointLimits.min = 360 * m_spins - (m_halfLimitWidth);
            m_jointLimits.max = 360 * m_spins + (m_halfLimitWidth);
            m_hingeJoint2D.limits = m_jointLimits;
        }

        if (m_angle <= 360 * m_spins - 180)
        {
            m_spins -= 1;
            m_jointLimits.min = 360 * m_spins - (m_halfLimitWidth);
            m_jointLimits.max = 360 * m_spins + (m_halfLimitWidth);
            m_hingeJoint2D.limits = m_jointLimits;
        }
    }
}
