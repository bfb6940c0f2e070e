namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Holds one value; derived classes may check or react to a new value in the setter.
    /// </summary>
    public class ValueHolder<T>
    {
        private T value;

        public ValueHolder(T initial)
        {
            value = initial;
        }

        public virtual T Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
