/*
 * Two-character string codes for the bone vibrator: " 0" for Forehead and " 1" for Mastoid. The
 * leading space makes each code two characters long, the same 2 passed to the base constructor.
 */
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output.Encoders
{
    public sealed class BoneVibratorEncoder : FixedStringEncoder<BoneVibrator>
    {
        public static readonly BoneVibratorEncoder Instance = new BoneVibratorEncoder();

        private BoneVibratorEncoder() : base(2)
        {
            Add(" 0", BoneVibrator.Forehead);
            Add(" 1", BoneVibrator.Mastoid);
        }
    }
}
