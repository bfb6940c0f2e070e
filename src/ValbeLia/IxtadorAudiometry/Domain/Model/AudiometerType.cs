/*
 * Names the audiometer a test came from as a closed set; the sealed class and private constructor
 * leave Beldevia as the only instance.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The audiometer a test came from.
    /// </summary>
    public sealed class AudiometerType : Enumeration<AudiometerType>
    {
        public static readonly AudiometerType Beldevia;

        static AudiometerType()
        {
            Beldevia = new AudiometerType("Beldevia");
        }

        private AudiometerType(string moniker)
            : base(moniker)
        {
        }
    }
}
