/*
 * Drives a two-channel audiometer by wrapping an IAudiometer together with one RemoteAudChannel
 * for each of its two virtual channels. Callers pick a channel with enums.Channel. Every setter
 * and start/stop method sends Channel1 to the first wrapper and any other value to the second.
 * Speech uses the shared audiometer: LoadWaveFile loads a word, and StartWordPlayBack switches the
 * channel on and plays that wave.
 */
using System;
using ZALNERO.Common.GeneralHardware.Audiometer;


namespace IXTADOR.RemoteAudFramework.Models
{
	public class RemoteAudiometer
	{
		protected IAudiometer audiometer;
		private RemoteAudChannel channel1;
		private RemoteAudChannel channel2;

		/// <summary>
		/// With a null audiometer nothing is assigned, so the audiometer and both channel fields
		/// stay null. Otherwise the playback-ended event is hooked to a console message.
		/// </summary>
		public RemoteAudiometer(IAudiometer aud)
		{
			if (aud != null)
			{
				audiometer = aud;
				channel1 = new RemoteAudChannel(aud.VirtualChannel1, enums.Channel.Channel1);
				channel2 = new RemoteAudChannel(aud.VirtualChannel2, enums.Channel.Channel2);
			
				aud.PlayBackEnded += AudOnPlayBackEnded;
			}
		}

		private void AudOnPlayBackEnded()
		{
			Console.WriteLine(@"Play back has ended");
		}


		/// <summary>
		/// Both modes put HD25 on channel 1 and B71 on channel 2. Only the signal pair differs:
		/// speech with speech noise, or pure tone with noise.
		/// </summary>
		public void ConfigureDefaults(bool isSpeech)
		{
			if (isSpeech)
			{
				channel1.Signal = SignalType.Speech;
				channel2.Signal = SignalType.SpeechNoise;

				channel1.Transducer = OutputTransducer.HD25;
				channel2.Transducer = OutputTransducer.B71;
			}
			else
			{
				channel1.Signal = SignalType.PureTone;
				channel2.Signal = SignalType.Noise;

				channel1.Transducer = OutputTransducer.HD25;
				channel2.Transducer = OutputTransducer.B71;
			}
		}

		public void SetTransducer()
		{

		}

		public void SetFrequency(int frequency, enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
				channel1.Frequency = frequency;
			else
				channel2.Frequency = frequency;
		}

		/// <summary>
		/// Pulsed is stored as Speech, so this method never leaves a channel on Pulsed. Other
		/// signals pass through unchanged.
		/// </summary>
		public void SetSignal(SignalType signal, enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
			{
				if (signal == SignalType.Speech || signal == SignalType.Speech || signal == SignalType.Pulsed)
					channel1.Signal = SignalType.Speech;
				else
					channel1.Signal = signal;
			}
			else
			{
				if (signal == SignalType.Speech || signal == SignalType.Speech || signal == SignalType.Pulsed)
					channel2.Signal = SignalType.Speech;
				else
					channel2.Signal = signal;
			}
		}

		public void SetOutput(OutputTransducer transducer, enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
				channel1.Transducer = transducer;
			else
				channel2.Transducer = transducer;
		}


		public void LoadWaveFile(string word)
		{
			audiometer.LoadWaveFile(word,false);
		}

		/// <summary>
		/// After the level is set, a speech channel also has the input calibration for its signal
		/// set to a fixed 34.4.
		/// </summary>
		public void SetLevel(int level, enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
			{
				channel1.Level = level;
				if (channel1.IsSpeech)
					audiometer.SetInputCalibration(channel1.Signal, 34.4);

			}
			else
			{
				channel2.Level = level;
				if (channel2.IsSpeech)
					audiometer.SetInputCalibration(channel2.Signal, 34.4);
			}
		}

		/// <summary>
		/// Presentation is switched on before PlayWave, so the channel is already open when the
		/// loaded word starts. A tone channel is only switched on. For channel 1, automatic wave
		/// playback is turned off first.
		/// </summary>
		public void StartWordPlayBack(enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
			{
				audiometer.AutomaticPlayWave = false;
				if (channel1.IsSpeech)
				{
					channel1.PresentOn();
					audiometer.PlayWave();
				}
				else
					channel1.PresentOn();
			}
			else
			{
				if (channel2.IsSpeech)
				{
					channel2.PresentOn();
					audiometer.PlayWave();
				}
				else
					channel2.PresentOn();
			}
		}

		public void StopWordPlayBack(enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
				channel1.PresentOff();
			else
				channel2.PresentOff();
		}

		public void StartTonePlayBack(enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
				channel1.PresentOn();
			else
				channel2.PresentOn();
		}
		public void StopTonePlayBack(enums.Channel channelID)
		{
			if (channelID == enums.Channel.Channel1)
				channel1.PresentOff();
			else
				channel2.PresentOff();
		}
	}
}
