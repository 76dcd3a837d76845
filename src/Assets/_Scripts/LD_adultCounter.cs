/*
 * Shows on a TextMesh the static total from earlier levels plus the exit door's count for this
 * level. The door's count joins the static total only in NextScene, so nothing is counted twice.
 */
using UnityEngine;

public class LD_adultCounter : MonoBehaviour
{
	private GameObject m_exitDoor;
	private LD_exitLevel m_exitDoorScript;


	// Use this for initialization
	void Start ()
	{
		m_exitDoor = GameObject.Find ("LD_ExitDoor");
		m_exitDoorScript = m_exitDoor.GetComponent<LD_exitLevel> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		string textToPut;
		int currentCount = LD_sceneManager.m_adultTotalCount + m_exitDoorScript.m_adultCount;
		textToPut = currentCount.ToString ();
		GetComponent <TextMesh> ().text = textToPut;
	}
}
