/*
 * Two models for remote audiometry. Audiometer implements IAudiometer with empty bodies: its
 * methods do nothing, its queries return false, zero or empty arrays, get-only properties keep
 * default values, and its events are never raised by this class. RemoteAudChannel wraps an
 * IVirtualChannel and keeps local copies of signal, level, frequency and transducer. Changes are
 * pushed to the wrapped channel, and PresentOn and PresentOff toggle its tone switch and mute
 * together.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using IXTADOR.RemoteAudFramework.enums;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using Audiometer = IXTADOR.RemoteAudFramework.Models.Audiometer;
using IXTADOR.RemoteAudFramework.IXTADOR;

#endregion

namespace IXTADOR.RemoteAudFramework.Models
{
    /// <summary>
    /// Nothing in this class holds state beyond its settable auto-properties. Code calling it gets
    /// no sound, no calibration data and no callbacks.
    /// </summary>
    class Audiometer : IAudiometer
    {
        #region IMeasurement Members

        public event PlaybackEndedDelegate PlayBackEnded;
        public event Action<int> PlayBackStarted;
        public bool AutomaticPlayWave { get; set; }
        public FreeFieldMode FreeFieldMode { get; set; }
        /// <summary>
        /// Get-only auto-properties with no initializer: the collection and interface properties
        /// read null, and the numeric ones read 0.
        /// </summary>
        public IEnumerable<SignalType> SupportedSignals { get; }
        public IEnumerable<OutputTransducer> SupportedOutputs { get; }
        public int SupportedOutputChannels { get; }
        public bool GetSupportsLinear(OutputTransducer outputTransducer, SignalType signalType) { return false; }
        public bool GetSupportsEquivalentFreeField(OutputTransducer outputTransducer, SignalType signalType) { return false; }
        /// <summary>
        /// An empty array rather than null, so callers can enumerate the result and simply find no
        /// frequencies.
        /// </summary>
        public IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType) { return new int[0]; }

        #endregion

        #region IHardwareMeasurement Members

        public event PatientResponseDelegate OnPatientResponse;

        /// <summary>
        /// Ignores the passed data sets and returns an empty array.
        /// </summary>
        public IEnumerable<CalibrationDataSet> GetCalibrationDataSets(IEnumerable<CalibrationDataSet> calibrationDataSets) { return new CalibrationDataSet[0]; }
        

        #endregion

        #region IMeasurement Members

        public int MeasurementId { get; }
        public Type GetInterfaceType { get; }
        public bool GetFeatureSupported(string name) { return false; }
        /// <summary>
        /// Never assigned, so it always reads false.
        /// </summary>
        public bool Running { get; }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public event EndMeasurementDelegate EndMeasurement;

        #endregion

        #region Implementation of IAudiometer

        public IVirtualChannel VirtualChannel1 { get; }

        public IVirtualChannel VirtualChannel2 { get; }

        public void SwapVirtualChannelOutputs()
        {
        }

        public double WarbleFrequency { get; set; }
        public double WarbleIntensity { get; set; }
        public bool UseSharedPulsing { get; set; }
        public bool UseMultiFrequency { get; set; }

        public void SetInputCalibration(SignalType input, double inputLevel)
        {
        }

        public double GetInputCalibration(SignalType input)
        {
            // Returns 0 for every input signal type.
            return 0;
        }

        public IMonitor Monitor1 { get; }
        public IMonitor Monitor2 { get; }

        public IMonitorOutput MonitorOutput { get; }

        public IMonitorOutput AssistantMonitorOutput { get; }

        public ITalkBack TalkBack { get; }

        public ITalkForward TalkForward { get; }

        public ITalkForwardIntercom TalkForwardIntercom { get; }

        public void LoadWaveFile(string fileName, bool repeated)
        {
        }

        public void LoadWaveStream(Stream dataStream, bool repeated)
        {
        }

        public void LoadWaveFiles(IEnumerable<string> fileNames)
        {
        }

        public void StopWave()
        {
        }

        public void PlayWave()
        {
        }

        public void PauseWave()
        {
        }

        #endregion
    }

    /// <summary>
    /// Keeps the last value written for each setting, so reads come from these fields rather than
    /// from the wrapped channel.
    /// </summary>
    public class RemoteAudChannel
    {
        private SignalType signal;
        private int level;
        private IVirtualChannel channel;
        private readonly Channel channelID;
        private int frequency;
        private OutputTransducer transducer;

        /// <summary>
        /// The channel must not be null, since setting Level writes to it at once. Signal,
        /// Frequency and Transducer start at their default values and are not written to the
        /// channel.
        /// </summary>
        public RemoteAudChannel(IVirtualChannel vChannel, Channel id)
        {
            channel = vChannel;
            channelID = id;
            Level = 30;
        }

        /// <summary>
        /// True when Signal is Speech or Speech_signal.
        /// </summary>
        public bool IsSpeech
        {
            get
            {
                // SRT, ST, PB
                return Signal == SignalType.Speech || Signal == SignalType.Speech || Signal == SignalType.Speech_signal;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one always writes to the channel, even when the value is
        /// unchanged.
        /// </summary>
        public int Level
        {
            get { return level; }
            set
            {
                level = value;
                channel.Level = value;
            }
        }

        /// <summary>
        /// Only the first hardware channel's output is changed.
        /// </summary>
        public OutputTransducer Transducer
        {
            get { return transducer; }
            set
            {
                if (transducer != value)
                {
                    transducer = value;
                    channel.HardwareChannel1.Output = value;
                }
            }
        }

        public Channel ChannelID
        {
            get { return channelID; }
        }

        public SignalType Signal
        {
            get { return signal; }
            set
            {
                if (signal != value)
                {
                    signal = value;
                    channel.SignalType = value;
                }
            }
        }

        /// <summary>
        /// Writes only on change. On a new instance frequency is 0, so setting 0 sends nothing,
        /// while setting 1000 sends channel.Frequency = 1000.
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
            set
            {
                if (frequency != value)
                {
                    frequency = value;
                    channel.Frequency = value;
                }
            }
        }

        /// <summary>
        /// Turns the tone switch on and unmutes. PresentOff reverses both, so each call leaves the
        /// two settings consistent.
        /// </summary>
        public void PresentOn()
        {
            channel.ToneSwitch = true;
            channel.Mute = false;
        }

        public void PresentOff()
        {
            channel.ToneSwitch = false;
            channel.Mute = true;
        }
    }
}
