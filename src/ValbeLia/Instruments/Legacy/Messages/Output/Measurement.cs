/*
 * Pairs a hearing level with a no-response flag, compares by both values and computes its hash
 * once when built.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Messages.Output
{
	public class Measurement
	{
		/// <summary>
		/// Cached safely because both properties are set only in the constructor.
		/// </summary>
		private readonly Int32 hashCode;

		public Measurement(Decibel hearingLevel, Boolean hasNoResponse)
		{
			HearingLevel = hearingLevel;
			HasNoResponse = hasNoResponse;
			hashCode = ObjectUtil.CalculateHashCode(hearingLevel, hasNoResponse);
		}

		public Decibel HearingLevel { get; private set; }

		public Boolean HasNoResponse { get; private set; }

		/// <summary>
		/// Returns defaultValue only when Convert throws; text that Convert maps to null still
		/// yields null, not the default.
		/// </summary>
		public static Measurement CreateMeasurement(String value, Measurement defaultValue = null)
		{
			try
			{
				return Convert(value);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static Measurement Convert(String value)
		{
			var hearingLevel = Decibel.Convert(value);
			if (hearingLevel != null)
			{
				// Every measurement parsed from text has HasNoResponse false.
				var hasNoResponse = false;
				return new Measurement(hearingLevel, hasNoResponse);
			}
			return null;
		}

		public override Boolean Equals(Object obj)
		{
			var that = obj as Measurement;
			if (that == null)
			{
				return false;
			}
			return (Equals(HearingLevel, that.HearingLevel)) &&
						 HasNoResponse == that.HasNoResponse;
		}

		public override Int32 GetHashCode()
		{
			return hashCode;
		}

		public override String ToString()
		{
			return String.Format("HearingLevel = {0}, HasNoResponse = {1}", HearingLevel, HasNoResponse);
		}
	}
}
