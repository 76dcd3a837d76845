/*
 * Drives a shader colour property called "_Flash" on a sprite's renderer so that it blinks between
 * a flash colour and a transparent copy of that colour. Flash sets up to three phases, each with
 * its own colour, toggle rate and duration, and starts the first phase. Update switches to the
 * next phase when the current one's duration runs out, toggles m_flashOn every rate interval, and
 * writes the colour every frame.
 */
using UnityEngine;

public class FlashSprite : MonoBehaviour {

	public GameObject m_sprite;
	/// <summary>
	/// Looked up in Start from m_sprite, so Flash's effects appear only after Start has run.
	/// </summary>
	Renderer m_spriteRenderer;

	[HideInInspector]
	public Color m_flashColor;
	float m_flashRate;
	float m_flashDuration;
	Color m_flashColor2;
	float m_flashRate2;
	float m_flashDuration2;
	Color m_flashColor3;
	float m_flashRate3;
	float m_flashDuration3;
	/// <summary>
	/// Number of phases, 1 to 3, set by Flash.
	/// </summary>
	int m_flashQuantity;
	/// <summary>
	/// The 1-based index of the running phase. Update moves it past m_flashQuantity to end the
	/// flashing.
	/// </summary>
	int m_flashCurrent = 0;

	float m_flashLengthTimeStart;
	float m_flashRateTimeStart;
	bool m_flashing = false;
	[HideInInspector]
	public bool m_flashOn = false;


	void Start () 
	{
		// The renderer comes from m_sprite, not from this object.
		m_spriteRenderer = m_sprite.gameObject.GetComponent<Renderer>();
	}

	void Update () 
	{

		// check if we are even flashing at all
		if ( m_flashing == true && Time.time > m_flashLengthTimeStart + m_flashDuration)
		{
			m_flashCurrent ++;
			// Example: one phase with duration 0.4 and rate 0.1 ends after about 0.4 s, leaving
			// m_flashOn false and the sprite unflashed.
			if ( m_flashCurrent > m_flashQuantity)
			{
				m_flashing = false;
				m_flashOn = false;
			}
			else if ( m_flashCurrent == 2)
			{
				m_flashColor = m_flashColor2;
				m_flashRate = m_flashRate2;
				m_flashDuration = m_flashDuration2;
				m_flashing = true;
				m_flashOn = true;
				m_flashLengthTimeStart = Time.time;
				m_flashRateTimeStart = Time.time;
			}
			else if ( m_flashCurrent == 3)
			{
				m_flashColor = m_flashColor3;
				m_flashRate = m_flashRate3;
				m_flashDuration = m_flashDuration3;
				m_flashing = true;
				m_flashOn = true;
				m_flashLengthTimeStart = Time.time;
				m_flashRateTimeStart = Time.time;
			}
		}

		// check if it's time to flip the flash done this time
		if ( m_flashing == true && Time.time > m_flashRateTimeStart + m_flashRate)
		{
			// Each toggle restarts the rate timer. With rate 0.1 the state flips roughly every 0.1
			// s, counted in whole frames.
			m_flashOn = !m_flashOn;
			m_flashRateTimeStart = Time.time;
		}

		// flip the flash
		if ( m_flashOn )
			m_spriteRenderer.material.SetColor("_Flash", m_flashColor);
		else
			m_spriteRenderer.material.SetColor("_Flash", new Vector4(m_flashColor.r, m_flashColor.g, m_flashColor.b, 0));

	}

	/// <summary>
	/// Colours are chosen from SystemGlobal. Any eColor value not listed, including White and Null,
	/// gives white.
	/// </summary>
	public void Flash(eColor flashColor = eColor.White, float flashRate = 0.1f, float flashDuration = 0.4f, eColor flashColor2 = eColor.Null, float flashRate2 = 0.1f, float flashDuration2 = 0.4f, eColor flashColor3 = eColor.Null, float flashRate3 = 0.1f, float flashDuration3 = 0.4f)
	{
		m_flashQuantity = 1;

		// load colors	
		m_flashColor = SystemGlobal.Get.m_colorWhite;
		if ( flashColor == eColor.None)
			m_flashColor = SystemGlobal.Get.m_colorNone;
		if ( flashColor == eColor.Bone)
			m_flashColor = SystemGlobal.Get.m_colorBone;
		if ( flashColor == eColor.Red)
			m_flashColor = SystemGlobal.Get.m_colorRed;
		if ( flashColor == eColor.BlueLight)
			m_flashColor = SystemGlobal.Get.m_colorBlueLight;
		if ( flashColor == eColor.BlueDark)
			m_flashColor = SystemGlobal.Get.m_colorBlueDark;
		if ( flashColor == eColor.BlueBlack)
			m_flashColor = SystemGlobal.Get.m_colorBlueBlack;

		// set the first flash info
		m_flashColor2 = SystemGlobal.Get.m_colorWhite;
		if ( flashColor2 == eColor.None)
			m_flashColor2 = SystemGlobal.Get.m_colorNone;
		if ( flashColor2 == eColor.Bone)
			m_flashColor2 = SystemGlobal.Get.m_colorBone;
		if ( flashColor2 == eColor.Red)
			m_flashColor2 = SystemGlobal.Get.m_colorRed;
		if ( flashColor2 == eColor.BlueLight)
			m_flashColor2 = SystemGlobal.Get.m_colorBlueLight;
		if ( flashColor2 == eColor.BlueDark)
			m_flashColor2 = SystemGlobal.Get.m_colorBlueDark;
		if ( flashColor2 == eColor.BlueBlack)
			m_flashColor2 = SystemGlobal.Get.m_colorBlueBlack;

		// set the second flash info
		m_flashColor3 = SystemGlobal.Get.m_colorWhite;
		if ( flashColor3 == eColor.None)
			m_flashColor3 = SystemGlobal.Get.m_colorNone;
		if ( flashColor3 == eColor.Bone)
			m_flashColor3 = SystemGlobal.Get.m_colorBone;
		if ( flashColor3 == eColor.Red)
			m_flashColor3 = SystemGlobal.Get.m_colorRed;
		if ( flashColor3 == eColor.BlueLight)
			m_flashColor3 = SystemGlobal.Get.m_colorBlueLight;
		if ( flashColor3 == eColor.BlueDark)
			m_flashColor3 = SystemGlobal.Get.m_colorBlueDark;
		if ( flashColor3 == eColor.BlueBlack)
			m_flashColor3 = SystemGlobal.Get.m_colorBlueBlack;

		// add to flash quantity if there are extra flash settings
		if ( flashColor2 != eColor.Null)
			m_flashQuantity = 2;
		if ( flashColor2 != eColor.Null && flashColor3 != eColor.Null)
			m_flashQuantity = 3;

		m_flashRate = flashRate;
		m_flashDuration = flashDuration;
		m_flashRate2 = flashRate2;
		m_flashDuration2 = flashDuration2;
		m_flashRate3 = flashRate3;
		m_flashDuration3 = flashDuration3;

		// Calling this again restarts from phase 1 and replaces any flash in progress.
		m_flashing = true;
		m_flashOn = true;
		m_flashLengthTimeStart = Time.time;
		m_flashRateTimeStart = Time.time;
		m_flashCurrent = 1;
	}
}
