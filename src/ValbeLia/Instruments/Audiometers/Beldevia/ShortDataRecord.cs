namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    /// <summary>
    /// Status record that asks the device for more data and yields no results.
    /// </summary>
    internal class ShortDataRecord : IRemoteRecord
    {
        private static readonly int LENGTH = 49;
        private static readonly char RECORD_TYPE = '5';
        private readonly RequestDataDelegate requestMoreData;

        /// <summary>
        /// Creates a short data record.
        /// </summary>
        public ShortDataRecord(RequestDataDelegate requestData)
        {
            requestMoreData = requestData;
        }

        /// <summary>
        /// Process the received Data for this record.
        /// </summary>
        /// <param name="receivedData">Data received from the device</param>
        /// <returns>Length of processed data, 0 if the record is invalid</returns>
        public int ProcessData(string receivedData)
        {
            char[] characters = receivedData.ToCharArray();

            // Only a 49-character record with '5' at index 1 is accepted; anything else returns 0
            // so the caller can try another record type.
            if (receivedData.Length == LENGTH && characters[(int) recordOffset.RecordType] == RECORD_TYPE) // ok, we're receiving something
            {
                if (requestMoreData != null)
                {
                    // A valid short record carries no results, it only triggers a request for more
                    // data; with no delegate it is still consumed.
                    requestMoreData();
                }
                return receivedData.Length;
            }
            return 0;
        }

        #region Nested type: recordOffset

        private enum recordOffset
        {
            RecordType = 1,
        }

        #endregion
    }
}
