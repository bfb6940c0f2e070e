/*
 * Record type 4 carrying a two-wide error code taken from the Error table, which holds only Nack
 * with code 10. The static Nack field is a ready-built instance. Encode writes the record type
 * through the base, then the error code.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using ValbeLia.Instruments.Legacy.Messages;

using ValbeLia.IxtadorCore.Util;
using System.IO;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    public class ErrorMessage : Message
    {
        public sealed class Error : Enumeration<Error>
        {
            public int ErrorCode { get; private set; }

            private Error(string moniker, int errorCode) : base(moniker)
            {
                ErrorCode = errorCode;
            }

            public static readonly Error Nack = new Error("Nack", 10);
        }

        private const int RecordTypeValue = 4;
        private readonly FieldFactory fieldFactory;

        private readonly Field<int> errorCodeField;

        public static ErrorMessage Nack = new ErrorMessage(Error.Nack);

        public ErrorMessage(Error errorValue)
            : base(RecordTypeValue)
        {
            // Built in the constructor rather than in a field initializer, before the error code
            // field is created in it.
            fieldFactory = new FieldFactory(Ixtador61EncoderFactory.Instance);

            // A null errorValue fails here, before the code field exists.
            ErrorValue = ArgumentUtil.VerifyMandatoryArgument(errorValue, "errorValue");
            
            fieldFactory.Create(
                ref errorCodeField, 2, Int32.MinValue, Int32.MaxValue, errorValue.ErrorCode);
        }

        public Error ErrorValue { get; private set; }

        public bool IsError(Error errorValue)
        {
            if (errorValue == null)
                return false;

            // Compares codes only: Nack.IsError(Error.Nack) gives 10 == 10, true; null gives
            // false.
            return this.errorCodeField.Value == errorValue.ErrorCode;
        }

        public override void Encode(TextWriter textWriter)
        {
            base.Encode(textWriter);

            // Record type first, then the error code.
            fieldFactory.Encode(textWriter);
        }
    }
}
