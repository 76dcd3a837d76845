/*
 * Instantiates m_particleObejct along this object's path, triggered both by time elapsed and by
 * distance moved. Dropping starts m_startTime seconds after Start, and stops m_endTime seconds
 * after Start unless m_endTime is 0 or less. Each trigger places its copies along the segment
 * between last frame's position and the current one, then re-randomizes its own threshold. A
 * distance trigger also resets the time tally, so moving fast suppresses the timed drops.
 */
using UnityEngine;

public class ParticleDropper : MonoBehaviour 
{
	[Header ("Rate")]
	public float m_dropTime = 1;
	public float m_dropDistance = 4;
	[Header ("Random")]
	public float m_timeRandom = 0.1f;
	public float m_DistanceRandom = 1f;
	float m_dropTimeRandomized;
	float m_dropDistanceRandomized;
	public float m_startTime;
	public float m_endTime;
	[Header ("Object")]
	public GameObject m_particleObejct;
	float m_timeTally;
	float m_startEndTimer;
	float m_distanceTally;
	Vector2 m_positionLastFrame;

	
	void Start ()
	{
		m_positionLastFrame = transform.position;
		m_startEndTimer = Time.time;
		RandomizeDropTime();
		RandomizeDropDistance();
	}

	void Update () 
	{
		// end check
		bool keepSpawning = true;
		// An m_endTime of 0 or less means dropping never stops.
		if (m_endTime > 0 && Time.time > m_startEndTimer + m_endTime)
			keepSpawning = false;

		// tick our time counter
		if ( Time.time > m_startEndTimer + m_startTime)
		{
			if ( keepSpawning)
				m_timeTally += Time.deltaTime;
		}

		// detect if we need to spawn a new object based on time
		if ( m_timeTally > m_dropTimeRandomized && m_dropTimeRandomized > 0.005f)
		{
			float tally = m_timeTally / m_dropTimeRandomized;
			int count = (int) tally;
			// Example: tally 2.0 and threshold 0.9 give 2 copies at fractions 0 and 1/2 of the
			// segment, leaving a tally of 0.2 that carries over.
			for(int i = 0; i < count; i ++)
			{
				// get position offset based on how long it has been
				Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
				Vector2 movementDirection = (currentPosition - m_positionLastFrame).normalized;
				float distance = Vector2.Distance(transform.position, m_positionLastFrame);
				// Spawn the drop
				Instantiate (m_particleObejct, new Vector3(m_positionLastFrame.x + movementDirection.x * (distance * i / count), m_positionLastFrame.y + movementDirection.y * (distance * i / count), 0),new Quaternion(0,0,0,0));
				m_timeTally -= m_dropTimeRandomized;
			}
			m_distanceTally = 0;
			RandomizeDropTime();
		}

		float distanceDiff = Mathf.Abs(Vector2.Distance(transform.position, m_positionLastFrame));
		if ( Time.time > m_startEndTimer + m_startTime)
		{
			if ( keepSpawning )
				m_distanceTally += distanceDiff;
		}


		// Unlike the timed trigger, any leftover distance is discarded rather than carried over.
		// Example: moving 5 units with a threshold of 2 gives 2 copies, at 0 and 2.5 along the
		// segment.
		if ( m_distanceTally > m_dropDistanceRandomized && m_dropDistanceRandomized > 0.005f)
		{
			float tally = m_distanceTally / m_dropDistanceRandomized;
			int count = (int) tally;
			Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
			Vector2 movementDirection = (currentPosition - m_positionLastFrame).normalized;
			float distance = Vector2.Distance(transform.position, m_positionLastFrame);
			float distanceLength = distance / count;
			for(int i = 0; i < count; i ++)
			{
				Instantiate (m_particleObejct, new Vector3(m_positionLastFrame.x + movementDirection.x * (distanceLength * i), m_positionLastFrame.y + movementDirection.y * (distanceLength * i), 0),new Quaternion(0,0,0,0));
			}
			m_timeTally = 0;
			m_distanceTally = 0;
			RandomizeDropDistance();
		}

		// record last frame position
		m_positionLastFrame = transform.position;
	}

	/// <summary>
	/// Result is m_dropTime ± m_timeRandom, floored at 0.005 s.
	/// </summary>
	void RandomizeDropTime()
	{
		m_dropTimeRandomized = m_dropTime + Random.Range(-m_timeRandom, m_timeRandom);
		if ( m_dropTimeRandomized < 0.005f )
			m_dropTimeRandomized = 0.005f;
	}

	void RandomizeDropDistance()
	{
		m_dropDistanceRandomized = m_dropDistance + Random.Range(-m_DistanceRandom, m_DistanceRandom);
		if ( m_dropDistanceRandomized < 0.005f )
			m_dropDistanceRandomized = 0.005f;
	}
}
