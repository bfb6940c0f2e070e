using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// Creates the properties of one owner and keeps them in creation order, so serialization,
    /// equality, hashing and ToString cover every property without listing them again. A change
    /// to any property is reported to the handler given at construction.
    /// </summary>
    public class PropertyFactory<TOwner>
    {
        private readonly PropertyChangedEventHandler propertyChangedHandler;
        private readonly List<IFactoryProperty> properties = new List<IFactoryProperty>();

        public PropertyFactory()
            : this(null)
        {
        }

        public PropertyFactory(PropertyChangedEventHandler propertyChangedHandler)
        {
            this.propertyChangedHandler = propertyChangedHandler;
        }

        /// <summary>
        /// The chooser gets the property name and gives the initial value.
        /// </summary>
        public void CreateProperty<T>(string name, out Property<T> property, Func<string, T> initialValueChooser)
        {
            CreateProperty(name, out property, initialValueChooser == null ? default(T) : initialValueChooser(name));
        }

        /// <summary>
        /// A name that is already in use is accepted; both properties are kept.
        /// </summary>
        public void CreateProperty<T>(string name, out Property<T> property, T initialValue)
        {
            property = new Property<T>(name, initialValue, propertyChangedHandler);
            properties.Add(property);
        }

        /// <summary>
        /// Creates the property with the default value of T.
        /// </summary>
        public void CreateProperty<T>(string name, ref Property<T> property)
        {
            CreateProperty(name, out property, default(T));
        }

        /// <summary>
        /// Writes every property, in creation order, under its name.
        /// </summary>
        public void Serialize(ISerializer serializer)
        {
            foreach (var property in properties)
                property.Serialize(serializer);
        }

        public void ResetIsChanged()
        {
            foreach (var property in properties)
                property.ResetIsChanged();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var that = obj as PropertyFactory<TOwner>;
            return that != null && properties.SequenceEqual(that.properties);
        }

        public override int GetHashCode()
        {
            return properties.Cast<object>().CalculateHashCode();
        }

        public override string ToString()
        {
            return string.Join(", ", properties.Select(property => property.ToString()));
        }
    }
}
