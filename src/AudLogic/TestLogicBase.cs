/*
 * Holds the shared state and hardware-driving logic of an audiometer test: two logical channels,
 * each with a main output and two extra routes, a signal type, an intensity, a tone switch and a
 * presentation state, mirrored onto the audiometer's two virtual channels. Property setters store
 * the new value first. When the audiometer is running they then mute the channel, reroute the
 * hardware, ask the subclass for a new maximum through UpdateMaxIntensities, and push the
 * intensity again so it is rounded and clamped to that maximum. Setting one main output can
 * rewrite the other through the two coupling helpers, and the transducer and routing entry points
 * are built on these setters. The constructor routes the initial outputs, Activate starts the
 * audiometer and pushes the whole stored state, and RequestDeactivate stops it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AUDCommonCE;
using AUDCommonCE.Enums;
using IXTADOR.Common;
using IXTADOR.Spirit.Audiometer;
using IXTADOR.Spirit.Audiometer.Enums;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using log4net;
using AudLogic.JumpStrategy;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using Ixtador.Imp.Common.DataStructures;
using ZALNERO.AUD.SettingsData;

namespace AudLogic
{
    /// <summary>
    /// Base for concrete test logics: subclasses supply TestType and UpdateMaxIntensities, and must
    /// override RoutingAllowed for SetRouting to work, since the base version throws.
    /// </summary>
    public abstract class TestLogicBase
    {
        protected static readonly ILog Log = LogManager.GetLogger(typeof (TestLogicBase));

        protected IJumpStrategy jumpStrategy;

        /// <summary>
        /// Session given to the test logic.
        /// Is used in the logic to retrieve protocol setups etc.
        /// </summary>
        protected Ixtador.Spirit.ClinicInformation.SessionManager session;


        /// <summary>
        /// Provide access to hardware system.
        /// </summary>
        protected IGeneralHardware hardware;


        /// <summary>
        /// Stays null when the hardware is missing or not connected; many setters check for null
        /// and then only update their stored fields.
        /// </summary>
        protected IAudiometer audiometer;


        protected InputChannel inputChannel1;

        /// <summary>
        /// Cached tone switch state. The property setters write the hardware only when this
        /// changes, and RequestDeactivate clears it without a hardware write.
        /// </summary>
        protected bool toneSwitchChannel1;

        protected bool toneSwitchChannel2;

        protected PresentationState presentationStateChannel1;

        protected PresentationState presentationStateChannel2;

        /// <summary>
        /// Last intensity accepted after rounding and clamping by UpdateIntensictyChannel1; the
        /// IntensityChannel1 setter compares requests against this rounded value.
        /// </summary>
        protected int intensictyChannel1;

        protected int intensictyChannel2;

        /// <summary>
        /// Copied from intensictyChannel1 at the end of every UpdateIntensictyChannel1 call.
        /// </summary>
        protected int intensictyChannel1Last;

        protected int intensictyChannel2Last;

        protected Protocol protocol;

        /// <summary>
        /// Step in dB used both for rounding intensities and for increase and decrease. The
        /// constructor sets it to 1, and the IntensityStep property maps it to and from
        /// IntensitySteps.
        /// </summary>
        protected int intensityStep;

        private PatientResponse patientResponse;

        /// <summary>
        /// When true, the output setters reroute the hardware without muting and unmuting the
        /// virtual channel around the change.
        /// </summary>
        protected bool editMode = false;

        /// <summary>
        /// Set by Activate, even without an audiometer, and cleared by RequestDeactivate.
        /// </summary>
        protected bool active = false;

        /// <summary>
        /// Last routing side accepted by SetRouting for channel 1; routingCh2 holds the same for
        /// channel 2.
        /// </summary>
        protected EarSide routingCh1;

        protected EarSide routingCh2;

        protected bool syncMode = false;

        protected bool interlock = false;

        protected int freqDifferenceInSyncMode;

        protected IFreeFieldSetup freeFieldSetup;

        protected bool isToggleInterrupt = false;

        /// <summary>
        /// Upper intensity bound for channel 1. It is zero until CalculateMaxLevelChannel1 or a
        /// subclass sets it, so until then UpdateIntensictyChannel1 clamps any positive request to
        /// 0 (0 minus 0 % step).
        /// </summary>
        protected int maxIntensityChannel1;

        protected int maxIntensityChannel2;

        /// <summary>
        /// Presentation states each channel accepts; channel 2 also allows the I1 states. The
        /// PresentationState setters index this by channel, so any replacement must keep both the
        /// Ch1 and Ch2 keys, or those setters throw KeyNotFoundException.
        /// </summary>
        private Dictionary<Channel, List<PresentationState>> aavailebelPresnetationStates =
            new Dictionary<Channel, List<PresentationState>>()
                {
                    {
                        Channel.Ch1,
                        new List<PresentationState>() { PresentationState.Cont, PresentationState.Pulsed }
                        },
                    {
                        Channel.Ch2,
                        new List<PresentationState>()
                            {PresentationState.Cont, PresentationState.Pulsed, PresentationState.I1Cont, PresentationState.I1Pulsed }
                        }
                };

        /// <summary>
        /// This is a public facing property that gets the list of possible Presentation States (possibly
        /// overridden by inheriting class).  Setter is public but probably will not be used at all.
        /// </summary>
        public Dictionary<Channel, List<PresentationState>> AvailebelPresnetationStates
        {
            get
            {
                return aavailebelPresnetationStates;
            }
            set
            {
                // Replaces the dictionary reference; the caller's dictionary is used as is and is
                // not copied.
                aavailebelPresnetationStates = value;
            }
        }

        /// <summary>
        /// Main output of channel 1, routed to HardwareChannel1 of VirtualChannel1. The b and c
        /// fields feed HardwareChannel2 and HardwareChannel3 of the same virtual channel.
        /// </summary>
        protected OutputChannel outputChannel1 = OutputChannel.None;

        protected OutputChannel outputChannel1b = OutputChannel.None;

        protected OutputChannel outputChannel1c = OutputChannel.None;

        protected OutputChannel outputChannel2 = OutputChannel.None;

        protected OutputChannel outputChannel2b = OutputChannel.None;

        protected OutputChannel outputChannel2c = OutputChannel.None;

        /// <summary>
        /// Channel 2 starts on Narrowband, while channel 1 starts on the default value of
        /// InputChannel.
        /// </summary>
        protected InputChannel inputChannel2 = InputChannel.Narrowband;

        /// <summary>
        /// Set by SetRouting before the routing check runs, so it holds the last request even when
        /// RoutingAllowed refuses it.
        /// </summary>
        public EarSide requestedRoutingSide = EarSide.None;


        protected bool extendedRange;
        /// <summary>
        /// Tracks whether ExtendedRange was last switched on for VirtualChannel1;
        /// UpdateIntensictyChannel1 uses it so the hardware flag is written only on a change.
        /// extendedRangeChannel2 does the same for channel 2.
        /// </summary>
        protected bool extendedRangeChannel1;
        protected bool extendedRangeChannel2;
        protected bool extendedRangeAvailebel;

        protected bool activateExtendedRangeAutomatically;

        public abstract TestType TestType { get; set; }

        /// <summary>
        /// Called after every routing or signal change in this class and before the intensity is
        /// pushed again, so the clamp in UpdateIntensicty uses a limit that matches the new route.
        /// </summary>
        protected abstract void UpdateMaxIntensities(Channel channel);

        /// <summary>
        /// Field initializers run before this body, so CalibratedOutputsList already exists when
        /// BuildCalibratedOutputList fills it.
        /// </summary>
        protected TestLogicBase(IGeneralHardware hardware, IAudiometer aud)
        {
            this.hardware = hardware;

            if (hardware != null && hardware.Connected)
            {
                // The audiometer is kept only for connected hardware. Otherwise the field stays
                // null, and everything after BuildCalibratedOutputList is skipped.
                this.audiometer = aud;

                var calibrationSetup = hardware.GetInterface<ICalibrationSetup>();
                    
                freeFieldSetup = calibrationSetup.FreeFieldSetup;
            }

            // Passes the field rather than the argument, so the calibrated list stays empty when
            // the hardware is not connected.
            BuildCalibratedOutputList(hardware, audiometer);

            intensityStep = 1;

            if (audiometer == null)
            {
                return;
            }

            // Pushes the initial routes. At this point they are the None field defaults, so both
            // virtual channels start without a main output.
            audiometer.VirtualChannel1.HardwareChannel1.Output = outputChannel1.GetAsOutputTransducer();
            audiometer.VirtualChannel2.HardwareChannel1.Output = outputChannel2.GetAsOutputTransducer();

            // The hardware signal type depends on the ear side of the matching main output as well
            // as on the input.
            audiometer.VirtualChannel1.SignalType = inputChannel1.GetAsSignalType(outputChannel1.GetEarSide());
            audiometer.VirtualChannel2.SignalType = inputChannel2.GetAsSignalType(outputChannel2.GetEarSide());
        }

        /// <summary>
        /// Compares references: the result is Ch2 only when GetPrimaryVirtualChannel returned
        /// VirtualChannel2.
        /// </summary>
        public Channel GetPrimaryChannel()
        {
            if (GetPrimaryVirtualChannel != audiometer.VirtualChannel1)
                return Channel.Ch2;

            return Channel.Ch1;
        }

        public IVirtualChannel GetPrimaryVirtualChannel
        {
            get
            {
                // Channel 2 leads only when InputChannel1.IsNoise() is true,
                // InputChannel2.IsNoise() is false and OutputChannel2.IsOn() is true. If both
                // inputs test as noise, channel 1 stays primary.
                if (InputChannel1.IsNoise() && !InputChannel2.IsNoise() && OutputChannel2.IsOn())
                    return audiometer.VirtualChannel2;

                return audiometer.VirtualChannel1;
            }
        }

        public IAudiometer Audiometer
        {
            get
            {
                return audiometer;
            }
        }

        public virtual bool AuxIntercomIsOn { get; set; }

        public Protocol Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }

        /// <summary>
        /// Keeps channel 2 consistent after channel 1's main output changes. It acts only when
        /// channel 1 moves into one group, the VIAFF pair or the VBIMSK, VIASR_L and VIAS outputs,
        /// while channel 2 sits in the other group; any other combination leaves channel 2 alone.
        /// </summary>
        private void SetOutputChannel2ForCh1(OutputChannel ch1)
        {
            switch (ch1)
            {
                case OutputChannel.VIAFF_L:
                case OutputChannel.VIAFF_R:
                    {
                        if (outputChannel2 == OutputChannel.VBIMSK || outputChannel2 == OutputChannel.VIASR_L || outputChannel2 == OutputChannel.VIAS_R || OutputChannel2 == OutputChannel.VIAS_L)
                        {
                            // Goes through the property, so channel 2's hardware is rerouted and
                            // SetOutputChannel1ForCh2 runs. Because outputChannel1 already holds
                            // the new value, a nested set of that same value stops at the equality
                            // guard.
                            OutputChannel2 = ch1.GetOppesiteOutputChannel();
                        }
                    }
                    break;
                case OutputChannel.VBIMSK:
                case OutputChannel.VIASR_L:
                case OutputChannel.VIAS_R:
                case OutputChannel.VIAS_L:
                    {
                        if (OutputChannel2 == OutputChannel.VIAFF_L || OutputChannel2 == OutputChannel.VIAFF_R)
                        {
                            // A VIAS output on channel 1 puts channel 2 on its opposite and stops
                            // there.
                            if (ch1 == OutputChannel.VIAS_R || ch1 == OutputChannel.VIAS_L)
                            {
                                OutputChannel2 = ch1.GetOppesiteOutputChannel();
                                return;
                            }

                            // For VBIMSK or VIASR_L on channel 1, both channels are replaced by a
                            // VIAS pair chosen by channel 2's current ear. Right gives channel 1
                            // VIAS_R and channel 2 VIAS_L, Left the reverse, and any other side
                            // the same as Right.
                            switch (OutputChannel2.GetEarSide())
                            {
                                case EarSide.Right:
                                    // Only the field is written for channel 1. The OutputChannel1
                                    // setter that called this routes HardwareChannel1 from the
                                    // field afterwards, so this choice is what reaches the
                                    // hardware.
                                    outputChannel1 = OutputChannel.VIAS_R;
                                    OutputChannel2 = OutputChannel.VIAS_L;
                                    break;
                                case EarSide.Left:
                                    outputChannel1 = OutputChannel.VIAS_L;
                                    OutputChannel2 = OutputChannel.VIAS_R;
                                    break;
                                default:
                                    outputChannel1 = OutputChannel.VIAS_R;
                                    OutputChannel2 = OutputChannel.VIAS_L;
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of SetOutputChannel2ForCh1 for a change on channel 2, with the roles of the two
        /// channels swapped.
        /// </summary>
        private void SetOutputChannel1ForCh2(OutputChannel ch2)
        {
            switch (ch2)
            {
                case OutputChannel.VIAFF_L:
                case OutputChannel.VIAFF_R:
                    {
                        if (outputChannel1 == OutputChannel.VBIMSK || outputChannel1 == OutputChannel.VIASR_L || outputChannel1 == OutputChannel.VIAS_R || OutputChannel1 == OutputChannel.VIAS_L)
                        {
                            // Through the property, so channel 1's hardware is rerouted as well
                            // and its own coupling helper runs.
                            OutputChannel1 = ch2.GetOppesiteOutputChannel();
                        }
                    }
                    break;
                case OutputChannel.VBIMSK:
                case OutputChannel.VIASR_L:
                case OutputChannel.VIAS_R:
                case OutputChannel.VIAS_L:
                    {
                        if (OutputChannel1 == OutputChannel.VIAFF_L || OutputChannel1 == OutputChannel.VIAFF_R)
                        {
                            // A VIAS output on channel 2 sets channel 1 to its opposite and
                            // returns.
                            if (ch2 == OutputChannel.VIAS_R || ch2 == OutputChannel.VIAS_L)
                            {
                                OutputChannel1 = ch2.GetOppesiteOutputChannel();
                                return;
                            }

                            // The pair is picked from channel 1's current ear, the channel that
                            // was on a VIAFF output; Right, Left and any other side follow the
                            // same pattern as in SetOutputChannel2ForCh1.
                            switch (OutputChannel1.GetEarSide())
                            {
                                case EarSide.Right:
                                    // Here both channels are written through their properties,
                                    // so each routes its own hardware. The resulting pair does not
                                    // depend on channel 2's prior ear.
                                    OutputChannel1 = OutputChannel.VIAS_R;
                                    OutputChannel2 = OutputChannel.VIAS_L;
                                    break;
                                case EarSide.Left:
                                    OutputChannel1 = OutputChannel.VIAS_L;
                                    OutputChannel2 = OutputChannel.VIAS_R;
                                    break;
                                default:
                                    OutputChannel1 = OutputChannel.VIAS_R;
                                    OutputChannel2 = OutputChannel.VIAS_L;
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates the column to be active in presentation dialog.
        /// </summary>
        protected virtual void UpdateIntensityState(Channel ch)
        {}

        /// <summary>
        /// Change Transducer Channel1 (A). Sets <see cref="T:AudBaseHardware.OutputChannel"/>
        /// </summary>
        public virtual OutputChannel OutputChannel1
        {
            get { return outputChannel1; }
            set
            {
                // This guard stops an unchanged set from remuting the channel. It also ends the
                // chain when the two coupling helpers set each other's outputs.
                if (outputChannel1 == value)
                    return;

                // Stored before coupling, so a nested call from SetOutputChannel1ForCh2 already
                // sees the new value.
                outputChannel1 = value;

                SetOutputChannel2ForCh1(value);

                // Remembers whether the channel was muted before, so the change does not unmute a
                // channel that was already muted.
                bool isMuted = false;
                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        if (!audiometer.VirtualChannel1.Mute)
                        {
                            audiometer.VirtualChannel1.Mute = true;
                        }
                        else
                        {
                            isMuted = true;
                        }
                    }

                    // Reads the field rather than value, because SetOutputChannel2ForCh1 may have
                    // overwritten it.
                    audiometer.VirtualChannel1.HardwareChannel1.Output = outputChannel1.GetAsOutputTransducer();

                    // The new route can change the reachable maximum, so the limit is recomputed
                    // first and the current intensity is pushed again to be clamped against it.
                    // For example, if UpdateMaxIntensities sets the maximum to 100 with a step of
                    // 5, a stored 110 ends at 100.
                    UpdateMaxIntensities(Channel.Ch1);
                    UpdateIntensictyChannel1(IntensityChannel1);
                    if (!editMode)
                    {
                        // Exceptions from unmuting are swallowed, so a failing hardware call does
                        // not abort the setter.
                        try // Added for simulator
                        {
                            if (!isMuted)
                            {
                                audiometer.VirtualChannel1.Mute = false; 
                            }
                        }
                        catch
                        {}
                    }
                }
                
                // Runs whether or not the audiometer is running.
                UpdateIntensityState(Channel.Ch1);
            }
        }

        /// <summary>
        /// Second route of channel 1 on HardwareChannel2, used by SetRouting for a Both request;
        /// GetEarSide reports Both while it is set.
        /// </summary>
        public virtual OutputChannel OutputChannel1b
        {
            get
            {
                return outputChannel1b;
            }
            set
            {
                if (outputChannel1b == value)
                    return;

                outputChannel1b = value;

                bool isMuted = false;
                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        if (!audiometer.VirtualChannel1.Mute)
                        {
                            audiometer.VirtualChannel1.Mute = true;
                        }else
                        {
                            isMuted = true;
                        }
                    }
                    
                    // This is a hardware channel of the same virtual channel, so the mute above
                    // also covers this change.
                    audiometer.VirtualChannel1.HardwareChannel2.Output = value.GetAsOutputTransducer();

                    // None also clears the signal type. Otherwise the second hardware channel
                    // copies the first one's signal type and the channel's tone switch, so both
                    // carry the same signal.
                    if (value == OutputChannel.None) // None 
                    {
                        audiometer.VirtualChannel1.HardwareChannel2.SignalType = SignalType.None;
                    }else
                    {
                        audiometer.VirtualChannel1.HardwareChannel2.SignalType = audiometer.VirtualChannel1.HardwareChannel1.SignalType;
                    }

                    audiometer.VirtualChannel1.HardwareChannel2.ToneSwitch = ToneSwitchChannel1;

                    UpdateMaxIntensities(Channel.Ch1);
                    UpdateIntensictyChannel1(IntensityChannel1);
                    // In edit mode isMuted stays false, so this line unmutes the channel in that
                    // mode too.
                    if (!isMuted)
                    {
                        audiometer.VirtualChannel1.Mute = false;
                    }
                }
            }
        }

        public virtual OutputChannel OutputChannel1c
        {
            get { return outputChannel1c; }
            set
            {
                // Accepts only free-field outputs or None; any other value is ignored without
                // notice.
                if(outputChannel1c == value || (!value.IsFreeField() && value != OutputChannel.None))
                    return;

                outputChannel1c = value;

                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        // Mutes without checking the prior state, so outside edit mode the channel
                        // ends unmuted even if it was muted before.
                        audiometer.VirtualChannel1.Mute = true;
                    }
                    
                    // Routes the third hardware channel and, as for the second route, copies the
                    // first channel's signal type and the tone switch.
                    audiometer.VirtualChannel1.HardwareChannel3.Output = value.GetAsOutputTransducer();

                    if (value == OutputChannel.None) // None 
                    {
                        audiometer.VirtualChannel1.HardwareChannel3.SignalType = SignalType.None;
                    }
                    else
                    {
                        audiometer.VirtualChannel1.HardwareChannel3.SignalType = audiometer.VirtualChannel1.HardwareChannel1.SignalType;
                    }

                    audiometer.VirtualChannel1.HardwareChannel3.ToneSwitch = ToneSwitchChannel1;

                    UpdateMaxIntensities(Channel.Ch1);
                    UpdateIntensictyChannel1(IntensityChannel1);

                    if (!editMode)
                    {
                        audiometer.VirtualChannel1.Mute = false;
                    }
                }
            }
        }

        /// <summary>
        /// Change Transducer Channel2 (B). Sets <see cref="T:OutputChannel"/>
        /// </summary>
        public virtual OutputChannel OutputChannel2
        {
            get { return outputChannel2; }
            set
            {
                if(outputChannel2 == value)
                    return;

                outputChannel2 = value;

                bool isMuted = false;
                // Coupling runs after the field is stored, for the same reason as in
                // OutputChannel1.
                SetOutputChannel1ForCh2(value);

                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        if (!audiometer.VirtualChannel2.Mute)
                        {
                            audiometer.VirtualChannel2.Mute = true;
                        }
                        else
                        {
                            isMuted = true;
                        }
                    }

                    // Uses the field, because SetOutputChannel1ForCh2 may have replaced it through
                    // a nested set.
                    audiometer.VirtualChannel2.HardwareChannel1.Output = outputChannel2.GetAsOutputTransducer();

                    UpdateMaxIntensities(Channel.Ch2);
                    
                    UpdateIntensictyChannel2(IntensityChannel2);
                    if (!editMode)
                    {
                        try
                        {
                            if (!isMuted)
                            {
                                audiometer.VirtualChannel2.Mute = false;
                            }
                        }
                        catch { }
                    }
                }else
                {
                    // Even without a running audiometer the maximum is recomputed, so the limit
                    // follows the stored route.
                    UpdateMaxIntensities(Channel.Ch2);

                }
            }
        }

        /// <summary>
        /// Second route of channel 2 on VirtualChannel2.HardwareChannel2, following the same steps
        /// as OutputChannel1b.
        /// </summary>
        public virtual OutputChannel OutputChannel2b
        {
            get
            {
                return outputChannel2b;
            }
            set
            {
                if(outputChannel2b == value)
                    return;

                outputChannel2b = value;

                bool isMuted = false;
                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        if (!audiometer.VirtualChannel2.Mute)
                        {
                            audiometer.VirtualChannel2.Mute = true;
                        }else
                        {
                            isMuted = true;
                        }
                    }
                    
                    audiometer.VirtualChannel2.HardwareChannel2.Output = value.GetAsOutputTransducer();

                    if (value == OutputChannel.None) // None 
                    {
                        audiometer.VirtualChannel2.HardwareChannel2.SignalType = SignalType.None;
                    }else
                    {
                        audiometer.VirtualChannel2.HardwareChannel2.SignalType = audiometer.VirtualChannel2.HardwareChannel1.SignalType;
                    }

                    audiometer.VirtualChannel2.HardwareChannel2.ToneSwitch = ToneSwitchChannel2;

                    UpdateIntensictyChannel2(IntensityChannel2);
                    if (!isMuted)
                    {
                        audiometer.VirtualChannel2.Mute = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same filtering and mute handling as OutputChannel1c, applied to channel 2's third
        /// hardware channel.
        /// </summary>
        public virtual OutputChannel OutputChannel2c
        {
            get { return outputChannel2c; }
            set
            {
                if(outputChannel2c == value || (!value.IsFreeField() && value != OutputChannel.None))
                    return;

                outputChannel2c = value;

                if (audiometer != null && audiometer.Running)
                {
                    if (!editMode)
                    {
                        audiometer.VirtualChannel2.Mute = true;
                    }
                    audiometer.VirtualChannel2.HardwareChannel3.Output = value.GetAsOutputTransducer();

                    if (value == OutputChannel.None) // None 
                    {
                        audiometer.VirtualChannel2.HardwareChannel3.SignalType = SignalType.None;
                    }
                    else
                    {
                        audiometer.VirtualChannel2.HardwareChannel3.SignalType = audiometer.VirtualChannel2.HardwareChannel1.SignalType;
                    }

                    audiometer.VirtualChannel2.HardwareChannel3.ToneSwitch = ToneSwitchChannel2;

                    UpdateMaxIntensities(Channel.Ch2);
                    UpdateIntensictyChannel2(IntensityChannel2);

                    if (!editMode)
                    {
                        audiometer.VirtualChannel2.Mute = false;
                    }
                }
            }
        }

        /// <summary>
        /// Set signal type for channel 1.
        /// </summary>
        public virtual InputChannel InputChannel1
        {
            get { return inputChannel1; }
            set
            {
                // Logged before the equality check, so repeated sets of the same value are logged
                // too.
                Log.Info("Set InputChannel1: " + value);

                if (inputChannel1 == value)
                    return;

                // These inputs only change the logged message; the branch has no other effect.
                if (value == InputChannel.Speech || value == InputChannel.MicIn || value == InputChannel.Hf)
                {
                    Log.Info("MonitorLogic.Channel1Enabled = false;: " + value);
                }
                else
                {
                    Log.Info("MonitorLogic.Channel1Enabled = true;: " + value);
                }

                inputChannel1 = value;

                if (audiometer != null && audiometer.Running)
                {
                    Log.Info("\taudiometer.VirtualChannel1.SignalType " + value);

                    // The hardware signal type is derived from the input together with channel 1's
                    // current ear side.
                    audiometer.VirtualChannel1.SignalType = value.GetAsSignalType(outputChannel1.GetEarSide());
                }

                // Runs even when the audiometer is not running, so the stored maximum follows the
                // signal.
                UpdateMaxIntensities(Channel.Ch1);
            }
        }

        /// <summary>
        /// Set signal type for channel 2.
        /// </summary>
        public virtual InputChannel InputChannel2
        {
            get
            {
                return inputChannel2;
            }
            set
            {
                if(inputChannel2 == value)
                    return;

                inputChannel2 = value;

                if (audiometer != null && audiometer.Running)
                {
                    audiometer.VirtualChannel2.SignalType = value.GetAsSignalType(outputChannel2.GetEarSide());
                }

                UpdateMaxIntensities(Channel.Ch2);
            }
        }


        /// <summary>
        /// Set intensity for channel 1 (A).
        /// </summary>
        public virtual int IntensityChannel1
        {
            get { return intensictyChannel1; }
            set
            {
                if(intensictyChannel1 == value)
                    return;

                // Rounding, clamping and the hardware write happen there. The guard compares the
                // raw request with the stored rounded value: with step 5 and 10 stored, a request
                // of 12 still runs and settles on 10 again.
                UpdateIntensictyChannel1(value);
            }
        }

        /// <summary>
        /// The limit is the lowest MaxLevel among hardware channels that have an output; a
        /// secondary channel without output falls back to the main level, so it never lowers the
        /// result. Example: 120, 110.5 and no third output give 110.5, stored as 110 after
        /// truncation.
        /// </summary>
        protected virtual void CalculateMaxLevelChannel1()
        {
            double max = audiometer.VirtualChannel1.HardwareChannel1.MaxLevel;
            double max2 = (audiometer.VirtualChannel1.HardwareChannel2.Output != OutputTransducer.None)
                ? audiometer.VirtualChannel1.HardwareChannel2.MaxLevel : max;
            double max3 = (audiometer.VirtualChannel1.HardwareChannel3.Output != OutputTransducer.None) ?
                audiometer.VirtualChannel1.HardwareChannel3.MaxLevel : max;

            max = max > max2 ? max2 : max;
            max = max > max3 ? max3 : max;

            // Compares the int field with the untruncated double, then stores the truncated value.
            if (maxIntensityChannel1 == max)
                return;

            maxIntensityChannel1 = (int)(max);
        }

        /// <summary>
        /// Same computation over channel 2's three hardware channels.
        /// </summary>
        protected virtual void CalculateMaxLevelChannel2()
        {
            double max = audiometer.VirtualChannel2.HardwareChannel1.MaxLevel;
            double max2 = (audiometer.VirtualChannel2.HardwareChannel2.Output != OutputTransducer.None)
                ? audiometer.VirtualChannel2.HardwareChannel2.MaxLevel : max;
            double max3 = (audiometer.VirtualChannel2.HardwareChannel3.Output != OutputTransducer.None) ?
                audiometer.VirtualChannel2.HardwareChannel3.MaxLevel : max;

            max = max > max2 ? max2 : max;
            max = max > max3 ? max3 : max;

            if (maxIntensityChannel2 == max)
                return;

            maxIntensityChannel2 = (int)(max);
        }

        /// <summary>
        /// Set the new Basic Intensity of Channel1 (A)
        /// <para>Intensity rounded in accordance to intensityStep
        /// if outside audiometer range it will be set to the max or min (-10).
        /// </para>
        /// </summary>
        /// <param name="value">New intensity</param>
        protected void UpdateIntensictyChannel1(int value)
        {
            // Sets the intensity to whole or x5.
            if (1.0d * (value % intensityStep) < (1.0d * intensityStep / 2))
            {
                // Rounds to the nearest step, with halves going up: with step 5, 12 gives 10 and
                // 13 gives 15. In C# the remainder keeps the sign of value, so -7 gives remainder
                // -2, which is below 2.5, and becomes -5.
                value -= (value % intensityStep);
            }else
            {
                // Remainder at or above half a step rounds up: with step 2, 3 has remainder 1,
                // which is not below 1, so it becomes 4.
                value = value - (value % intensityStep) + intensityStep;
            }

            // Try to fix max and min.
            if (value < -10)
            {
                value = -10;
            }
            else if (value > maxIntensityChannel1)
            {
                // Above the maximum, the value drops to the highest step multiple not over it: a
                // maximum of 117 with step 5 gives 115. Below -10 it is fixed at -10.
                value = maxIntensityChannel1 - (maxIntensityChannel1 % intensityStep);
            }


            // Extended range switches on from 21 dB below the maximum; for example, a maximum of
            // 120 gives 99.
            int maxNoExtraControlRange = maxIntensityChannel1 - 20 - 1;

            // Extended range switches off below the larger of maximum minus 69 and a truncated
            // fifth of the maximum: a maximum of 120 gives max(51, 24) = 51. Between 51 and 98 the
            // current state is kept, which avoids toggling around a single threshold.
            int minNoExtraControlRange = Math.Max(maxIntensityChannel1 - 70 + 1, (int)Math.Truncate(maxIntensityChannel1 * 0.2));
            
            // See if we need to turn extended range ON or OFF:
            bool extendedRangeShouldBeOn = (value >= maxNoExtraControlRange);
            bool extendedRangeShouldBeOff = (value < minNoExtraControlRange);

            // Leaving extended range: the level is first moved to the lower bound while still in
            // extended range, then the range is switched off, and the final level is written
            // further down. The inner check always holds here, because the off flag requires it.
            if ((extendedRangeChannel1) && (extendedRangeShouldBeOff))
            {
                if (value < minNoExtraControlRange)
                {
                    audiometer.VirtualChannel1.Level = minNoExtraControlRange;
                }
                
                audiometer.VirtualChannel1.ExtendedRange = false;
                
                extendedRangeChannel1 = false;
            }
            // Only turn it on if it was off
            else if (!extendedRangeChannel1 && audiometer != null)
            {
                // Entering extended range: a value past the threshold is first sent as the
                // threshold level, then the range is switched on. For example, a maximum of 120
                // and a request of 110 writes 99, enables extended range, then writes 110.
                if (extendedRangeShouldBeOn)
                {
                    if (value > maxNoExtraControlRange)
                    {
                        audiometer.VirtualChannel1.Level = maxNoExtraControlRange;
                    }

                    audiometer.VirtualChannel1.ExtendedRange = true;

                    extendedRangeChannel1 = true;
                }
            }

            // Stored even without an audiometer, so the value is kept until Activate pushes it.
            intensictyChannel1 = value;

            if (audiometer != null)
            {
                audiometer.VirtualChannel1.Level = intensictyChannel1;
            }

            intensictyChannel1Last = intensictyChannel1;
        }

        /// <summary>
        /// Set the intensity for channel 2 (B). It uses <see cref="UpdateIntensictyChannel2"/>.
        /// <para>Intensity rounded in accordance to intensityStep
        /// if outside audiometer range it will be set to the max or min.</para>
        /// <para>If active update hardware output accordingly.</para>
        /// </summary>
        public virtual int IntensityChannel2
        {
            get { return intensictyChannel2; }
            set
            {
                if(intensictyChannel2 == value)
                    return;

                // Goes through the same rounding, clamping and extended-range steps as channel 1,
                // but against maxIntensityChannel2.
                UpdateIntensictyChannel2(value);

            }
        }

        /// <summary>
        ///Set the new Basic Intensity of Channel2 (B)
        /// <para>Intensity rounded in accordance to intensityStep
        /// if outside audiometer range it will be set to the max or min (-10).
        /// </para>
        /// </summary>
        /// <param name="value">New intensity</param>
        protected void UpdateIntensictyChannel2(int value)
        {
            // Sets the intensity to whole or x5.
            if (1.0d * (value % intensityStep) < (1.0d * intensityStep / 2))
            {
                value -= (value % intensityStep);
            }
            else
            {
                value = value - (value % intensityStep) + intensityStep;
            }

            // Try to fix max and min.
            if (value < -10)
            {
                value = -10;
            }
            else if (value > maxIntensityChannel2)
            {
                value = maxIntensityChannel2 - (maxIntensityChannel2 % intensityStep);
            }

            // Same thresholds as channel 1: a maximum of 100 switches on at 79 and off below
            // max(31, 20) = 31.
            int maxNoExtraControlRange = maxIntensityChannel2 - 20 - 1;
            int minNoExtraControlRange = Math.Max(maxIntensityChannel2 - 70 + 1, (int)Math.Truncate(maxIntensityChannel2 * 0.2));

            bool shouldBeOn = (value >= (maxNoExtraControlRange));
            bool shouldBeOff = (value < minNoExtraControlRange);

           

            if ((extendedRangeChannel2) && (shouldBeOff))
            {
                if (value < minNoExtraControlRange)
                {
                    audiometer.VirtualChannel2.Level = minNoExtraControlRange;
                }

                audiometer.VirtualChannel2.ExtendedRange = false;

                // store value
                extendedRangeChannel2 = false;
            }
            else if (!extendedRangeChannel2 && audiometer != null)
            {
                if (shouldBeOn)
                {
                    if (value > (maxNoExtraControlRange))
                    {
                        audiometer.VirtualChannel2.Level = maxNoExtraControlRange;
                    }

                    audiometer.VirtualChannel2.ExtendedRange = true;

                    extendedRangeChannel2 = true;
                }
            }

            intensictyChannel2 = value;

            if (audiometer != null)
            {
                audiometer.VirtualChannel2.Level = value;
            }

            intensictyChannel2Last = intensictyChannel2;
        }


        /// <summary>
        /// Set switch to enable signal on hardware channel 1.
        /// </summary>
        public virtual bool ToneSwitchChannel1
        {
            // The setter writes the virtual channel whenever an audiometer exists, even when it is
            // not running.
            get { return toneSwitchChannel1; }
            set
            {
                if(toneSwitchChannel1 == value)
                    return;

                toneSwitchChannel1 = value;

                if (audiometer != null)
                {
                    audiometer.VirtualChannel1.ToneSwitch = value;
                }
            }
        }

        /// <summary>
        /// Set switch to enable signal ohhardware channel 2.
        /// </summary>
        public virtual bool ToneSwitchChannel2
        {
            get { return toneSwitchChannel2; }
            set
            {
                if(toneSwitchChannel2 == value)
                    return;
                
                toneSwitchChannel2 = value;

                if (audiometer != null)
                {
                    audiometer.VirtualChannel2.ToneSwitch = value;
                }
            }
        }


        public Stimulus Channel1Stimulus { get; set; }
        public Stimulus Channel2Stimulus { get; set; }

        /// <summary>
        /// Select Presentation State Channel 1 (A)
        /// </summary>
        public virtual PresentationState PresentationStateChannel1
        {
            get { return presentationStateChannel1; }
            set
            {
                if (presentationStateChannel1 == value)
                    return;

                // For a wave input the state is only stored: the allowed list is not checked and
                // the hardware tone switch mode is left unchanged.
                if (inputChannel1.IsWave())
                {
                    presentationStateChannel1 = value;
                    return;
                }

                // States not listed for channel 1 are ignored; with the default dictionary only
                // Cont and Pulsed are taken.
                if (!AvailebelPresnetationStates[Channel.Ch1].Contains(value))
                    return;

                presentationStateChannel1 = value;

                if (audiometer != null)
                {
                    // Every state other than Cont maps to Pulsed mode.
                    audiometer.VirtualChannel1.ToneSwitchMode = 
                        (value == PresentationState.Cont) ? ToneSwitchMode.Continuous : ToneSwitchMode.Pulsed;
                }
            }
        }

        /// <summary>
        /// Select Presentation state for channel 2 (B)
        /// </summary>
        public virtual PresentationState PresentationStateChannel2
        {
            get { return presentationStateChannel2; }
            set
            {
                if (presentationStateChannel2 == value)
                    return;

                // Channel 2 has no wave bypass. With the default dictionary it also accepts I1Cont
                // and I1Pulsed, which, like every state other than Cont, map to Pulsed mode.
                if (!AvailebelPresnetationStates[Channel.Ch2].Contains(value))
                    return;

                presentationStateChannel2 = value;

                if (audiometer != null)
                {
                    audiometer.VirtualChannel2.ToneSwitchMode =
                        (value == PresentationState.Cont) ? ToneSwitchMode.Continuous : ToneSwitchMode.Pulsed;
                }
            }
        }

        /// <summary>
        /// List of availeble pulse types.
        /// </summary>
        protected PulseType pulseType = PulseType.Pulse;

        public IEnumerable<PulseType> AvailebelPulseTypes
        {
            get { return availebelPulseTypes; }
        }

        /// <summary>
        /// Default pulse types offered; SetAvailebelPulsTypes swaps the whole list reference.
        /// </summary>
        protected List<PulseType> availebelPulseTypes = new List<PulseType>()
            {
                PulseType.Pulse,
                PulseType.Alt,
                PulseType.Warble450Hz
            };

        protected void SetAvailebelPulsTypes(List<PulseType> pulseTypes)
        {
            // Keeps the caller's list instance, so later changes the caller makes to it show
            // through AvailebelPulseTypes.
            availebelPulseTypes = pulseTypes;
        }

        /// <summary>
        /// Number of free field speakers in the configured free field setup.
        /// </summary>
        public int FreeFieldSpeakerCount
        {
            get {
                if (freeFieldSetup != null)
                {
                    // Only the low 16 bits of the configuration value count as the speaker number;
                    // with no free-field setup the count is 0.
                    return (int)freeFieldSetup.FreeFieldConfiguration & 0xFFFF;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns a boolean telling if four speakers are to be used for free field audiometry.
        /// </summary>
        public bool FourSpeakerMode
        {
            // SetRouting uses this to pick VSPRIAL or VSPRIAR directly for field speakers.
            get { return FreeFieldSpeakerCount == 4; }
        }

        public virtual void Transfer()
        {}

        public IntensitySteps IntensityStep
        {
            get
            {
                // Any stored step other than 1, 2 or 5 reports as One.
                switch (intensityStep)
                {
                    case 1:
                        return IntensitySteps.One;
                    case 2:
                        return IntensitySteps.Two;
                    case 5:
                        return IntensitySteps.Five;
                    default:
                        return IntensitySteps.One;
                }
            }
            set
            {
                if (intensityStep == value.GetAsInt())
                    return;

                // Only the step changes; intensities already set are not re-rounded until they are
                // next written.
                intensityStep = value.GetAsInt();

                Log.Info("dBstep: " + intensityStep);
            }
        }

        /// <summary>
        /// Defaults to true and is only stored in this class.
        /// </summary>
        private bool isChannel2Masking = true;
        public bool IsChannel2Masking
        {
            get { return isChannel2Masking; }
            set
            {
                if(isChannel2Masking == value)
                    return;

                isChannel2Masking = value;
            }
        }

        /// <summary>
        /// Always false here; the virtual property lets a subclass report otherwise.
        /// </summary>
        public virtual bool Channel2NonMaskingCapebility
        {
            get { return false; }
        }

        public bool ExtendedRangeAvailebel
        {
            get { return extendedRangeAvailebel; }
        }

        /// <summary>
        /// Only stored in this class; the setter is virtual for subclasses.
        /// </summary>
        public virtual bool SycronMode
        {
            get { return syncMode; }
            set
            {
                if(syncMode == value)
                    return;

                syncMode = value;
            }
        }

        public bool Interlock
        {
            get { return interlock; }
            set
            {
                if(interlock == value)
                    return;

                interlock = value;
            }
        }

        public bool IsSpeech { get; set; }

        /// <summary>
        /// Only compared against SoundField by the two transducer setters, where it turns a Bone
        /// request into SoundField.
        /// </summary>
        public Transducer BoneType { get; set; }

        /// <summary>
        /// IXTADOR Transducer for channel 1 (A).
        /// </summary>
        public Transducer IXTADORTransducer1
        {
            get
            {
                return OutputChannel1.GetAsTransducer();
            }
            set
            {
                // With BoneType set to SoundField, a Bone request is handled as SoundField.
                if(value == Transducer.Bone  && BoneType == Transducer.SoundField)
                {
                    value = Transducer.SoundField;
                }

                // The second and third routes of both channels are cleared first, so the new
                // transducer starts as a single route. With a running audiometer, GetEarSide below
                // then reads channel 2's own ear rather than Both.
                if (OutputChannel1b != OutputChannel.None)
                    OutputChannel1b = OutputChannel.None;

                if (OutputChannel1c != OutputChannel.None)
                    OutputChannel1c = OutputChannel.None;


                if (OutputChannel2b != OutputChannel.None)
                    OutputChannel2b = OutputChannel.None;

                if (OutputChannel2c != OutputChannel.None)
                    OutputChannel2c = OutputChannel.None;

                // The ear choice follows channel 2. For Air, channel 2 on Right gives VIAFF_R, and
                // any other side, Both and None included, gives VIAFF_L; _Undefined throws.
                switch (value)
                {
                    case Transducer._Undefined:
                        throw new NotImplementedException("Error: tried to set an undefined transducer in SpeechLogic!");
                    case Transducer.Air:
                        OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VIAFF_L : OutputChannel.VIAFF_R;
                        break;
                    case Transducer.Bone:
                        // For Bone the mapping flips when channel 2 already uses Bone. In that
                        // case channel 2 not on Right gives VBIASR; otherwise channel 2 not on
                        // Right gives VBIASL.
                        if (OutputChannel2.GetAsTransducer() == Transducer.Bone)
                        {
                            OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VBIASR : OutputChannel.VBIASL;
                        }
                        else
                        {
                            OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VBIASL : OutputChannel.VBIASR;
                        }
                        break;
                    case Transducer.SoundField:
                        OutputChannel1 = OutputChannel.VFF;
                        break;
                    case Transducer.FieldSpeaker:
                        // For field speakers the side is reversed compared with Air: channel 2 not
                        // on Right gives VSPRIAR.
                        OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VSPRIAR : OutputChannel.VSPRIAL;
                        break;
                    case Transducer.Vibrator_Mastoid:
                        OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VIAS_L : OutputChannel.VIAS_R;
                        break;
                    case Transducer.Overhead:
                        OutputChannel1 = GetEarSide(Channel.Ch2) != EarSide.Right ? OutputChannel.VHPIAL : OutputChannel.VHPIAR;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// IXTADOR Transducer for channel 2 (B).
        /// </summary>
        public Transducer IXTADORTransducer2
        {
            get
            {
                return OutputChannel2.GetAsTransducer();
            }
            // Mirror of the IXTADORTransducer1 setter, with channel 1's ear deciding the side of
            // channel 2's output.
            set
            {
                if (value == Transducer.Bone && BoneType == Transducer.SoundField)
                {
                    value = Transducer.SoundField;
                }

                if(OutputChannel1b != OutputChannel.None)
                    OutputChannel1b = OutputChannel.None;

                if (OutputChannel1c != OutputChannel.None)
                    OutputChannel1c = OutputChannel.None;


                if (OutputChannel2b != OutputChannel.None)
                    OutputChannel2b = OutputChannel.None;

                if (OutputChannel2c != OutputChannel.None)
                    OutputChannel2c = OutputChannel.None;

                switch (value)
                {
                    case Transducer._Undefined:
                        throw new NotImplementedException("Undefined shouldn't be called (SpeechLogic)");
                    case Transducer.Air:
                        OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VIAFF_L : OutputChannel.VIAFF_R;
                        break;
                    case Transducer.Bone:
                        if (OutputChannel1.GetAsTransducer() == Transducer.Bone)
                        {
                            OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VBIASR : OutputChannel.VBIASL;
                        }
                        else
                        {
                            OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VBIASL : OutputChannel.VBIASR;
                        }

                        break;
                    case Transducer.SoundField:
                        OutputChannel2 = OutputChannel.VFF;
                        break;
                    case Transducer.FieldSpeaker:
                        OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VSPRIAR : OutputChannel.VSPRIAL;
                        break;
                    case Transducer.Vibrator_Mastoid:
                        OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VIAS_L : OutputChannel.VIAS_R;
                        break;
                    case Transducer.Overhead:
                        OutputChannel2 = GetEarSide(Channel.Ch1) != EarSide.Right ? OutputChannel.VHPIAL : OutputChannel.VHPIAR;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Collects the supported outputs whose calibration entry has a TransducerType other than
        /// None; OutputTransducer.None itself is always kept. A lookup that throws leaves that
        /// output out, and the loop continues.
        /// </summary>
        private void BuildCalibratedOutputList(IGeneralHardware hardware, IAudiometer audiometer)
        {
            ICalibrationSetup calibrationSetup = hardware != null ? hardware.GetInterface<ICalibrationSetup>() : null;

            if (calibrationSetup != null && (audiometer != null))
            {
                foreach (var output in audiometer.SupportedOutputs)
                {
                    try
                    {
                        if (output == OutputTransducer.None || calibrationSetup.GetTransducerSetup(output).TransducerType !=
                            ZALNERO.Common.GeneralHardware.Audiometer.Calibration.TransducerType.None)
                            CalibratedOutputsList.Add(output);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Filled once by the constructor. It is empty when there is no connected hardware or no
        /// calibration setup, and then every OutputSupported and Transducercalibrated check returns
        /// false.
        /// </summary>
        protected List<OutputTransducer> CalibratedOutputsList = new List<OutputTransducer>();
        protected Dictionary<OutputTransducer, double> TalkForwardLevelMax = new Dictionary<OutputTransducer, double>();


        /// <summary>
        /// An unmapped channel makes ConvertOutputChannel throw, which yields false. VBIASL and
        /// VBIASR both map to Bone, so either is supported when Bone is calibrated.
        /// </summary>
        public bool OutputSupported(OutputChannel outputchannel)
        {
            OutputTransducer output;
            try
            {
                output = ConvertOutputChannel(outputchannel);
            }
            catch (Exception)
            {
                return false;
            }

            if (Audiometer != null) return (from ot in CalibratedOutputsList where ot == output select ot).Any();
            return false;
        }

        /// <summary>
        /// Several transducers need two calibrated outputs: Overhead needs StereoMonitor and
        /// HighFreqMonitor, Vibrator_Mastoid needs both Bone sides, Air needs Monitor and Phones,
        /// and FieldSpeaker needs Talk_Back and Talk_Forward. An empty list or any exception gives
        /// false.
        /// </summary>
        public virtual bool Transducercalibrated(Transducer xducer)
        {
            try
            {
                if (CalibratedOutputsList.Count == 0)
                    return false;

                switch (xducer)
                {
                    case Transducer.Bone:
                        return (Audiometer != null) && (from ot in CalibratedOutputsList where ot == OutputTransducer.Bone select ot).Any();
                    case Transducer.SoundField:
                        return (Audiometer != null) && (from ot in CalibratedOutputsList where ot == OutputTransducer.FreeField select ot).Any();
                    case Transducer.Overhead:
                        return ((Audiometer != null) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.StereoMonitor select ot).Any()) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.HighFreqMonitor select ot).Any();
                    case Transducer.Vibrator_Mastoid:
                        return ((Audiometer != null) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Bone_Left select ot).Any()) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Bone_Right select ot).Any();
                    case Transducer.Air:
                        return ((Audiometer != null) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Monitor select ot).Any()) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Phones select ot).Any();
                    case Transducer.FieldSpeaker:
                        return ((Audiometer != null) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Talk_Back select ot).Any()) &&
                                           (from ot in CalibratedOutputsList where ot == OutputTransducer.Talk_Forward select ot).Any();
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the requested channel when it is supported. Otherwise it returns the first
        /// calibrated fallback in this order: Air, Vibrator_Mastoid, Overhead, then SoundField or
        /// Bone depending on the protocol's bone type, then FieldSpeaker, and finally None.
        /// </summary>
        public virtual OutputChannel DetermineValidTransducer(OutputChannel ochan)
        {
            try
            {
                Log.Info("DetermineValidTransducer");
                if (OutputSupported(ochan))
                    return ochan;

                // Example: an unsupported Left request with Air calibrated returns VIAFF_L; Right
                // or any other side returns VIAFF_R.
                if (Transducercalibrated(Transducer.Air))
                    return ochan.GetEarSide() == EarSide.Left ? OutputChannel.VIAFF_L : OutputChannel.VIAFF_R;

                if (Transducercalibrated(Transducer.Vibrator_Mastoid))
                {
                    // Here a Left request yields VIAS_R and any other side yields VIAS_L, as
                    // written.
                    return ochan.GetEarSide() == EarSide.Left ? OutputChannel.VIAS_R : OutputChannel.VIAS_L;
                }


                if (Transducercalibrated(Transducer.Overhead))
                {
                    return ochan.GetEarSide() == EarSide.Left ? OutputChannel.VHPIAR : OutputChannel.VHPIAL;
                }

                // Reads the protocol settings; if that throws, for example with no protocol set,
                // the catch below returns None.
                if (protocol.CommonSettings.BoneType == 
                    ConductionTypes.Headphone_Bone) // MCL has Headphone - Referens Bone as reference.
                {
                    if(Transducercalibrated(Transducer.SoundField))
                        return OutputChannel.VFF;
                }
                else
                {
                    if (Transducercalibrated(Transducer.Bone))
                    {
                        return ochan.GetEarSide() == EarSide.Left ? OutputChannel.VBIASR : OutputChannel.VBIASL;
                    }
                }

                if (Transducercalibrated(Transducer.FieldSpeaker))
                {
                    return ochan.GetEarSide() == EarSide.Left ? OutputChannel.VSPRIAL : OutputChannel.VSPRIAR;
                }

                // Unable to find a valid output transducel.
                return OutputChannel.None;
            }
            catch (Exception)
            {
                return OutputChannel.None;
            }

        }

        /// <summary>
        /// Marks the logic active even without an audiometer, then starts the audiometer and pushes
        /// the stored signals, all six routes and both intensities.
        /// </summary>
        public virtual void Activate()
        {
            active = true;
            if (audiometer == null)
                return;

            audiometer.Start();

            audiometer.VirtualChannel1.SignalType = inputChannel1.GetAsSignalType(outputChannel1.GetEarSide());
            audiometer.VirtualChannel2.SignalType = inputChannel2.GetAsSignalType(outputChannel2.GetEarSide());

            // Outputs are pushed before UpdateMaxIntensities, so the maximum is computed for the
            // stored routes.
            audiometer.VirtualChannel1.HardwareChannel1.Output = outputChannel1.GetAsOutputTransducer();
            audiometer.VirtualChannel1.HardwareChannel2.Output = outputChannel1b.GetAsOutputTransducer();
            audiometer.VirtualChannel1.HardwareChannel3.Output = outputChannel1c.GetAsOutputTransducer();

            UpdateMaxIntensities(Channel.Ch1);
            // Reapplies the stored intensity, so it is clamped to the new maximum and the
            // extended-range flag is brought in line.
            UpdateIntensictyChannel1(intensictyChannel1);

            // Caps the starting level at 100; going through the property rounds and clamps the
            // value again.
            if (IntensityChannel1 > 100)
            {
                IntensityChannel1 = 100;
            }

            audiometer.VirtualChannel2.HardwareChannel1.Output = outputChannel2.GetAsOutputTransducer();
            audiometer.VirtualChannel2.HardwareChannel2.Output = outputChannel2b.GetAsOutputTransducer();
            audiometer.VirtualChannel2.HardwareChannel3.Output = outputChannel2c.GetAsOutputTransducer();
            
            UpdateMaxIntensities(Channel.Ch2);
            // Channel 2 follows the same order as channel 1: routes, maximum, intensity, then the
            // cap at 100.
            UpdateIntensictyChannel2(intensictyChannel2);
            
            if (IntensityChannel2 > 100)
            {
                IntensityChannel2 = 100;
            }

            // Both channels are unmuted here regardless of their mute state before.
            audiometer.VirtualChannel1.Mute = false;
            audiometer.VirtualChannel2.Mute = false;

            // These go through the properties, which write the hardware only if the cached value
            // was true; a cached false leaves the hardware switch as it is.
            ToneSwitchChannel1 = false;
            ToneSwitchChannel2 = false;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public virtual bool RequestDeactivate()
        {
            if (audiometer != null)
            {
                // Going through the properties writes Continuous tone switch mode only where the
                // state changes and passes the allowed list.
                PresentationStateChannel1 = PresentationState.Cont;
                PresentationStateChannel2 = PresentationState.Cont;

                // The tone switch fields are cleared without a hardware write, and the audiometer
                // is stopped right after.
                toneSwitchChannel1 = false;
                toneSwitchChannel2 = false;

                audiometer.Stop();
            }

            active = false;

            return true;
        }

        public virtual void ResetExaiminerSettings()
        {
        }

        /// <summary>
        /// Returns null when there is no audiometer. Each supported transducer maps to at most one
        /// option, except Bone, which gives VBIASL and VBIASR on channel 1 only; None and
        /// FreeField2 appear only for channel 2. A transducer outside the switch throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual IEnumerable<OutputChannel> AvailebelOutputs(Channel channel)
        {
            if (audiometer == null)
                return null;

            var outputs = new List<OutputChannel>();
            foreach (var output in audiometer.SupportedOutputs)
            {
                switch (output)
                {
                    case OutputTransducer.None:
                        if (channel == Channel.Ch2)
                            outputs.Add(OutputChannel.None);
                        break;
                    case OutputTransducer.Monitor:
                        outputs.Add(OutputChannel.VIAFF_R);
                        break;
                    case OutputTransducer.Phones:
                        outputs.Add(OutputChannel.VIAFF_L);
                        break;
                    case OutputTransducer.Bone_Left:
                        outputs.Add(OutputChannel.VIAS_L);
                        break;
                    case OutputTransducer.Bone_Right:
                        outputs.Add(OutputChannel.VIAS_R);
                        break;
                    case OutputTransducer.Bone:
                        if (channel == Channel.Ch1)
                        {
                            outputs.Add(OutputChannel.VBIASL);
                            outputs.Add(OutputChannel.VBIASR);
                        }
                        break;
                    case OutputTransducer.FreeField2:
                        if (channel == Channel.Ch2)
                            outputs.Add(OutputChannel.VBIMSK);
                        break;
                    case OutputTransducer.Talk_Back:
                        outputs.Add(OutputChannel.VSPRIAL);
                        break;
                    case OutputTransducer.Talk_Forward:
                        outputs.Add(OutputChannel.VSPRIAR);
                        break;
                    case OutputTransducer.FreeField:
                    case OutputTransducer.StereoMonitor:
                    case OutputTransducer.HighFreqMonitor:
                    case OutputTransducer.Speaker_1:
                    case OutputTransducer.Speaker_2:
                    case OutputTransducer.Bone_Left_Reference:
                    case OutputTransducer.Bone_Right_Reference:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Sorted by OutputChannel value; the sorting is deferred until the result is
            // enumerated.
            return outputs.OrderBy(n => n);
        }

        /// <summary>
        /// Returns null when there is no audiometer. ExternalInput is offered only on channel 2,
        /// listed signals without a mapping are skipped, and any other signal throws. The order
        /// follows SupportedSignals.
        /// </summary>
        public virtual IEnumerable<InputChannel> AvailebelSignals(Channel channel)
        {
            if (audiometer == null)
                return null;

            var signals = new List<InputChannel>();
            foreach (var signal in audiometer.SupportedSignals)
            {
                switch (signal)
                {
                    case SignalType.Tone:
                        signals.Add(InputChannel.Tone);
                        break;
                    case SignalType.Warble:
                        signals.Add(InputChannel.Warble);
                        break;
                    case SignalType.Narrowband:
                        signals.Add(InputChannel.Narrowband);
                        break;
                    case SignalType.PulsedMHAFMwithIT3serie:
                        signals.Add(InputChannel.WarbleProtection);
                        break;
                    case SignalType.ExternalInput:
                        if (channel == Channel.Ch2)
                            signals.Add(InputChannel.External);
                        break;
                    case SignalType.None:
                    case SignalType.InternalSpeech:
                    case SignalType.ExternalMicrophone:
                    case SignalType.ElectromagneticTransducer:
                    case SignalType.CalibrationReceiver:
                    case SignalType.WhiteNoise:
                    case SignalType.SpeechNoise:
                    case SignalType.PinkNoise:
                    case SignalType.Click:
                    case SignalType.ToneBurst:
                    case SignalType.Wave:
                    case SignalType.BandNoise:
                    case SignalType.Babble:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return signals;
        }

        public virtual void IncreaseIntensityChannel1()
        {
            IntensityChannel1 += intensityStep;
        }

        /// <summary>
        /// While channel 2 has no output, a press turns it on instead of raising the level. A bone
        /// output on channel 1 gives VBIMSK when the protocol asks for insert masking, else VIAFF_R
        /// for a Right channel 1 and VIAFF_L otherwise. Any other output gives the opposite of
        /// channel 1.
        /// </summary>
        public virtual void IncreaseIntensityChannel2()
        {
            if (outputChannel2 == OutputChannel.None) // Copy Channel1
            {
                if (outputChannel1.IsBone())
                {
                    OutputChannel2 = protocol.CommonSettings.BoneMaskingInsertMasking
                                         ? OutputChannel.VBIMSK
                                         : outputChannel1.GetEarSide() == EarSide.Right
                                               ? OutputChannel.VIAFF_R
                                               : OutputChannel.VIAFF_L;
                }
                else
                {
                    OutputChannel2 = outputChannel1.GetOppesiteOutputChannel();
                }
            }
            else
            {
                IntensityChannel2 += intensityStep;
            }
        }

        public virtual void DecreaseIntensityChannel1()
        {
            IntensityChannel1 -= intensityStep;
        }

        public virtual void DecreaseIntensityChannel2()
        {
            // Does nothing while channel 2 has no output.
            if (outputChannel2 == OutputChannel.None)
            {
                return;
            }
            
            IntensityChannel2 -= intensityStep;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a channel missing from the dictionary.
        /// </summary>
        public IEnumerable<PresentationState> AvailebelPresentationStates(Channel channel)
        {
            return AvailebelPresnetationStates[channel];
        }

        /// <summary>
        /// True when the audiometer reports any calibrated tone frequency for StereoMonitor without
        /// a filter.
        /// </summary>
        public bool HighFrequencyCalibrated()
        {
            var frequencies = audiometer.GetCalibratedFrequencies(OutputTransducer.StereoMonitor,
                SignalType.Tone, FilterType.None);

            return frequencies.Any();
        }

        /// <summary>
        /// Matches exact, case-sensitive strings; LeftRight and Left/Right both mean Both, and
        /// anything else throws.
        /// </summary>
        private EarSide ConvertStringToEarSide(string routing)
        {
            switch (routing)
            {
                case "Right":
                    return EarSide.Right;
                case "Left":
                    return EarSide.Left;
                case "LeftRight": // from GUI
                case "Left/Right": //Old name
                    return EarSide.Both;
                default:
                    throw new ArgumentOutOfRangeException("Wrong routing identifier.");
            }
        }


        /// <summary>
        /// Reports Both while the channel's second hardware route is set, whatever the main output
        /// is; otherwise it returns the ear of the stored main output. It reads the live hardware
        /// route through Audiometer, so an audiometer is needed.
        /// </summary>
        public EarSide GetEarSide(Channel channel)
        {
            if (channel == Channel.Ch1)
            {
                if (Audiometer.VirtualChannel1.HardwareChannel2.Output != OutputTransducer.None)
                    return EarSide.Both;
                return outputChannel1.GetEarSide();
            }
            if (channel == Channel.Ch2)
            {
                if (Audiometer.VirtualChannel2.HardwareChannel2.Output != OutputTransducer.None)
                    return EarSide.Both;
                return outputChannel2.GetEarSide();
            }

            throw new ArgumentOutOfRangeException("The channel specifier was not defined!");
        }

        /// <summary>
        /// Applies a routing request in three steps: drop the second routes for a single-sided
        /// request, move the channel's own outputs, then adjust the other channel as the action
        /// from RoutingAllowed says. Nothing changes when RoutingAllowed returns false, apart from
        /// requestedRoutingSide.
        /// </summary>
        public void SetRouting(Channel channel, string routing)
        {
            // Throws for an unknown string before any state changes.
            requestedRoutingSide = ConvertStringToEarSide(routing);
            RoutingRestrictions.RouteAction action = RoutingRestrictions.RouteAction.Invalid;
            // RoutingAllowed may set action; the base version throws, so this method needs a
            // subclass override.
            if (RoutingAllowed(channel, requestedRoutingSide, ref action))
            {
                // Set the requested routing.
                if (requestedRoutingSide != EarSide.Both)
                {
                    if (channel == Channel.Ch1)
                    {
                        if (outputChannel1b != OutputChannel.None)
                            OutputChannel1b = OutputChannel.None;
                        if (outputChannel1c != OutputChannel.None)
                            OutputChannel1c = OutputChannel.None;
                    }
                    if (channel == Channel.Ch2)
                    {
                        // There is no guard here, but the setter returns at once when the value is
                        // already None.
                        OutputChannel2b = OutputChannel.None;
                        if (outputChannel2c != OutputChannel.None)
                            OutputChannel2c = OutputChannel.None;
                    }
                }

                if (channel == Channel.Ch1)
                {
                    // In four-speaker field speaker mode the side picks VSPRIAL or VSPRIAR
                    // directly. A Both request changes no output there but is still stored as the
                    // routing.
                    if (FourSpeakerMode && IXTADORTransducer1 == Transducer.FieldSpeaker)
                    {
                        if (requestedRoutingSide == EarSide.Left && OutputChannel1 != OutputChannel.VSPRIAL)
                        {
                            OutputChannel1 = OutputChannel.VSPRIAL;
                        }
                        else if (requestedRoutingSide == EarSide.Right && OutputChannel1 != OutputChannel.VSPRIAR)
                        {
                            OutputChannel1 = OutputChannel.VSPRIAR;
                        }
                    }
                    else
                    {
                        if (requestedRoutingSide == EarSide.Both)
                        {
                            // Both keeps the main output and adds its opposite as the second
                            // route; a single side flips the main output only when its ear
                            // differs.
                            OutputChannel1b = OutputChannel1.GetOppesiteOutputChannel();
                        }
                        else if (OutputChannel1.GetEarSide() != requestedRoutingSide)
                        {
                            OutputChannel1 = OutputChannel1.GetOppesiteOutputChannel();
                        }
                    }
                    routingCh1 = requestedRoutingSide;
                }
                else if (channel == Channel.Ch2)
                {
                    if (FourSpeakerMode && IXTADORTransducer2 == Transducer.FieldSpeaker)
                    {
                        if (requestedRoutingSide == EarSide.Left && OutputChannel2 != OutputChannel.VSPRIAL)
                        {
                            OutputChannel2 = OutputChannel.VSPRIAL;
                        }
                        else if (requestedRoutingSide == EarSide.Right && OutputChannel2 != OutputChannel.VSPRIAR)
                        {
                            OutputChannel2 = OutputChannel.VSPRIAR;
                        }
                    }
                    else
                    {
                        if (requestedRoutingSide == EarSide.Both)
                        {
                            OutputChannel2b = OutputChannel2.GetOppesiteOutputChannel();
                        }
                        else if (OutputChannel2.GetEarSide() != requestedRoutingSide)
                        {
                            OutputChannel2 = OutputChannel2.GetOppesiteOutputChannel();
                        }
                    }
                    routingCh2 = requestedRoutingSide;
                }

                // Def flips the other channel's main output to its opposite, and Same copies this
                // channel's main output to it. For either action, the other channel's second route
                // is cleared first.
                if (action != RoutingRestrictions.RouteAction.Invalid)
                {
                    if (channel == Channel.Ch1)
                    {
                        if (OutputChannel2b != OutputChannel.None && (action == RoutingRestrictions.RouteAction.Def || action == RoutingRestrictions.RouteAction.Same))
                            OutputChannel2b = OutputChannel.None;
                        switch (action)
                        {
                            case RoutingRestrictions.RouteAction.Invalid:
                                break;
                            case RoutingRestrictions.RouteAction.Def:
                                OutputChannel2 = OutputChannel2.GetOppesiteOutputChannel();
                                break;
                            case RoutingRestrictions.RouteAction.Same:
                                // Going through the setter runs the coupling helper, which can
                                // rewrite channel 1 in turn.
                                OutputChannel2 = OutputChannel1;
                                break;
                        }
                    }
                    else if (channel == Channel.Ch2)
                    {
                        if (OutputChannel1b != OutputChannel.None && (action == RoutingRestrictions.RouteAction.Def || action == RoutingRestrictions.RouteAction.Same))
                            OutputChannel1b = OutputChannel.None;
                        switch (action)
                        {
                            case RoutingRestrictions.RouteAction.Invalid:
                                break;
                            case RoutingRestrictions.RouteAction.Def:
                                OutputChannel1 = outputChannel1.GetOppesiteOutputChannel();
                                break;
                            case RoutingRestrictions.RouteAction.Same:
                                OutputChannel1 = OutputChannel2;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determine if the requested routing is allowed based on Patient Prompt,
        /// Check ear & Externally Driven settings.
        /// </summary>
        protected virtual bool RoutingAllowed(Channel channel, EarSide requestedRoutingSide, ref RoutingRestrictions.RouteAction action)
        {
            throw new NotImplementedException("Needs to be implemented in inheritence class!");
        }

        /// <summary>
        /// Read-only views of the limits that UpdateIntensicty clamps against.
        /// </summary>
        public int MaxIntensityChannel1 { get { return maxIntensityChannel1; } }
        public int MaxIntensityChannel2 { get { return maxIntensityChannel2; } }

        #region Private Methods

        /// <summary>
        /// Maps output channels to calibration transducers for OutputSupported. VBIASL and VBIASR
        /// share Bone, VSPRIAL and NoiseSpeaker share Talk_Forward, and an unmapped channel throws
        /// NotImplementedException.
        /// </summary>
        private OutputTransducer ConvertOutputChannel(OutputChannel outputchannel)
        {
            switch (outputchannel)
            {
                case OutputChannel.VIAFF_L:
                    return OutputTransducer.Phones;
                case OutputChannel.VIAFF_R:
                    return OutputTransducer.Monitor;
                case OutputChannel.VBIASL:
                    return OutputTransducer.Bone;
                case OutputChannel.VBIASR:
                    return OutputTransducer.Bone;
                case OutputChannel.VSPRIAR:
                    return OutputTransducer.Talk_Back;
                case OutputChannel.VSPRIAL:
                    return OutputTransducer.Talk_Forward;
                case OutputChannel.II_REF:
                    return OutputTransducer.II_Reference;
                case OutputChannel.AUX_1:
                    return OutputTransducer.Aux_1;
                case OutputChannel.VIAS_L:
                    return OutputTransducer.Bone_Right;
                case OutputChannel.VIAS_R:
                    return OutputTransducer.Bone_Left;
                case OutputChannel.None:
                    return OutputTransducer.None;
                case OutputChannel.VFF:
                    return OutputTransducer.FreeField;
                case OutputChannel.VHPIAR:
                    return OutputTransducer.StereoMonitor;
                case OutputChannel.VHPIAL:
                    return OutputTransducer.HighFreqMonitor;
                case OutputChannel.NoiseSpeaker:
                    return OutputTransducer.Talk_Forward;
                default:
                    throw new NotImplementedException("OutputChannel needs to be mapped to a OutputTransducer");
            }
        }
        #endregion
    }
}
