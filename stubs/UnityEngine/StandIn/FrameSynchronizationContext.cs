// Stand-in engine (not a Unity API): the main thread's synchronization context, as Unity has one.
// Continuations posted to it run in the frame loop; it counts the async void operations still
// running (such as a save on a background task), so the host can let them finish before it exits.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.StandIn
{
    public sealed class FrameSynchronizationContext : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> posted = new Queue<(SendOrPostCallback, object)>();
        private int running;

        /// <summary>The async operations started on the main thread that have not finished yet.</summary>
        public int Running => Volatile.Read(ref running);

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (posted)
            {
                posted.Enqueue((d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state) => d(state);

        /// <summary>Runs what was posted; called once a frame on the main thread.</summary>
        public void RunPosted()
        {
            while (true)
            {
                (SendOrPostCallback callback, object state) next;
                lock (posted)
                {
                    if (posted.Count == 0)
                    {
                        return;
                    }
                    next = posted.Dequeue();
                }
                try
                {
                    next.callback(next.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Waits (running what is posted) until no async operation is running, at most the timeout.</summary>
        public void WaitIdle(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            do
            {
                RunPosted();
                if (Running == 0)
                {
                    return;
                }
                Thread.Sleep(5);
            }
            while (DateTime.UtcNow < end);
        }
    }
}
