using UnityEngine;

public class LD_PlayerDetectors : MonoBehaviour
{
	#region Public Variables

	[Header("Deug")]
	public bool showDebugRays = true;

	[Header("Ray Count")]
	public int horizRayCount = 6;
	public int vertRayCount = 6;

	public float m_horizRayLength = 0.1f;
	public float m_vertRayLength = 0.1f;

	[Header("Rays Hitting")]
	public int leftRayHits;
	public int rightRayHits;
	public int bottomRayHits;
	public int topRayHits;
	#endregion

	#region Private Variables

	private float m_halfHorizScale;
	private float m_halfVertScale;
	private float m_dividedHorizScale;
	private float m_dividedVertScale;

	private BoxCollider2D m_boxCollider;

	#endregion
	#region Methods
	// Use this for initialization
	void Start ()
	{
        // This is a global Physics2D setting and affects every 2D query in the scene. Rays start
        // inside the player's own collider and would otherwise report it.
        Physics2D.queriesStartInColliders = false;
		// Cache the box collider
		m_boxCollider = GetComponent<BoxCollider2D>();

		// Cache the half scale of collider
		m_halfHorizScale = m_boxCollider.size.x * 0.5f;
		m_halfVertScale = m_boxCollider.size.y * 0.5f;

		// Divide box collider scale by the gaps between rays
		m_dividedHorizScale = m_boxCollider.size.x / (horizRayCount - 1);
		// Both ray counts must be at least 2, or this divides by zero. Example: size.y 32 with 6
		// rays gives 6.4 spacing, from the top edge down to the bottom. Size is read only once and
		// ignores collider offset and scale.
		m_dividedVertScale = m_boxCollider.size.y / (vertRayCount - 1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Set ray hitting counter back to zero every frame
		leftRayHits = 0;
		rightRayHits = 0;
		bottomRayHits = 0;
		topRayHits = 0;

		// Side rays are spread vertically, so they use vertRayCount.
		for (int i = 0; i < vertRayCount; i++)
		{
			// Set origin of each horizontal ray
			Vector3 origin = transform.position + (Vector3.right * (m_halfHorizScale - 4)) + (Vector3.up * m_halfVertScale) + (Vector3.down * (m_dividedVertScale * i));

			// Give the ray a 2D RayCastHit
			RaycastHit2D hit = Physics2D.Raycast(origin, transform.right, m_horizRayLength, 1);

			// If that ray is hit set it to hit
			if (hit.collider != null)
			{
				rightRayHits++;

				if (showDebugRays)
				{
					Debug.DrawLine(origin, hit.point, Color.red);
				}
			}
			else{
				if (showDebugRays)
				{
					Debug.DrawLine(origin, origin + (transform.right * m_horizRayLength), Color.green);
				}
			}
		}

		for (int i = 0; i < vertRayCount; i++)
		{
			// Set origin of each horizontal ray
			Vector3 origin = transform.position - (Vector3.right * (m_halfHorizScale - 4)) + (Vector3.up * m_halfVertScale) + (Vector3.down * (m_dividedVertScale * i));

			// Give the ray a 2D RayCastHit
			RaycastHit2D hit = Physics2D.Raycast(origin, -transform.right, m_horizRayLength, 1);

			// If that ray is hit set it to hit
			if (hit.collider != null)
			{
				leftRayHits++;

				if (showDebugRays)
				{
					Debug.DrawLine(origin, hit.point, Color.red);
				}
			}
			else{
				if (showDebugRays)
				{
					Debug.DrawLine(origin, origin - (transform.right * m_horizRayLength), Color.green);
				}
			}
		}

		for (int i = 0; i < horizRayCount; i++)
		{
			// Set origin of each vertical ray
			Vector3 origin = transform.position + (Vector3.down * (m_halfVertScale - 4)) + (Vector3.left * m_halfHorizScale) + (Vector3.right * (m_dividedHorizScale * i));

			// Give the ray a 2D RayCastHit
			RaycastHit2D hit = Physics2D.Raycast(origin, -transform.up, m_vertRayLength, 1);

			// If that ray is hit set it to hit
			if (hit.collider != null)
			{
				bottomRayHits++;

				if (showDebugRays)
				{
					Debug.DrawLine(origin, hit.point, Color.red);
				}
			}
			else{
				if (showDebugRays)
				{
					Debug.DrawLine(origin, origin - (transform.up * m_vertRayLength), Color.green);
				}
			}
		}

		for (int i = 0; i < horizRayCount; i++)
		{
			// Set origin of each vertical ray
			Vector3 origin = transform.position + (Vector3.up * m_halfVertScale) + (Vector3.left * m_halfHorizScale) + (Vector3.right * (m_dividedHorizScale * i));

			// Give the ray a 2D RayCastHit
			RaycastHit2D hit = Physics2D.Raycast(origin, transform.up, m_vertRayLength, 1);

			// If that ray is hit set it to hit
			if (hit.collider != null)
			{
				topRayHits++;

				if (showDebugRays)
				{
					Debug.DrawLine(origin, hit.point, Color.red);
				}
			}
			else{
				if (showDebugRays)
				{
					Debug.DrawLine(origin, origin + (transform.up * m_vertRayLength), Color.green);
				}
			}
		}
	}

	#endregion
}
