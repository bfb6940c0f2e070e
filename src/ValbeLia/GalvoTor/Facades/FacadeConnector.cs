namespace ValbeLia.GalvoTor.Facades
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using ValbeLia.IxtadorCore.Util;
    using ValbeLia.PublicInterface;
    using log4net;
    using VSPortLib;

    public partial class FacadeConnector : IDisposable
    {
        #region Logging

        private static readonly Type ClassType = typeof(FacadeConnector);

        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        #endregion Logging

        #region Member Variables

        private readonly VSPortAxClass vsPort;

        // Used to marshall messages from the Audiometer Port to the Producer Stream's thread, to eliminate cross thread issues.
        private readonly BlockingStream producerStream = new BlockingStream();

        // Used to marshall messages from the Consumer Stream's thread to the Audiometer port's thread, to eliminate cross thread issues.
        private readonly BlockingStream consumerStream = new BlockingStream();

        // Provides a stream view of the facade for the communication channel to the Producer and Consumer Streams.
        private readonly CouplingStream facadeStream;

        // The Consumer Stream's thread object
        private Thread consumerThread;

        // Used to determine whether the test lot of audiometers internal serial ports should be scanned for a port with a free name
        // or if the already hard coded Comm port should be used.
        private readonly bool manuallySetSerialPort;

        #endregion Member Variables

        #region Properties

        // Provides access to the Facade Steam
        public Stream FacadeStream => facadeStream;

        /// <summary>
        /// Read as the preferred name before creating a port and overwritten with the name actually
        /// created.
        /// </summary>
        public string LastSerialPortName { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Creates the virtual port, hooks its receive event and starts the consumer thread. When no
        /// port can be created, the failure is logged and LastSerialPortName is null.
        /// </summary>
        public FacadeConnector(IxtadorInstruments instrument, bool manuallySetSerialPort, string lastSerialPortName)
        {
            this.manuallySetSerialPort = manuallySetSerialPort;
            LastSerialPortName = lastSerialPortName;
            facadeStream = new CouplingStream(producerStream, consumerStream);

            try
            {
                vsPort = CreateSerialPort();
            }
            catch (Exception exception)
            {
                Logger.ErrorFormat("No data port for {0}: {1}", instrument, exception.Message);
                LastSerialPortName = null;
                return;
            }

            vsPort.OnRxChar += VsPortOnRxChar;
            consumerThread = new Thread(ConsumerThreadEntryPoint) { IsBackground = true, Name = $"{instrument} data port" };
            consumerThread.Start();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Stops the consumer thread and deletes the port.
        /// </summary>
        public void Dispose()
        {
            consumerThread = null;
            if (vsPort != null)
            {
                vsPort.OnRxChar -= VsPortOnRxChar;
                vsPort.Dispose();
            }

            // Closing the streams releases the consumer thread's waiting read.
            facadeStream.Dispose();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// This event is called when the serial port has data available to be read.
        /// It will be called once for each received character.
        /// </summary>
        /// <param name="byteCount">The number of characters received with this event.</param>
        private void VsPortOnRxChar(int byteCount)
        {
            // read until there is nothing left
            while (vsPort.InCount > 0)
            {
                // Grab the bytes
                if (vsPort.ReadArray(vsPort.InCount) is byte[] bytes && bytes.Length > 0)
                {
                    // Send them to the producer
                    producerStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // If there was an error; stop.
                    return;
                }
            }
        }

        /// <summary>
        /// This method performs the client's side of the work to write to the consumer and read from the vsPort.
        /// </summary>
        private void ConsumerThreadEntryPoint()
        {
            int errorCount = 0;

            // The loop runs until consumerThread is set to null elsewhere; a thrown exception does
            // not end it until more than three have been counted.
            while (consumerThread != null)
            {
                try
                {
                    var buffer = new byte[256];
                    // Read on the blocking stream waits for data, so this loop does not spin while
                    // the consumer is idle.
                    int count = consumerStream.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                    {
                        // Only the bytes actually read are copied, so a short read of, say, 5
                        // bytes sends exactly 5 bytes and not the whole 256-byte buffer.
                        var writeBuffer = new byte[count];
                        Array.Copy(buffer, writeBuffer, writeBuffer.Length);

                        // Data read while the port is closed is dropped rather than queued.
                        if (vsPort.IsOpened)
                        {
                            vsPort.WriteArray(writeBuffer);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.ErrorFormat("The thread reading from the stream and writing to the serial port failed with the message: {0}", exception.Message);

                    // We failed; count that failure...
                    if (++errorCount > 3)
                    {
                        // and kill ourselves if it's come to that.
                        Logger.ErrorFormat("Failed to write to Dataport:  {0}", exception);
                        // The fourth failure ends the thread; failures are never reset after a
                        // success, so four failures spread over any length of time stop it too.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns names that SerialPort.GetPortNames does not currently list, so a virtual port
        /// can be created under them.
        /// </summary>
        private static IEnumerable<string> FindAvailableSerialPortNames()
        {
            var preferredPorts = new List<string>();
            string[] ports = SerialPort.GetPortNames();

            // List of default Comm Port numbering -- Comm ports below 4 are used for internal aud serial ports
            //  4-13	Audiometers
            //  14-23	Oscillometers
            //  24-33	Spirometers
            //  34-43	FVCs
            //  44-53	Otoscopes
            //  54-58	Tympanometers

            // Comm ports from 59-99 are assigned to instruments as an overflow
            // if the initial ports a class is assigned to are already in use

            // a lot of the audiometers are going to require a serial port; make this search as fast as possible
            for (int port = 4; port < 99; port++)
            {
                // Port numbers run from COM4 to COM98; the upper bound 99 itself is excluded by
                // the loop condition.
                string possibleSerialPortName = $"COM{port}";

                // If the port doesn't exist, it must be open.
                if (!ports.Contains(possibleSerialPortName))
                {
                    // We want comm ports in groups of ten; once we have ten we're done.
                    preferredPorts.Add(possibleSerialPortName);
                    // At most ten free names are returned, lowest numbers first; if fewer are
                    // free, the list is shorter and may be empty.
                    if (preferredPorts.Count >= 10)
                    {
                        break;
                    }
                }
            }

            return preferredPorts;
        }

        private VSPortAxClass CreateSerialPort()
        {
            var newSerialPort = new VSPortAxClass();
            newSerialPort.ResetBus();

            // Switch the available serial port ordering depending on whether
            // the assignment of comm port to instrument class was done manually
            // or automatically
            List<string> availablePortNames = new List<string>(FindAvailableSerialPortNames());
            if (!manuallySetSerialPort)
            {
                // The last used name is moved to the front only when it is still free, so a
                // reconnect tends to get the same port number.
                if (availablePortNames.Contains(LastSerialPortName))
                {
                    availablePortNames.Remove(LastSerialPortName);
                    availablePortNames.Insert(0, LastSerialPortName);
                }
            }
            else
            {
                // if set manually, use hardcoded comm port, NOT the last used comm port
                availablePortNames.Clear();
                // In manual mode only this one name is tried; if it is null or taken, creation
                // fails and throws below.
                availablePortNames.Add(LastSerialPortName);
            }

            // try to create a serial port within our range
            if (newSerialPort.IsCreated == false)
            {
                foreach (string possibleSerialPortName in availablePortNames)
                {
                    // The first name that CreatePort accepts is kept and recorded for the next
                    // creation.
                    if (newSerialPort.CreatePort(possibleSerialPortName))
                    {
                        LastSerialPortName = possibleSerialPortName;
                        break;
                    }
                }

                // if we still haven't made it, Houston, we have a problem...
                if (newSerialPort.IsCreated == false)
                {
                    // Reached when every candidate was refused or the candidate list was empty.
                    throw new Exception("Unable to find a suitable name for a serial port.");
                }
            }

            Logger.InfoFormat("Created serial port {0}.", LastSerialPortName);
            // The port is given 9600 baud, 8 data bits, 1 stop bit and Parity 0 after creation and
            // before it is returned.
            newSerialPort.Baudrate = 9600;
            newSerialPort.Parity = 0;
            newSerialPort.Databits = 8;
            newSerialPort.StopBits = 1;
            newSerialPort.ControlHandShake = 26;
            newSerialPort.FlowReplace = 128;
            return newSerialPort;
        }

        #endregion Private Methods
    }
}
