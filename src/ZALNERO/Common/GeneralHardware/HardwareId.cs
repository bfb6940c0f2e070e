/*
 * Names the kinds of hardware, with six named values.
 */
namespace ZALNERO.Common.GeneralHardware
{
    public enum HardwareId
    {
        HighChart,
        HighChartAlt,
        HighChartCombo,
        HighChartUsb,
        AC640,
        AT235
    }
}
