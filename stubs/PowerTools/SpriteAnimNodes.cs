// A small working replacement for the PowerTools sprite animator's nodes (see SpriteAnim.cs): points on the
// sprite, set as offsets on the component, given back in world space through its transform.
using UnityEngine;

namespace PowerTools
{
    public class SpriteAnimNodes : MonoBehaviour
    {
        public Vector2[] m_nodeOffsets = new Vector2[0];

        public Vector3 GetPosition(int nodeId)
        {
            return transform.TransformPoint(m_nodeOffsets[nodeId]);
        }
    }
}
