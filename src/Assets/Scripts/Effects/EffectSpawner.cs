/*
 * Holds a list of named effect prefabs and instantiates them at one of several spawn-point
 * transforms, with offsets, scale, rotation and random ranges taken from each EffectSpawnerData
 * entry. SpawnEffect looks an entry up by name, stores its index in m_effectNumber, then calls
 * ActuallySpawnTheEffect once per copy; that method reads the entry through the same index.
 * Optional call arguments add to the entry's offsets, or replace its random ranges when they are
 * non-zero. When the sprite named by m_flippingSprite has a negative X scale, left and right
 * points swap and the X offset, rotation and X scale are mirrored. Update fires entries marked for
 * automatic spawning at times counted from Start.
 */
using UnityEngine;

[System.Serializable]
public class EffectSpawnerData
{
	public string m_name;
	public enum ePosition
	{
		Center,
		Left,
		Right,
		Floor,
		World
	}
	public ePosition m_position;
	public GameObject m_prefab;
	[Header("Transform")]
	public Vector2 m_positionOffset; 
	public Vector2 m_scale = new Vector2(1,1);
	public float m_rotationOffset;
	public bool m_attached;
	public bool m_flipToMatchSpriteFacing;

	[Header("Movement")]
	public float m_moveDirection;
	public float m_moveSpeedMultiplier = 1;

	/// <summary>
	/// Clamped to 1..100 in SpawnEffect, so 0 or a negative value still gives one copy.
	/// </summary>
	public int m_quantity = 1;
	[System.Serializable]
	public struct Rando
	{
		public Vector2 m_positionRandomize;
		public float m_rotationRandomize;
		public Vector2 m_scaleRandomize;
		[Header("(uses X scale only unless unlinked)")]
		public bool m_unlinkXAndYScale;
		public float m_directionRandomize;
	}
	[Header("Randomize")]
	public Rando m_randomData;

	/// <summary>
	/// Update removes each time from m_spawnTimes as it fires and clears this flag once the list is
	/// empty. An entry marked automatic with an empty list spawns once on the first Update.
	/// </summary>
	public bool m_spawnAutomatically;
	[Header("Auto Spawn")]
	public System.Collections.Generic.List<float> m_spawnTimes = new System.Collections.Generic.List<float>();
}

public class EffectSpawner : MonoBehaviour 
{
	[Header("Spawn Points")]
	public Transform m_centerPosition;
	public Transform m_leftPosition;
	public Transform m_rightPosition;
	public Transform m_floorPosition;
	[Header("Orientation")]
	public Transform m_flippingSprite;
	/// <summary>
	/// Entries are matched by m_name. If two share a name, the later entry wins because the lookup
	/// loop does not stop at the first match.
	/// </summary>
	public EffectSpawnerData[] m_effects;
	float m_spawnTimer;
	/// <summary>
	/// Set by SpawnEffect and read by ActuallySpawnTheEffect, so SpawnEffect must run first in the
	/// same call chain.
	/// </summary>
	int m_effectNumber;
	void Start ()
	{
		// Automatic spawn times are seconds after this moment, not after scene start.
		m_spawnTimer = Time.time;
	}

	void Update ()
	{
		foreach( EffectSpawnerData effect in m_effects)
		{
			if ( effect.m_spawnAutomatically )
			{
				// Walks backwards so RemoveAt does not shift the indices still to be visited.
				for(int timeIndex = effect.m_spawnTimes.Count-1; timeIndex > -1; timeIndex--)
				{
					if ( Time.time > effect.m_spawnTimes[timeIndex] + m_spawnTimer )
					{
						SpawnEffect(effect.m_name);
						effect.m_spawnTimes.RemoveAt(timeIndex);
						if ( effect.m_spawnTimes.Count < 1 )
							effect.m_spawnAutomatically = false;
					}
				}
				// Reached only when the list was empty on entry, since draining it above already
				// cleared the flag.
				if ( effect.m_spawnAutomatically &&  effect.m_spawnTimes.Count < 1 )
				{
					SpawnEffect(effect.m_name);
					effect.m_spawnAutomatically = false;
				}
			}
		}
	}

