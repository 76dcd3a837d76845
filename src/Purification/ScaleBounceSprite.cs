/*
 * Drives squash-and-stretch and rotation on child sprite transforms. SetCenterPoint chooses which
 * assigned buffer transform receives the scale, and ScaleBounce starts a timed sequence of up to
 * six scale stages. Each Update advances the current stage, turns the rotated buffer by velocity
 * or by a fixed angle in the two rotated modes, then writes m_scaleX and m_scaleY to the chosen
 * buffer and resets every other assigned buffer to scale 1. Unassigned buffers are skipped.
 */
using UnityEngine;

/// <summary>
/// Selects which buffer transform is scaled; both Rotated values scale m_spriteBufferRotated and
/// differ only in where its angle comes from.
/// </summary>
public enum eCenterPoint
{
    Center,
    Floor,
    Left,
    Right,
    RotatedVelocity,
    RotatedValue
}

//THIS SCRIPT IS TO CONTROL THE SPRITES VISUALS, THIS SCRIPT AFFECTS THE CHILDREN SPRITE BUFFERS

public class ScaleBounceSprite : MonoBehaviour
{		
	public Transform m_spriteBufferCenter;
	public Transform m_spriteBufferFloor;
	public Transform m_spriteBufferLeft;
	public Transform m_spriteBufferRight;
    public Transform m_spriteBufferRotated;
    /// <summary>
    /// First child of m_spriteBufferRotated, found in Start; it gets the opposite local z angle so
    /// that it ends up with no world rotation.
    /// </summary>
    private Transform m_spriteBufferRotatedReverse;

    private eCenterPoint m_center;
    private Rigidbody2D m_rigidBody;

    private float m_scaleX = 1;
    private float m_scaleY = 1;
    private float m_duration;

    private float m_rotateValueAngle;
    private bool m_facingRightForFlipping = true;

    private float m_bounce1X;
    private float m_bounce1Y;
    private float m_bounce1Duration;
    private float m_bounce2X;
    private float m_bounce2Y;
    private float m_bounce2Duration;
    private float m_bounce3X;
    private float m_bounce3Y;
    private float m_bounce3Duration;
    private float m_bounce4X;
    private float m_bounce4Y;
    private float m_bounce4Duration;
    private float m_bounce5X;
    private float m_bounce5Y;
    private float m_bounce5Duration;
    private float m_bounce6X;
    private float m_bounce6Y;
    private float m_bounce6Duration;
    /// <summary>
    /// Number of stages in the running sequence, 0 when none runs, and the 1-based index of the
    /// stage being shown.
    /// </summary>
    private int m_bounceQuantity;
    private int m_bounceCurrent;
    private float m_bounceTimeStart;
    
	void Start () 
	{
        // When m_spriteBufferRotated is assigned it must have at least one child; the rigidbody is
        // read only in RotatedVelocity mode.
        m_rigidBody = GetComponent<Rigidbody2D>();
        if (m_spriteBufferRotated != null)
            m_spriteBufferRotatedReverse = m_spriteBufferRotated.GetChild(0);
    }

	void Update ()	
	{
        // Stage values load before the timer check, so a stage that expires this frame still shows
        // its own scale now and the next stage appears on the following frame; when the last stage
        // expires the timer resets the scale to 1 before it is applied.
        if (m_bounceQuantity > 0)
        {
            SetScaleAndDurationBasedOnBounceNumber();
            HandleBounceTimer();
        }

        if (m_spriteBufferRotated != null)
        {
            if (m_center == eCenterPoint.RotatedVelocity)
                VelocityRotateTheRotateBuffer();
            if (m_center == eCenterPoint.RotatedValue)
                ValueRotateTheRotateBuffer();
        }

        ApplyScaleToCenterPoint();
	}

