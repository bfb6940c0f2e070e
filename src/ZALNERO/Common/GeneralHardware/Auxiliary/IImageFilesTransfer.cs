/*
 * Sends a print logo or a symbol set to the instrument from a stream. Each Can property tells
 * whether its matching Transfer call is offered.
 */
using System.IO;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public interface IImageFilesTransfer
    {
        bool CanTransferPrintLogo { get; }

        void TransferPrintLogo(Stream imageStream);

        bool CanTransferSymbols { get; }

        void TransferSymbols(Stream symbolStream);
    }
}
