/*
 * Builds a push-button code string from ':', the type character '5', the function code and the
 * subcode. For example, DataTransfer (47) with TestBatteryDataRecord (3) gives ":5473".
 */
namespace ValbeLia.Instruments.Audiometers.Beldevia
{
    internal class PushButtonCodeRecord
    {
        public enum FUNCTIONS
        {
            TransmitUnitIdRecord = 43,
            DataTransfer = 47,
        }

        public enum DATA_TRANSFER_SUBCODES
        {
            Ixtador61ShortDataRecord = 2, 
            TestBatteryDataRecord = 3
        }
        
        public static readonly int UNIT_ID_RECORD_SUBCODE = 0;

        private static char START_CHAR = ':';
        private static char RECORD_TYPE = '5';


        private readonly int function_code;
        private readonly int subcode;

        public PushButtonCodeRecord( int p_FunctionCode, int p_Subcode )
        {
            function_code = p_FunctionCode;
            subcode = p_Subcode;
        }
        
        public string GetString()
        {
            // The integers are written without padding, so unit-ID (43, 0) gives ":5430".
            return START_CHAR.ToString() + RECORD_TYPE.ToString() + function_code.ToString() + subcode.ToString();
        }
    }
}
