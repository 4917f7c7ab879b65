// Stand-in for the Unity engine: Coroutine, a running IEnumerator that Engine steps once a frame.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;

        // What the last yield waits for: a frame number, a game time, the fixed step, or another coroutine.
        internal int resumeFrame;
        internal float resumeTime;
        internal bool waitsForFixedStep;
        internal Coroutine waitsFor;
    }
}
