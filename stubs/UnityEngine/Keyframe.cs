// Stand-in for the Unity engine: one key of an AnimationCurve.
namespace UnityEngine
{
    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
