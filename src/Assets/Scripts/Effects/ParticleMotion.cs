/*
 * Moves this object in a straight line at an angle in degrees, easing its speed toward a target
 * speed at a fixed rate per second. Start randomizes speed, target, acceleration and angle within
 * their ranges. If m_moveInterval is non-zero, movement happens in fixed steps of that length;
 * otherwise it moves smoothly every frame. Setting the position drops Z to 0.
 */
using UnityEngine;

public class ParticleMotion : MonoBehaviour 
{
	[Header("Speed")]
	public float m_startSpeed = 70;
	public float m_targetSpeed = 10;
	public float m_acceleration = 100;

	[Header("Angle")]
	public float m_angle = 90;

	[Header("Move Interval")]
	public float m_moveInterval = 0.05f;

	[Header("Randomize")]
	public float m_startSpeedRandom = 10;
	public float m_targetSpeedRandom = 1;
	public float m_accelerationRandom = 10;
	public float m_angleRandom = 20;
	float m_currentSpeed;
	float m_moveTimer;
	Vector2 m_movementDirection;

	void Start ()
	{
		// grab frame fraction for timing fix
		float timeAsFloat = Time.time/ m_moveInterval;
		int timeAsInt = (int)timeAsFloat;	
		float timeStampedFrame = timeAsInt * m_moveInterval;
		float currentPretendTime = (Time.time - timeStampedFrame);
		m_moveTimer = currentPretendTime;


		m_startSpeed += (Random.Range(-m_startSpeedRandom,m_startSpeedRandom));
		m_targetSpeed += (Random.Range(-m_targetSpeedRandom,m_targetSpeedRandom)); 
		m_acceleration += (Random.Range(-m_accelerationRandom,m_accelerationRandom));
		
		m_angle += (Random.Range(-m_angleRandom,m_angleRandom));

		m_currentSpeed = m_startSpeed;

		m_movementDirection = DegreeToVector2(m_angle);

	}
	
	void Update () 
	{
		// Works whether the target is above or below the start speed, and clamps to stop
		// overshooting.
		if(m_currentSpeed > m_targetSpeed)
		{
			m_currentSpeed -= m_acceleration * Time.deltaTime; 
			if(m_currentSpeed < m_targetSpeed)
			{
				m_currentSpeed = m_targetSpeed;
			}
		}

		if(m_currentSpeed < m_targetSpeed)
		{
			m_currentSpeed += m_acceleration * Time.deltaTime; 
			if(m_currentSpeed > m_targetSpeed)
			{
				m_currentSpeed = m_targetSpeed;
			}
		}


		m_moveTimer += Time.deltaTime;

		// move loop that repeats
		if ( m_moveInterval != 0)
		{
			// distanceToRemove works out to m_moveInterval, so each pass moves speed × interval.
			// For example, speed 70 and interval 0.05 give 3.5 units per step.
			while ( m_moveTimer > m_moveInterval)
			{
				float moveIntervalsCount = m_moveTimer / m_moveInterval;
				int moveIntervalsCountInt = (int)moveIntervalsCount;
				float distanceToRemove = m_moveTimer / moveIntervalsCount;
				float distanceToMove = m_currentSpeed * distanceToRemove;
				MoveThisFar(distanceToMove);
				m_moveTimer -= m_moveInterval;
			}	
		}
		else
		{
			float distanceToMove = m_currentSpeed * Time.deltaTime;
			MoveThisFar(distanceToMove);
		}
	}

	void MoveThisFar(float distance)
	{
		transform.position = new Vector2(transform.position.x + m_movementDirection.x * distance, transform.position.y  + m_movementDirection.y * distance);
	}

	static Vector2 DegreeToVector2(float degree)   
	{
		// 0 degrees points along +X, and 90 degrees along +Y.
		return new Vector2(Mathf.Cos(degree * Mathf.Deg2Rad), Mathf.Sin(degree * Mathf.Deg2Rad));
	}
}
