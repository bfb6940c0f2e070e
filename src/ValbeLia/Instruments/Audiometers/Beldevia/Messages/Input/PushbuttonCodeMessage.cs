/*
 * Represents record type 5, a push-button code made of a two-wide function code and a
 * one-character subfunction code. It can be built from a Command for sending, or from a reader,
 * where the Message base decodes the record type, this class checks that it is 5, and then decodes
 * its own fields. Its fields live in a separate FieldFactory from the base's, and Encode writes
 * the base's record type before them. IsCommand matches a decoded message against the Command
 * table.
 */
using System;
using System.Diagnostics.Contracts;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Framework.Constraints;
using ValbeLia.Instruments.Legacy.Messages;

using ValbeLia.IxtadorCore.Util;
using System.IO;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input
{
    public class PushbuttonCodeMessage : Message
    {
        /// <summary>
        /// Each Command pairs a numeric function code with a subfunction character, and IsCommand
        /// compares both.
        /// </summary>
        public sealed class Command : Enumeration<Command>
        {
            public int FunctionCode { get; private set; }
            public char SubFunctionCode { get; private set; }

            private Command(string moniker, int functionCode, char subFunctionCode) : base(moniker)
            {
                this.FunctionCode = functionCode;
                this.SubFunctionCode = subFunctionCode;
            }

            public static readonly Command QuasarDataErase =
                new Command("QuasarDataErase", 36, '1');
            public static readonly Command Save = 
                new Command("Save", 41, '0');
            public static readonly Command TransferUnitIdRecord = 
                new Command("TransferUnitIdRecord", 43, '0');
            /// <summary>
            /// TransferShortDataRecord16 and TransferShortDataRecord61 share the function code 47
            /// and the moniker text and differ only in the subfunction character, '1' and '2'.
            /// </summary>
            public static readonly Command TransferShortDataRecord16 = 
                new Command("TransferShortDataRecord", 47, '1');
            public static readonly Command TransferShortDataRecord61 = 
                new Command("TransferShortDataRecord", 47, '2');
            public static readonly Command TransferTestBatteryDataRecord = 
                new Command("TransferTestBatteryDataRecord", 47, '3');
            public static readonly Command TransferMostRecentDataRecord = 
                new Command("TransferMostRecentDataRecord", 47, '4');
        }

        public const int RecordTypeValue = 5;
        /// <summary>
        /// Separate from the base Message's factory, so this one holds only the two fields below.
        /// </summary>
        private readonly FieldFactory fieldFactory = new FieldFactory(Encoders.Ixtador61EncoderFactory.Instance);

        private Field<int> functionCodeField;
        private Field<char> subFunctionCodeField;

        public PushbuttonCodeMessage(Command command)
            : base(RecordTypeValue)
        {
            // The fields are set only after this check, so a null command fails before any field
            // is created.
            ArgumentUtil.VerifyMandatoryArgument(command, "command");

            CtorHelper();

            this.functionCodeField.Value = command.FunctionCode;
            this.subFunctionCodeField.Value = command.SubFunctionCode;
        }

        public PushbuttonCodeMessage(TextReader streamReader)
            : base(streamReader)
        {
            // RecordType was decoded by the base constructor, which has already consumed that part
            // of the stream.
            if (!RecordTypeValue.Equals(RecordType))
                throw new IncompatibleStreamContentException();

            // Creates the fields that the Decode below fills.
            CtorHelper();

            fieldFactory.Decode(streamReader);
        }

        private void CtorHelper()
        {
            // The function code is created with 2 and Int32.MinValue as its last argument, and the
            // Command constructor overwrites it.
            fieldFactory.Create(
                ref functionCodeField, 
                2, Int32.MinValue, Int32.MaxValue, Int32.MinValue);

            fieldFactory.Create(ref subFunctionCodeField);
        }

        public int FunctionCode
        {
            get { return functionCodeField.Value; }
        }

        public char SubFunctionCode
        {
            get { return subFunctionCodeField.Value; }
        }

        public override void Encode(TextWriter textWriter)
        {
            base.Encode(textWriter);

            // Record type first, then function code and subfunction code.
            fieldFactory.Encode(textWriter);
        }

        public bool IsCommand(Command command)
        {
            if (command == null)
                return false;

            // Example: a decoded message with 41 and '0' matches Command.Save but not
            // TransferUnitIdRecord (43, '0'); a null command gives false.
            return 
                this.functionCodeField.Value == command.FunctionCode &&
                this.subFunctionCodeField.Value == command.SubFunctionCode;
        }
    }
}
