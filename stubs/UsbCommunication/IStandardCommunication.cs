// Stand-in for the maker's communication contract, which its USB driver (UsbCommunication)
// implements. It lives here, beside the driver, because the driver's stand-in can't reference the
// product.
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.StandardCommunication
{
    public interface IStandardCommunication
    {
        event Action SurpriseRemoved;

        bool Connected { get; }

        long Serial { get; }

        IList<long> FindDevices();

        bool Connect(long serialnumber);

        void Disconnect();
    }
}
