/*
 * Each frame, copies a parent FlashSprite's flash state onto this renderer: its flash color while
 * the flag is on, otherwise the color read at Start.
 */
using UnityEngine;

public class FlashCape : MonoBehaviour
{
    public GameObject m_flashParent;
    FlashSprite m_parentFlashSprite;
    Renderer m_spriteRenderer;
    Color m_startingColor;

	// Use this for initialization
	void Start ()
    {
        m_parentFlashSprite = m_flashParent.GetComponent<FlashSprite>();
        m_spriteRenderer = gameObject.GetComponent<Renderer>();
        // Reading .material gives this renderer its own material instance.
        m_startingColor = m_spriteRenderer.material.GetColor("_Color");
    }

    // Update is called once per frame
    void Update ()
    {
        if (m_parentFlashSprite.m_flashOn == true)
        {
            m_spriteRenderer.material.SetColor("_Color", m_parentFlashSprite.m_flashColor);
        }
        else
        {
            m_spriteRenderer.material.SetColor("_Color", m_startingColor);
        }
    }
}
