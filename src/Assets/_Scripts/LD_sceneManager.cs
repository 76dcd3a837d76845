/*
 * Keeps one scene manager alive across scene loads and stores the level index and the adults won
 * in finished levels in static fields. NextScene adds a level's count and loads the next build
 * index, so the build order must match the level order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LD_sceneManager : MonoBehaviour
{

	public static int m_level = 1;

	public static int m_adultTotalCount = 0;

	public static LD_sceneManager s_instance = null;
	public static LD_sceneManager Get
	{
		get
		{
			return s_instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The first instance becomes the singleton, and later duplicates destroy their own object.
		if (s_instance == null)
		{
			s_instance = this;
		}

		else if (s_instance != this)
		{
			Destroy (gameObject);
		}

		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void NextScene (int adultsToAdd)
	{
		m_adultTotalCount += adultsToAdd;
		m_level++;
		SceneManager.LoadScene (m_level);
	}
}
