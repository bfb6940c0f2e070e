// Stand-in for the audiometer of a simulated AudioStar: it is no model of the instrument. Its two
// virtual channels keep what the logic writes to them, wave files are loaded and played through
// the instrument's file handler, and it serves the calibration the logic reads. Serve it on a
// SimulatedInstrument with ServeOn; CreateMeasurement<IAudiometer> then returns it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixtador.Spirit.ClinicInformation.Interface;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Stubs.Instrument
{
    public class SimulatedAudiometer : IAudiometer, ICalibrationSetup, IFreeFieldSetup
    {
        private readonly Dictionary<SignalType, double> inputCalibration = new Dictionary<SignalType, double>();
        private readonly List<string> loadedFiles = new List<string>();

        public SimulatedAudiometer()
        {
            VirtualChannel1 = new SimulatedVirtualChannel();
            VirtualChannel2 = new SimulatedVirtualChannel();
            Monitor1 = new SimulatedMonitor();
            Monitor2 = new SimulatedMonitor();
            Files = new SimulatedAudiometerFiles();
            Remote = new SimulatedAudiometerRemote();
            SupportedOutputs = new List<OutputTransducer>();
        }

        public event PlaybackEndedDelegate PlayBackEnded;

        public event PatientResponseDelegate OnPatientResponse;

        public event EndMeasurementDelegate EndMeasurement;

        /// <summary>
        /// The instrument's files, which the wave files are loaded from.
        /// </summary>
        public SimulatedAudiometerFiles Files { get; private set; }

        /// <summary>
        /// The instrument's remote-audiometry service and its control mode.
        /// </summary>
        public SimulatedAudiometerRemote Remote { get; private set; }

        public IVirtualChannel VirtualChannel1 { get; private set; }

        public IVirtualChannel VirtualChannel2 { get; private set; }

        public IMonitor Monitor1 { get; private set; }

        public IMonitor Monitor2 { get; private set; }

        public bool Running { get; private set; }

        public bool AutomaticPlayWave { get; set; }

        public FreeFieldMode FreeFieldMode { get; set; }

        public IEnumerable<SignalType> SupportedSignals
        {
            get { return (SignalType[])Enum.GetValues(typeof(SignalType)); }
        }

        /// <summary>
        /// The outputs the instrument offers; all of them count as calibrated.
        /// </summary>
        public IEnumerable<OutputTransducer> SupportedOutputs { get; set; }

        /// <summary>
        /// The files loaded for playback, in order, as the instrument read them.
        /// </summary>
        public IList<string> LoadedFiles
        {
            get { return loadedFiles; }
        }

        private byte[] LoadedWave { get; set; }

        public IFreeFieldSetup FreeFieldSetup
        {
            get { return this; }
        }

        public int FreeFieldConfiguration { get; set; }

        /// <summary>
        /// Serves this audiometer, its calibration, its files and its remote service on the
        /// instrument.
        /// </summary>
        public void ServeOn(SimulatedInstrument instrument)
        {
            instrument.Serve<IAudiometer>(this);
            instrument.Serve<ICalibrationSetup>(this);
            instrument.Serve<IFileHandler>(Files);
            instrument.Serve<IIxtadorRemoteAudiometry>(Remote);
            instrument.Serve<IPcControlMode>(Remote);
        }

        public double GetInputCalibration(SignalType input)
        {
            double level;
            return inputCalibration.TryGetValue(input, out level) ? level : 0;
        }

        public void SetInputCalibration(SignalType input, double inputLevel)
        {
            inputCalibration[input] = inputLevel;
        }

        public bool GetSupportsLinear(OutputTransducer outputTransducer, SignalType signalType)
        {
            return true;
        }

        public bool GetSupportsEquivalentFreeField(OutputTransducer outputTransducer, SignalType signalType)
        {
            return false;
        }

        public IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType)
        {
            return new[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        }

        public ITransducerSetup GetTransducerSetup(OutputTransducer output)
        {
            foreach (var supported in SupportedOutputs)
            {
                if (supported == output)
                {
                    return new SimulatedTransducerSetup(TransducerType.Phone);
                }
            }

            return new SimulatedTransducerSetup(TransducerType.None);
        }

        public void Start()
        {
            Running = true;
        }

        public void Stop()
        {
            Running = false;
            var handler = EndMeasurement;
            if (handler != null)
            {
                handler();
            }
        }

        public void LoadWaveFile(string fileName, bool repeated)
        {
            LoadWaveFiles(new[] { fileName });
        }

        public void LoadWaveFiles(IEnumerable<string> fileNames)
        {
            var data = new MemoryStream();
            foreach (var fileName in fileNames)
            {
                byte[] file = Files.GetFile(fileName);
                data.Write(file, 0, file.Length);
                loadedFiles.Add(fileName);
            }

            LoadedWave = data.ToArray();
        }

        /// <summary>
        /// Plays the loaded wave; PlayBackEnded follows on another thread, as the instrument
        /// reports it when the sound has finished.
        /// </summary>
        public void PlayWave()
        {
            if (LoadedWave == null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(50);
                var handler = PlayBackEnded;
                if (handler != null)
                {
                    handler();
                }
            });
        }

        public void PauseWave()
        {
        }

        public void StopWave()
        {
        }
    }

    public class SimulatedVirtualChannel : IVirtualChannel
    {
        public SimulatedVirtualChannel()
        {
            HardwareChannel1 = new SimulatedHardwareChannel();
            HardwareChannel2 = new SimulatedHardwareChannel();
            HardwareChannel3 = new SimulatedHardwareChannel();
        }

        public IHardwareChannel HardwareChannel1 { get; private set; }

        public IHardwareChannel HardwareChannel2 { get; private set; }

        public IHardwareChannel HardwareChannel3 { get; private set; }

        public double Level { get; set; }

        public double Frequency { get; set; }

        public SignalType SignalType { get; set; }

        public ToneSwitchMode ToneSwitchMode { get; set; }

        public FilterType FilterType { get; set; }

        public bool ToneSwitch { get; set; }

        public bool Mute { get; set; }

        public bool ExtendedRange { get; set; }
    }

    public class SimulatedHardwareChannel : IHardwareChannel
    {
        public SimulatedHardwareChannel()
        {
            Output = OutputTransducer.Unknown;
            MaxLevel = 120;
        }

        public OutputTransducer Output { get; set; }

        public SignalType SignalType { get; set; }

        public bool ToneSwitch { get; set; }

        /// <summary>
        /// The highest level the output reaches; the caller sets it to stand for a calibration.
        /// </summary>
        public double MaxLevel { get; set; }
    }

    public class SimulatedMonitor : SimulatedHardwareChannel, IMonitor
    {
    }

    public class SimulatedTransducerSetup : ITransducerSetup
    {
        public SimulatedTransducerSetup(TransducerType transducerType)
        {
            TransducerType = transducerType;
        }

        public TransducerType TransducerType { get; private set; }
    }
}
