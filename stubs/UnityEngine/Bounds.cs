// Stand-in for the Unity engine: an axis-aligned box from its centre and half-size.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        /// <summary>
        /// Unlike Unity's Bounds, this stub has min but no max, Contains or Encapsulate.
        /// </summary>
        public Vector3 min => center - extents;

        public override string ToString()
        {
            return "Center: " + center + ", Extents: " + extents;
        }
    }
}
