using System;
using System.ComponentModel;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;

namespace ValbeLia.IxtadorCore.Domain.ModelEntities
{
    /// <summary>
    /// The base of every test result: its identity and the instrument it came from. Subclasses
    /// add their own properties and include this part in serialization, equality and snapshots
    /// through the base members.
    /// </summary>
    public abstract class Test : NotifyPropertyChanged, ITest, ISerializable
    {
        public const string EntityIdPropertyName = "EntityId";
        public const string InstrumentDescriptionPropertyName = "InstrumentDescription";
        public const string InstrumentSerialNumberPropertyName = "InstrumentSerialNumber";

        private PropertyFactory<Test> propertyFactory;
        private Property<Guid> entityIdProperty;
        private Property<string> instrumentDescriptionProperty;
        private Property<string> instrumentSerialNumberProperty;

        /// <summary>
        /// Raised with the property name after any property of the test, this part or a
        /// subclass's, has changed.
        /// </summary>
        public event Action<string> MyPropertyChanged;

        /// <summary>
        /// A new test gets a new identity.
        /// </summary>
        protected Test()
        {
            CtorHelper(new DelegateValueChooser<Test>());
            entityIdProperty.Value = Guid.NewGuid();
            ResetIsChanged();
        }

        /// <summary>
        /// A copy keeps the identity of the original.
        /// </summary>
        protected Test(Test other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            CtorHelper(new DelegateValueChooser<Test>(other));
        }

        protected Test(IObjectSource objectSource)
        {
            if (objectSource == null)
                throw new ArgumentNullException("objectSource");
            CtorHelper(new DeserializerValueChooser<Test>(objectSource));
        }

        private void CtorHelper(IValueChooser<Test> initialValueChooser)
        {
            propertyFactory = new PropertyFactory<Test>(OnPropertyChangedEvent);
            propertyFactory.CreateProperty(EntityIdPropertyName, out entityIdProperty, initialValueChooser.Choose(x => x.EntityId));
            propertyFactory.CreateProperty(InstrumentDescriptionPropertyName, out instrumentDescriptionProperty, initialValueChooser.Choose(x => x.InstrumentDescription));
            propertyFactory.CreateProperty(InstrumentSerialNumberPropertyName, out instrumentSerialNumberProperty, initialValueChooser.Choose(x => x.InstrumentSerialNumber));
        }

        public Guid EntityId
        {
            get { return entityIdProperty.Value; }
            set { entityIdProperty.Value = value; }
        }

        public string InstrumentDescription
        {
            get { return instrumentDescriptionProperty.Value; }
            set { instrumentDescriptionProperty.Value = value; }
        }

        public string InstrumentSerialNumber
        {
            get { return instrumentSerialNumberProperty.Value; }
            set { instrumentSerialNumberProperty.Value = value; }
        }

        public abstract string TestDescription { get; }

        public abstract bool IsSameKind(IKind other);

        public abstract ITest Clone();

        public virtual void Serialize(ISerializer serializer)
        {
            if (serializer == null)
                return;
            propertyFactory.Serialize(serializer);
        }

        /// <summary>
        /// The state of this part as text; subclasses append their own.
        /// </summary>
        public virtual string CreateStateSnapshot()
        {
            return propertyFactory.ToString();
        }

        public void ResetIsChanged()
        {
            propertyFactory.ResetIsChanged();
        }

        /// <summary>
        /// MyPropertyChanged runs first, so a subclass updates the values that depend on the
        /// change before PropertyChanged listeners are told.
        /// </summary>
        protected override void OnPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            var handler = MyPropertyChanged;
            if (handler != null)
                handler(e.PropertyName);
            base.OnPropertyChangedEvent(sender, e);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var that = obj as Test;
            return that != null && GetType() == that.GetType() && propertyFactory.Equals(that.propertyFactory);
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
