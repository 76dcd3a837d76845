/*
 * Escape toggles a quit prompt on and off, and while the prompt shows, Space closes the
 * application.
 */
using UnityEngine;

public class LD_quit : MonoBehaviour
{

	public GameObject m_visuals;

	private bool m_visualsShowing = false;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown ("escape"))
		{
			if (m_visualsShowing)
			{
				m_visuals.SetActive (false);
				m_visualsShowing = false;
			}

			else if (!m_visualsShowing)
			{
				m_visuals.SetActive (true);
				m_visualsShowing = true;
			}
		}

		// This runs after the toggle, so pressing Escape and Space in the same frame opens the
		// prompt and quits.
		if (m_visualsShowing && Input.GetKeyDown ("space"))
		{
			Application.Quit ();
		}

	}

}
