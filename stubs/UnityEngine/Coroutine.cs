// Stand-in for Unity's Coroutine and yield instructions (UnityEngine): what a coroutine waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators, the innermost running, and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Routine, Load }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal float resumeTime;
        internal Coroutine waitingOn;
        internal AsyncOperation loading;
        internal bool done;
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

        /// <summary>Runs the innermost iterator to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            while (!done)
            {
                var routine = stack.Peek();
                if (!routine.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                object yielded = routine.Current;
                if (yielded is IEnumerator)
                {
                    stack.Push((IEnumerator)yielded);
                    continue;
                }
                waitingOn = yielded as Coroutine;
                if (waitingOn != null) { wait = Wait.Routine; }
                else if (yielded is AsyncOperation) { wait = Wait.Load; loading = (AsyncOperation)yielded; }
                else if (yielded is WaitForSeconds) { wait = Wait.Seconds; resumeTime = Time.time + ((WaitForSeconds)yielded).seconds; }
                else if (yielded is WaitForEndOfFrame) { wait = Wait.EndOfFrame; }
                else if (yielded is WaitForFixedUpdate) { wait = Wait.FixedUpdate; }
                else { wait = Wait.Frame; }
                return;
            }
        }
    }
}
