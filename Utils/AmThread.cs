using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Utils
{
    public class AmThread
    {
        /// <summary>Wait result of the first handle added with AddEventWait; index 0 is the exit event.</summary>
        public const int EVENT_WAIT = 1;
        /// <summary>Wait result when the time limit runs out.</summary>
        public const int WAIT_TIMEOUT = WaitHandle.WaitTimeout;

        Thread thread;
        ThreadStart threadStart;
        AutoResetEvent exitEvent;
        Boolean exiting;
        IList<EventWaitHandle> eventWaitHandles;

        public AmThread(ThreadStart threadStart)
        {
            this.threadStart = threadStart;
            this.exiting = false;

            this.exitEvent = new AutoResetEvent(false);
            this.eventWaitHandles = new List<EventWaitHandle>();
            this.eventWaitHandles.Add(this.exitEvent);
        }

        public void Start()
        {
            this.exiting = false;
            // A Stop that no wait consumed, e.g. after the last worker had returned, must not end the new one.
            this.exitEvent.Reset();
            // A new Thread is made on each Start because a finished Thread cannot be restarted.
            this.thread = new Thread(this.threadStart);
            this.thread.Start();
        }

        public void AddEventWait(EventWaitHandle eventWaitHandle)
        {
            this.eventWaitHandles.Add(eventWaitHandle);
        }

        public void ClearEventWaits()
        {
            // The exit event is put back at index 0 so Stop can still wake the worker after the
            // extra handles are removed.
            this.eventWaitHandles.Clear();
            this.eventWaitHandles.Add(this.exitEvent);
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public int WaitForExitOrEventWaits(Int32 millisecondsTimeout)
        {
            // The list is copied to an array on every call, so handles added or cleared later only
            // take effect on the next wait.
            // Index 0 is always the exit event, so a return of 0 means Stop was called; an index
            // of 1 or more is the handle added in that order, and
            // WaitHandle.WaitTimeout means the limit ran out.
            return WaitHandle.WaitAny(this.eventWaitHandles.ToArray(), millisecondsTimeout);
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public int WaitForExitOrEventWaits()
        {
            return WaitHandle.WaitAny(this.eventWaitHandles.ToArray());
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public int WaitForExitOrEventWaits(TimeSpan timeout)
        {
            return WaitHandle.WaitAny(this.eventWaitHandles.ToArray(), timeout);
            
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        public int WaitForExitOrEventWaits(TimeSpan timeout, Boolean exitContext)
        {
            return WaitHandle.WaitAny(this.eventWaitHandles.ToArray(), timeout, exitContext);
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.MayFail)]
        [System.Security.SecuritySafeCritical]
        public int WaitForExitOrEventWaits(Int32 millisecondsTimeout, Boolean exitContext)
        {
            return WaitHandle.WaitAny(this.eventWaitHandles.ToArray(), millisecondsTimeout, exitContext);
        }

        public Boolean IsExiting()
        {
            return exiting;
        }

        public void Stop()
        {
            // The flag is set before signalling so a worker woken by the event sees IsExiting
            // return true.
            this.exiting = true;
            // The auto-reset event stays signalled until one wait consumes it, so a Stop issued
            // before the worker reaches its wait is not lost.
            this.exitEvent.Set();
            if (this.thread != null && this.thread.IsAlive)
            {
                /// Give a small amount of time for the thread to exit
                Thread.Sleep(10);
                // Join has no time limit, so Stop blocks until the routine returns.
                this.thread.Join();
            }
        }
    }
}
