/*
 * Creates SpiritHardware instances either from a raw numeric pid or from a HardwareId. The
 * HardwareId is first turned into a pid through a fixed lookup table. Optional additional types
 * are passed through unchanged in both cases.
 */
using ZALNERO.Common.GeneralHardware;
using System.Collections.Generic;
using System;

namespace ZALNERO.Spirit.SpiritHardware
{
    public class SpiritHardwareFactory
    {
        /// <summary>
        /// Only these four HardwareId values can be used with the HardwareId overload.
        /// </summary>
        private static readonly Dictionary<HardwareId, int> pidMap = new Dictionary<HardwareId, int>
            {
                {HardwareId.HighChart, 7},
                {HardwareId.HighChartAlt, 9},
                {HardwareId.HighChartCombo, 12},
                {HardwareId.HighChartUsb, 13}
            };

        public static IGeneralHardware CreateHardware(int pid, IEnumerable<Type> additionalTypes = null)
        {
            return new SpiritHardware(pid, additionalTypes);
        }

        public static IGeneralHardware CreateHardware(HardwareId hardwareId, IEnumerable<Type> additionalTypes = null)
        {
            // The dictionary indexer throws KeyNotFoundException for any HardwareId missing from
            // pidMap.
            return new SpiritHardware(pidMap[hardwareId], additionalTypes);
        }
    }
}
