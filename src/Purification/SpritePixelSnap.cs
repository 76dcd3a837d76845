/*
 * Places this object on a grid that follows its hierarchy root: every m_minTime seconds it rounds
 * the root's x and y to multiples of m_snapSize and adds the starting offset, so snap 0.5 and root
 * x 1.3 give 1.5 plus offset; between updates it holds the last snapped position.
 */
using UnityEngine;

//THIS SCRIPT IS TO CONTROL THE SPRITES VISUALS, THIS SCRIPT AFFECTS THE CHILDREN SPRITE BUFFERS

public class SpritePixelSnap : MonoBehaviour
{		

    public float m_snapSize = 1;
    public float m_minTime;

    public bool m_overwriteOffset;
    public float m_overwriteOffsetX;
    public float m_overwriteOffsetY;

    private float m_timerStart;
    private Vector3 m_myPos;
    private Vector3 m_startingOffset;
    private Transform m_parentPos;

	void Start () 
	{
        if (!m_overwriteOffset)
        {
            m_startingOffset = this.transform.localPosition;
        }
        else
        {
            m_startingOffset = new Vector3(m_overwriteOffsetX, m_overwriteOffsetY, this.transform.localPosition.z);
        }
        // Requires a parent; the hierarchy root is what gets tracked.
        m_parentPos = this.transform.parent.root;

        m_timerStart = Time.time;
        m_myPos = this.transform.position;
    }

	void Update ()	
	{
        if (Time.time > m_timerStart + m_minTime)
        {
            m_myPos = new Vector3(Mathf.Round(m_parentPos.transform.position.x / m_snapSize) * m_snapSize + m_startingOffset.x, Mathf.Round(m_parentPos.transform.position.y / m_snapSize) * m_snapSize + m_startingOffset.y, m_startingOffset.z);

            m_timerStart = Time.time;
        }
        this.transform.position = m_myPos;
    }
}
