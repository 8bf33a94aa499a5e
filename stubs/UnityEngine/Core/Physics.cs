// Stand-in for Unity's Collider, BoxCollider and LayerMask (UnityEngine): plain values; there is no physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the layer the game's project adds.
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "UINoTouch", 8 },
        };

        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask _mask)
        {
            return _mask.m_mask;
        }

        public static implicit operator LayerMask(int _intVal)
        {
            LayerMask mask;
            mask.m_mask = _intVal;
            return mask;
        }

        /// <summary>
        /// Only the names in the fixed table resolve here, not the layers set in a project's
        /// settings; any other name gives -1, which Unity also returns for an undefined layer.
        /// </summary>
        public static int NameToLayer(string _layerName)
        {
            int layer;
            return _layerName != null && s_layers.TryGetValue(_layerName, out layer) ? layer : -1;
        }
    }
}
