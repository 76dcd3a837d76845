/*
 * Senses contact on each side of the player's box collider by casting short rays from evenly
 * spaced points along every edge and counting how many hit something. Start caches the box's half
 * sizes and the spacing between ray origins. Update resets the four public counts and recasts
 * every ray each frame, so the counts always describe the current frame. Optional debug lines show
 * hits in red and misses in green.
 */
using UnityEngine;

public class PlayerDetectors : MonoBehaviour
{
    /// <summary>
    /// Each count is the number of rays on that side that hit this frame. Left and right range from
    /// 0 to vertRayCount; top and bottom range from 0 to horizRayCount.
    /// </summary>
    [Header("Rays Hitting")]
    public int leftRayHits;
    public int rightRayHits;
    public int bottomRayHits;
    public int topRayHits;

    [Header("Deug")]
    public bool showDebugRays = true;
    [Header("Ray Count")]
    public int horizRayCount = 6;
    public int vertRayCount = 6;
    /// <summary>
    /// Rays reach 0.1 units past the box edge, so only colliders nearly touching it are counted.
    /// </summary>
    float m_horizRayLength = 0.1f;
    float m_vertRayLength = 0.1f;
    float m_halfHorizScale;
    float m_halfVertScale;
    float m_dividedHorizScale;
    float m_dividedVertScale;

    BoxCollider2D m_boxCollider;

	// Use this for initialization
	void Start ()
    {
        // This is a global Physics2D setting: a raycast starting inside a collider does not report
        // that collider, so rays starting on the player's own box edge do not hit it.
        Physics2D.queriesStartInColliders = false;
        m_boxCollider = GetComponent<BoxCollider2D>();
        m_halfHorizScale = m_boxCollider.size.x * 0.5f;
        m_halfVertScale = m_boxCollider.size.y * 0.5f;
        // Dividing by the count minus one puts the first and last rays on the box corners. For
        // example, width 1 with 6 rays spaces them 0.2 apart, at offsets -0.5, -0.3, …, 0.5.
        m_dividedHorizScale = m_boxCollider.size.x / (horizRayCount - 1);
        m_dividedVertScale = m_boxCollider.size.y / (vertRayCount - 1);
    }

    // Update is called once per frame
    void Update ()
    {
		//Reset rayhits to zero
        leftRayHits = 0;
        rightRayHits = 0;
        bottomRayHits = 0;
        topRayHits = 0;

		//FIRE RIGHT RAYS
		for (int i = 0; i < vertRayCount; i++)
        {
            
            // Right-side origins start at the top corner and step down the edge by the vertical
            // spacing.
            Vector3 rayOrigin = transform.position + Vector3.right * m_halfHorizScale + 
                Vector3.up * m_halfVertScale + Vector3.down * m_dividedVertScale * i;

			// Layer mask 1 limits the cast to layer 0.
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, transform.right, m_horizRayLength, 1);

			if (hit.collider != null)
			{
                rightRayHits++;

                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, hit.point, Color.red);
                }
			}
			if (hit.collider == null)
			{
                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + transform.right * m_horizRayLength, Color.green);
                }
			}
		}

        //FIRE LEFT RAYS
        for (int i = 0; i < vertRayCount; i++)
        {
            Vector3 rayOrigin = transform.position - Vector3.right * m_halfHorizScale + 
                Vector3.up * m_halfVertScale + Vector3.down * m_dividedVertScale * i;

			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, -transform.right, m_horizRayLength, 1);

			if (hit.collider != null)
			{
                leftRayHits++;

                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, hit.point, Color.red);
                }
			}
			if (hit.collider == null)
			{
                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin - transform.right * m_horizRayLength, Color.green);
                }
			}
		}

        //FIRE BOTTOM RAYS
        for (int i = 0; i < horizRayCount; i++)
        {
            Vector3 rayOrigin = transform.position + Vector3.down * m_halfVertScale + 
                Vector3.left * m_halfHorizScale + Vector3.right * m_dividedHorizScale * i;

			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, -transform.up, m_vertRayLength, 1);

			if (hit.collider != null)
			{
                bottomRayHits++;

                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, hit.point, Color.red);
                }
			}
			if (hit.collider == null)
			{
                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin - transform.up * m_vertRayLength, Color.green);
                }
			}
		}

        //FIRE TOP RAYS
        for (int i = 0; i < horizRayCount; i++)
        {
            Vector3 rayOrigin = transform.position + Vector3.up * m_halfVertScale + 
                Vector3.left * m_halfHorizScale + Vector3.right * m_dividedHorizScale * i;

			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, transform.up, m_vertRayLength, 1);

			if (hit.collider != null)
			{
                topRayHits++;

                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, hit.point, Color.red);
                }
			}
			if (hit.collider == null)
			{
                if (showDebugRays == true)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + transform.up * m_vertRayLength, Color.green);
                }
			}
		}
    }
}
