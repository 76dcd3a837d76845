/*
 * Works as a level exit. When a Player-tagged collider enters, it plays a sound and a bounce.
 * About 0.4 s later it asks the scene manager to load the next level, passing m_adultCount, which
 * LD_adult instances raise as they are won over.
 */
using UnityEngine;

public class LD_exitLevel : MonoBehaviour
{
	public GameObject m_actionSound;
	public int m_adultCount;
	bool m_exiting = false;
	float m_exitTimer = 0.0f;
	private GameObject sceneManager;
	LD_sceneManager sceneManagerScript;
	private ScaleBounceSprite m_scaleBounce;

	// Use this for initialization
	void Start ()
	{
		sceneManager = GameObject.Find ("LD_SceneManager");
		sceneManagerScript = sceneManager.GetComponent<LD_sceneManager> ();
		m_scaleBounce = GetComponent<ScaleBounceSprite> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_exiting)
		{
			m_exitTimer += Time.deltaTime;
		}

		if (m_exitTimer > 0.4f)
		{
			sceneManagerScript.NextScene (m_adultCount);
		}
	}

	void OnTriggerEnter2D (Collider2D triggerCollider)
	{
		if (triggerCollider.tag == "Player")
		{
			Instantiate (m_actionSound);

			m_exiting = true;
			m_scaleBounce.ScaleBounce (-0.02f, 0.01f, 0.1f, 0.04f, -0.005f, 0.2f);
		}
	}
}
