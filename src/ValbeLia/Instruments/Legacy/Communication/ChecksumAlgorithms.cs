/*
 * Adds up bytes into a single byte, so the sum wraps modulo 256 and the result is always 0 to 255.
 * A null array gives 0. For example, 200 + 100 gives 300, which wraps to 44.
 */
namespace ValbeLia.Instruments.Legacy.Communication
{
    public static class ChecksumAlgorithms
    {
        public static int CalculateArithmeticSumChecksum(byte[] datumToChecksum)
        {
            byte sum = 0;
            if (datumToChecksum == null)
                return sum;
            foreach (byte datum in datumToChecksum)
                sum += datum;
            return sum;
        }
    }
}
