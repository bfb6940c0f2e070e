/*
 * Locates the audiometer on a serial port lent by a COM port manager and reads its records. The
 * manager's offer callback and the background driver thread meet on serialPortMonitor:
 * OnComPortManagerOffer posts a port and blocks, FindBeldevia claims it, and the driver thread
 * then requests the unit id record every three seconds. OnDataReceived, on the port's event
 * thread, assembles records, checks their checksums and hands each one to every record parser;
 * once the parsers account for all of a record, the status becomes Connected and the offer is
 * answered true. Failures and unanswered requests go through CloseConnection.
 */
namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Ports;
    using System.Text;
    using System.Threading;
    using ValbeLia.IxtadorAudiometry.Domain.Model;
    using ValbeLia.Instruments.Audiometers.Model;
    using ValbeLia.Instruments.Common;
    using ValbeLia.IxtadorCore.Util;
    using log4net;

    public class Ixtador61Locator: IDisposable
    {
        private const string RECORD_START_TOKEN         = ":";
        private const string RECORD_END_TOKEN           = "\r\n";
        /// <summary>
        /// Each record ends in two hex checksum characters followed by the two-character
        /// terminator, so the checksum starts four characters from the end.
        /// </summary>
        private const int NUM_CHECKSUM_BYTES            = 2;
        private const int NUM_TERMINATOR_BYTES          = 2;
        /// <summary>
        /// The checksum is the sum of the character codes before those four characters, taken
        /// modulo this value.
        /// </summary>
        private const int CHECKSUM_MOD_MAX              = 256;
        private const int BAUD_RATE                     = 9600;
        private const int DATA_BITS                     = 8;
        /// <summary>
        /// Pause between driver passes; status reports and retry counting advance at this pace.
        /// </summary>
        private const int DRIVER_TASK_PERIOD_MS         = 3000;
        /// <summary>
        /// With the post-increment test in DriverTask, tries 0, 1 and 2 each send a request and the
        /// fourth pass closes the connection. A silent port is therefore dropped after about four
        /// periods, roughly 12 s.
        /// </summary>
        private const int MAX_CONNECT_ATTEMPTS          = 2;
        public const string DescriptionValue            = "IXTADOR 61 Clinical Audiometer";
        private const string ComPortManagerMoniker      = "Beldevia";

        private static readonly Type CLASS_TYPE = typeof(Ixtador61Locator);
        private static readonly ILog LOGGER = LogManager.GetLogger(CLASS_TYPE);
        private static readonly Type ClassType = typeof(Ixtador61Locator);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        /// <summary>
        /// Holds the handler given to the constructor. It is raised only from the driver thread,
        /// once for each status change that thread observes.
        /// </summary>
        private event InstrumentConnectionHandler connectionChanged;
        public event Action DataReceived;

        private string softwareRevision;
        /// <summary>
        /// Every completed record is offered to each entry in this order, and each entry returns
        /// how many characters it consumed.
        /// </summary>
        private readonly ICollection<IRemoteRecord> recordTypes;
        private SerialPort serialPort;
        private int numConnectTries;
        private ConnectionStatus connectionStatus;
        /// <summary>
        /// Characters gathered across DataReceived events until a "\r\n" ends the record.
        /// </summary>
        private string rxData = string.Empty;
        private readonly Thread ixtador61Thread;
        private IComPortManager comPortManager;
        /// <summary>
        /// Port offered by the manager whose answer is still outstanding. It stays set after
        /// FindBeldevia claims it, until the probe succeeds or CloseConnection gives up.
        /// </summary>
        private SerialPort offeredSerialPort;
        /// <summary>
        /// Null while the offer is undecided; setting it to true or false releases the blocked
        /// offer callback.
        /// </summary>
        private bool? offeredSerialPortAnswer;
        /// <summary>
        /// Guards serialPort, offeredSerialPort and offeredSerialPortAnswer. It also carries the
        /// Wait/PulseAll signalling between the offer callback, the driver thread and the data
        /// handler.
        /// </summary>
        private readonly object serialPortMonitor = new object();
        /// <summary>
        /// Set by Dispose and polled by the thread loop and by the wait in FindBeldevia.
        /// </summary>
        private bool terminate = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="comPortManager">Manager for COM port ownership</param>
        /// <param name="testBatteryChangeHandler">Listener that will be notified when test battery from Ixtador 61 is available</param>
        /// <param name="connectionHandler">Listener to connection status changes</param>
        /// <param name="specificBoneConductor">Function to determine bone conductor used on a test ear.</param>
        public Ixtador61Locator(
            IComPortManager comPortManager,
            AudiometerTestBatteryChangeHandler testBatteryChangeHandler,
            InstrumentConnectionHandler connectionHandler,
            Func<BoneVibrator> specificBoneConductor)
        {
            this.comPortManager = 
                ArgumentUtil.VerifyMandatoryArgument(comPortManager, "comPortManager");

            // Each parser sees every record. ShortDataRecord is handed RequestTestData as a
            // callback, and InstrumentTypeRecord reports through SetSoftwareRev.
            this.recordTypes = new List<IRemoteRecord>
                              {
                                  new InstrumentTypeRecord(this.SetSoftwareRev),
                                  new ShortDataRecord(this.RequestTestData),
                                  new TestBatteryDataRecord(
                                      DescriptionValue, 
                                      testBatteryChangeHandler,
                                      specificBoneConductor),
                                  new ErrorRecord()
                                  };
            
            this.connectionChanged = connectionHandler;

            // Registration happens before the driver thread starts. An early offer simply blocks
            // in OnComPortManagerOffer until FindBeldevia picks it up.
            comPortManager.Register(
                ComPortManagerMoniker,
                OnComPortManagerOffer,
                BAUD_RATE, DATA_BITS,
                Parity.None, StopBits.One, Handshake.RequestToSend,
                true);

            // A background thread does not keep the process alive; Dispose stops it through
            // terminate.
            this.ixtador61Thread = new Thread(ThreadExecute) { IsBackground = true, Name = "BELDEVIA" };

            this.ixtador61Thread.Start();

            this.numConnectTries = 0;
        }

        public string Description
        {
            get
            {
                return DescriptionValue;
            }
        }

        /// <summary>
        /// Reacts to offer from the COM port manager to use a serial port resource
        /// </summary>
        /// <param name="_serialPort">Offered serial port.</param>
        /// <returns>|true| means this driver uses the resource,
        /// |false| means hands-off to other subscribers of the manager</returns>
        private bool OnComPortManagerOffer(SerialPort _serialPort)
        {
            // A null offer is declined without touching shared state.
            if (_serialPort == null)
                return false;

            Logger.DebugFormat("Testing port {0} for presence of BELDEVIA.", _serialPort.PortName);

            lock (this.serialPortMonitor)
            {
                // Only one probe runs at a time. While an offer is pending or a port is held,
                // further offers are declined at once.
                if (this.offeredSerialPort != null || this.serialPort != null)
                    return false;

                this.offeredSerialPort = _serialPort;
                // Clearing the answer before pulsing stops the wait below from reading an answer
                // left over from an earlier offer.
                this.offeredSerialPortAnswer = null;

                // Wakes FindBeldevia, which waits on this monitor for an offered port.
                Monitor.PulseAll(this.serialPortMonitor);
            }

            lock (this.serialPortMonitor)
            {
                // The answer comes from OnDataReceived (true, once a record parses fully) or from
                // CloseConnection (false). The caller stays blocked for the whole probe, which can
                // last about four driver periods.
                while (!this.offeredSerialPortAnswer.HasValue)
                {
                    Monitor.Wait(this.serialPortMonitor);
                }

                bool answer = this.offeredSerialPortAnswer.Value;

                // Reset so the next offer starts undecided.
                this.offeredSerialPortAnswer = null;
                Monitor.PulseAll(this.serialPortMonitor);

                return answer;
            }
        }

        /// <summary>
        /// Request test data from the BELDEVIA.
        /// </summary>
        public void RequestTestData()
        {
            // Public, and also reached from ShortDataRecord through the constructor's callback. It
            // writes to whatever port is held, and a write failure closes the connection.
            var transferTestBatteryDataRecord = new PushButtonCodeRecord((int)PushButtonCodeRecord.FUNCTIONS.DataTransfer, (int)PushButtonCodeRecord.DATA_TRANSFER_SUBCODES.TestBatteryDataRecord);
            WritePushButtonCodeRecord(transferTestBatteryDataRecord);
        }

        /// <summary>
        /// Set the instrument software revision
        /// </summary>
        /// <param name="softwareRev"></param>
        private void SetSoftwareRev(string softwareRev)
        {
            this.softwareRevision = softwareRev;
        }

        /// <summary>
        /// Thread that monitors the connection status.
        /// </summary>
        private void ThreadExecute()
        {
            // Status seen on the previous pass. It starts equal to the current status, so nothing
            // is reported on the first pass.
            ConnectionStatus interimConnectionStatus = this.connectionStatus;

            while (true)
            {
                if (terminate)
                    return;

                // Changes made by DriverTask in the previous pass, or by OnDataReceived on the
                // serial event thread, are reported here up to one period late. The retry count
                // restarts with each change.
                if (this.connectionStatus != interimConnectionStatus)
                {
                    this.numConnectTries = 0;
                    if (this.connectionChanged != null)
                    {
                        this.connectionChanged(this.connectionStatus);
                    }
                }
                
                interimConnectionStatus = this.connectionStatus;

                this.DriverTask();

                Thread.Sleep(DRIVER_TASK_PERIOD_MS);
            }
        }

        private void DriverTask()
        {
            // The switch acts on the status at entry, because OnDataReceived may change
            // connectionStatus meanwhile.
            ConnectionStatus entryConnectionStatus = connectionStatus;

            switch (entryConnectionStatus)
            {
                case ConnectionStatus.NotConnected:
                    // Blocks until a port is offered or Dispose sets terminate.
                    FindBeldevia();
                    
                    // On shutdown the status stays NotConnected, so no port-dependent step runs.
                    if (terminate)
                        return;

                    // On the next pass ThreadExecute reports this change and resets the try count,
                    // and only then do unit id requests begin.
                    this.connectionStatus = ConnectionStatus.Connecting;
                    break;
                case ConnectionStatus.Connecting:
                    // Because of the post-increment, the test sees 0, 1 and 2 and passes, then
                    // sees 3 and fails.
                    if (this.numConnectTries++ <= MAX_CONNECT_ATTEMPTS)
                    {
                        RequestDeviceInfo();
                    }
                    else
                    {
                        // Gives up on this port. CloseConnection answers the pending offer false
                        // and sets NotConnected, so the next pass waits for another offer.
                        CloseConnection();
                        this.numConnectTries = 0;
                    }
                    break;
                // Nothing is sent once Connected; records arrive through OnDataReceived.
                case ConnectionStatus.Connected:
                    break;
            }

            // A port found closed is released the same way as a failed probe.
            if (this.serialPort != null && ! this.serialPort.IsOpen)
                CloseConnection();
        }

        /// <summary>
        /// Looks for BELDEVIA device in available ports.
        /// </summary>
        private void FindBeldevia()
        {
            SerialPort localPort = null;

            lock (this.serialPortMonitor)
            {
                // Waits in 500 ms slices so that terminate is noticed within half a second even if
                // no offer ever comes.
                while (this.offeredSerialPort == null)
                {
                    Monitor.Wait(this.serialPortMonitor, 500);

                    if (terminate)
                        return;
                }

                // Claims the offered port as the working port but leaves offeredSerialPort set.
                // The offer stays open until OnDataReceived answers true or CloseConnection
                // answers false, which also keeps further offers out.
                localPort = this.serialPort = this.offeredSerialPort;
                Monitor.PulseAll(this.serialPortMonitor);
            }

            // Subscribed outside the lock; records can start arriving as soon as this runs.
            localPort.DataReceived +=
                this.OnDataReceived;
        }

        /// <summary>
        /// Request the unit id record.
        /// </summary>
        private void RequestDeviceInfo()
        {
            var requestUnitIdRecord = new PushButtonCodeRecord((int)PushButtonCodeRecord.FUNCTIONS.TransmitUnitIdRecord, PushButtonCodeRecord.UNIT_ID_RECORD_SUBCODE);
            // Sent on each Connecting pass until some reply parses fully, since any fully parsed
            // record sets Connected.
            WritePushButtonCodeRecord(requestUnitIdRecord);
        }

        private void WritePushButtonCodeRecord(PushButtonCodeRecord command)
        {
            try
            {
                // serialPort is read without the lock. WriteLine appends the port's NewLine
                // string, and any exception, including one on a port already released, goes to the
                // catch.
                serialPort.WriteLine(command.GetString());
            }
            catch (Exception e)
            {
                LOGGER.DebugFormat("Failed to write command '{0}' through serial port, exception  '{1}'.", command.GetString(), e.Message);
                // A failed write drops the connection so the driver thread starts over with a new
                // offer.
                CloseConnection();
            }
        }
        /// <summary>
        /// Disconnect from Ixtador61Locator.
        /// </summary>
        private void CloseConnection()
        {
            // Set before the lock so the driver thread returns to waiting for an offer on its next
            // pass, even when there is nothing to release.
            this.connectionStatus = ConnectionStatus.NotConnected;

            SerialPort obtainedPort = null;
            bool offeredPortPending = false;

            lock (this.serialPortMonitor)
            {
                // Nothing held and nothing pending, so there is nothing to do.
                if (this.offeredSerialPort == null && this.serialPort == null)
                    return;

                // A probe in progress keeps the offer pending, so this holds for a port that never
                // gave a fully parsed record.
                offeredPortPending = this.offeredSerialPort != null;

                if (offeredPortPending)
                {
                    // Releases the blocked offer callback with false.
                    this.offeredSerialPortAnswer = false;
                    this.offeredSerialPort = null;
                }

                // The port is taken out under the lock; unsubscribing and re-registering happen
                // outside it.
                obtainedPort = this.serialPort;
                this.serialPort = null;

                Monitor.PulseAll(this.serialPortMonitor);
            }

            // Only an unclaimed offer was pending, so there is no handler to remove.
            if (obtainedPort == null)
                return;

            // Stops further DataReceived events from reaching this driver.
            obtainedPort.DataReceived -= this.OnDataReceived;

            // The manager is still waiting on this offer and now receives false, so the
            // registration is left as it is.
            if (offeredPortPending)
                return;

            // A port accepted earlier is given up by registering afresh with the same settings as
            // the constructor.
            this.comPortManager.Unregister(ComPortManagerMoniker);
            this.comPortManager.Register(
                ComPortManagerMoniker,
                this.OnComPortManagerOffer,
                BAUD_RATE, DATA_BITS,
                Parity.None, StopBits.One, Handshake.RequestToSend,
                true);
        }

        /// <summary>
        /// Called whenever there is data in the receive buffer of the serial port.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void OnDataReceived(object s, SerialDataReceivedEventArgs e)
        {
            // Raised on every event, before reading and whether or not a valid record follows. It
            // runs on the serial port's event thread.
            if (this.DataReceived != null)
            {
                this.DataReceived();
            }

            String message = "";

            try
            {
                // Any read failure, including on a port that CloseConnection has already released,
                // ends the connection.
                message = this.serialPort.ReadExisting();
            }
            catch (Exception)
            {
                this.CloseConnection();
                return;
            }

            LOGGER.Debug("OnDataReceived, message = '" + message + "'");

            // A chunk starting with ':' begins a fresh record and drops any unfinished one; a
            // chunk starting elsewhere is appended to the buffer.
            if (message.StartsWith(RECORD_START_TOKEN))
            {
                this.rxData = string.Empty;
            }

            this.rxData += message;

            // A record counts as complete only when the buffered text ends with "\r\n".
            if (this.rxData.EndsWith(RECORD_END_TOKEN))
            {
                if (this.VerifyChecksum(this.rxData))
                {
                    LOGGER.Debug("OnDataReceived, rxData = '" + this.rxData + "'");

                    var bytesParsed = 0;
                    string data = this.rxData;

                    foreach (IRemoteRecord recordType in this.recordTypes)
                    {
                        // Each parser gets the whole record and returns a count. The parsers whose
                        // code is shown return 0 for records they do not claim.
                        bytesParsed += recordType.ProcessData(data);
                    }

                    // Example: a 13-character type-'7' record gives 13 from InstrumentTypeRecord
                    // and 0 from ErrorRecord. The sum equals the length only if the remaining
                    // parsers also return 0; a sum of 0, or one above the length, changes nothing.
                    if (bytesParsed == this.rxData.Length
                        && this.connectionStatus != ConnectionStatus.Connected)
                    {
                        this.connectionStatus = ConnectionStatus.Connected;

                        // Completes the probe: the pending offer is answered true and cleared, so
                        // OnComPortManagerOffer returns true to the manager.
                        lock (this.serialPortMonitor)
                        {
                            if (this.offeredSerialPort != null)
                            {
                                this.offeredSerialPortAnswer = true;
                                this.offeredSerialPort = null;

                                Monitor.PulseAll(this.serialPortMonitor);
                            }
                        }
                    }
                }

                // Cleared after every complete record, whether or not the checksum passed.
                this.rxData = string.Empty;

                try
                {
                    // Bytes already queued after the terminator are discarded, so the next record
                    // starts from a fresh read.
                    this.serialPort.DiscardInBuffer();
                }
                catch (Exception)
                {
                    this.CloseConnection();
                }
            }
        }

        private bool VerifyChecksum(string recordData)
        {
            try
            {
                // get transmitted checksum
                string transChecksumStr = 
                    recordData
                    .Substring(recordData.Length - NUM_CHECKSUM_BYTES - NUM_TERMINATOR_BYTES,
                               NUM_CHECKSUM_BYTES);
                // Hex parse: "9D" gives 157. Non-hex characters throw, and the catch returns
                // false.
                int transChecksum = int.Parse(transChecksumStr, NumberStyles.HexNumber);

                // calculate checksum to validate
                int calcChecksum = 0;
                // Sums this.rxData, which at the only call site is the same string as recordData.
                char[] rxDataChars = this.rxData.ToCharArray();

                // exclude '/r/n' and checksum from checksum calculation
                for (int i = 0;
                     i < rxDataChars.Length - NUM_CHECKSUM_BYTES - NUM_TERMINATOR_BYTES;
                     i++)
                {
                    // Reducing at each step gives the same result as reducing the total. Example:
                    // ":12" sums 58 + 49 + 50 = 157, which is 9D in hex, so ":129D\r\n" passes.
                    calcChecksum = (calcChecksum + rxDataChars[i]) % CHECKSUM_MOD_MAX;
                }

                return (calcChecksum == transChecksum);
            }
            catch (Exception)
            {
                //Wether it is because of an argument or formatting exception we would fail to be
                //in the same predicament when it comes to verifying the checksum
                return false;
            }
        }

        public void Dispose()
        {
            // terminate is checked by the thread loop and by the wait in FindBeldevia. Join can take
            // up to one 3 s period plus a 500 ms slice.
            terminate = true;
            LOGGER.Debug("Terminating IXTADOR 61 Locator.");
            // Returns once the loop has seen terminate.
            this.ixtador61Thread.Join();
            // Runs after the thread has stopped. It answers any pending offer false and releases
            // the port, which may also re-register with the manager.
            this.CloseConnection();
            // Removes the registration that CloseConnection may just have renewed.
            this.comPortManager.Unregister(ComPortManagerMoniker);
            this.comPortManager = null;
        }
    }

    class Ixtador61Exception : Exception
    {
        private string message;

        public Ixtador61Exception(string message)
        {
            this.message = message;
        }
    }

}
