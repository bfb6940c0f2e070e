using System;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Knows, for each stored moniker, how to build the object back from its stored state.
    /// </summary>
    public interface IObjectFactory
    {
        void Add(string moniker, Func<IObjectSource, object> constructor);

        /// <summary>
        /// Builds the object stored under the moniker from its stored state.
        /// </summary>
        object Create(string moniker, IObjectSource source);
    }
}
