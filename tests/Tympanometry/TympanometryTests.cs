/*
 * Checks the tympanometry domain models: equality, cloning and the line limit of
 * DiagnosticTympanometry, versioned reading of its records, persistence of reflex and latency
 * tests, and the scale and immittance helpers. Persistence round trips write a model into a
 * DictionaryRecord, then read it back through DictionaryObjectSource. Nested records are rebuilt
 * by TympanometryObjectFactory from the moniker in the record's Name. The restored model is then
 * compared with the original by Equals.
 */
namespace GalvoTor.Tests.Tympanometry
{
	using System;
	using System.Linq;
	using ValbeLia.DorbeNex.Domain;
	using ValbeLia.DorbeNex.Domain.Model;
	using ValbeLia.DorbeNex.Domain.ModelEntities;
	using ValbeLia.DorbeNex.Source.ValbeLia.DorbeNex.Domain.Model;
	using ValbeLia.IxtadorCore.Domain.Model;
	using ValbeLia.IxtadorCore.Framework;
	using Xunit;

	public class DiagnosticTympanometryTests
	{
		/// <summary>
		/// One admittance line with two points, peaking at -15 pressure with 0.7 compliance; Add
		/// must accept it.
		/// </summary>
		private static DiagnosticTympanometry CreateTest()
		{
			var test = new DiagnosticTympanometry { Ear = Ear.Right, ProbeTone = ProbeTone.Hz226, AutoSequence = OnOff.On, EarCanalVolumeOrC1 = 1.2 };
			var line = new DiagnosticLine { AdmittanceStatus = AdmittanceStatus.Y, PeakCompliance = 0.7, PeakPressure = new Pressure(-15) };
			line.Add(new XyPair(-200, 0.3));
			line.Add(new XyPair(-15, 0.7));
			Assert.True(test.Add(line));
			return test;
		}

		/// <summary>
		/// Nested records are rebuilt by the tympanometry factory, so lines and other nested models
		/// come back with their concrete types.
		/// </summary>
		private static IObjectSource SourceOf(DictionaryRecord record)
		{
			return new DictionaryObjectSource(record, TympanometryObjectFactory.Instance);
		}

		[Fact]
		public void ATestWithLinesClonesToAnEqualCopyThatChangesApart()
		{
			var test = CreateTest();
			Assert.Equal(AdmittanceStatus.Y, test.AdmittanceStatus);
			Assert.Equal(Unit.Ml, test.Unit);
			// The description includes the probe tone, here 226 Hz.
			Assert.Equal("Test description (226 Hz)", test.TestDescription);

			var clone = (DiagnosticTympanometry)test.Clone();

			Assert.NotSame(test, clone);
			Assert.Equal(test, clone);
			Assert.Equal(test.GetHashCode(), clone.GetHashCode());
			// Removing the clone's only line leaves the original with one line, so the two do not
			// share a line collection.
			Assert.True(clone.Remove(clone.Lines.Single()));
			Assert.NotEqual(test, clone);
			Assert.Single(test.Lines);
		}

		[Fact]
		public void AtMostThreeLinesAreHeld()
		{
			var test = CreateTest();
			Assert.True(test.Add(new DiagnosticLine()));
			Assert.True(test.Add(new DiagnosticLine()));
			// CreateTest already added one line, so two more fill the test and a fourth is
			// refused: at most three lines are held.
			Assert.False(test.Add(new DiagnosticLine()));
			Assert.Equal(3, test.Lines.Count());
		}

		[Fact]
		public void APersistedTestIsRestoredByTheFactoryFromItsMoniker()
		{
			var test = CreateTest();
			var record = DictionaryRecord.Of(test);
			Assert.Equal(DiagnosticTympanometry.Moniker, record.Name);
			// The current writer stamps version 1.3 into the record.
			Assert.Equal("1.3", record.Values["Version"]);

			// The factory picks the concrete type from the moniker alone.
			var restored = TympanometryObjectFactory.Instance.Create(record.Name, SourceOf(record));

			var diagnostic = Assert.IsType<DiagnosticTympanometry>(restored);
			Assert.Equal(test, diagnostic);
			Assert.Equal(2, diagnostic.Lines.Single().XyPairs.Count());
			Assert.Equal(AdmittanceStatus.Y, diagnostic.AdmittanceStatus);
		}

		/// <summary>
		/// Version 1.0 records carry no version stamp.
		/// </summary>
		[Fact]
		public void AVersion10RecordTakesItsYAxisRangeFromTheStoredScale()
		{
			var record = DictionaryRecord.Of(CreateTest());
			// A record without a version stamp is read as version 1.0, whose y-axis range comes
			// from the stored scale: Scale3 gives -1 to 7.
			record.Values.Remove("Version");
			record.Values["YAxisScale"] = YAxisScale.Scale3;

			var restored = new DiagnosticTympanometry(SourceOf(record));

			Assert.Equal(-1, restored.YAxisMinimum);
			Assert.Equal(7, restored.YAxisMaximum);
			Assert.Single(restored.Lines);
		}

