using System;
using System.Collections.Generic;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Maps each moniker to the constructor that rebuilds an object stored under it.
    /// </summary>
    public class ObjectFactory : IObjectFactory
    {
        private readonly Dictionary<string, Func<IObjectSource, object>> constructors =
            new Dictionary<string, Func<IObjectSource, object>>();

        /// <summary>
        /// A second constructor for the same moniker replaces the first.
        /// </summary>
        public void Add(string moniker, Func<IObjectSource, object> constructor)
        {
            lock (constructors)
                constructors[moniker] = constructor;
        }

        /// <summary>
        /// An unknown moniker throws a <see cref="FrameworkException"/>.
        /// </summary>
        public object Create(string moniker, IObjectSource source)
        {
            Func<IObjectSource, object> constructor;
            lock (constructors)
            {
                if (!constructors.TryGetValue(moniker, out constructor))
                    throw new FrameworkException("No constructor for moniker {0}", moniker);
            }

            return constructor(source);
        }
    }
}
