/*
 * Parses the instrument type record and passes its five-character software revision to a callback.
 * A record is claimed only when both its length and its type character match, and the whole record
 * is then reported as consumed.
 */
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorAudiometry.Domain.Model.TransducerPlacements;

namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    public class InstrumentTypeRecord : IRemoteRecord
    {
        /// <summary>
        /// Full framed length: ':' plus type '7' plus two instrument-type characters plus five
        /// revision characters plus two checksum characters plus "\r\n", so 1+1+2+5+2+2 = 13.
        /// </summary>
        private static readonly int LENGTH = 13;
        
        private static readonly char RECORD_TYPE = '7';
        
        public string software_revision;
        private static readonly int SOFTWARE_REV_NUM_CHARS = 5;

        private enum recordOffset
        {
            RecordType = 1,
            InstrumentType = 2, // unused
            SoftwareRevision = 4,
        }

        private readonly SetDeviceSoftwareRevDelegate setDriverSoftwareRev;

        public InstrumentTypeRecord(SetDeviceSoftwareRevDelegate setSoftwareRevision)
        {
            this.setDriverSoftwareRev = setSoftwareRevision;
        }

        public int ProcessData(string receivedData)
        {
            char[] receivedDataInChars = receivedData.ToCharArray();

            // The length test runs first, so the read at index 1 never happens on shorter input.
            if (receivedData.Length == LENGTH &&
                receivedDataInChars[(int) recordOffset.RecordType] == RECORD_TYPE)
            {
                
                this.software_revision = receivedData.Substring((int) recordOffset.SoftwareRevision,
                                                                SOFTWARE_REV_NUM_CHARS);
                
                // A null callback is allowed; the revision is still kept in software_revision.
                if (this.setDriverSoftwareRev != null)
                {
                    this.setDriverSoftwareRev(this.software_revision);
                }
                
                // Returning the full length lets the locator count this record as wholly parsed.
                return receivedData.Length;
            }

            return 0;
        }
    }
}