	/// <summary>
	/// Unknown names return without spawning. Offset, rotation and scale arguments are added to or
	/// multiplied with the entry's values; a random-range argument of zero means use the entry's
	/// own range.
	/// </summary>
	public void SpawnEffect(string effectName = null, string effectPosition = null, float positionOffsetX = 0, float effectOffsetY = 0, float rotationAngle = 0, float scaleX = 1, float scaleY = 1, float positionRandomX = 0, float positionRandomY = 0, float rotationRandom = 0, float scaleRandomX = 0, float scaleRandomY = 0 )
	{
		int i = 0;
		bool effectFound = false;
		// find the effect number by name
		foreach( EffectSpawnerData effect in m_effects)
		{
			if ( effect.m_name == effectName )
			{
				m_effectNumber = i;
				effectFound = true;
			}
			i++;
		}
		if ( !effectFound )
			return;

		// Example: m_quantity 3 with a 0.2 position range gives three instances, each with its own
		// random offset.
		int effectQuantity = Mathf.Clamp (m_effects[m_effectNumber].m_quantity, 1, 100);

		// spawn the amount it's supposed to
		for(int count = 0;  count < effectQuantity; count++)
		{
			ActuallySpawnTheEffect(effectName, effectPosition, positionOffsetX, effectOffsetY, rotationAngle, scaleX, scaleY, positionRandomX, positionRandomY, rotationRandom, scaleRandomX, scaleRandomY);
		}
	}

