// Stand-in for the Unity engine's LayerMask: layer names to numbers. The built-in names have their
// usual numbers; any other name gets the next free user layer (8..31) on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>();

        static LayerMask()
        {
            StandIn.Engine.Resetting += Clear;
            Clear();
        }

        private static void Clear()
        {
            _layers.Clear();
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
            for (int i = 0; i < builtIn.Length; i++)
            {
                if (builtIn[i] != null) _layers[builtIn[i]] = i;
            }
        }

        /// <summary>The layer number of a name; -1 for an empty name or when all 32 layers are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (string.IsNullOrEmpty(layerName)) return -1;
            if (_layers.TryGetValue(layerName, out layer)) return layer;
            for (layer = 8; layer < 32; layer++)
            {
                if (!_layers.ContainsValue(layer))
                {
                    _layers[layerName] = layer;
                    return layer;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
