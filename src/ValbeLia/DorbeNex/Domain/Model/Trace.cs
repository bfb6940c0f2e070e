/*
 * Models one trace point as a decibel intensity, an amplitude and a reflex result, stored as
 * PropertyFactory properties keyed by names fixed in the static constructor. The three
 * constructors differ only in where start values come from: explicit intensity and amplitude
 * through a private Initializer, another trace, or an IObjectSource. Serialize writes the
 * properties, then the Name and version. ToString and GetHashCode also draw on the factory's
 * contents.
 */
using System;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public class Trace : ITrace, ISerializable
	{
		private const double MinimumChange = .02;

		public const string Moniker = "Trace";
		private const string VersionValue = "1.2";

		/// <summary>
		/// Set in the static constructor, which runs before any instance constructor, so CtorHelper
		/// registers each property under a filled-in name.
		/// </summary>
		public static readonly string IntensityPropertyName;
		public static readonly string AmplitudePropertyName;
		public static readonly string ReflexResultPropertyName;

		private PropertyFactory<ITrace> propertyFactory;

		private Property<Decibel> intensityProperty;
		private Property<double> amplitudeProperty;
		private Property<ReflexTestResults> reflexResultProperty;

		public Trace(Decibel intensity, double amplitude)
		{
			// Initializer carries the two arguments behind the ITrace interface, so the same
			// chooser lambdas used for copies can read them. Its ReflexResult is never set and so
			// starts at its type's default.
			Initializer initializer = new Initializer { Intensity = intensity, Amplitude = amplitude };
			CtorHelper(new DelegateValueChooser<ITrace>(initializer));
		}

		public Trace(Trace other)
		{
			CtorHelper(new DelegateValueChooser<ITrace>(other.VerifyMandatoryArgument("other")));
		}

		public Trace(IObjectSource objectSource)
		{
			CtorHelper(new DeserializerValueChooser<ITrace>(objectSource.VerifyMandatoryArgument("objectSource")));
		}

		/// <summary>
		/// Typed on ITrace rather than Trace, so that an Initializer, another Trace or a
		/// deserializer can each act as the value source.
		/// </summary>
		private void CtorHelper(IValueChooser<ITrace> initialValueChooser)
		{
			propertyFactory = new PropertyFactory<ITrace>();
			propertyFactory.CreateProperty(IntensityPropertyName, out intensityProperty, initialValueChooser.Choose(x => x.Intensity));
			propertyFactory.CreateProperty(AmplitudePropertyName, out amplitudeProperty, initialValueChooser.Choose(x => x.Amplitude));
			propertyFactory.CreateProperty(ReflexResultPropertyName, out reflexResultProperty, initialValueChooser.Choose(x => x.ReflexResult));
		}

		public Decibel Intensity
		{
			get { return intensityProperty.Value; }
			set { intensityProperty.Value = value; }
		}

		public double Amplitude
		{
			get { return amplitudeProperty.Value; }
			set { amplitudeProperty.Value = value; }
		}

		public ReflexTestResults ReflexResult
		{
			get { return reflexResultProperty.Value; }
			set { reflexResultProperty.Value = value; }
		}

		private static string GetPropertyName(Expression<Func<Trace, object>> propertyExpression)
		{
			return TypeUtil.GetPropertyName(propertyExpression);
		}

		static Trace()
		{
			IntensityPropertyName = GetPropertyName(x => x.Intensity);
			AmplitudePropertyName = GetPropertyName(x => x.Amplitude);
			ReflexResultPropertyName = GetPropertyName(x => x.ReflexResult);
		}

		public void Serialize(ISerializer serializer)
		{
			// A null serializer is ignored without error.
			if (serializer == null)
			{
				return;
			}

			propertyFactory.Serialize(serializer);

			serializer.Name = Moniker;
			serializer.WriteVersion(VersionValue);
		}

		public override bool Equals(Object obj)
		{
			if (this == obj)
			{
				return true;
			}

			Trace trace = obj as Trace;

			return trace != null
				&& base.Equals(obj)
				&& propertyFactory.Equals(trace.propertyFactory);
		}

		public override string ToString()
		{
			return StringUtil.CommaSeparate(base.ToString(), propertyFactory.ToString());
		}

		public override int GetHashCode()
		{
			return ObjectUtil.CalculateHashCode(base.GetHashCode(), propertyFactory.GetHashCode());
		}

		private class Initializer : ITrace
		{
			public Decibel Intensity { get; set; }
			public double Amplitude { get; set; }
			public ReflexTestResults ReflexResult { get; set; }
		}
	}
}