    /// <summary>
    /// Each stage offsets scale by X and Y for Duration seconds. With the defaults the sprite shows
    /// (1.1, 0.9) for 0.1 s and then returns to 1. ScaleBounce(0.2f, -0.2f, 0.1f, -0.1f, 0.1f,
    /// 0.05f) gives (1.2, 0.8) for 0.1 s, then (0.9, 1.1) for 0.05 s, then 1.
    /// </summary>
    public void ScaleBounce(float bounce1X = 0.1f, float bounce1Y = -0.1f, float bounce1Duration = 0.1f, float bounce2X = 0, float bounce2Y = 0, float bounce2Duration = 0, float bounce3X = 0, float bounce3Y = 0, float bounce3Duration = 0, float bounce4X = 0, float bounce4Y = 0, float bounce4Duration = 0, float bounce5X = 0, float bounce5Y = 0, float bounce5Duration = 0, float bounce6X = 0, float bounce6Y = 0, float bounce6Duration = 0 )
    {
        m_bounceQuantity = 1;
        // The count is the highest stage whose duration is positive, not the number of consecutive
        // ones: if only stage 4 has a duration, the count is 4 and stages 2 and 3 run with zero
        // duration, each showing scale 1 for one frame.
        if (bounce2Duration > 0)
            m_bounceQuantity = 2;
        if (bounce3Duration > 0)
            m_bounceQuantity = 3;
        if (bounce4Duration > 0)
            m_bounceQuantity = 4;
        if (bounce5Duration > 0)
            m_bounceQuantity = 5;
        if (bounce6Duration > 0)
            m_bounceQuantity = 6;

        // Offsets are clamped to ±0.9 so scale stays between 0.1 and 1.9; durations to 0 through
        // 100 seconds.
        m_bounce1X = Mathf.Clamp(bounce1X, -0.9f, 0.9f);
        m_bounce1Y = Mathf.Clamp(bounce1Y, -0.9f, 0.9f);
        m_bounce1Duration = Mathf.Clamp(bounce1Duration, 0f, 100);
        m_bounce2X = Mathf.Clamp(bounce2X, -0.9f, 0.9f);
        m_bounce2Y = Mathf.Clamp(bounce2Y, -0.9f, 0.9f);
        m_bounce2Duration = Mathf.Clamp(bounce2Duration, 0f, 100);
        m_bounce3X = Mathf.Clamp(bounce3X, -0.9f, 0.9f);
        m_bounce3Y = Mathf.Clamp(bounce3Y, -0.9f, 0.9f);
        m_bounce3Duration = Mathf.Clamp(bounce3Duration, 0f, 100);
        m_bounce4X = Mathf.Clamp(bounce4X, -0.9f, 0.9f);
        m_bounce4Y = Mathf.Clamp(bounce4Y, -0.9f, 0.9f);
        m_bounce4Duration = Mathf.Clamp(bounce4Duration, 0f, 100);
        m_bounce5X = Mathf.Clamp(bounce5X, -0.9f, 0.9f);
        m_bounce5Y = Mathf.Clamp(bounce5Y, -0.9f, 0.9f);
        m_bounce5Duration = Mathf.Clamp(bounce5Duration, 0f, 100);
        m_bounce6X = Mathf.Clamp(bounce6X, -0.9f, 0.9f);
        m_bounce6Y = Mathf.Clamp(bounce6Y, -0.9f, 0.9f);
        m_bounce6Duration = Mathf.Clamp(bounce6Duration, 0f, 100);

        // Calling again while a sequence runs restarts it from stage 1 with the new values.
        m_bounceCurrent = 1;
        m_bounceTimeStart = Time.time;
    }

    /// <summary>
    /// rotationValue and isFacingRight are kept only for RotatedValue; any other mode resets the
    /// facing flag to true and leaves the stored angle as it was.
    /// </summary>
    public void SetCenterPoint(eCenterPoint centerPoint = eCenterPoint.Center, float rotationValue = 0.0f, bool isFacingRight = true)
    {
        m_center = centerPoint;

        if (centerPoint == eCenterPoint.RotatedValue)
        {
            m_rotateValueAngle = rotationValue;
            m_facingRightForFlipping = isFacingRight;
        }
        else { m_facingRightForFlipping = true; }
    }

