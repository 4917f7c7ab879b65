// Stand-in for the Unity engine: [SerializeField], a non-public field that is saved and copied.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
