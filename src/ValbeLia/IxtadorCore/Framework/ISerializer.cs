namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Receives the state of one serialized object: its named values and the moniker it is stored
    /// under.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// The moniker of the serialized object, which the object factory is keyed by.
        /// </summary>
        string Name { get; set; }

        void Write<T>(string name, T value);
    }
}
