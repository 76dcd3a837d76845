using UnityEngine;

public class LD_mouthEatObject : MonoBehaviour
{
	public GameObject m_biteSuccessSound;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D (Collider2D triggerCollider)
	{
		// Each entry of a Pickupable into the mouth counts as one bite. It must carry LD_getEaten.
		if (triggerCollider.tag == "Pickupable")
		{
			LD_getEaten getEatenScript = triggerCollider.gameObject.GetComponent <LD_getEaten> ();
			getEatenScript.BiteTaken ();

			Instantiate (m_biteSuccessSound);
		}
	}
}
