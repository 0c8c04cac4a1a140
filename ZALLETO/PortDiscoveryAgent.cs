using Container;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Serialization;

namespace ZALLETO
{
    /// <summary>
    /// Polls the port list on a background worker and raises Discovered whenever a port appears or
    /// has been missing longer than MaxAge.
    /// </summary>
    public class PortDiscoveryAgent
    {
        /// <summary>
        /// A port not reported for more than 5 seconds is dropped; with a poll about every 2.2
        /// seconds that allows roughly two missed polls.
        /// </summary>
        internal static TimeSpan MaxAge = new TimeSpan(0,0,0,5);

        #region DiscoverEvent
        public event DiscoveredHandler Discovered;

        #endregion

        #region Member Variables
        internal readonly BackgroundWorker worker = new BackgroundWorker();
        internal Dictionary<string, Type> LastPorts = new Dictionary<string, Type>();
        internal Dictionary<string, DateTime> LastSeen = new Dictionary<string, DateTime>();
        #endregion

        public PortDiscoveryAgent()
        {
            // set up the worker object to actively search for ports every 2 seconds
            var count = 10;
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += (sender, args) =>
            {
                // Sleeping in 200 ms steps rather than the whole interval lets a cancel take
                // effect within one tick.
                while (!worker.CancellationPending)
                {
                    count++;
                    if (count > 10)
                    {
                        count = 0;
                        try
                        {
                            // look for all ports
                            var Ports = IALLNET.Ports;

                            // process the port discoveries
                            UpdatePorts(Ports);
                        }
                        catch (Exception e)
                        {
                            // A failed poll or handler must not end the worker; the next poll runs as
                            // usual.
                            Logger.Log.E(typeof(PortDiscoveryAgent).Name, "Port discovery failed.", e);
                        }
                    }

                    // sleep a while
                    Thread.Sleep(200);
                }
            };
        }

        ~PortDiscoveryAgent()
        {
            // Waits for the worker loop to see the cancel flag; the loop exits within about one
            // 200 ms sleep.
            worker.CancelAsync();
            while (worker.IsBusy)
                Thread.Sleep(250);
        }

        #region Methods
        /// <summary>
        /// start the discovery
        /// </summary>
        public void Start()
        {
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// stop the discovery; the worker ends within one 200 ms sleep
        /// </summary>
        public void Stop()
        {
            worker.CancelAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so Discovered handlers are also called on that thread.
        /// </summary>
        internal void UpdatePorts(Dictionary<string, Type> Ports)
        {
            var Changed = false;

            // add new ports, and update 'last seen' time
            foreach (var P in Ports)
            {
                if (!LastPorts.ContainsKey(P.Key))
                {
                    LastPorts[P.Key] = P.Value;
                    Changed = true;
                }

                // Refreshed for every reported port, new or known, so a port present each poll
                // never ages out.
                LastSeen[P.Key] = DateTime.Now;
            }

            // Keys are collected first because LastPorts cannot be changed while it is being
            // enumerated.
            var RemovePort = new List<string>();
            var Now = DateTime.Now;
            // remove missing ports
            foreach (var P in LastPorts)
            {
                if ((Now - LastSeen[P.Key]) > MaxAge)
                    RemovePort.Add(P.Key);
            }


            // remove all the removed ports
            foreach (var S in RemovePort)
            {
                LastPorts.Remove(S);
                LastSeen.Remove(S);
            }

            // generate change events if any were removed
            if ((RemovePort.Count > 0) | Changed)
                OnDiscovered(new Dictionary<string, Type>(LastPorts));
        }

        internal void OnDiscovered(Dictionary<string, Type> Ports)
        {
            // Read once, so a handler removed on another thread meanwhile cannot leave it null.
            var discovered = Discovered;
            if (discovered == null)
                return;

            // Handlers receive a copy of LastPorts, which the next poll changes in place.
            discovered(Ports);
        }
        #endregion
    }
}
