/*
 * Describes a stored session as device sync reads it: module, protocol name, creation date, side
 * and result. It also holds test names and test data as string arrays, and the session's raw
 * bytes.
 */
using System;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public interface IXmlSession
    {
        ModuleId ModuleId { get; }

        string ProtocolName { get; set; }

        DateTime CreateDate { get; }

        Side Side { get; }

        string Result { get; }

        string[] TestNames { get; }

        string[] TestData { get; }

        void ClearCache();

        byte[] Data { get; }
    }
}
