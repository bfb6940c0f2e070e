/*
 * Names the PC control modes an instrument can be in, as read and set through IPcControlMode.
 */
namespace ZALNERO.Common.GeneralHardware
{
    public enum PcControlMode
    {
        NoPcControl,
        TwoSided,
        InPcControl,
        Attended,
        Remote
    }
}
