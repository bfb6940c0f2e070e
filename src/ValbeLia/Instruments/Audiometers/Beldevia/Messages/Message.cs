/*
 * Base for the audiometer records. It owns the record-type field in its own FieldFactory, built
 * either with a given type for sending or decoded from a reader. Subclasses override Encode and
 * call it first, so every encoded record begins with its type.
 */
using System;
using System.Diagnostics.Contracts;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using ValbeLia.Instruments.Legacy.Messages;
using System.IO;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages
{
    public abstract class Message : IMessage, IEncodable
    {
        private readonly FieldFactory fieldFactory = new FieldFactory(Ixtador61EncoderFactory.Instance);
        private Field<int> recordTypeField;

        protected Message(int recordType)
        {
            CtorHelper(recordType);
        }

        protected Message(TextReader streamReader)
        {
            // Created with 0 and then overwritten by Decode from the stream.
            CtorHelper(0);
            fieldFactory.Decode(streamReader);
        }

        void CtorHelper(int recordType)
        {
            // The record type is created with 1, 0 and Int32.MaxValue, with the given value last.
            fieldFactory.Create(ref recordTypeField, 1, 0, Int32.MaxValue, recordType);
        }

        public int RecordType
        {
            get { return recordTypeField.Value; }
        }

        public virtual void Encode(TextWriter textWriter)
        {
            fieldFactory.Encode(textWriter);
        }
    }
}
