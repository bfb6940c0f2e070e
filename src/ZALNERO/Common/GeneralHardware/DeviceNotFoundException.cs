/*
 * Adds no members to Exception, so only its type sets it apart from other failures.
 */
using System;

namespace ZALNERO.Common.GeneralHardware
{
    public class DeviceNotFoundException : Exception
    {
    }
}
