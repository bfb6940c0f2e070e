using System;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Describes an event of TSource by the delegates that add and remove a handler, so the event
    /// can be subscribed to through a value.
    /// </summary>
    public class EventInfo<TSource, THandler>
    {
        private readonly Action<TSource, THandler> add;
        private readonly Action<TSource, THandler> remove;

        public EventInfo(Action<TSource, THandler> add, Action<TSource, THandler> remove)
        {
            this.add = add;
            this.remove = remove;
        }

        public void Add(TSource source, THandler handler)
        {
            add(source, handler);
        }

        public void Remove(TSource source, THandler handler)
        {
            remove(source, handler);
        }
    }
}
