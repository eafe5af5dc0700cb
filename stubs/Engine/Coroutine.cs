// Engine stand-in: Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A scene load: progress 0, then 0.9 while waiting for allowSceneActivation, then done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, which also has a completed event and a priority, this
        /// stub has only isDone, progress and allowSceneActivation, so code that waits on completed
        /// gets no callback here.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Operation, Routine }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int readyFrame;
        internal double until;
        internal AsyncOperation operation;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
        internal void Resume()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    Stop();
                    foreach (Coroutine w in waiters) w.Resume();
                    return;
                }
                object y = routine.Current;
                readyFrame = Time.frameCount + 1;
                wait = Wait.Frame;
                switch (y)
                {
                    case Coroutine c when !c.done:
                        c.waiters.Add(this);
                        wait = Wait.Routine;
                        return;
                    case WaitForSeconds w:
                        wait = Wait.Time;
                        until = Engine.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame;
                        if (Engine.inStep && !Engine.inEndOfFrame) readyFrame = Time.frameCount;
                        return;
                    case AsyncOperation op:
                        wait = Wait.Operation;
                        operation = op;
                        return;
                    case IEnumerator nested:
                        Coroutine child = owner.StartCoroutine(nested);
                        if (child == null || child.done) continue;
                        child.waiters.Add(this);
                        wait = Wait.Routine;
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>Whether the awaited frame, time or operation has come (phase: the end-of-frame one or not).</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done || readyFrame > Time.frameCount) return false;
            switch (wait)
            {
                case Wait.Frame: return !endOfFrame;
                case Wait.Time: return !endOfFrame && Engine.time >= until - 1e-6;
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.Operation: return !endOfFrame && operation.isDone;
                default: return false;
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }
}
