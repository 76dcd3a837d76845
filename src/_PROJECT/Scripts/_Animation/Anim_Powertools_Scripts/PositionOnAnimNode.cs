/*
 * Each frame, moves this object to the world position that the other object's SpriteAnimNodes
 * reports for node m_nodeId.
 */
using UnityEngine;
using PowerTools;

public class PositionOnAnimNode : MonoBehaviour
{
    public GameObject m_objectWithNode;
    public int m_nodeId = 0;
    SpriteAnimNodes m_animNodes;

    private void Start()
    {
        m_animNodes = m_objectWithNode.GetComponent<SpriteAnimNodes>();
    }

    private void Update()
    {
        transform.position = m_animNodes.GetPosition(m_nodeId);
    }
}
