// Stand-in for the PC side of the maker's remote-object protocol. Over the simulated bus the
// instrument's objects are in this process, so the root object is handed over as it is.
using System;
using System.Collections.Generic;
using ZALNERO.Common.InterfaceRemoteControl;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;

namespace ZALNERO.Common.AutoRemoteStub
{
    public class RemoteControlClientSide
    {
        private IMasterInterface root;

        /// <param name="interfaces">The interfaces the protocol may carry.</param>
        public RemoteControlClientSide(IStandardCommunication communication, IEnumerable<Type> interfaces)
        {
            Communication = communication;
        }

        public IStandardCommunication Communication { get; private set; }

        /// <summary>
        /// Called once the link is up: fetches the instrument's root object.
        /// </summary>
        public void Connected()
        {
            root = FetchRoot();
        }

        public IMasterInterface GetRootObject()
        {
            return root ?? (root = FetchRoot());
        }

        /// <summary>
        /// Drops the objects fetched over the link.
        /// </summary>
        public void CleanUp()
        {
            root = null;
        }

        private IMasterInterface FetchRoot()
        {
            var usb = Communication as UsbCommunication.UsbCommunication;
            return usb == null ? null : usb.Device;
        }
    }
}
