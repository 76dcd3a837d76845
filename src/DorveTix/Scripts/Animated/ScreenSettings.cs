using UnityEngine;

public class ScreenSettings : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Forces fullscreen once when this object starts, not every frame.
        Screen.fullScreen = true;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
