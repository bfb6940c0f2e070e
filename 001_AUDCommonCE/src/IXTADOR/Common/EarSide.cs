namespace IXTADOR.Common
{
    /// <summary>
    /// The side a stimulus is given to. RIGHT is the same value as Right.
    /// </summary>
    public enum EarSide { Undefined = -1, None, Left, Right, Both, Bone, RIGHT = Right }
}
