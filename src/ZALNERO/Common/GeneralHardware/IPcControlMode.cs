/*
 * Gets or sets the PC control mode. TrySetPcControlMode is the form that reports success as a
 * bool.
 */
namespace ZALNERO.Common.GeneralHardware
{
    public interface IPcControlMode
    {
        PcControlMode PcControlMode { get; set; }

        bool TrySetPcControlMode(PcControlMode newPcControlMode);
    }
}
