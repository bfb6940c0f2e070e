/*
 * Adapts the shared TestLogicBase to remote control. String commands choose a channel's routing,
 * and typed calls set frequency, stimulus, presentation and wave playback on the audiometer.
 * Channel 1 starts on the right patient output and right input, and channel 2 starts on the left.
 * Setting a channel's frequency recomputes that channel's maximum intensity from its three
 * hardware outputs. SetRouting moves primary and secondary outputs and then publishes
 * RoutingChangedEvent when an EventAggregator is set, while RoutingAllowed answers the base
 * class's routing checks through RoutingRestrictions.
 */
using System;
using System.Diagnostics;
using AudLogic;
using AUDCommonCE.Enums;
using AudLogic.JumpStrategy;
using static AudLogic.RoutingRestrictions;
using IXTADOR.RemoteAudFramework.Events;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware;
using Microsoft.Practices.Prism.PubSubEvents;
using AUDCommonCE;
using IXTADOR.Common;

namespace IXTADOR.RemoteAudFramework.Models
{
	public class RemoteTestLogic : TestLogicBase
	{
		private int frequencyChannel1;
		private int frequencyChannel2;

		/// <summary>
		/// Band selector read by DeterminMinMaxFrequency. It starts at the 8 kHz upper limit, which
		/// matches the initial maxFrequency of 8000.
		/// </summary>
		HighFrequencyState highFrequencyState = HighFrequencyState.UpperLimit8kHz;
		private int minFrequency;
		private int maxFrequency = 8000;
		public RemoteTestLogic(IGeneralHardware hardware, IAudiometer aud) : base(hardware, aud)
		{
			OutputChannel1 = OutputChannel.RightPatient;
			OutputChannel2 = OutputChannel.LeftPatient;

			InputChannel1 = InputChannel.Right;
			InputChannel2 = InputChannel.Left;

			aud.OnPatientResponse += AudOnOnPatientResponse;
		}

		private void AudOnOnPatientResponse(PatientResponse resp)
		{
		}

		/// <summary>
		/// Optional: when it is null, SetRouting skips publishing its change event.
		/// </summary>
		public IEventAggregator EventAggregator { get; set; }

		public EarSide Channel1Routing => routingCh1;

	    public EarSide Channel2Routing => routingCh2;

	    /// <summary>
	    /// The setter stores the value, forwards it to virtual channel 1, then recomputes only
	    /// channel 1's maximum intensity. FrequencyChannel2 does the same for channel 2.
	    /// </summary>
	    public int FrequencyChannel1
		{
			get { return frequencyChannel1; }
			set { frequencyChannel1 = value; audiometer.VirtualChannel1.Frequency = value; UpdateMaxIntensities(Channel.Channel1); }
		}

		public int FrequencyChannel2
		{
			get { return frequencyChannel2; }
			set { frequencyChannel2 = value; audiometer.VirtualChannel2.Frequency = value; UpdateMaxIntensities(Channel.Channel2); }
		}


		public override TestType TestType { get; set; }
		public bool FourSpeakerMode => FreeFieldSpeakerCount == 4;

		/// <summary>
		/// The count is the low 16 bits of the configuration value, so 0x20004 gives 4 and makes
		/// FourSpeakerMode true. Without a free-field setup the count is 0.
		/// </summary>
		public int FreeFieldSpeakerCount
		{
			get
			{
				if (freeFieldSetup != null)
					return ((int)freeFieldSetup.FreeFieldConfiguration) & 0xFFFF;

				return 0;
			}
		}


		/// <summary>
		/// Standard and unlisted states leave the previous limits unchanged.
		/// </summary>
		private void DeterminMinMaxFrequency()
		{
			// UpperLimit8kHz gives 0 to 8000, UpperLimit20kHz gives 8000 to 20000, and
			// InvalidState opens the full range of 0 to 20000.
			switch (highFrequencyState)
			{
				case HighFrequencyState.UpperLimit8kHz:
					minFrequency = 0;
					maxFrequency = 8000;
					break;
				case HighFrequencyState.UpperLimit20kHz:
					minFrequency = 8000;
					maxFrequency = 20000;
					break;
				case HighFrequencyState.InvalidState:
					minFrequency = 0;
					maxFrequency = 20000;
					break;
				case HighFrequencyState.Standard:
				default:
					break;
			}
		}
		protected override void UpdateMaxIntensities(AUDCommonCE.Enums.Channel channel)
		{
			// Both recalculates the two channels. Channel1 or Channel2 recalculates only the
			// channel it names.
			if (channel == AUDCommonCE.Enums.Channel.Channel1 || channel == AUDCommonCE.Enums.Channel.Both)
			{
				CalculateMaxLevelChannel1();
			}
			if (channel == AUDCommonCE.Enums.Channel.Channel2 || channel == AUDCommonCE.Enums.Channel.Both)
			{
				CalculateMaxLevelChannel2();
			}
		}

