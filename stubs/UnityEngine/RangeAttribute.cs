// Stand-in for the Unity engine: [Range], the inspector slider limits of a number field.
using System;

namespace UnityEngine
{
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
