using UnityEngine;

public class FlipBasedOnSprite : MonoBehaviour 
{
	public Transform m_sprite;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The x scale is forced to exactly ±1, and zero counts as facing left.
		if ( m_sprite.localScale.x > 0 )
		{
			transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
		}
		else
		{
			transform.localScale = new Vector3(-1, transform.localScale.y , transform.localScale.z);
		}
	}
}
