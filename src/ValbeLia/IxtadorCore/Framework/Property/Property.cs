/*
 * Holds one value of an owner object together with a changed flag. The factory reaches each
 * property only through IFactoryProperty, so it can serialize them and reset their flags without
 * knowing T. Equals, GetHashCode and ToString all use AsSequence, so a collection value counts by
 * its items rather than by its reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.IxtadorCore.Framework.Property
{
    /// <summary>
    /// One named value of an object, created by a PropertyFactory. Setting a different value marks
    /// it changed and reports the change through the factory's handler. Two properties are equal
    /// when their values are; a sequence value is compared item by item.
    /// </summary>
    public class Property<T> : IFactoryProperty
    {
        private readonly PropertyChangedEventHandler propertyChangedHandler;
        private T value;

        internal Property(string name, T initialValue, PropertyChangedEventHandler propertyChangedHandler)
        {
            Name = name;
            value = initialValue;
            this.propertyChangedHandler = propertyChangedHandler;
        }

        public string Name { get; private set; }

        public bool IsChanged { get; private set; }

        public T Value
        {
            get { return value; }
            set
            {
                // Because AreEqual compares items, assigning a new list such as [1, 2] over an
                // equal [1, 2] neither marks the property changed nor raises the event.
                if (AreEqual(this.value, value))
                    return;
                this.value = value;
                // The flag stays set until the factory calls ResetIsChanged; setting the old value
                // back does not clear it.
                IsChanged = true;
                // The handler is null when the factory was built without one; the change is then
                // only recorded in IsChanged.
                if (propertyChangedHandler != null)
                    propertyChangedHandler(this, new PropertyChangedEventArgs(Name));
            }
        }

        void IFactoryProperty.Serialize(ISerializer serializer)
        {
            serializer.Write(Name, value);
        }

        void IFactoryProperty.ResetIsChanged()
        {
            IsChanged = false;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            // A property with a different T is never equal, even if its value matches.
            var that = obj as Property<T>;
            return that != null && AreEqual(value, that.value);
        }

        public override int GetHashCode()
        {
            var sequence = AsSequence(value);
            // Item hashes are combined so that values equal under AreEqual also hash alike.
            if (sequence != null)
                return sequence.Cast<object>().CalculateHashCode();
            return value == null ? 0 : value.GetHashCode();
        }

        public override string ToString()
        {
            var sequence = AsSequence(value);
            if (sequence != null)
                return string.Format("{0}=[{1}]", Name, string.Join(", ", sequence.Cast<object>()));
            return string.Format("{0}={1}", Name, value);
        }

        private static bool AreEqual(T left, T right)
        {
            var leftSequence = AsSequence(left);
            var rightSequence = AsSequence(right);
            if (leftSequence != null && rightSequence != null)
                return leftSequence.Cast<object>().SequenceEqual(rightSequence.Cast<object>());
            // This path is taken when either side is not a sequence, including when one side is
            // null.
            return EqualityComparer<T>.Default.Equals(left, right);
        }

        private static IEnumerable AsSequence(T candidate)
        {
            // Strings are left out so they compare and print as whole text, not character by
            // character.
            return candidate is string ? null : candidate as IEnumerable;
        }
    }

    /// <summary>
    /// What the factory does with each of its properties, whatever their value type.
    /// </summary>
    internal interface IFactoryProperty
    {
        void Serialize(ISerializer serializer);

        void ResetIsChanged();
    }
}
