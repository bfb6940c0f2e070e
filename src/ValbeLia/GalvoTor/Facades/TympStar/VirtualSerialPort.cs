/*
 * Provides a virtual serial port that picks a free COM name, opens it with fixed line settings and
 * hands complete incoming messages to subscribers. The constructor calls CreateSerialPort, which
 * resets the port bus, builds the candidate names and tries them in turn; on success the
 * constructor subscribes VsPortOnRxChar to OnRxChar. Received text is normalized and, if needed,
 * extended by further reads until IsValidMessage accepts it, and is then raised through
 * IncomingMessage. Dispose unhooks the handler and releases the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

using log4net;

using VSPortLib;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class VirtualSerialPort : IDisposable
    {
        private static readonly Type ClassType = typeof(FacadeConnector);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        public delegate void IncomingMessageHandler(string message);
        private event IncomingMessageHandler incomingMessage;

        public event IncomingMessageHandler IncomingMessage
        {
            add { incomingMessage += value; }
            remove { incomingMessage -= value; }
        }

        private readonly bool manuallySetSerialPort;
        private VSPortAxClass virtualSerialPort;
        private string messageHeader;
        private int baudRate;
        private int parity;
        private int dataBits;
        private int stopBits;

        public string LastSerialPortName { get; private set; }

        public bool IsPortOpen { get; private set; }

        /// <summary>
        /// Creates the port at 9600 baud, 8 data bits, no parity and 1 stop bit, and raises
        /// IncomingMessage for each received message that starts with messageHeader. When no port
        /// can be created, IsPortOpen is false.
        /// </summary>
        public VirtualSerialPort(bool manuallySetSerialPort, string lastSerialPortName, string messageHeader)
        {
            this.manuallySetSerialPort = manuallySetSerialPort;
            LastSerialPortName = lastSerialPortName;
            this.messageHeader = messageHeader;
            baudRate = 9600;
            parity = 0;
            dataBits = 8;
            stopBits = 1;

            virtualSerialPort = CreateSerialPort();
            if (virtualSerialPort != null)
            {
                virtualSerialPort.OnRxChar += VsPortOnRxChar;
            }
        }

        /// <summary>
        /// Deletes the port.
        /// </summary>
        public void Dispose()
        {
            // A second call returns at once, because the first call sets the field to null.
            if (virtualSerialPort == null)
            {
                return;
            }

            virtualSerialPort.OnRxChar -= VsPortOnRxChar;
            virtualSerialPort.Dispose();
            virtualSerialPort = null;
            IsPortOpen = false;
        }

        /// <summary>
        /// Needs a created port: after a failed creation or after Dispose the field is null.
        /// </summary>
        public void WriteMessage(string message)
        {
            virtualSerialPort.WriteStr(message);
        }

        private void VsPortOnRxChar(Int32 byteCount)
        {
            var msg = virtualSerialPort.ReadStr();

            // Line breaks become spaces and are then trimmed, so "AB123\r\n" arrives as "AB123".
            msg = msg.Replace('\n', ' ');
            msg = msg.Replace('\r', ' ');
            msg = msg.Trim();

            var extraReads = 0;
            // Keeps appending further reads to an invalid message, giving up on empty text, on
            // more than five characters that still fail validation, or after five extra reads;
            // only a valid message is raised.
            while (!IsValidMessage(msg))
            {
                if (msg == string.Empty)
                {
                    return;
                }
                if (msg.Length > 5) // bad message 100 out of 100 times out of clinical, best to return now.
                {
                    return;
                }
                if (++extraReads > 5) // we have other data to process
                {
                    return;
                }
                msg += virtualSerialPort.ReadStr();
            }
            incomingMessage(msg);
        }

        /// <summary>
        /// A message is valid when it starts with the configured header and is at least five
        /// characters long; with header "AB", "AB12" fails and "AB123" passes.
        /// </summary>
        private bool IsValidMessage(string message)
        {
            if (!message.StartsWith(messageHeader))
            {
                return false;
            }
            return message.Length >= 5;
        }

        /// <summary>
        /// Yields names from COM4 to COM98 that the system does not already report, at most ten;
        /// with COM1, COM4 and COM5 present it returns COM6 to COM15.
        /// </summary>
        static private IEnumerable<string> FindAvailableSerialPortNames()
        {
            var returnList = new List<string>();
            var portNames = SerialPort.GetPortNames();

            for (var i = 4; i < 99; i++)
            {
                var name = $"COM{i}";
                if (portNames.Contains(name))
                {
                    continue; // skip this port as it's probably already taken
                }

                returnList.Add(name);
                if (returnList.Count >= 10)
                {
                    return returnList;
                }
            }

            return returnList;
        }

        private VSPortAxClass CreateSerialPort()
        {
            var retPort = new VSPortAxClass();

            retPort.ResetBus();

            var portNames = new List<string>(FindAvailableSerialPortNames());

            if (!manuallySetSerialPort)
            {
                // The last used name is moved to the front so it is tried first, but only if it is
                // itself a candidate, so a name the system already reports is not tried.
                if (portNames.Contains(LastSerialPortName))
                {
                    portNames.Remove(LastSerialPortName);
                    portNames.Insert(0, LastSerialPortName);
                }
            }
            else
            {
                // A manual setting tries just the stored name; a null name is skipped, so creation
                // then fails.
                portNames.Clear();
                portNames.Add(LastSerialPortName);
            }

            if (!retPort.IsCreated)
            {
                foreach (var name in portNames)
                {
                    if (name == null)
                    {
                        continue;
                    }

                    // The first name that creates a port is stored in LastSerialPortName.
                    if (retPort.CreatePort(name))
                    {
                        LastSerialPortName = name;
                        break;
                    }
                }

                if (!retPort.IsCreated)
                {
                    IsPortOpen = false;
                    Logger.ErrorFormat("Unable to find a suitable name for a serial port.{0}.", LastSerialPortName);
                    return null;
                }
            }

            // The line settings are applied only after creation succeeds.
            IsPortOpen = true;
            Logger.InfoFormat("Created data port {0}.", LastSerialPortName);
            retPort.Baudrate = baudRate;
            retPort.Parity = parity;
            retPort.Databits = dataBits;
            retPort.StopBits = stopBits;
            retPort.ControlHandShake = 26;
            retPort.FlowReplace = 128;

            return retPort;
        }
    }
}
