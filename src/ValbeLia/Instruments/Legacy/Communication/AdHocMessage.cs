/*
 * Holds a fixed, required piece of text and writes it unchanged. As an IOutOfBandMessage,
 * MessageChannel sends it without begin or end tokens or a checksum.
 */
using System.IO;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.Instruments.Legacy.Communication
{
    public class AdHocMessage : IOutOfBandMessage
    {
        private readonly string message;


        public AdHocMessage(string message)
        {
            this.message = ArgumentUtil.VerifyMandatoryArgument(message, "message");
        }


        public void Encode(TextWriter textWriter)
        {
            if (textWriter == null)
                return;
            textWriter.Write(message);
        }
    }
}
