/*
 * Supplies what the MessageFactory base needs to decode an input string: a record-type decoder, a
 * table from record type to message constructor, and an UnknownMessage builder.
 */
using System;
using System.Collections.Generic;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;
using System.IO;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input
{
    public class Ixtador61InputMessageFactory : MessageFactory<int, IMessage>
    {
        /// <summary>
        /// One shared encoder, constructed with 1, reads the record type for every decode.
        /// </summary>
        private static readonly IntEncoder Encoder = new IntEncoder(1);
        private readonly Dictionary<int, Func<StreamReader, IMessage>> messageFactories 
            = new Dictionary<int, Func<StreamReader, IMessage>>();

        private Ixtador61InputMessageFactory()
        {
            // Only record type 5 has a constructor here. PushbuttonCodeMessage's reader
            // constructor decodes the record type again from the reader it is given and rejects
            // anything but 5.
            messageFactories.Add(PushbuttonCodeMessage.RecordTypeValue,
                (StreamReader stream) => new PushbuttonCodeMessage(stream)
                );
        }

        protected override int DecodeMessageType(StreamReader streamReader)
        {
            return Encoder.Decode(streamReader);
        }

        protected override Dictionary<int, Func<StreamReader, IMessage>> MessageFactories
        {
            get { return messageFactories; }
        }

        protected override IMessage CreateUnknownMessage(string encodedMessage)
        {
            // Keeps the whole encoded string in the resulting UnknownMessage.
            return new UnknownMessage(encodedMessage);
        }

        public static Ixtador61InputMessageFactory Instance
        {
            get { return SingletonHelper.instance; }
        }

        private class SingletonHelper
        {
            static SingletonHelper() { }
            /// <summary>
            /// Built once, on first access to Instance; Protocol's Server keeps this instance in a
            /// static field.
            /// </summary>
            internal static readonly Ixtador61InputMessageFactory instance = 
                new Ixtador61InputMessageFactory();
        }
    }
}
