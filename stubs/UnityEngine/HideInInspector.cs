// Stand-in for the Unity engine: [HideInInspector], a serialized field the inspector does not show.
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }
}
