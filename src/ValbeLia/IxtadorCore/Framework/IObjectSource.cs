namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// The serialized state of one object, read value by value.
    /// </summary>
    public interface IObjectSource
    {
        /// <summary>
        /// Gives the value stored under name, or default(T) when there is none.
        /// </summary>
        void Choose<T>(string name, out T value);
    }
}
