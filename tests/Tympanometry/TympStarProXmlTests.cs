/*
 * Deserializes a hand-written TympStar Pro export with XmlSerializer into Client and checks values
 * from each section: patient, session, tympanometry group and data, reflex decay, test settings
 * and screener. Attributes and element texts land in typed properties and enums. Peak and point
 * lists stay as raw strings, so the test compares them as text.
 */
namespace GalvoTor.Tests.Tympanometry
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;
	using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
	using Xunit;

	public class TympStarProXmlTests
	{
		// A small TympStar Pro export, written for this test in the layout of the export schema.
		private const string Export =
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
        <TympanometryDataGroup Guid=""g-1"" TestTime=""2021-03-07T14:06:00"">
          <EarSide>RIGHT</EarSide>
          <ProbeToneFrequency>Hz1000</ProbeToneFrequency>
          <Marked>true</Marked>
          <SweepRate>200</SweepRate>
          <PressureRange>Wide</PressureRange>
          <AutoSequence>true</AutoSequence>
          <Compensated>false</Compensated>
          <Admittance>Bg</Admittance>
          <DataScaling>
            <YAxisScaling><Max>7</Max></YAxisScaling>
          </DataScaling>
          <Items>
            <TympanometryData>
              <TestDirection>Up</TestDirection>
              <StartPressure>200</StartPressure>
              <Volume>1.25</Volume>
              <PressureGradient>80</PressureGradient>
              <VolumeGradient>0.3</VolumeGradient>
              <Peaks>
                <Peak Admittance=""Y"">-15,0.7</Peak>
                <Peak Admittance=""B"">-10,0.4</Peak>
              </Peaks>
              <Points>200,1.2,10;190,1.3,11</Points>
            </TympanometryData>
          </Items>
        </TympanometryDataGroup>
      </TympanometryDataSet>
      <ReflexDecayDataSet>
        <ReflexDecayDataGroup>
          <EarSide>LEFT</EarSide>
          <ReflexResult>Pass</ReflexResult>
          <Items>
            <ReflexDecayData>
              <StimulusEar>Right</StimulusEar>
              <Stimulus>Hz500</Stimulus>
              <IntensityLevel>95</IntensityLevel>
              <OnTime>10000</OnTime>
              <Pressure>-20</Pressure>
              <Peak>0,0.2,30,95</Peak>
            </ReflexDecayData>
          </Items>
        </ReflexDecayDataGroup>
      </ReflexDecayDataSet>
    </TestDataSet>
    <TestDataSettings>
      <TympanometryDataSettings><Gradient>volume</Gradient></TympanometryDataSettings>
      <ReflexDecayDataSettings>
        <TimeScalings>
          <TimeScaling><ProbeToneFrequency>Hz678</ProbeToneFrequency><Scaling>12000</Scaling></TimeScaling>
        </TimeScalings>
        <AdmittanceScalings>
          <AdmittanceScaling><ProbeToneFrequency>Hz226</ProbeToneFrequency><Scaling>0.16</Scaling></AdmittanceScaling>
        </AdmittanceScalings>
        <Admittance>G</Admittance>
        <ClickRate>50</ClickRate>
      </ReflexDecayDataSettings>
    </TestDataSettings>
    <ScreenerTestDataSet>
      <ScreenerData>
        <EarSide>LEFT</EarSide>
        <ProbeToneFrequency>Hz226</ProbeToneFrequency>
        <ReflexDataSets>
          <ReflexDataSet>
            <ReflexDataGroup>
              <StimulusEar>Both</StimulusEar>
              <Stimulus>HighPass</Stimulus>
              <ReflexResult>UnableToTest</ReflexResult>
              <ReflexTiming>OnOff</ReflexTiming>
              <StartIntensity>80</StartIntensity>
            </ReflexDataGroup>
          </ReflexDataSet>
        </ReflexDataSets>
      </ScreenerData>
    </ScreenerTestDataSet>
  </Session>
</Client>";

		[Fact]
		public void AnExportDeserializesIntoClient()
		{
			Client client;
			using (var reader = new StringReader(Export))
			{
				// Deserialize returns object, so the result is cast to Client.
				client = (Client)new XmlSerializer(typeof(Client)).Deserialize(reader);
			}

			Assert.Equal("Ada", client.FirstName);
			Assert.Equal("P-17", client.Id);
			var session = client.Session;
			Assert.Equal("Dr. Who", session.Examiner);
			Assert.Equal("123456789", session.ProbeSerialNumber);
			// The timestamp has no offset, so it is compared with a DateTime built from the same
			// parts.
			Assert.Equal(new DateTime(2021, 3, 7, 14, 5, 0), session.Created);

			// Single also checks that the set holds exactly one group.
			var group = session.TestDataSet.TympanometryDataSet.Single();
			// Guid comes from an attribute and is a plain string ("g-1"), not a System.Guid.
			Assert.Equal("g-1", group.Guid);
			// XmlSerializer matches enum names exactly by case, so "RIGHT" must be written in
			// capitals.
			Assert.Equal(EarSide.RIGHT, group.EarSide);
			Assert.Equal(ProbeToneFrequency.Hz1000, group.ProbeToneFrequency);
			Assert.Equal(PressureRange.Wide, group.PressureRange);
			Assert.Equal(Admittance.Bg, group.Admittance);
			Assert.Equal(200, group.SweepRate);
			Assert.Equal(7, group.DataScaling.YAxisScaling.Max);
			var data = group.Items.Single();
			Assert.Equal(TestDirection.Up, data.TestDirection);
			Assert.Equal(1.25, data.Volume);
			// Each peak's kind comes from its Admittance attribute, and the order follows the
			// document.
			Assert.Equal(new[] { Admittance.Y, Admittance.B }, data.Peaks.Select(p => p.Admittance).ToArray());
			// The element text "-15,0.7" is kept as one string and is not split into numbers.
			Assert.Equal("-15,0.7", data.Peaks[0].Value);
			// Points keeps the semicolon-separated triples as written.
			Assert.Equal("200,1.2,10;190,1.3,11", data.Points);

			// The first Single takes the only decay group and the second takes its only data item.
			var decay = session.TestDataSet.ReflexDecayDataSet.Single().Items.Single();
			Assert.Equal(StimulusEar.Right, decay.StimulusEar);
			Assert.Equal(Stimulus.Hz500, decay.Stimulus);
			Assert.Equal(10000, decay.OnTime);
			Assert.Equal("0,0.2,30,95", decay.Peak);

			var settings = session.TestDataSettings;
			// The enum member is the lowercase name "volume", which matches the element text.
			Assert.Equal(Gradient.volume, settings.TympanometryDataSettings.Gradient);
			// TimeScalings is a list; its one entry holds 12000.
			Assert.Equal(12000, settings.ReflexDecayDataSettings.TimeScalings.Single().Scaling);
			Assert.Equal(ProbeToneFrequency.Hz226, settings.ReflexDecayDataSettings.AdmittanceScalings.Single().ProbeToneFrequency);
			Assert.Equal(Admittance.G, settings.ReflexDecayDataSettings.Admittance);
			Assert.Equal(50, settings.ReflexDecayDataSettings.ClickRate);

			var screener = session.ScreenerTestDataSet.Single();
			Assert.Equal(EarSide.LEFT, screener.EarSide);
			// ReflexDataSets holds sets that each hold groups, so two Single calls reach the only
			// group.
			var reflex = screener.ReflexDataSets.Single().Single();
			Assert.Equal(StimulusEar.Both, reflex.StimulusEar);
			Assert.Equal(Stimulus.HighPass, reflex.Stimulus);
			Assert.Equal(ReflexResult.UnableToTest, reflex.ReflexResult);
			Assert.Equal(80, reflex.StartIntensity);
		}
	}
}