		/// <summary>
		/// A hardware output set to Unknown counts as double.MinValue, so it never wins the
		/// maximum. For example, 110, Unknown and 80 give 110, which is then truncated to int.
		/// </summary>
		protected override void CalculateMaxLevelChannel1()
		{
			double levelCh1 = audiometer.VirtualChannel1.HardwareChannel1.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel1.HardwareChannel1.MaxLevel : double.MinValue;
			double levelCh2 = audiometer.VirtualChannel1.HardwareChannel2.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel1.HardwareChannel2.MaxLevel : double.MinValue;
			double levelCh3 = audiometer.VirtualChannel1.HardwareChannel3.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel1.HardwareChannel3.MaxLevel : double.MinValue;
			double max = Math.Max(levelCh1, Math.Max(levelCh2, levelCh3));

			maxIntensityChannel1 = (int)max;
		}

		/// <summary>
		/// Same rule as channel 1, applied to virtual channel 2's three hardware outputs.
		/// </summary>
		protected override void CalculateMaxLevelChannel2()
		{
			double levelCh1 = audiometer.VirtualChannel2.HardwareChannel1.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel2.HardwareChannel1.MaxLevel : double.MinValue;
			double levelCh2 = audiometer.VirtualChannel2.HardwareChannel2.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel2.HardwareChannel2.MaxLevel : double.MinValue;
			double levelCh3 = audiometer.VirtualChannel2.HardwareChannel3.Output != OutputTransducer.Unknown ? audiometer.VirtualChannel2.HardwareChannel3.MaxLevel : double.MinValue;

			double max = Math.Max(levelCh1, Math.Max(levelCh2, levelCh3));

			maxIntensityChannel2 = (int)max;
		}

		/// <summary>
		/// If the second hardware channel of the virtual channel has a known output, the result is
		/// bone whatever the primary output is. Otherwise the primary output decides the side. Any
		/// value other than Channel1 or Channel2, such as Both, throws.
		/// </summary>
		public EarSide GetEarSide(Channel channel)
		{
			if (channel == Channel.Channel1)
			{
				if (audiometer.VirtualChannel1.HardwareChannel2.Output != OutputTransducer.Unknown)
				return EarSide.Bone;
				else
					return outputChannel1.GetEarSide();
			}
			else if (channel == Channel.Channel2)
			{
				if (audiometer.VirtualChannel2.HardwareChannel2.Output != OutputTransducer.Unknown)
					return EarSide.Bone;
				else
					return outputChannel2.GetEarSide();
			}
			else
			{
				throw new ArgumentOutOfRangeException("The channel specifier was not defined!");
			}
		}

