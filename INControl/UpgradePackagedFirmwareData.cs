using System;
using System.Threading;
using System.IO;

namespace DorroBex {
    internal class UpgradePackagedFirmwareData {

        /// <summary>
        /// Each Set releases one waiting thread and then resets, so one signal is used up by one
        /// wait.
        /// </summary>
        public AutoResetEvent ConnectedEvent { get; private set; } = new AutoResetEvent(false);
        public AutoResetEvent DisconnectedEvent { get; private set; } = new AutoResetEvent(false);
        public AutoResetEvent FlashFileUploadEvent { get; private set; } = new AutoResetEvent(false);
        public Type ConnectionType { get; private set; }
        public string ConnectionPort { get; private set; }
        public Stream ZipStream { get; private set; }

        public UpgradePackagedFirmwareData(Type connectionType, string connectionPort, Stream zipStream) {
            ConnectionType = connectionType;
            ConnectionPort = connectionPort;
            ZipStream = zipStream;
        }
    }
}
