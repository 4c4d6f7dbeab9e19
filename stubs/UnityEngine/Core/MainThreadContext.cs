// Stand-in machinery: Unity's main-thread SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in for Unity's main-thread SynchronizationContext: callbacks posted to it (WebClient's
    /// completed and progress events started during a frame) run on the frame loop, and an exception
    /// one throws is logged, as Unity does, instead of ending the process.
    /// </summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        internal static readonly MainThreadContext Instance = new MainThreadContext();

        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> m_Posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => m_Posted.Enqueue((d, state));

        /// <summary>Runs the callbacks posted so far.</summary>
        internal void RunPosted()
        {
            while (m_Posted.TryDequeue(out var item))
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
