// Stand-in for two of Unity's standard assets (not here): the cross-platform input manager with its
// virtual axes, and the GlobalFog image effect, a renderer, reduced to the setting the scripts write.
using System.Collections.Generic;
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> _axes = new Dictionary<string, VirtualAxis>();

        /// <summary>The registered virtual axis when it is not 0, else Input's axis.</summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis = VirtualAxisReference(name);
            return axis != null && axis.GetValue != 0 ? axis.GetValue : Input.GetAxis(name);
        }

        public static VirtualAxis VirtualAxisReference(string name)
        {
            VirtualAxis axis;
            return _axes.TryGetValue(name, out axis) ? axis : null;
        }

        internal static void Clear() { _axes.Clear(); }

        public class VirtualAxis
        {
            float _value;

            public VirtualAxis(string name) { _axes[name] = this; }

            public float GetValue { get { return _value; } }

            public void Update(float value) { _value = value; }
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
        public float heightDensity = 2.0f;
    }
}
