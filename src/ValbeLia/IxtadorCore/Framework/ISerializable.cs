namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// An object that writes its state to a serializer.
    /// </summary>
    public interface ISerializable
    {
        void Serialize(ISerializer serializer);
    }
}
