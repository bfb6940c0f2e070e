/*
 * Keeps the identity of a test session in one property, EntityId, which a PropertyFactory holds.
 * The three constructors differ only in where the first value comes from: a new session, a copy of
 * another session, or stored data. Each hands a chooser to CtorHelper, which creates the property.
 * Serialization, equality, hashing and text all go through that factory, and subclasses supply
 * IsSameKind.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;

namespace ValbeLia.IxtadorCore.Domain.ModelEntities
{
    /// <summary>
    /// The base of the facts about one test session; a subclass per domain names its kind.
    /// </summary>
    public abstract class SessionInfo : ISerializable
    {
        public const string EntityIdPropertyName = "EntityId";

        private PropertyFactory<SessionInfo> propertyFactory;
        private Property<Guid> entityIdProperty;

        /// <summary>
        /// A new session gets a new identity.
        /// </summary>
        protected SessionInfo()
        {
            // With no other object the chooser gives Guid.Empty, so the fresh Guid can only be set
            // after CtorHelper has created the property.
            CtorHelper(new DelegateValueChooser<SessionInfo>());
            entityIdProperty.Value = Guid.NewGuid();
        }

        /// <summary>
        /// A copy keeps the identity of the original.
        /// </summary>
        protected SessionInfo(SessionInfo other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // A null source would make the chooser give default values and quietly yield
            // Guid.Empty, so the null check above must come first.
            CtorHelper(new DelegateValueChooser<SessionInfo>(other));
        }

        protected SessionInfo(IObjectSource objectSource)
        {
            if (objectSource == null)
                throw new ArgumentNullException("objectSource");
            // The identity is read from the stored data under the name EntityId, and a missing
            // entry gives Guid.Empty.
            CtorHelper(new DeserializerValueChooser<SessionInfo>(objectSource));
        }

        private void CtorHelper(IValueChooser<SessionInfo> initialValueChooser)
        {
            propertyFactory = new PropertyFactory<SessionInfo>();
            // Choose returns a function of the property name: a copy reads the value from the
            // other object, and stored data looks it up by name.
            propertyFactory.CreateProperty(EntityIdPropertyName, out entityIdProperty, initialValueChooser.Choose(x => x.EntityId));
        }

        public Guid EntityId
        {
            get { return entityIdProperty.Value; }
            set { entityIdProperty.Value = value; }
        }

        public abstract bool IsSameKind(IKind other);

        public virtual void Serialize(ISerializer serializer)
        {
            // A null serializer writes nothing and raises no error.
            if (serializer == null)
                return;
            propertyFactory.Serialize(serializer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var that = obj as SessionInfo;
            // There is no check of the concrete type here, so equality rests on the factory's
            // comparison alone.
            return that != null && propertyFactory.Equals(that.propertyFactory);
        }

        public override int GetHashCode()
        {
            return propertyFactory.GetHashCode();
        }

        public override string ToString()
        {
            return propertyFactory.ToString();
        }
    }
}
