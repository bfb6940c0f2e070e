// Stand-in for a Spirit instrument (AudioStar Pro, TympStar Pro, Pello) on USB. It is no model of
// the instrument: it serves the device-side interfaces from the state its caller sets, and plugs
// into the simulated bus behind the USB driver's stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using Ixtador.Spirit.ClinicInformation.Interface;
using Stubs;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.InterfaceRemoteControl;
using IClinicPatientList = Ixtador.Spirit.ClinicInformation.Interface.IPatientList;
using ISyncPatientList = ZALNERO.Common.GeneralHardware.DeviceSync.IPatientList;

namespace Stubs.Instrument
{
    public class SimulatedInstrument : IMasterInterface, IGeneralHardware, IDeviceSync, INotify, IInstrument,
        IVersionInfo, IRealTimeClock, ISessionList, IClinicPatientList
    {
        private readonly Dictionary<Type, object> served = new Dictionary<Type, object>();
        private TimeSpan clockOffset;
        private long serial;
        private bool pluggedIn;

        public SimulatedInstrument(int productId)
        {
            ProductId = productId;
        }

        public event DataTransferDelegate DataTransferEvent;

        public event Action SessionTransfer;

        public event Action PatientListRequested;

        /// <summary>
        /// Raised with each patient list the PC sends.
        /// </summary>
        public event Action<string> PatientListReceived;

        public event ConnectionLostDelegate ConnectionLost;

        public event ConnectionEstablishedDelegate ConnectionEstablished;

        public int ProductId { get; private set; }

        public string ProductName { get; set; }

        public Version FirmwareVersion { get; private set; }

        public Enum PcControlledMode { get; private set; }

        /// <summary>
        /// The current patient, or null when none is selected on the instrument.
        /// </summary>
        public SimulatedPatient Patient { get; set; }

        public string ArchivedSession { get; set; }

        /// <summary>
        /// The last patient list the PC sent.
        /// </summary>
        public string ReceivedPatientList { get; private set; }

        /// <summary>
        /// While true, the link fails every transfer the PC asks for.
        /// </summary>
        public bool TransfersFail { get; set; }

        public string SerialNumber
        {
            get { return serial.ToString(); }
        }

        public long Serial
        {
            get { return serial; }
        }

        public bool Connected
        {
            get { return pluggedIn; }
        }

        /// <summary>
        /// The instrument's clock.
        /// </summary>
        public DateTime DateTime
        {
            get { return DateTime.Now + clockOffset; }
            set { clockOffset = value - DateTime.Now; }
        }

        public IList<long> DetectedHardware
        {
            get { return new List<long>(); }
        }

        public ConnectionType ConnectionType
        {
            get { return ConnectionType.Usb; }
        }

        public IMeasurement RunningMeasurement
        {
            get { return null; }
        }

        public ISyncPatientList PatientList
        {
            get { return null; }
        }

        public ICombinedProtocolList CombinedProtocolList
        {
            get { return null; }
        }

        public void PlugIn(long serialNumber, Version firmwareVersion)
        {
            serial = serialNumber;
            FirmwareVersion = firmwareVersion;
            pluggedIn = true;
            UsbBus.PlugIn(ProductId, serialNumber, this);
        }

        public void Unplug()
        {
            pluggedIn = false;
            UsbBus.Unplug(this);
        }

        /// <summary>
        /// Serves another interface, or stops serving it when implementation is null.
        /// </summary>
        public void Serve<T>(T implementation) where T : class
        {
            lock (served)
            {
                served[typeof(T)] = implementation;
            }
        }

        /// <summary>
        /// The instrument reports a finished measurement.
        /// </summary>
        public void TransferData()
        {
            var handler = DataTransferEvent;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The instrument sends a stored session to the PC.
        /// </summary>
        public void TransferSession(string sessionXml)
        {
            ArchivedSession = sessionXml;
            var handler = SessionTransfer;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The instrument asks the PC for its patient list.
        /// </summary>
        public void RequestPatientList()
        {
            var handler = PatientListRequested;
            if (handler != null)
            {
                handler();
            }
        }

        public void SavePatientList(string patientListXml)
        {
            ReceivedPatientList = patientListXml;
            var handler = PatientListReceived;
            if (handler != null)
            {
                handler(patientListXml);
            }
        }

        public void NotifyDataTransferEvent()
        {
            if (TransfersFail)
            {
                throw new IOException("USB transfer failed.");
            }

            TransferData();
        }

        public T GetInterface<T>()
        {
            lock (served)
            {
                object implementation;
                if (served.TryGetValue(typeof(T), out implementation))
                {
                    return (T)implementation;
                }
            }

            if (typeof(T) == typeof(Ixtador.Spirit.ClinicInformation.Interface.IPatient))
            {
                return (T)(object)Patient;
            }

            return this is T ? (T)(object)this : default(T);
        }

        public T CreateMeasurement<T>()
        {
            return GetInterface<T>();
        }

        public bool SetPcControlledMode(Enum mode)
        {
            PcControlledMode = mode;
            return pluggedIn;
        }

        public bool GetFeatureSupported(string name)
        {
            return false;
        }

        public bool Connect(long serialnumber)
        {
            return pluggedIn;
        }

        public void Disconnect()
        {
        }
    }
}
