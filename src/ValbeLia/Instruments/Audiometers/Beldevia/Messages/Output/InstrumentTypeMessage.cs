/*
 * Record type 7 with a two-character instrument type "04" and the software revision "3.10" in a
 * five-wide field. It is built with the output field factory, whose widths match what
 * InstrumentTypeRecord expects at offsets 2 and 4.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.Instruments.Legacy.Messages;

using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using System.IO;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    public class InstrumentTypeMessage : Message
    {
        public static readonly String SoftwareRevision = "3.10";
        private const int recordType = 7;

        private readonly Ixtador61OutputFieldFactory fieldFactory;

        private readonly Field<String> instrumentTypeField;

        private readonly Field<String> softwareRevisionField;

        public InstrumentTypeMessage()
            : base(recordType)
        {
            fieldFactory = new Ixtador61OutputFieldFactory();

            // Instrument type first, then revision, which is the order Encode writes them after
            // the record type.
            fieldFactory.Create(ref instrumentTypeField, 2, "04");

            fieldFactory.Create(ref softwareRevisionField, 5, SoftwareRevision);
        }

        public override void Encode(TextWriter textWriter)
        {
            base.Encode(textWriter);

            // Record type first, then instrument type and revision.
            fieldFactory.Encode(textWriter);
        }
    }
}
