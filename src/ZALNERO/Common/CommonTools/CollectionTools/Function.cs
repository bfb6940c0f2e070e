namespace ZALNERO.Common.CommonTools.CollectionTools
{
    /// <summary>
    /// Defines a method that converts an element from one type to another
    /// </summary>
    /// <typeparam name="T"> The type of the input element</typeparam>
    /// <typeparam name="TResult"> The type of the resulting element.</typeparam>
    public delegate TResult Function<T, TResult>(T value);
}