    private void SetScaleAndDurationBasedOnBounceNumber()
    {
        if (m_bounceCurrent == 1)
        {
            m_scaleX = 1 + m_bounce1X;
            m_scaleY = 1 + m_bounce1Y;
            m_duration = m_bounce1Duration;
        }
        if (m_bounceCurrent == 2)
        {
            m_scaleX = 1 + m_bounce2X;
            m_scaleY = 1 + m_bounce2Y;
            m_duration = m_bounce2Duration;
        }
        if (m_bounceCurrent == 3)
        {
            m_scaleX = 1 + m_bounce3X;
            m_scaleY = 1 + m_bounce3Y;
            m_duration = m_bounce3Duration;
        }
        if (m_bounceCurrent == 4)
        {
            m_scaleX = 1 + m_bounce4X;
            m_scaleY = 1 + m_bounce4Y;
            m_duration = m_bounce4Duration;
        }
        if (m_bounceCurrent == 5)
        {
            m_scaleX = 1 + m_bounce5X;
            m_scaleY = 1 + m_bounce5Y;
            m_duration = m_bounce5Duration;
        }
        if (m_bounceCurrent == 6)
        {
            m_scaleX = 1 + m_bounce6X;
            m_scaleY = 1 + m_bounce6Y;
            m_duration = m_bounce6Duration;
        }
    }

    private void HandleBounceTimer()
    {
        // A stage ends once more than its duration has passed since it began, and each advance
        // restarts the clock. Past the last stage m_bounceQuantity returns to 0, so Update stops
        // calling the bounce code until ScaleBounce runs again.
        if (Time.time > m_bounceTimeStart + m_duration)
        {
            m_bounceCurrent++;
            m_bounceTimeStart = Time.time;

            if (m_bounceCurrent > m_bounceQuantity)
            {
                m_bounceQuantity = 0;
                m_scaleX = 1;
                m_scaleY = 1;
            }
        }
    }

    /// <summary>
    /// Stretches X and squashes Y by 0.002 per unit of rigidbody speed, limited to 0.2 either way:
    /// speed 50 gives (1.1, 0.9), and speed 150 would give 0.3 so it is held at (1.2, 0.8).
    /// </summary>
    private void VelocityBasedScale()
    {
        float maxDeviation = 0.2f;

        m_scaleX = 1 + Vector3.Distance(Vector3.zero, m_rigidBody.velocity) * 0.002f;
        if (m_scaleX > 1 + maxDeviation)
            m_scaleX = 1 + maxDeviation;

        m_scaleY = 1 - Vector3.Distance(Vector3.zero, m_rigidBody.velocity) * 0.002f;
        if (m_scaleY < 1 - maxDeviation)
            m_scaleY = 1 - maxDeviation;
            
    }