		/// <summary>
		/// Both strings must match ConvertToChannel and ConvertToRouting exactly, or an
		/// ArgumentOutOfRangeException is thrown before any output changes.
		/// </summary>
		public void SetRouting(string chan, string routing)
		{
			AUDCommonCE.Enums.Channel channelID = ConvertToChannel(chan);
			requestedRoutingSide = ConvertToRouting(routing);

			// A Left or Right routing drops the channel's secondary b and c outputs, so only the
			// primary output stays active.
			if (requestedRoutingSide != EarSide.Bone)
			{
				if (channelID == AUDCommonCE.Enums.Channel.Channel1)
				{
					if (outputChannel1b != OutputChannel.Unknown)
					{
						OutputChannel1b = OutputChannel.Unknown;
					}

					if (outputChannel1c != OutputChannel.Unknown)
					{
						OutputChannel1c = OutputChannel.Unknown;
					}
				}
				if (channelID == AUDCommonCE.Enums.Channel.Channel2)
				{
					OutputChannel2b = OutputChannel.Unknown;
					if (outputChannel2c != OutputChannel.Unknown)
					{
						OutputChannel2c = OutputChannel.Unknown;
					}
				}
			}
			if (channelID == Channel.Channel1)
			{
				// Bone keeps the primary output and adds its opposite as the b output. A side
				// change swaps the primary output for its opposite instead. For example, routing
				// Channel1 to Left while OutputChannel1 reports Right replaces it with its
				// opposite.
				if (requestedRoutingSide == EarSide.Bone)
				{
					OutputChannel1b = OutputChannel1.GetOppesiteOutputChannel();
				}
				else if (OutputChannel1.GetEarSide() != requestedRoutingSide)
				{
					OutputChannel1 = OutputChannel1.GetOppesiteOutputChannel();
				}
				routingCh1 = requestedRoutingSide;
			}
			else if (channelID == Channel.Channel2)
			{
				if (requestedRoutingSide == EarSide.Bone)
				{
					OutputChannel2b = OutputChannel2.GetOppesiteOutputChannel();
				}
				else if (OutputChannel2.GetEarSide() != requestedRoutingSide)
				{
					OutputChannel2 = OutputChannel2.GetOppesiteOutputChannel();
				}
				routingCh2 = requestedRoutingSide;
			}

			// Subscribers receive the raw channel string, such as Channel1, not the parsed enum.
			if (EventAggregator != null)
			{
				var eventRoutingChanged = EventAggregator.GetEvent<RoutingChangedEvent>();
				eventRoutingChanged.Publish(chan);
			}
		}
		/// <summary>
		/// The opposite side is Right for a Left request and Left for anything else. The speaker
		/// route counts as OK only if that side differs from the other channel's primary side and
		/// the other channel's b output is Unknown. RoutingRestrictions then picks the action from
		/// this flag and both primary outputs.
		/// </summary>
		protected override bool RoutingAllowed(Channel channel, EarSide requestedRoutingSide, ref RouteAction action)
		{
			action = RouteAction.InvalidRouteAction;
			EarSide earSide = requestedRoutingSide == EarSide.Left ? EarSide.Right : EarSide.Left;
			bool speakerRouteOK = true;

			if (channel == Channel.Channel1)
			{
				speakerRouteOK = speakerRouteOK && (OutputChannel2b == OutputChannel.Unknown) &&     // third diffuse speaker disconnected in ch2
								(earSide != OutputChannel2.GetEarSide());
				action = RoutingRestrictions.RouteActionsCh1(requestedRoutingSide, OutputChannel1, OutputChannel2, speakerRouteOK);
			}
			else if (channel == Channel.Channel2)
			{
				speakerRouteOK = speakerRouteOK &&   (OutputChannel1b == OutputChannel.Unknown) &&
								(earSide != OutputChannel1.GetEarSide());
				action = RoutingRestrictions.RouteActionsCh2(requestedRoutingSide, OutputChannel1, OutputChannel2, speakerRouteOK);
			}

			Trace.WriteLine("Routing allowed = " + (action == RouteAction.NoAction));

			// The listed actions allow the route. Any other action refuses it, including
			// InvalidRouteAction, which remains when the channel is neither Channel1 nor Channel2.
			return action switch
			{
				RouteAction.NoAction => true,
				RouteAction.DisableSpeaker => true,
				RouteAction.ToBone => true,
				RouteAction.EnableSpeaker => true,
				RouteAction.ReplaceByBoneSelection => true,
				RouteAction.ReplaceBySpeakerSelection => true,
				RouteAction.SwitchSpeakerOn => true,
				_ => false,
			};
		}

		/// <summary>
		/// Only the input channel changes, mapped from the signal type by SignalType2InputChannel.
		/// </summary>
		public void SetStimulus(enums.Channel channel, SignalType stim)
		{
			if (channel == enums.Channel.Channel1)
			{
				InputChannel1 = stim.SignalType2InputChannel();
			}
			else
			{
				InputChannel2 = stim.SignalType2InputChannel();
			}
		}

		/// <summary>
		/// On channel 1, a wave input calls PlayWave before the tone switch is set, whatever
		/// inState is. Channel 2 only sets its switch.
		/// </summary>
		public void SetPresent(enums.Channel channel, bool inState)
		{
			if (channel == enums.Channel.Channel1)
			{
				if (InputChannel1.IsWave())
					audiometer.PlayWave();

				ToneSwitchChannel1 = inState;
			}
			else
			{
				ToneSwitchChannel2 = inState;
			}
		}

		/// <summary>
		/// Speech and Pulsed inputs both get the given calibration level before the file loads. A
		/// null audiometer skips every step.
		/// </summary>
		public void LoadWaveFile(string path, double level)
		{
			if (audiometer != null)
			{
				audiometer.SetInputCalibration(SignalType.Speech, level);
				audiometer.SetInputCalibration(SignalType.Pulsed, level);

				audiometer.LoadWaveFile(path,false);
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and any other string throws.
		/// </summary>
		private Channel ConvertToChannel(string Channel)
		{
			switch (Channel)
			{
				case "Channel1":
					return AUDCommonCE.Enums.Channel.Channel1;
				case "Channel2":
					return AUDCommonCE.Enums.Channel.Channel2;
			}
			throw new ArgumentOutOfRangeException("Wrong Channel identifier.");
		}

		private EarSide ConvertToRouting(string routing)
		{
			switch (routing)
			{
				case "Right":
					return EarSide.Right;
				case "Left":
					return EarSide.Left;
				// LeftRight and Left/Right both mean bone routing.
				case "LeftRight":
				case "Left/Right":
					return EarSide.Bone;
			}
			throw new ArgumentOutOfRangeException("Wrong routing identifier.");
		}
	}
}
