/*
 * Runs the 61 facade end to end. A simulated AudioStar Pro source holding session XML feeds the
 * facade. The facade answers over a virtual serial port that PortClient opens by the connector's
 * port name. The client sends colon-prefixed commands ending in a newline and checks the replies
 * with the product's own record parsers.
 */
namespace GalvoTor.Tests.DataPorts
{
	using System;
	using System.Linq;
	using ValbeLia.GalvoTor.Facades;
	using ValbeLia.GalvoTor.Facades.Beldevia;
	using ValbeLia.Instruments.Audiometers.Beldevia;
	using ValbeLia.IxtadorAudiometry.Domain.Model;
	using ValbeLia.IxtadorAudiometry.Domain.ModelEntities;
	using ValbeLia.IxtadorCore.Domain.Model;
	using ValbeLia.IxtadorCore.Domain.ModelEntities;
	using ValbeLia.PublicInterface;
	using Xunit;

	public class Ixtador61PortTests
	{
		// An AudioStar Pro session with right-ear air conduction thresholds, written for these tests.
		private const string Session =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<Client xmlns=""uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab"">
  <Session>
    <PureTone>
      <Tone>
        <Earside>Right</Earside>
        <ConductionTypes>AC</ConductionTypes>
        <MeasurementType>HL</MeasurementType>
        <SignalTypeMasking>Undefined</SignalTypeMasking>
        <THCondidtion>Unaided</THCondidtion>
        <TonePoint>
          <Frequency>1000</Frequency>
          <StatusUT>Heard</StatusUT>
          <IntensityUT>25</IntensityUT>
          <StatusMT>Undefined</StatusMT>
        </TonePoint>
        <TonePoint>
          <Frequency>4000</Frequency>
          <StatusUT>Heard</StatusUT>
          <IntensityUT>40</IntensityUT>
          <StatusMT>Undefined</StatusMT>
        </TonePoint>
      </Tone>
    </PureTone>
    <SpeechData />
  </Session>
</Client>";

		// A free-field tone with masking, added to the same thresholds, in a session without speech data.
		private const string FreeFieldTone =
@"<Tone>
        <Earside>Right</Earside>
        <ConductionTypes>FF</ConductionTypes>
        <MeasurementType>HL</MeasurementType>
        <SignalTypeMasking>Undefined</SignalTypeMasking>
        <THCondidtion>Unaided</THCondidtion>
        <TonePoint>
          <Frequency>1000</Frequency>
          <StatusUT>Heard</StatusUT>
          <IntensityUT>30</IntensityUT>
          <StatusMT>Heard</StatusMT>
          <IntensityMT>35</IntensityMT>
          <IntensityMTMasked>50</IntensityMTMasked>
        </TonePoint>
      </Tone>
    </PureTone>";

		public Ixtador61PortTests()
		{
			// Runs before any port is made, so every test starts from the folder PortClient sets
			// up.
			PortClient.UseTestFolder();
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TheClientGetsTheUnitIdAndTheSessionsTestBattery(bool freeFieldWithoutSpeech)
		{
			// FreeFieldTone ends with its own </PureTone>, so the Replace adds the free-field tone
			// as a second Tone inside PureTone instead of cutting the list short.
			var session = freeFieldWithoutSpeech ? Session.Replace("<SpeechData />", "").Replace("</PureTone>", FreeFieldTone) : Session;
			// The using blocks dispose in reverse order: client, then port, then source.
			using (var audioStar = new SimulatedSource(16385, IxtadorInstruments.AudioStarPro, session))
			using (var port = new Ixtador61Port(audioStar))
			using (var client = new PortClient(port.Connector.LastSerialPortName))
			{
				client.Send(":5430\n");
				// The first reply must parse as an instrument-type record with a nonzero result
				// before the battery is requested.
				Assert.NotEqual(0, new InstrumentTypeRecord(null).ProcessData(client.ReadRecord()));

				client.Send(":5473\n");
				ITestBattery battery = null;
				// The parser hands the battery out through the callback, and it must take up
				// exactly one full record.
				Assert.Equal(TestBatteryDataRecord.RecordLength, new TestBatteryDataRecord("61", value => battery = value, null).ProcessData(client.ReadRecord()));

				var rightAir = ((TestBattery<Audiometry>)battery).Tests.OfType<SoundAudiometry>()
					.Single(test => test.Ear == Ear.Right && test.ConductionType == ConductionType.Air);
				Assert.Equal(new[] { 1000.0, 4000.0 }, rightAir.Details.Select(detail => detail.Frequency.Value));
				// These are the 25 and 40 from the session's TonePoints; the free-field 30 must
				// not show up in the air test.
				Assert.Equal(new[] { 25.0, 40.0 }, rightAir.Details.Select(detail => detail.TestEarLevel.Value));
				// The session has no bone tones, so any bone test must come back empty.
				Assert.DoesNotContain(((TestBattery<Audiometry>)battery).Tests.OfType<SoundAudiometry>(),
					test => test.ConductionType == ConductionType.Bone && test.Details.Any());
			}
		}

		[Fact]
		public void AnUnknownCommandIsAnsweredWithNack()
		{
			using (var audioStar = new SimulatedSource(16385, IxtadorInstruments.AudioStarPro, Session))
			using (var port = new Ixtador61Port(audioStar))
			using (var client = new PortClient(port.Connector.LastSerialPortName))
			{
				// The command is not one the facade knows.
				client.Send(":9999\n");

				// Record type 4 with error code 10.
				Assert.Equal(":410", client.ReadRecord().Substring(0, 4));
			}
		}

		/// <summary>
		/// The 61 port as Program.StartIxtador61Facade builds it.
		/// </summary>
		private sealed class Ixtador61Port : IDisposable
		{
			/// <summary>
			/// Wires the facade to the connector's stream and the simulated source, as the running
			/// product does.
			/// </summary>
			public Ixtador61Port(SimulatedSource audioStar)
			{
				Connector = new FacadeConnector(IxtadorInstruments.AudioStarPro, false, null);
				Facade = new Ixtador61Facade { Stream = Connector.FacadeStream, AudiogramSource = audioStar.Source };
			}

			public FacadeConnector Connector { get; private set; }

			public Ixtador61Facade Facade { get; private set; }

			public void Dispose()
			{
				// Detaches the source before the connector closes, because the source is disposed
				// right after this object.
				Facade.AudiogramSource = null;
				Connector.Dispose();
			}
		}
	}
}
