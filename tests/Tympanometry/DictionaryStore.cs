namespace GalvoTor.Tests.Tympanometry
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using ValbeLia.IxtadorCore.Framework;

	/// <summary>
	/// Test helper: a serializer that keeps each written value in a dictionary. A nested
	/// serializable value becomes a nested record, and a list becomes a list of stored values.
	/// </summary>
	internal sealed class DictionaryRecord : ISerializer
	{
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public string Name { get; set; }

		public static DictionaryRecord Of(ISerializable serializable)
		{
			var record = new DictionaryRecord();
			serializable.Serialize(record);
			return record;
		}

		public void Write<T>(string name, T value)
		{
			Values[name] = Store(value);
		}

		private static object Store(object value)
		{
			var serializable = value as ISerializable;
			if (serializable != null)
				return Of(serializable);
			var sequence = value as IEnumerable;
			if (sequence != null && !(value is string))
				return sequence.Cast<object>().Select(Store).ToList();
			return value;
		}
	}

	/// <summary>
	/// Test helper: reads a DictionaryRecord back. Nested records are built by the object factory
	/// from the moniker they were written under.
	/// </summary>
	internal sealed class DictionaryObjectSource : IObjectSource
	{
		private readonly DictionaryRecord record;
		private readonly IObjectFactory factory;

		public DictionaryObjectSource(DictionaryRecord record, IObjectFactory factory)
		{
			this.record = record;
			this.factory = factory;
		}

		public void Choose<T>(string name, out T value)
		{
			object stored;
			value = record.Values.TryGetValue(name, out stored) ? (T)Restore(stored, typeof(T)) : default(T);
		}

		private object Restore(object stored, Type type)
		{
			var nested = stored as DictionaryRecord;
			if (nested != null)
				return factory.Create(nested.Name, new DictionaryObjectSource(nested, factory));
			var items = stored as List<object>;
			if (items != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var itemType = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items)
					list.Add(Restore(item, itemType));
				return list;
			}
			return stored;
		}
	}
}
