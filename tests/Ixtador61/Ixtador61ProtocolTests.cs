/*
 * Exercises the 61 data port protocol over two BlockingStreams joined into one channel: toServer
 * carries what the test sends as a client, and fromServer carries the server's replies. Incoming
 * text is decoded by the Server and queued through its message event for ClientSends. Replies are
 * read one CR LF frame at a time by ReadFrame and parsed back with the matching record classes, so
 * building and reading a record are checked against each other. Further tests call the input
 * message factory and the field constraints directly, without the channel.
 */
namespace GalvoTor.Tests.Ixtador61
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using ValbeLia.Instruments.Audiometers.Beldevia;
	using ValbeLia.Instruments.Audiometers.Beldevia.Communication;
	using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input;
	using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output;
	using ValbeLia.Instruments.Legacy.Communication;
	using ValbeLia.Instruments.Legacy.Messages;
	using ValbeLia.Instruments.Legacy.Messages.Output;
	using ValbeLia.IxtadorAudiometry.Domain;
	using ValbeLia.IxtadorAudiometry.Domain.Model;
	using ValbeLia.IxtadorAudiometry.Domain.ModelEntities;
	using ValbeLia.IxtadorCore.Domain.Communication;
	using ValbeLia.IxtadorCore.Domain.Model;
	using ValbeLia.IxtadorCore.Domain.ModelEntities;
	using ValbeLia.IxtadorCore.Framework.Constraints;
	using ValbeLia.IxtadorCore.Util;
	using Xunit;

	/// <summary>
	/// The 61 data port's protocol, driven through a Server channel on an in-process stream: the
	/// test writes what a legacy client sends and reads back the framed replies.
	/// </summary>
	public sealed class Ixtador61ProtocolTests : IDisposable
	{
		private readonly BlockingStream toServer = new BlockingStream();
		private readonly BlockingStream fromServer = new BlockingStream();
		private readonly Server server;
		private readonly BlockingCollectionOf received = new BlockingCollectionOf();

		public Ixtador61ProtocolTests()
		{
			// The server reads what the test writes to toServer and writes its replies to
			// fromServer. The cast reaches MessageChannel's event, and each decoded message is
			// queued for ClientSends.
			server = new Server(new CouplingStream(toServer, fromServer));
			((MessageChannel)server).MessageReceivedEvent += received.Add;
		}

		public void Dispose()
		{
			toServer.Close();
			fromServer.Close();
			server.Dispose();
		}

		[Fact]
		public void UnitIdRequestIsAnsweredWithAUnitIdRecord()
		{
			// Client input is framed from ':' to '\n'. By the layout the decode test shows, 5430
			// decodes into function 43 with sub-code 0.
			var request = (PushbuttonCodeMessage)ClientSends(":5430\n");
			Assert.True(request.IsCommand(PushbuttonCodeMessage.Command.TransferUnitIdRecord));

			server.SendMessage(new InstrumentTypeMessage());
			var record = ReadFrame();

			string revision = null;
			// ProcessData returns how much of the record it consumed, 13 characters here, and
			// passes the padded software revision to the callback.
			Assert.Equal(13, new InstrumentTypeRecord(r => revision = r).ProcessData(record));
			Assert.Equal(InstrumentTypeMessage.SoftwareRevision, revision.Trim());
			Assert.StartsWith(":704", record);
		}

		[Fact]
		public void DefaultShortDataRecordIsReadBackByTheShortDataRecord()
		{
			server.SendMessage(new ShortDataMessage());
			var record = ReadFrame();

			var requested = 0;
			// ShortDataRecord is not public, so it is created by reflection with a counting
			// RequestDataDelegate. The record is expected to consume 49 characters and to request
			// data once.
			var shortDataRecord = (IRemoteRecord)Activator.CreateInstance(
				typeof(IRemoteRecord).Assembly.GetType("ValbeLia.Instruments.Audiometers.Beldevia.ShortDataRecord"),
				new object[] { (RequestDataDelegate)(() => requested++) });

			Assert.Equal(49, shortDataRecord.ProcessData(record));
			Assert.Equal(1, requested);
			// Type 5, pure tone, tone, no SISI step, steady, bone on both channels, no routing,
			// released, flags off, step 1 dB, -20 dB on both channels, 125 Hz.
			Assert.Equal(":501000001100000001-2000-2000  125    0  0  0", record.Substring(0, 45));
		}

		[Fact]
		public void TestBatteryRecordIsReadBackToTheSameValues()
		{
			var message = new TestBatteryDataMessage();
			var right = message.RightEarTestBattery;
			var left = message.LeftEarTestBattery;
			right.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F1000).AirConductionTestEar = Level(40);
			right.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F2000).AirConductionTestEar = Level(50);
			right.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F2000).AirConductionMaskingEar = Level(60);
			right.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F500).BoneConductionTestEar = Level(-5);
			right.PureToneTestPart.HighFrequencyMeasurement(FrequencyUtil.F12500).AirConductionTestEar = Level(70);
			left.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F4000).AirConductionTestEar = new Measurement(new Decibel(35), true);
			left.PureToneTestPart.LowFrequencyMeasurement(FrequencyUtil.F250).SoundField = Level(20);
			left.PureToneTestPart.BoneVibratorCalibration = BoneVibrator.Mastoid;
			left.SpeechTestPart.TestEarThreshold = Level(30);
			left.SpeechTestPart.MaskingType = Stimulus.SpeechNoise;
			left.SpeechTestPart.NumberPresented = 100;
			left.SpeechTestPart.NumberCorrect = 90;
			right.SisiTestPart.LowFrequencyMeasurement(FrequencyUtil.F1000).TestEarThresholdField = Level(20);
			right.SisiTestPart.LowFrequencyMeasurement(FrequencyUtil.F1000).PulseHeightField = new Decibel(1);
			right.SisiTestPart.LowFrequencyMeasurement(FrequencyUtil.F1000).NumberPresented = 20;
			right.SisiTestPart.LowFrequencyMeasurement(FrequencyUtil.F1000).NumberOfResponses = 15;

			server.SendMessage(message);
			var record = ReadFrame();
			// The frame, CR LF included, must be exactly the fixed record length and must be
			// consumed whole on parsing.
			Assert.Equal(TestBatteryDataRecord.RecordLength, record.Length);

			ITestBattery battery = null;
			Assert.Equal(record.Length, new TestBatteryDataRecord("61", b => battery = b, null).ProcessData(record));

			// Only measurement groups with values become tests, in this order. The speech and SISI
			// values set above give no test in this list.
			var tests = ((TestBattery<Audiometry>)battery).Tests.Cast<SoundAudiometry>().ToList();
			Assert.Equal(new[] { "PureToneLowFrequency Air Right", "PureToneHighFrequency Air Right", "PureToneLowFrequency Bone Right", "PureToneLowFrequency Air Left", "PureToneLowFrequency SoundField Left" },
				tests.Select(t => t.TestDescription));
			Assert.All(tests, t => Assert.Same(AudiometerType.Beldevia, t.OriginatingAudiometer));
			Assert.Same(BoneVibrator.Mastoid, tests[2].BoneVibrator);

			// Each entry reads frequency:test level:masking level or '-':status. The masking level
			// of 60 set at 2000 Hz appears only there, and the level built with true at 4000 Hz
			// comes back as NoResponse.
			Assert.Equal(new[] { "1000:40:-:Successful", "2000:50:60:Successful" }, Describe(tests[0]));
			Assert.Equal(new[] { "12500:70:-:Successful" }, Describe(tests[1]));
			Assert.Equal(new[] { "500:-5:-:Successful" }, Describe(tests[2]));
			Assert.Equal(new[] { "4000:35:-:NoResponse" }, Describe(tests[3]));
			Assert.Equal(new[] { "250:20:-:Successful" }, Describe(tests[4]));
		}

		[Fact]
		public void PushbuttonCodeMessageDecodesFunctionAndSubCode()
		{
			// The first character selects the message type, the next two the function code and the
			// last the sub-code, so 5473 gives 47 and '3'. With 8 in front, the factory returns
			// UnknownMessage.
			var message = (PushbuttonCodeMessage)Ixtador61InputMessageFactory.Instance.DecodeMessage("5473");

			Assert.Equal(47, message.FunctionCode);
			Assert.Equal('3', message.SubFunctionCode);
			Assert.True(message.IsCommand(PushbuttonCodeMessage.Command.TransferTestBatteryDataRecord));
			Assert.False(message.IsCommand(PushbuttonCodeMessage.Command.TransferShortDataRecord61));
			Assert.IsType<UnknownMessage>(Ixtador61InputMessageFactory.Instance.DecodeMessage("8473"));
		}

		[Fact]
		public void ChannelFramesInputAndSendsAckUnframedAndNackWithItsChecksum()
		{
			// Text before ':' is dropped, so the noise does not stop the message from decoding.
			var message = (PushbuttonCodeMessage)ClientSends("noise:5471\n");
			Assert.True(message.IsCommand(PushbuttonCodeMessage.Command.TransferShortDataRecord16));

			// The Ack goes out as one 0x06 byte without checksum or CR LF, so the single ReadFrame
			// returns it together with the framed Nack.
			server.SendMessage(Server.AckMessage);
			server.SendMessage(ErrorMessage.Nack);
			// The Nack's checksum: ':' + '4' + '1' + '0' = 0x3A + 0x34 + 0x31 + 0x30 = 0xCF.
			Assert.Equal("\u0006:410CF\r\n", ReadFrame());
		}

		[Fact]
		public void ValuesOutsideAFieldsRangeAreRefused()
		{
			var shortData = new ShortDataMessage();
			// Each refused assignment throws and leaves the field as it was, as the default 125
			// kept after the failed 124 shows.
			Assert.Throws<ConstraintViolationException>(() => shortData.FrequencyDisplay = 124);
			Assert.Throws<ConstraintViolationException>(() => shortData.Channel1HearingLevel = new Decibel(100.5));
			Assert.Throws<ConstraintViolationException>(() => shortData.Sisi = new Decibel(3));
			Assert.Throws<ConstraintViolationException>(() => shortData.Fm = null);
			Assert.Equal(125, shortData.FrequencyDisplay);

			var sisi = new TestBatteryDataMessage().RightEarTestBattery.SisiTestPart.LowFrequencyMeasurement(FrequencyUtil.F500);
			// 100 presented is refused for a SISI measurement, though the speech part took 100 in
			// the battery test.
			Assert.Throws<ConstraintViolationException>(() => sisi.NumberPresented = 100);
		}

		private static Measurement Level(double decibels)
		{
			// false marks a measured level. true, as used for 4000 Hz on the left, is read back as
			// NoResponse.
			return new Measurement(new Decibel(decibels), false);
		}

		private static IEnumerable<string> Describe(SoundAudiometry test)
		{
			return test.Details.Select(d => string.Format("{0}:{1}:{2}:{3}", d.Frequency.Value, d.TestEarLevel.Value,
				d.MaskingEarLevel == null ? "-" : d.MaskingEarLevel.Value.ToString(), d.CompletionStatus));
		}

		private IMessage ClientSends(string text)
		{
			var bytes = Encoding.ASCII.GetBytes(text);
			toServer.Write(bytes, 0, bytes.Length);
			// Blocks until the channel has decoded a message, failing after 10 seconds.
			return received.Take();
		}

		/// <summary>
		/// Reads what the server has written up to the next CR LF.
		/// </summary>
		private string ReadFrame()
		{
			// Runs on a task so the blocking Read can be bounded by Wait. The end check comes
			// before each read, so reading stops right after CR LF and later bytes stay for the
			// next call. Each byte is taken as one character.
			var task = Task.Run(() =>
			{
				var text = new StringBuilder();
				var buffer = new byte[1];
				while (!text.ToString().EndsWith("\r\n") && fromServer.Read(buffer, 0, 1) == 1)
					text.Append((char)buffer[0]);
				return text.ToString();
			});
			Assert.True(task.Wait(TimeSpan.FromSeconds(10)), "no reply from the server");
			return task.Result;
		}

		/// <summary>
		/// A small queue built on Monitor: Add may run on the channel's thread and wakes any
		/// waiters. Take loops because a wait can return with the queue still empty, and it fails
		/// the test when one wait times out.
		/// </summary>
		private sealed class BlockingCollectionOf
		{
			private readonly Queue<IMessage> messages = new Queue<IMessage>();

			public void Add(IMessage message)
			{
				lock (messages)
				{
					messages.Enqueue(message);
					Monitor.PulseAll(messages);
				}
			}

			public IMessage Take()
			{
				lock (messages)
				{
					while (messages.Count == 0)
						Assert.True(Monitor.Wait(messages, TimeSpan.FromSeconds(10)), "no message received");
					return messages.Dequeue();
				}
			}
		}
	}
}
