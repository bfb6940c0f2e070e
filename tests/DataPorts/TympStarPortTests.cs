/*
 * Checks the facade that serves a device's sessions on a virtual serial port. The first test wraps
 * a simulated source that has already delivered the embedded session. It opens the port path the
 * facade published through PortClient, sends one checksummed request and reads the checked records
 * back. The second test builds the reflex decay record straight from the deserialized session. The
 * third shows how manual and automatic port naming treat a taken name. Every facade is disposed by
 * a using block, and the last test expects that to remove the published port file.
 */
namespace GalvoTor.Tests.DataPorts
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml.Serialization;
	using ValbeLia.GalvoTor.Facades.TympStar;
	using ValbeLia.Instruments.Legacy.Communication;
	using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
	using ValbeLia.PublicInterface;
	using Xunit;

	public class TympStarPortTests
	{
		// A TympStar Pro session with one diagnostic tympanogram and one acoustic reflex decay test,
		// written for these tests.
		internal const string Session =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<Client xmlns=""uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab"">
  <FirstName>Ada</FirstName>
  <LastName>Lovelace</LastName>
  <Id>P-17</Id>
  <Session>
    <Examiner>Dr. Who</Examiner>
    <ProbeSerialNumber>123456789</ProbeSerialNumber>
    <Created>2021-03-07T14:05:00</Created>
    <TestDataSet>
      <TympanometryDataSet>
        <TympanometryDataGroup>
          <EarSide>RIGHT</EarSide>
          <ProbeToneFrequency>Hz226</ProbeToneFrequency>
          <SweepRate>200</SweepRate>
          <PressureRange>Wide</PressureRange>
          <AutoSequence>true</AutoSequence>
          <Compensated>false</Compensated>
          <Admittance>Y</Admittance>
          <DataScaling><YAxisScaling><Max>1.5</Max></YAxisScaling></DataScaling>
          <Items>
            <TympanometryData>
              <TestDirection>Up</TestDirection>
              <StartPressure>200</StartPressure>
              <Volume>1.25</Volume>
              <Peaks><Peak Admittance=""Y"">-15,0.7</Peak></Peaks>
              <Points>200,1.2,10;190,1.3,11</Points>
            </TympanometryData>
          </Items>
        </TympanometryDataGroup>
      </TympanometryDataSet>
      <ReflexDecayDataSet>
        <ReflexDecayDataGroup>
          <EarSide>LEFT</EarSide>
          <ProbeToneFrequency>Hz226</ProbeToneFrequency>
          <Items>
            <ReflexDecayData>
              <StimulusEar>Right</StimulusEar>
              <Stimulus>Hz500</Stimulus>
              <IntensityLevel>95</IntensityLevel>
              <OnTime>10000</OnTime>
              <Pressure>-20</Pressure>
              <Peak>0,0.2,30,95</Peak>
              <Points>0,0.2,30;10,0.3,31</Points>
            </ReflexDecayData>
          </Items>
        </ReflexDecayDataGroup>
      </ReflexDecayDataSet>
    </TestDataSet>
    <TestDataSettings>
      <TympanometryDataSettings><Gradient>Unknown</Gradient></TympanometryDataSettings>
      <ReflexDecayDataSettings>
        <TimeScalings>
          <TimeScaling><ProbeToneFrequency>Hz226</ProbeToneFrequency><Scaling>12000</Scaling></TimeScaling>
        </TimeScalings>
        <AdmittanceScalings>
          <AdmittanceScaling><ProbeToneFrequency>Hz226</ProbeToneFrequency><Scaling>0.16</Scaling></AdmittanceScaling>
        </AdmittanceScalings>
        <Admittance>G</Admittance>
        <ClickRate>50</ClickRate>
      </ReflexDecayDataSettings>
    </TestDataSettings>
  </Session>
</Client>";

		/// <summary>
		/// xUnit builds a new instance for each test, so this runs before every test. It sets a
		/// process-wide environment variable, so facades created afterwards publish their ports in
		/// PortClient.Folder, where PortClient and the file checks look.
		/// </summary>
		public TympStarPortTests()
		{
			PortClient.UseTestFolder();
		}

		[Fact]
		public void ARequestIsAnsweredWithTheSessionRecordsInOrder()
		{
			// SimulatedSource returns only after the session has arrived, so the facade already
			// holds data when the request is sent. false selects automatic port naming, and no
			// manual name is given.
			using (var tympStar = new SimulatedSource(16386, IxtadorInstruments.TympStarPro, Session))
			using (var port = new TympStarFacade(false, null, tympStar.Source))
			using (var client = new PortClient(port.LastSerialPortName))
			{
				const string request = "|100";
				// Frames the request as a client does: the text, then the two uppercase hex digits
				// of the arithmetic-sum checksum of its ASCII bytes, then CR LF. ReadRecord checks
				// the same layout on every reply.
				client.Send(request + ChecksumAlgorithms.CalculateArithmeticSumChecksum(Encoding.ASCII.GetBytes(request)).ToString("X2") + "\r\n");

				// The record types: patient name, then per test its summary, XY record and end of
				// summary.
				var types = new string(Enumerable.Range(0, 7).Select(i => client.ReadRecord()[1]).ToArray());
				// Character 1 of each record is its type. The session holds two tests, so it gives
				// 1 + 2 × 3 = 7 records, which is why exactly seven are read.
				Assert.Equal("9823823", types);
			}
		}

		[Fact]
		public void AReflexDecayLineCarriesTheStimulusEar()
		{
			Client client;
			// The session is deserialized directly, with no port or device, so this checks only
			// how the record is built.
			using (var reader = new StringReader(Session))
			{
				client = (Client)new XmlSerializer(typeof(Client)).Deserialize(reader);
			}

			// Single also asserts that the session's one reflex decay item yields exactly one
			// message.
			var record = ReflexDecayMessage.CreateMessages(client).Single().GetMessagePart();

			// Line 1: no cursor, admittance G ('2'), stimulus ear Right ('2'), on time 10000 ms.
			Assert.Contains("L1------22-10000", record);
		}

		[Fact]
		public void AManualPortIsTheOnlyNameTried()
		{
			using (var port = new TympStarFacade(true, "COM40", null))
			{
				Assert.True(port.IsPortOpen);
				Assert.Equal("COM40", port.LastSerialPortName);
				Assert.True(File.Exists(Path.Combine(PortClient.Folder, "COM40")));

				// A second manual facade on the taken name is expected to stay closed rather than
				// fall back to another name.
				using (var taken = new TympStarFacade(true, "COM40", null))
				{
					Assert.False(taken.IsPortOpen);
				}

				// An automatic facade given the same name still opens, but under a different name.
				using (var automatic = new TympStarFacade(false, "COM40", null))
				{
					Assert.True(automatic.IsPortOpen);
					Assert.NotEqual("COM40", automatic.LastSerialPortName);
				}
			}

			// Disposing the first facade is expected to remove its published file.
			Assert.False(File.Exists(Path.Combine(PortClient.Folder, "COM40")));
		}
	}
}
