/*
 * Names the side that an IXmlSession reports, either Left or Right.
 */
namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public enum Side
    {
        Left,
        Right
    }
}
