using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using log4net;

using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    /// <summary>
    /// The TympStar data port: a virtual serial port that answers a legacy client with the TympStar
    /// records of the tympanometer's most recent session.
    /// The client asks with a record of type 1, the one type the port never sends, framed like the
    /// port's own records: "|1", a two-digit sequence number and the checksum, ended by CR LF (for
    /// example "|100" plus checksum). VirtualSerialPort passes on each message that starts with
    /// "|1" and holds at least five characters.
    /// Each request is answered at once: PatientNameMessage, then for each test type its record-8
    /// summaries, each followed by its XY records and end-of-summary record. A test type whose
    /// records cannot be built is answered with ErrorMessage(BuildErrorCode, test type) instead,
    /// and a request with no session to send with ErrorMessage(NoSessionErrorCode, 0).
    /// </summary>
    public class TympStarFacade : IDisposable
    {
        private const string RequestHeader = "|1";

        private const int NoSessionErrorCode = 1;

        private const int BuildErrorCode = 2;

        private static readonly Type ClassType = typeof(TympStarFacade);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        /// <summary>
        /// The record-8 test type of each builder, in the order they are sent.
        /// </summary>
        private static readonly Tuple<int, Func<Client, IEnumerable<TympStarMessageCommon>>>[] TestBuilders =
        {
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(0, TympDiagnosticMessage.CreateMessages),
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(1, ScreenerMessage.CreateMessages),
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(2, ReflexThresholdMessgae.CreateMessages),
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(4, EtfIntactMessage.CreateMessages),
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(5, EtfPerforatedMessge.CreateMessages),
            Tuple.Create<int, Func<Client, IEnumerable<TympStarMessageCommon>>>(6, ReflexDecayMessage.CreateMessages)
        };

        private readonly VirtualSerialPort port;

        private readonly SpiritDeviceSource tympStarSource;

        public TympStarFacade(bool manuallySetSerialPort, string lastSerialPortName, SpiritDeviceSource tympStarSource)
        {
            this.tympStarSource = tympStarSource;
            port = new VirtualSerialPort(manuallySetSerialPort, lastSerialPortName, RequestHeader);
            port.IncomingMessage += OnIncomingMessage;
        }

        public string LastSerialPortName => port.LastSerialPortName;

        public bool IsPortOpen => port.IsPortOpen;

        public void Dispose()
        {
            port.IncomingMessage -= OnIncomingMessage;
            port.Dispose();
        }

        private void OnIncomingMessage(string message)
        {
            foreach (var record in CreateRecords(tympStarSource.MostRecentSession))
            {
                port.WriteMessage(record);
            }
        }

        /// <summary>
        /// Builds the records that answer one request for the given session XML.
        /// </summary>
        private static IEnumerable<string> CreateRecords(XElement session)
        {
            Client client = null;
            try
            {
                if (session != null)
                {
                    client = (Client)new XmlSerializer(typeof(Client)).Deserialize(session.CreateReader());
                }
            }
            catch (InvalidOperationException exception)
            {
                Logger.ErrorFormat("The TympStar session cannot be read: {0}", exception.Message);
            }

            if (client == null || client.Session == null)
            {
                return new[] { new ErrorMessage(NoSessionErrorCode, 0).GetMessagePart() };
            }

            TympStarMessageCommon.RestTestNumber();
            var records = new List<string> { new PatientNameMessage(client).GetMessagePart() };
            foreach (var builder in TestBuilders)
            {
                try
                {
                    var messages = builder.Item2(client) ?? Enumerable.Empty<TympStarMessageCommon>();
                    records.AddRange(messages.SelectMany(message => new[] { message.GetMessagePart() }
                        .Concat(message.XyGraphicalMessges.Select(xy => xy.GetMessagePart()))).ToList());
                }
                catch (Exception exception)
                {
                    Logger.ErrorFormat("TympStar test type {0} cannot be sent: {1}", builder.Item1, exception.Message);
                    records.Add(new ErrorMessage(BuildErrorCode, builder.Item1).GetMessagePart());
                }
            }

            return records;
        }
    }
}
