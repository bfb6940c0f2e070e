// Part of the USB driver's stand-in: the simulated bus. A simulated instrument is plugged in
// under its product id and serial number, and UsbCommunication links to it from here.
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.InterfaceRemoteControl;
using ZALNERO.Common.UsbCommunication;

namespace Stubs
{
    public static class UsbBus
    {
        private static readonly object Sync = new object();
        private static readonly List<Port> Ports = new List<Port>();

        /// <summary>
        /// Plugs an instrument in; device is the root object its remote-control side serves.
        /// </summary>
        public static void PlugIn(int pid, long serial, IMasterInterface device)
        {
            lock (Sync)
            {
                Ports.Add(new Port(pid, serial, device));
            }
        }

        /// <summary>
        /// Unplugs an instrument; every link to it reports a surprise removal.
        /// </summary>
        public static void Unplug(IMasterInterface device)
        {
            List<UsbCommunication> links = new List<UsbCommunication>();
            lock (Sync)
            {
                foreach (var port in Ports.Where(p => p.Device == device).ToList())
                {
                    port.PluggedIn = false;
                    links.AddRange(port.Links);
                    port.Links.Clear();
                    Ports.Remove(port);
                }
            }

            foreach (var link in links)
            {
                link.OnSurpriseRemoved();
            }
        }

        internal static IList<long> FindDevices(int pid)
        {
            lock (Sync)
            {
                return Ports.Where(p => p.Pid == pid).Select(p => p.Serial).ToList();
            }
        }

        internal static Port Open(int pid, long serial, UsbCommunication link)
        {
            lock (Sync)
            {
                var port = Ports.FirstOrDefault(p => p.Pid == pid && (serial == 0 || p.Serial == serial));
                if (port != null)
                {
                    port.Links.Add(link);
                }

                return port;
            }
        }

        internal static void Close(Port port, UsbCommunication link)
        {
            lock (Sync)
            {
                port.Links.Remove(link);
            }
        }

        internal sealed class Port
        {
            public Port(int pid, long serial, IMasterInterface device)
            {
                Pid = pid;
                Serial = serial;
                Device = device;
                PluggedIn = true;
                Links = new List<UsbCommunication>();
            }

            public int Pid { get; private set; }

            public long Serial { get; private set; }

            public IMasterInterface Device { get; private set; }

            public bool PluggedIn { get; set; }

            public List<UsbCommunication> Links { get; private set; }
        }
    }
}
