using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.IxtadorAudiometry.Domain.Audiogram
{
    public static class AudiogramUtil
    {
        /// <summary>
        /// Reads an audiogram intensity such as "35" or "-5.5" as a level in dB; text that is not a
        /// number gives null.
        /// </summary>
        public static Decibel Convert(this string intensity)
        {
            return Decibel.Convert(intensity);
        }
    }
}
