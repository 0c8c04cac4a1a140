/*
 * Tests AmThread, whose worker waits through WaitForExitOrEventWaits on every event registered
 * with AddEventWait. The tests read the result codes in order: WAIT_TIMEOUT when nothing fires,
 * EVENT_WAIT plus the event's registration index when an event fires, and 0 once Stop is called.
 * The second test checks that Start can run the worker again after it has returned and been
 * stopped.
 */
using System.Collections.Generic;
using System.Threading;
using NUnit.Framework;
using Utils;

namespace INControl.Tests.Utils
{
    [TestFixture]
    public class AmThreadTests
    {
        [Test]
        public void WorkerIsWokenByAddedEventsTimesOutAndStops()
        {
            var results = new List<int>();
            var first = new AutoResetEvent(false);
            var second = new AutoResetEvent(false);
            var seen = new AutoResetEvent(false);
            // The variable is set to null first because the lambda reads it, and C# will not let a
            // lambda use a local that is not yet definitely assigned.
            AmThread thread = null;
            thread = new AmThread(() =>
            {
                int result;
                do
                {
                    // With a 300 ms limit, the first pass times out before the test sets any
                    // event.
                    result = thread.WaitForExitOrEventWaits(300);
                    lock (results) results.Add(result);
                    seen.Set();
                }
                while (result != 0);
            });
            // Registration order sets each event's index: first is EVENT_WAIT and second is
            // EVENT_WAIT + 1.
            thread.AddEventWait(first);
            thread.AddEventWait(second);
            thread.Start();
            Assert.IsTrue(seen.WaitOne(2000));
            second.Set();
            Assert.IsTrue(seen.WaitOne(2000));
            first.Set();
            Assert.IsTrue(seen.WaitOne(2000));
            thread.Stop();
            Assert.IsTrue(thread.IsExiting());
            // Setting second before first shows that the result names the event that fired, not
            // the first one registered.
            CollectionAssert.AreEqual(new[] { AmThread.WAIT_TIMEOUT, AmThread.EVENT_WAIT + 1, AmThread.EVENT_WAIT }, results.GetRange(0, 3));
            Assert.AreEqual(0, results[results.Count - 1]);
        }

        [Test]
        public void StartAfterTheWorkerReturnedAndWasStoppedWaitsAgain()
        {
            var results = new List<int>();
            var wake = new AutoResetEvent(false);
            var done = new AutoResetEvent(false);
            AmThread thread = null;
            thread = new AmThread(() =>
            {
                // Each run makes only one wait, so the worker returns after it.
                lock (results) results.Add(thread.WaitForExitOrEventWaits(2000));
                done.Set();
            });
            thread.AddEventWait(wake);
            foreach (int run in new[] { 1, 2 })
            {
                thread.Start();
                wake.Set();
                Assert.IsTrue(done.WaitOne(3000));
                // Each run is stopped before the next Start, so the second pass starts from a
                // stopped thread.
                thread.Stop();
            }
            CollectionAssert.AreEqual(new[] { AmThread.EVENT_WAIT, AmThread.EVENT_WAIT }, results);
        }
    }
}