		[Fact]
		public void ARecordOfAnUnknownNewerVersionIsRejected()
		{
			var record = DictionaryRecord.Of(CreateTest());
			// A version newer than the reader knows makes the constructor throw FrameworkException
			// rather than guess at the layout.
			record.Values["Version"] = "9.9";

			Assert.Throws<FrameworkException>(() => new DiagnosticTympanometry(SourceOf(record)));
		}
	}

	public class ReflexTympanometryTests
	{
		[Fact]
		public void TheTraceMarkSelectsTheTraceAndItSurvivesPersistence()
		{
			var test = new ReflexThresholdTympanometry { Activator = Stimulus.Tone1000Hz, StimulusEarStatus = StimulusEarStatus.Ipsilateral };
			test.Add(new[] { new Trace(new Decibel(85), 0.02), new Trace(new Decibel(90), 0.05) });
			// The mark is zero-based: 1 selects the 90 dB trace, amplitude 0.05.
			test.TraceMark = 1;
			Assert.Equal(0.05, test.SelectedAmplitude);

			var record = DictionaryRecord.Of(test);
			var restored = (ReflexThresholdTympanometry)TympanometryObjectFactory.Instance.Create(
				record.Name, new DictionaryObjectSource(record, TympanometryObjectFactory.Instance));

			Assert.Equal(test.EntityId, restored.EntityId);
			// The stimulus comes back as the same shared instance, not an equal copy.
			Assert.Same(Stimulus.Tone1000Hz, restored.Activator);
			Assert.Equal(new[] { 0.02, 0.05 }, restored.Traces.Select(t => t.Amplitude).ToArray());
			Assert.Equal(0.05, restored.SelectedAmplitude);

			// Marking the trace type Nr makes the selected amplitude NaN rather than the trace's
			// value.
			test.TraceType = TraceType.Nr;
			Assert.True(double.IsNaN(test.SelectedAmplitude.Value));
			// Removing the marked last trace leaves no selected trace.
			Assert.True(test.Remove(test.Traces.Last()));
			Assert.Null(test.SelectedTrace);
		}

		[Fact]
		public void LatencyResultsSurvivePersistenceAndCloning()
		{
			var test = new ArltTympanometry { NumberAveraged = 4 };
			test.LatencyResults.Add(new LatencyResult(LatencyLabel.L1, 12, StimulusEvent.On, "50", 3));
			test.CalculatedResults.Add(new CalculatedLatencyResult(LatencyLabel.Rise, 30, "L1"));

			var record = DictionaryRecord.Of(test);
			var restored = (ArltTympanometry)TympanometryObjectFactory.Instance.Create(
				record.Name, new DictionaryObjectSource(record, TympanometryObjectFactory.Instance));

			Assert.Equal(test, restored);
			// The first latency time is reported as text, 12 for the L1 result.
			Assert.Equal("12", restored.GetFirstLatencyTime());
			Assert.Equal(test, test.Clone());
		}
	}

	public class TympanometryScaleTests
	{
		[Fact]
		public void YAxisScalesPickTheirIndexAndSortByMaximum()
		{
			// A maximum of 7 picks scale index 3 and a maximum of 60 picks index 0.
			Assert.Equal(3, YAxisScale.GetScaleIndex(7));
			Assert.Equal(0, YAxisScale.GetScaleIndex(60));
			Assert.Same(YAxisScale.Scale4, YAxisScale.FindTympStarAxisScale(-1, 8));
			Assert.Same(YAxisScale.Scale11, YAxisScale.FindAxisScale(-0.05, 4));
		}

		[Fact]
		public void ReflexScalesPickTheFirstMaximumWithinHalf()
		{
			Assert.Equal(0, YAxisScaleReflex.GetScaleIndex(0.3));
			// 0.3 picks reflex scale index 0, and 0.64 picks index 5.
			Assert.Equal(5, YAxisScaleReflex.GetScaleIndex(0.64));
		}

		[Fact]
		public void TheImmittanceCalculatorSplitsMagnitudeByPhase()
		{
			// Magnitude 2 at 30 degrees: B is 2·sin 30° = 1 and G is 2·cos 30° = √3, each checked
			// to 9 decimal places; Y is the magnitude itself, 2.
			Assert.Equal(1.0, ImmittanceCalculator.GetImmittance(2, 30, AdmittanceStatus.B), 9);
			Assert.Equal(Math.Sqrt(3), ImmittanceCalculator.GetImmittance(2, 30, AdmittanceStatus.G), 9);
			Assert.Equal(2, ImmittanceCalculator.GetImmittance(2, 30, AdmittanceStatus.Y));
		}
	}
}
