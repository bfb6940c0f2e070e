// Stand-in for the maker's USB driver. It links to the instruments plugged into the simulated
// bus (Stubs.UsbBus) instead of real USB hardware.
using System;
using System.Collections.Generic;
using System.Threading;
using Stubs;
using ZALNERO.Common.InterfaceRemoteControl;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public class UsbCommunication : IStandardCommunication
    {
        private readonly int pid;
        private UsbBus.Port port;

        public UsbCommunication(int pid)
        {
            this.pid = pid;
        }

        public static int SlowestTransferRate { get; set; }

        public static int MinimalBulkSize { get; set; }

        /// <summary>
        /// Asked whether to go on waiting when an answer is late. Nothing is late on the simulated
        /// bus, so it is kept only.
        /// </summary>
        public Func<WaitHandle, bool> TimeoutHandler { get; set; }

        public event Action SurpriseRemoved;

        public bool Connected
        {
            get
            {
                var current = port;
                return current != null && current.PluggedIn;
            }
        }

        /// <summary>
        /// The serial number of the linked instrument, 0 when there is none.
        /// </summary>
        public long Serial
        {
            get
            {
                var current = port;
                return current == null ? 0 : current.Serial;
            }
        }

        internal IMasterInterface Device
        {
            get
            {
                var current = port;
                return current != null && current.PluggedIn ? current.Device : null;
            }
        }

        public IList<long> FindDevices()
        {
            return UsbBus.FindDevices(pid);
        }

        /// <summary>
        /// Links to the instrument with this serial number, or to the first one with the product
        /// id when the serial number is 0.
        /// </summary>
        public bool Connect(long serialnumber)
        {
            Disconnect();
            port = UsbBus.Open(pid, serialnumber, this);
            return port != null;
        }

        public void Disconnect()
        {
            var current = port;
            port = null;
            if (current != null)
            {
                UsbBus.Close(current, this);
            }
        }

        internal void OnSurpriseRemoved()
        {
            port = null;
            var handler = SurpriseRemoved;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
