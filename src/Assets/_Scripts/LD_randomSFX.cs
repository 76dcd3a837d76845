using UnityEngine;

public class LD_randomSFX : MonoBehaviour
{
	public GameObject[] m_audioClips;
	// Use this for initialization
	void Start ()
	{
		// The upper bound is exclusive, so exactly one clip is enabled and the rest disabled.
		int chooseNumber = Random.Range (0, m_audioClips.Length);

		for (int i = m_audioClips.Length - 1; i > -1; i--)
		{
			if (i == chooseNumber)
			{
				m_audioClips[i].SetActive (true);
			}

			else
			{
				m_audioClips[i].SetActive (false);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
