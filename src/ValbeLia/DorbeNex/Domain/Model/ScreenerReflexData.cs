/*
 * Holds one screening reflex measurement (stimulus ear status, reflex frequency, result and an
 * intensity string) as properties created through a PropertyFactory, which also writes them out in
 * Serialize. Every constructor funnels into CtorHelper with a value chooser: one with no source
 * object for a new item, another instance for a copy, or an IObjectSource when reading back.
 * Property names are fixed once in the static constructor and reused as the key for each property.
 * CompareTo orders items by ReflexFrequency using the Stimulus ranking.
 */
using System;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public class ScreenerReflexData : ISerializable, IComparable
	{
		/// <summary>
		/// Stamped on the serializer as its Name, together with VersionValue, after the properties
		/// are written.
		/// </summary>
		public const string Moniker = "ScreeningReflexData";
		private const string VersionValue = "1.0";

		private PropertyFactory<ScreenerReflexData> propertyFactory;

		/// <summary>
		/// Filled by the static constructor, which the runtime runs before any instance
		/// constructor, so CtorHelper always sees these names set.
		/// </summary>
		public static readonly string StimulusEarStatusPropertyName;
		private Property<ScreeningStimulusEarStatus> stimulusEarStatusProperty;

		public static readonly string ReflexFrequencyPropertyName;
		private Property<Stimulus> reflexFrequencyProperty;

		public static readonly string ReflexResultPropertyName;
		private Property<ReflexTestResults> reflexResultProperty;

		public static readonly string IntensityPropertyName;
		private Property<string> intensityProperty;

		public ScreenerReflexData()
		{
			CtorHelper(new DelegateValueChooser<ScreenerReflexData>(null));
		}

		public ScreenerReflexData(ScreenerReflexData other)
		{
			CtorHelper(new DelegateValueChooser<ScreenerReflexData>(other.VerifyMandatoryArgument("other")));
		}

		public ScreenerReflexData(IObjectSource objectSource)
		{
			CtorHelper(new DeserializerValueChooser<ScreenerReflexData>(objectSource.VerifyMandatoryArgument("objectSource")));
		}

		/// <summary>
		/// Each property is registered under its name with a start value that the chooser picks
		/// through the matching lambda. With a copy source the lambda reads the other instance, and
		/// with an object source the DeserializerValueChooser supplies the value.
		/// </summary>
		private void CtorHelper(IValueChooser<ScreenerReflexData> initialTympanometryValueChooser)
		{
			propertyFactory = new PropertyFactory<ScreenerReflexData>();
			propertyFactory.CreateProperty(StimulusEarStatusPropertyName, out stimulusEarStatusProperty, initialTympanometryValueChooser.Choose(x => x.StimulusEarStatus));
			propertyFactory.CreateProperty(ReflexFrequencyPropertyName, out reflexFrequencyProperty, initialTympanometryValueChooser.Choose(x => x.ReflexFrequency));
			propertyFactory.CreateProperty(ReflexResultPropertyName, out reflexResultProperty, initialTympanometryValueChooser.Choose(x => x.ReflexResult));
			propertyFactory.CreateProperty(IntensityPropertyName, out intensityProperty, initialTympanometryValueChooser.Choose(x => x.Intensity));
		}

		public ScreeningStimulusEarStatus StimulusEarStatus
		{
			get { return stimulusEarStatusProperty.Value; }
			set { stimulusEarStatusProperty.Value = value; }
		}

		public Stimulus ReflexFrequency
		{
			get { return reflexFrequencyProperty.Value; }
			set { reflexFrequencyProperty.Value = value; }
		}

		public ReflexTestResults ReflexResult
		{
			get { return reflexResultProperty.Value; }
			set { reflexResultProperty.Value = value; }
		}

		public string Intensity
		{
			get { return intensityProperty.Value; }
			set { intensityProperty.Value = value; }
		}

		public void Serialize(ISerializer serializer)
		{
			// A null serializer writes nothing and raises no error.
			if (serializer == null)
			{
				return;
			}

			// Properties go first, then the Name and version are set on the same serializer.
			propertyFactory.Serialize(serializer);

			serializer.Name = Moniker;
			serializer.WriteVersion(VersionValue);
		}

		private static string GetPropertyName(Expression<Func<ScreenerReflexData, object>> propertyExpression)
		{
			return TypeUtil.GetPropertyName(propertyExpression);
		}

		static ScreenerReflexData()
		{
			StimulusEarStatusPropertyName = GetPropertyName(x => x.StimulusEarStatus);
			ReflexFrequencyPropertyName = GetPropertyName(x => x.ReflexFrequency);
			ReflexResultPropertyName = GetPropertyName(x => x.ReflexResult);
			IntensityPropertyName = GetPropertyName(x => x.Intensity);
		}

		public int CompareTo(Object other)
		{
			// Returns 0, meaning equal, when other is null, is not a ScreenerReflexData, or this
			// item has no frequency.
			if (other == null || !(other is ScreenerReflexData) || ReflexFrequency == null) // must not equal null
			{
				return 0;
			}

			// Ordering follows Stimulus.CompareTo, that is, threshold rank: this item at
			// Tone1000Hz (rank 1) against Tone4000Hz (rank 3) gives 1 - 3 = -2, so this item sorts
			// first.
			ScreenerReflexData otherData = other as ScreenerReflexData;

			// A null frequency on the other side makes Stimulus.CompareTo return 1, which puts it
			// before this item.
			return ReflexFrequency.CompareTo(otherData.ReflexFrequency);
		}
	}
}
