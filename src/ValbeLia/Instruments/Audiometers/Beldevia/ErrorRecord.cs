/*
 * Record parser that claims nothing: ProcessData returns 0, so it adds nothing to the locator's
 * parsed count.
 */
using ValbeLia.IxtadorAudiometry.Domain.Model;

namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    class ErrorRecord : IRemoteRecord
    {
        private enum recordOffset
        {
            RecordType = 1,
        }

        public int ProcessData (string receivedData)
        {
            return 0;
        }
    };
}
