// Stand-in for the Unity engine (plain): coroutines and the yield instructions they wait on.
// The stand-in's Engine steps them once a frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool isInvoke;
        internal bool done;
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft = 2;
        internal Action onDone;
        private bool finished;

        public bool isDone => finished;

        /// <summary>
        /// While loading this reads 0.5, or 0.9 while scene activation is held back; Unity's value
        /// grows as loading goes on and stops at 0.9 until activation is allowed.
        /// </summary>
        public float progress => finished ? 1f : allowSceneActivation ? 0.5f : 0.9f;

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        /// <summary>
        /// Handlers added after Finish are never called here; Unity calls a handler added after
        /// completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            finished = true;
            onDone?.Invoke();
            completed?.Invoke(this);
        }

        internal bool Step()
        {
            if (finished)
            {
                return false;
            }
            if (framesLeft > 0)
            {
                framesLeft--;
            }
            if (framesLeft == 0 && allowSceneActivation)
            {
                Finish();
            }
            return !finished;
        }
    }
}
