/* Stands in for Unity's Coroutine and the yield instructions WaitForSeconds and WaitForEndOfFrame; Engine runs them. */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();   // nested enumerators, innermost on top
        internal bool done, eof;          // eof: waits for the end of the frame
        internal int frame;               // resumes in this frame or later
        internal float until;             // and not before this time (WaitForSeconds)
        internal AsyncOperation op;       // or when this is done
        internal Coroutine wait;          // or when this has finished

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