    private void ApplyScaleToCenterPoint()
    {
        // Only one branch matches the current mode; the other buffers are reset to 1 so switching
        // modes leaves no stale scale on the previous buffer.
        if (m_center == eCenterPoint.Center)
        {
            if (m_spriteBufferCenter != null)
                m_spriteBufferCenter.localScale = new Vector3(m_scaleX, m_scaleY, 1);
            if (m_spriteBufferFloor != null)
                m_spriteBufferFloor.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferLeft != null)
                m_spriteBufferLeft.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRight != null)
                m_spriteBufferRight.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRotated != null)
                m_spriteBufferRotated.localScale = new Vector3(1, 1, 1);
        }

        if (m_center == eCenterPoint.Floor)
        {
            if (m_spriteBufferCenter != null)
                m_spriteBufferCenter.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferFloor != null)
                m_spriteBufferFloor.localScale = new Vector3(m_scaleX, m_scaleY, 1);
            if (m_spriteBufferLeft != null)
                m_spriteBufferLeft.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRight != null)
                m_spriteBufferRight.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRotated != null)
                m_spriteBufferRotated.localScale = new Vector3(1, 1, 1);
        }

        if (m_center == eCenterPoint.Left)
        {
            if (m_spriteBufferCenter != null)
                m_spriteBufferCenter.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferFloor != null)
                m_spriteBufferFloor.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferLeft != null)
                m_spriteBufferLeft.localScale = new Vector3(m_scaleX, m_scaleY, 1);
            if (m_spriteBufferRight != null)
                m_spriteBufferRight.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRotated != null)
                m_spriteBufferRotated.localScale = new Vector3(1, 1, 1);
        }

        if (m_center == eCenterPoint.Right)
        {
            if (m_spriteBufferCenter != null)
                m_spriteBufferCenter.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferFloor != null)
                m_spriteBufferFloor.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferLeft != null)
                m_spriteBufferLeft.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRight != null)
                m_spriteBufferRight.localScale = new Vector3(m_scaleX, m_scaleY, 1);
            if (m_spriteBufferRotated != null)
                m_spriteBufferRotated.localScale = new Vector3(1, 1, 1);
        }

        if (m_center == eCenterPoint.RotatedVelocity || m_center == eCenterPoint.RotatedValue)
        {
            if (m_spriteBufferCenter != null)
                m_spriteBufferCenter.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferFloor != null)
                m_spriteBufferFloor.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferLeft != null)
                m_spriteBufferLeft.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRight != null)
                m_spriteBufferRight.localScale = new Vector3(1, 1, 1);
            if (m_spriteBufferRotated != null)
                m_spriteBufferRotated.localScale = new Vector3(m_scaleX, m_scaleY, 1);
        }
    }

    private void VelocityRotateTheRotateBuffer()
    {
        // Atan2 gives degrees in -180 to 180 and the fold below maps them into -91 to 91: velocity
        // (-1, 0) gives 180, folded to 0, and (-1, 1) gives 135, folded to -45.
        float angle = Mathf.Atan2(m_rigidBody.velocity.y, m_rigidBody.velocity.x) * 180 / Mathf.PI;
        
        //makes it so that there is never an up down position for the projectiles
        
        if (angle > 91)
            angle -= 180;
        if (angle < -91)
            angle += 180;

        // Below 0.1 on both axes both transforms are reset to zero angle instead of following the
        // direction of a near-zero velocity.
        if (m_rigidBody.velocity.x > 0.1f || m_rigidBody.velocity.x < -0.1f || m_rigidBody.velocity.y > 0.1f || m_rigidBody.velocity.y < -0.1f) //stops rotation when still
        {
            // Setting the child's local angle to the negative of its parent's world angle leaves
            // the child with no world rotation.
            m_spriteBufferRotated.eulerAngles = new Vector3(0, 0, angle);

            //invert the forward sprite
            m_spriteBufferRotatedReverse.localEulerAngles = new Vector3(0, 0, -angle);
        }
        else 
        { 
            m_spriteBufferRotated.eulerAngles = new Vector3(0, 0, 0);

            //invert the forward sprite
            m_spriteBufferRotatedReverse.localEulerAngles = new Vector3(0, 0, 0);
        }



    }

    private void ValueRotateTheRotateBuffer()
    {
        float angle = m_rotateValueAngle;

        // A left-facing object mirrors the angle, so 30 becomes -30. Only one fold is applied, so
        // 150 becomes -30, while inputs beyond 271 in either direction stay outside -91 to 91.
        if (!m_facingRightForFlipping)
            angle = -m_rotateValueAngle;
        
        if (angle > 91)
            angle -= 180;
        if (angle < -91)
            angle += 180;

        m_spriteBufferRotated.eulerAngles = new Vector3(0, 0, angle);

        //invert the forward sprite
        m_spriteBufferRotatedReverse.localEulerAngles = new Vector3(0, 0, -angle);

    }
}
