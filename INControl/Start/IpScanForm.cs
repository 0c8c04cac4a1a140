/*
 * Scans the /24 around a chosen IPv4 address for devices and publishes what it finds. The
 * constructor fills the adapter list, and the Scan button calls the instance Scan. That method
 * disables the button and runs the static Scan on a worker thread. When the worker finishes, it
 * shows the results and stores them in IP.ConnectDeviceInfos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using DorroBex.Properties;
using ZALLETO;

namespace DorroBex {
    /// <summary>
    /// The IP Scan tool: asks every address of the chosen adapter's subnet (the /24 around the adapter's address)
    /// for a device on the IP link's command port and hands what answers to the port discovery through
    /// IP.ConnectDeviceInfos, so the devices appear in the project tree. With the ScanLoopbackOnly setting (the
    /// default) only loopback adapters are offered.
    /// </summary>
    public class IpScanForm : Form {
        private readonly ComboBox adapters = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button scan = new Button { Dock = DockStyle.Top, Text = "Scan" };
        private readonly ListBox devices = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Label status = new Label { Dock = DockStyle.Bottom, Height = 20 };

        public IpScanForm() {
            Text = "IP Scan";
            Size = new Size(360, 320);
            Controls.Add(devices);
            Controls.Add(scan);
            Controls.Add(adapters);
            Controls.Add(status);
            foreach (var n in NetworkInterface.GetAllNetworkInterfaces())
                foreach (var a in n.GetIPProperties().UnicastAddresses)
                    if (a.Address.AddressFamily == AddressFamily.InterNetwork && (!Settings.Default.ScanLoopbackOnly || IPAddress.IsLoopback(a.Address)))
                        adapters.Items.Add(new NetworkAdapterInfo(n, a.Address));
            if (adapters.Items.Count > 0)
                adapters.SelectedIndex = 0;
            scan.Click += async (s, e) => await Scan(adapters.SelectedItem as NetworkAdapterInfo);
        }

        internal async Task Scan(NetworkAdapterInfo adapter) {
            // If no adapter is selected, as when the list is empty, nothing happens.
            if (adapter == null)
                return;
            scan.Enabled = false;
            devices.Items.Clear();
            status.Text = "Scanning " + adapter + "...";
            // The await resumes on the UI thread, so the controls below can be changed directly.
            var found = await Task.Run(() => Scan(adapter.IpAddress));
            devices.Items.AddRange(found.ToArray());
            IP.ConnectDeviceInfos = found;
            status.Text = found.Count + " device(s) found";
            scan.Enabled = true;
        }

        private static List<ConnectDeviceInfo> Scan(IPAddress address) {
            var found = new List<ConnectDeviceInfo>();
            var ip = new IP { SkipDictionaryRead = true, SkipStream = true };
            byte[] b = address.GetAddressBytes();
            try {
                for (int host = 1; host < 255; host++) {
                    var candidate = new IPAddress(new byte[] { b[0], b[1], b[2], (byte)host });
                    lock (ip) {
                        if (ip.Open(candidate.ToString()))
                            found.Add(new ConnectDeviceInfo(candidate, ip.GetName()));
                        // Each candidate is closed after its check, whether it answered or not, so
                        // one connection object serves the whole loop.
                        ip.Close();
                    }
                }
            } finally {
                // Runs even if a probe throws, so the link's communication is stopped before the
                // exception leaves.
                ip.StopCommunications();
            }
            return found;
        }
    }
}
