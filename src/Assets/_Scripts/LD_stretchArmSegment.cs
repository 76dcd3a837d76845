using UnityEngine;

public class LD_stretchArmSegment : MonoBehaviour
{
	public Transform m_stretchTo;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		float distToStretchTo = Vector2.Distance (transform.position, m_stretchTo.position);
		// The y scale is half the distance, so a distance of 10 gives a scale of 5.
		transform.localScale = new Vector2 (1.0f, distToStretchTo / 2.0f);
	}
}
