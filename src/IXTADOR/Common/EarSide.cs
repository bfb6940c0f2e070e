namespace IXTADOR.Common
{
    /// <summary>
    /// The side a stimulus is given to. Bone is the same value as Both.
    /// </summary>
    public enum EarSide { Undefined = -1, None, Left, Right, Both, Bone = Both }
}
