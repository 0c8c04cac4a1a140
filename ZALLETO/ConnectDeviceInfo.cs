/*
 * Holds a remote device's address and name and formats them for display.
 */
using System.Net;

namespace ZALLETO {
    public class ConnectDeviceInfo
    {
        /// <summary>The IP address of the remote device.</summary>
        public IPAddress IpAddress { get; set; }

        /// <summary>The non-unique name of the remote device.</summary>
        public string Name { get; set; }

        public ConnectDeviceInfo()
        {
            this.IpAddress = IPAddress.Any;
            this.Name = string.Empty;
        }

        public ConnectDeviceInfo(IPAddress ipAddress, string deviceName)
        {
            this.IpAddress = ipAddress;
            this.Name = deviceName;
        }
        public override string ToString() {
            return (string.IsNullOrEmpty(this.Name)) ? $"{IpAddress}" : $"{{{Name}}} {IpAddress}";
        }
    }
}
