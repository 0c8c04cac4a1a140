using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZALLETO
{
    //a queue (FIFO) implementation that supports timeouts in its dequeue method
    //all data is queued and dequeued in a thread-safe manner, to allow several
    //threads to both place data into the queue, and extract it
    public class TimeoutQueue<T> : Queue<T>
    {
        /// <summary>
        /// Private lock; Queue's own SyncRoot is not used, so only calls through these new members
        /// are synchronized.
        /// </summary>
        private readonly object SyncRoot = new object();

        public TimeoutQueue(IEnumerable<T> col) : base(col)
        {
        }

        public TimeoutQueue(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Members hidden with new are bypassed when the object is used as Queue&lt;T&gt;, losing
        /// locking and wakeups.
        /// </summary>
        public TimeoutQueue()
        {
        }

        /// <summary>
        /// Empties the queue
        /// </summary>
        new public void Clear()
        {
            lock (SyncRoot)
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Gets and removes an item from the queue
        /// </summary>
        /// <returns></returns>
        new public T Dequeue()
        {
            // -1 waits forever.
            return Dequeue(-1);
        }

        /// <summary>
        /// Gets and removes an item from the queue, waits if no item is available for 'timeout'
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public T Dequeue(TimeSpan timeout)
        {
            // Fractional milliseconds are truncated; spans beyond int range wait int.MaxValue ms.
            return Dequeue((int)Math.Min(timeout.TotalMilliseconds, int.MaxValue));
        }

        /// <summary>
        /// Gets and removes an item from the queue, waits if no item is available for 'timeout' ms
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public T Dequeue(int timeout)
        {
            lock (SyncRoot)
            {
                // Rechecked after each wake, since another consumer may take the item first. Each
                // wake waits only what is left of the timeout.
                var waited = System.Diagnostics.Stopwatch.StartNew();
                while (Count == 0)
                {
                    int left = timeout < 0 ? timeout : (int)Math.Max(0, timeout - waited.ElapsedMilliseconds);
                    // On timeout default(T) is returned, which for value types or null items
                    // cannot be told from a real item.
                    if (!Monitor.Wait(SyncRoot, left))
                        return default(T);
                }

                return base.Dequeue();
            }
        }

        /// <summary>
        /// Inserts an item into the queue
        /// </summary>
        /// <param name="item"></param>
        new public void Enqueue(T item)
        {
            lock (SyncRoot)
            {
                base.Enqueue(item);
                // Wakes one waiting consumer per enqueued item.
                Monitor.Pulse(SyncRoot);
            }
        }
    }
}