	void ActuallySpawnTheEffect(string effectName = null, string centerPoint = null, float positionOffsetX = 0, float positionOffsetY = 0, float rotationOffset = 0, float scaleX = 1, float scaleY = 1, float positionRandomX = 0, float positionRandomY = 0, float rotationRandom = 0, float scaleRandomX = 0, float scaleRandomY = 0 )
	{
		// find the spawn position from the index in the data
		Vector3 spawnPosition = new Vector3(0,0,0);

		// flip based on facing direction
		int flipDirection = 1;
		// Mirroring applies only when the entry asks for it and the facing sprite's X scale is
		// negative. A "World" override, or a World entry with no override, keeps the direction at
		// 1.
		if (m_effects[m_effectNumber].m_flipToMatchSpriteFacing == true)
		{
			if ( m_flippingSprite.localScale.x < 0 )
			{
				flipDirection = -1;
				if ( centerPoint == "World" )
					flipDirection = 1;
				if (m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.World && centerPoint == null)
					flipDirection = 1;
			}

		}

		// set the offsets
		Vector2 positionOffset = new Vector2(m_effects[m_effectNumber].m_positionOffset.x + positionOffsetX, m_effects[m_effectNumber].m_positionOffset.y + positionOffsetY);
		float rotOffset = m_effects[m_effectNumber].m_rotationOffset + rotationOffset;
		Vector2 scaleOffset = new Vector2(m_effects[m_effectNumber].m_scale.x * scaleX, m_effects[m_effectNumber].m_scale.y * scaleY);

		// set the randoms
		Vector2 posRandomRange;
		// X and Y are overridden together: passing only positionRandomX = 0.5 gives the range
		// (0.5, 0), not the entry's Y value.
		if ( positionRandomX == 0 && positionRandomY == 0)
			posRandomRange = new Vector2(m_effects[m_effectNumber].m_randomData.m_positionRandomize.x, m_effects[m_effectNumber].m_randomData.m_positionRandomize.y);
		else
			posRandomRange = new Vector2(positionRandomX, positionRandomY);
		
		float rotRandomRange;
		if ( rotationRandom == 0)
			rotRandomRange = m_effects[m_effectNumber].m_randomData.m_rotationRandomize;
		else
			rotRandomRange = rotationRandom;

		Vector2 scaleRandomRange;
		if ( scaleRandomX == 0 && scaleRandomY == 0)
			scaleRandomRange = new Vector2(m_effects[m_effectNumber].m_randomData.m_scaleRandomize.x, m_effects[m_effectNumber].m_randomData.m_scaleRandomize.y);
		else
			scaleRandomRange = new Vector2(scaleRandomX, scaleRandomY);

		// generate the offsets
		Vector2 finalPositionOffset = new Vector2(positionOffset.x + Random.Range(-posRandomRange.x, posRandomRange.x), positionOffset.y + Random.Range(-posRandomRange.y, posRandomRange.y));
		float finalRotationOffset = rotOffset + Random.Range(-rotRandomRange, rotRandomRange);
		Vector2 finalScaleOffset;
		float xScale = scaleOffset.x;
		float yScale = scaleOffset.y;
		// Random scale is a fraction of the base scale. Example: base (2,1), linked, range 0.25,
		// drawn modifier 0.1 gives (2.2, 1.1).
		if ( m_effects[m_effectNumber].m_randomData.m_unlinkXAndYScale )
			finalScaleOffset = new Vector2(xScale + Random.Range(-scaleRandomRange.x * xScale, scaleRandomRange.x * xScale), yScale + Random.Range(-scaleRandomRange.y * yScale, scaleRandomRange.y * yScale));
		else
		{
			float scaleModifier = Random.Range(-scaleRandomRange.x, scaleRandomRange.x);
			finalScaleOffset = new Vector2(xScale + scaleModifier * xScale, yScale + scaleModifier * yScale);
		}


		// grab the correct spawn position
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Center && m_centerPosition != null)
			spawnPosition = m_centerPosition.position;		
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Left && m_leftPosition != null && flipDirection == 1)
			spawnPosition = m_leftPosition.position;
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Left && m_rightPosition != null && flipDirection == -1)
			spawnPosition = m_rightPosition.position;
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Right && m_rightPosition != null && flipDirection == 1)
			spawnPosition = m_rightPosition.position;	
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Right && m_leftPosition != null && flipDirection == -1)
			spawnPosition = m_leftPosition.position;
		if ( m_effects[m_effectNumber].m_position == EffectSpawnerData.ePosition.Floor && m_floorPosition != null)
			spawnPosition = m_floorPosition.position;


		// if we are overriding the center position
		if ( centerPoint == "Center" && m_centerPosition != null)
			spawnPosition = m_centerPosition.position;		
		
		if ( centerPoint == "Left" && m_leftPosition != null && flipDirection == 1)
			spawnPosition = m_leftPosition.position;
		if ( centerPoint == "Left" && m_rightPosition != null && flipDirection == -1)
			spawnPosition = m_rightPosition.position;

		if ( centerPoint == "Right" && m_rightPosition != null && flipDirection == 1)
			spawnPosition = m_rightPosition.position;	
		if ( centerPoint == "Right" && m_leftPosition != null && flipDirection == -1)
			spawnPosition = m_leftPosition.position;

		if ( centerPoint == "Floor" && m_floorPosition != null)
			spawnPosition = m_floorPosition.position;

		if ( centerPoint == "World")
			spawnPosition = new Vector3(0,0,0);


		// spawn the thing
		GameObject newObject = Instantiate(m_effects[m_effectNumber].m_prefab, spawnPosition + new Vector3(finalPositionOffset.x * flipDirection, finalPositionOffset.y, 0), Quaternion.Euler(0, 0, finalRotationOffset * flipDirection));

		// apply new scale
		Vector2 inheritedScale = new Vector2(newObject.transform.localScale.x, newObject.transform.localScale.y);
		// The prefab's own scale is kept and multiplied. A flipDirection of -1 negates the X scale
		// so the instance is mirrored, and Z is forced to 1.
		newObject.transform.localScale = new Vector3(inheritedScale.x * finalScaleOffset.x * flipDirection, inheritedScale.y * finalScaleOffset.y, 1);

		// apply flip so sprites flip the right way
		Effect newEffectScript = newObject.GetComponent<Effect>();
		if ( newEffectScript != null)
			newEffectScript.m_flipMultiplier = flipDirection;

		// apply any speed and directional changes
		ParticleMotion particleScript = newObject.GetComponent<ParticleMotion>();
		// These edits land before ParticleMotion's Start randomizes speeds and angle, so that
		// randomization builds on the scaled values. Example: multiplier 2 turns a start speed of
		// 70 into 140.
		if ( particleScript != null)
		{
			particleScript.m_angle += m_effects[m_effectNumber].m_moveDirection;
			particleScript.m_startSpeed *= m_effects[m_effectNumber].m_moveSpeedMultiplier;
			particleScript.m_targetSpeed *= m_effects[m_effectNumber].m_moveSpeedMultiplier;
			particleScript.m_acceleration *= m_effects[m_effectNumber].m_moveSpeedMultiplier;
			particleScript.m_startSpeedRandom *= m_effects[m_effectNumber].m_moveSpeedMultiplier;
			particleScript.m_targetSpeedRandom *= m_effects[m_effectNumber].m_moveSpeedMultiplier;
			particleScript.m_accelerationRandom *= m_effects[m_effectNumber].m_moveSpeedMultiplier;

			// A positive direction range replaces the prefab's own angle range instead of adding
			// to it.
			if ( m_effects[m_effectNumber].m_randomData.m_directionRandomize > 0 )
				particleScript.m_angleRandom = m_effects[m_effectNumber].m_randomData.m_directionRandomize;
		}

		// attach the prefab if it needs to be attached
		if ( m_effects[m_effectNumber].m_attached == true )
		{
			// Parented with its world position kept, so the effect then follows this object.
			newObject.transform.parent = this.gameObject.transform;
		}

		// set this object as the owner of any attack
		DealDamage damageScript = newObject.GetComponentInChildren<DealDamage>();
		if ( damageScript != null)
		{
			// Only the first DealDamage found on the new object or its children gets the owner.
			damageScript.m_attackOwner = this.gameObject;
		}
	}
}
