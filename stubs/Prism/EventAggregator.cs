// Stand-in for Microsoft.Practices.Prism.PubSubEvents (not served by NuGet): the event
// aggregator and PubSubEvent<T> with the members this product calls.
namespace Microsoft.Practices.Prism.PubSubEvents
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Hands out one shared event object per event type.
	/// </summary>
	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}

	/// <summary>
	/// Keeps one instance of each event type it has been asked for.
	/// </summary>
	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (events)
			{
				EventBase existing;
				if (!events.TryGetValue(typeof(TEventType), out existing))
				{
					existing = new TEventType();
					events[typeof(TEventType)] = existing;
				}

				return (TEventType)existing;
			}
		}
	}

	/// <summary>
	/// The base of all events held by the aggregator.
	/// </summary>
	public abstract class EventBase
	{
	}

	/// <summary>
	/// An event with a payload of type <typeparamref name="TPayload"/>; subscribers are called
	/// synchronously on the publishing thread.
	/// </summary>
	public class PubSubEvent<TPayload> : EventBase
	{
		private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

		public void Subscribe(Action<TPayload> action)
		{
			lock (subscribers)
				subscribers.Add(action);
		}

		public void Unsubscribe(Action<TPayload> action)
		{
			lock (subscribers)
				subscribers.Remove(action);
		}

		public void Publish(TPayload payload)
		{
			List<Action<TPayload>> actions;
			lock (subscribers)
				actions = new List<Action<TPayload>>(subscribers);
			foreach (var action in actions)
				action(payload);
		}
	}
}
