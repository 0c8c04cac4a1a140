// Stand-in for an IP drive or controller, written for this project from the IP client's code
// (ZALLETO/IP.cs); it is not the device's firmware. It listens on TCP port 1001 of a
// loopback address, announces itself to 127.0.0.1:1003 and talks to nothing outside this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        const int CommandPort = 1001;
        const int DiscoveryPort = 1003;

        static Device device;
        static IPAddress address = IPAddress.Loopback;
        static int rebootSeconds = 3;
        static TcpListener listener;
        static readonly List<Socket> clients = new List<Socket>();
        static volatile bool rebooting;

        /// <summary>
        /// Options: --controller N (a controller with N axes), --name TEXT (the announced id and
        /// INFO name), --address A (a 127.x.x.x address), --reboot-seconds S (after a firmware upload),
        /// --global NAME=NUMBER (a global variable of the device's table; repeatable).
        /// </summary>
        public static int Main(string[] args)
        {
            int axes = 0;
            string name = null;
            var globals = new List<string>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--controller": axes = int.Parse(args[++i]); break;
                        case "--name": name = args[++i]; break;
                        case "--address": address = IPAddress.Parse(args[++i]); break;
                        case "--reboot-seconds": rebootSeconds = int.Parse(args[++i]); break;
                        case "--global": globals.Add(args[++i]); break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
                if (!IPAddress.IsLoopback(address) || axes < 0 || axes > 6)
                    throw new ArgumentException("the address must be a loopback address and the axes 0..6");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DeviceStandIn: " + e.Message);
                Console.Error.WriteLine("usage: DeviceStandIn.exe [--controller N] [--name TEXT] [--address 127.x.x.x] [--reboot-seconds S] [--global NAME=NUMBER]...");
                return 2;
            }
            device = new Device(name ?? (axes > 0 ? "StandIn Controller" : "StandIn Drive"), axes);
            try
            {
                foreach (string g in globals)
                    device.DefineGlobal(g.Substring(0, g.IndexOf('=')), g.Substring(g.IndexOf('=') + 1));
            }
            catch (Exception)
            {
                Console.Error.WriteLine("DeviceStandIn: --global takes NAME=NUMBER");
                return 2;
            }
            Listen();
            new Thread(Announce) { IsBackground = true }.Start();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void Listen()
        {
            listener = new TcpListener(address, CommandPort);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Console.WriteLine("DeviceStandIn '{0}' ({1}) listening on {2}:{3}", device.Name, device.Axes > 0 ? device.Axes + " axes" : "drive", address, CommandPort);
            TcpListener l = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Socket s = l.AcceptSocket();
                        lock (clients)
                            clients.Add(s);
                        new Thread(() => Serve(s)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped for a reboot.
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The 32-byte id datagram, every 100 ms, while the device is up.</summary>
        static void Announce()
        {
            byte[] id = new byte[32];
            Encoding.ASCII.GetBytes(device.Name, 0, Math.Min(31, device.Name.Length), id, 0);
            using (var udp = new UdpClient(new IPEndPoint(address, 0)))
            {
                var to = new IPEndPoint(IPAddress.Loopback, DiscoveryPort);
                while (true)
                {
                    try
                    {
                        if (!rebooting)
                            udp.Send(id, id.Length, to);
                    }
                    catch (SocketException)
                    {
                    }
                    Thread.Sleep(100);
                }
            }
        }

        static void Serve(Socket s)
        {
            int seen;
            lock (device)
                seen = device.GlobalsVersion;
            try
            {
                while (true)
                {
                    // 4 ASCII command, UInt16 sequence, UInt32 length, payload.
                    byte[] head = Read(s, 10);
                    byte[] payload = Read(s, (int)BitConverter.ToUInt32(head, 6));
                    byte err;
                    byte[] data;
                    uint axstat;
                    byte gib;
                    bool reboot;
                    lock (device)
                    {
                        string cmd = Encoding.ASCII.GetString(head, 0, 4);
                        data = device.Handle(cmd, payload, out err);
                        axstat = device.AxisStatus();
                        if (cmd == "GLOB")
                            seen = device.GlobalsVersion;
                        gib = seen != device.GlobalsVersion ? (byte)0x40 : (byte)0;
                        reboot = device.FirmwareUploaded != null;
                    }
                    var reply = new List<byte> { (byte)(axstat >> 16), (byte)(axstat >> 8), (byte)axstat, gib, 0, err, head[4], head[5] };
                    reply.AddRange(BitConverter.GetBytes((uint)data.Length));
                    reply.AddRange(data);
                    s.Send(reply.ToArray());
                    if (reboot && !rebooting)
                    {
                        rebooting = true;
                        new Thread(Reboot) { IsBackground = true }.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (clients)
                    clients.Remove(s);
                s.Close();
            }
        }

        static byte[] Read(Socket s, int n)
        {
            byte[] b = new byte[n];
            for (int p = 0; p < n; )
            {
                int k = s.Receive(b, p, n - p, SocketFlags.None);
                if (k == 0)
                    throw new IOException("closed");
                p += k;
            }
            return b;
        }

        /// <summary>
        /// After a firmware upload the device programs the image and restarts: its connections
        /// drop, it is silent for the reboot time, then it listens and announces again.
        /// </summary>
        static void Reboot()
        {
            Thread.Sleep(500);
            Console.WriteLine("DeviceStandIn rebooting");
            listener.Stop();
            lock (clients)
                foreach (Socket c in clients.ToList())
                {
                    try
                    {
                        c.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    {
                    }
                    c.Close();
                }
            lock (device)
                device.Reboot();
            Thread.Sleep(rebootSeconds * 1000);
            Listen();
            rebooting = false;
        }
    }
}
