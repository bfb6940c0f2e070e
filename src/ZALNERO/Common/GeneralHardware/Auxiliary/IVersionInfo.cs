/*
 * Exposes the hardware's firmware version as a System.Version.
 */
using System;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public interface IVersionInfo
    {
        Version FirmwareVersion { get; }
    }
}
