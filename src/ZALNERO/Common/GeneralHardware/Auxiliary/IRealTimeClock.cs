/*
 * Reads and sets the instrument clock's date and time through a single property.
 */
using System;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public interface IRealTimeClock
    {
        DateTime DateTime { get; set; }
    }
}
