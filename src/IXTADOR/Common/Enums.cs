namespace IXTADOR.Common
{
    /// <summary>
    /// How a test's results are shown.
    /// </summary>
    public enum ViewMode { Audiogram, Table }

    /// <summary>
    /// The direction of the audiogram's frequency axis.
    /// </summary>
    public enum GraphOrientation { Vertical, Horizontal }

    /// <summary>
    /// The market a protocol is made for; None when it is not bound to one.
    /// </summary>
    public enum RegionCode { None }
}
