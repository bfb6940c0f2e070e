/*
 * Frames the serial messages of the audiometer link and computes their checksums. Protocol passes
 * its delimiter tokens to the MessageChannel base and provides checksum helpers. Server computes
 * checksums over raw bytes and decodes each received encoded message through the shared input
 * message factory into LastMessageReceived.
 */
using System.IO.Ports;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input;
using ValbeLia.Instruments.Legacy.Communication;
using ValbeLia.IxtadorCore.Domain.Communication;
using System.IO;
using System.Text;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Communication 
{
    public abstract class Protocol : MessageChannel
    {
        /// <summary>
        /// The colon start token is passed for both directions. The first end token is a bare line
        /// feed and the second is a carriage return plus line feed. The static tokens are
        /// initialised before any instance is built, so they are already set when passed here.
        /// </summary>
        protected Protocol(Stream stream)
            : base(
                stream,
                StartToken,
                IncomingEndToken,
                StartToken,
                OutgoingEndToken
                )
        {
        }
        protected static readonly string StartToken = ":";
        protected static readonly string IncomingEndToken = "\n";
        protected static readonly string OutgoingEndToken = "\r\n";

        protected static int CalculateChecksum(string message)
        {
            // Encoding.ASCII turns any non-ASCII character into '?' before the bytes are summed.
            return ChecksumAlgorithms.CalculateArithmeticSumChecksum(Encoding.ASCII.GetBytes(message));
        }

        protected static string EncodeChecksum(int checksum)
        {
            // Produces uppercase hex with at least two digits: 157 becomes "9D" and 5 becomes
            // "05", while a value above 255, such as 300, gives three digits, "12C".
            return checksum.ToString("X2");
        }
    }

    public class Server : Protocol
    {
        private static readonly Ixtador61InputMessageFactory Ixtador61InputMessageFactoryInstance = 
            Ixtador61InputMessageFactory.Instance;

        public Server(Stream stream)
            : base(stream)
        {
        }

        public static AdHocMessage AckMessage = new AdHocMessage(new string((char)6, 1));

        protected override string CalculateAndEncodeChecksum(byte[] datumToChecksum)
        {
            return EncodeChecksum(ChecksumAlgorithms.CalculateArithmeticSumChecksum(datumToChecksum));
        }   

        protected override void OnReceivedEncodedMessage(string encodedMessage)
        {
            IMessage inputMessage = Ixtador61InputMessageFactoryInstance.DecodeMessage(encodedMessage);
            
            // A null decode leaves the previous LastMessageReceived in place.
            if (inputMessage == null)
                return;

            LastMessageReceived = inputMessage;
        }
    }
}
