using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The placement the bone vibrator was calibrated for; forehead is the default.
    /// </summary>
    public sealed class BoneVibrator : Enumeration<BoneVibrator>
    {
        public static readonly BoneVibrator Forehead;
        public static readonly BoneVibrator Mastoid;

        static BoneVibrator()
        {
            Forehead = new BoneVibrator("Forehead");
            Mastoid = new BoneVibrator("Mastoid");
            DefaultValue = Forehead;
        }

        private BoneVibrator(string moniker)
            : base(moniker)
        {
        }
    }
}
