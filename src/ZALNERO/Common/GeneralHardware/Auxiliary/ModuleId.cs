/*
 * Names the module that a stored session belongs to. Spiro is its only value.
 */
namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public enum ModuleId
    {
        Spiro
    }
}
