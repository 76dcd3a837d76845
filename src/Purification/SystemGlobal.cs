/*
 * Holds inspector-set global colors on one persistent object reached through the static Get, with
 * an eColor enum whose names besides Null match the color fields.
 */
using UnityEngine;

public enum eColor
{
    Null,
    None,
    White,
    Bone,
    Red,
    BlueLight,
    BlueDark,
    BlueBlack
}

public class SystemGlobal : MonoBehaviour {

    public static SystemGlobal s_instance;
    public static SystemGlobal Get { get { return s_instance; } }

    [Header("Global Colors")]
    public Color m_colorNone;
    public Color m_colorWhite;
    public Color m_colorBone;
    public Color m_colorRed;
    public Color m_colorBlueLight;
    public Color m_colorBlueDark;
    public Color m_colorBlueBlack;

    void Start () {

        // The first instance to run Start becomes s_instance and any later one destroys its own
        // object; Get is null until one Start has run.
        if (s_instance == null)//create the script
        {
            s_instance = this;
        }
        else if (s_instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
	
	
	void Update () {
		
	}
}
