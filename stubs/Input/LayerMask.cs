// Engine stand-in: LayerMask, the engine's layer names (built-in layers plus the project's Walkable, Interactive, Invisible).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Walkable", "Interactive", "Invisible"
        };

        /// <summary>The layer's number, or -1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
    }
}
