/*
 * Output-side encoder registry, shared through the Instance singleton, although the constructor is
 * public as well.
 */
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;
using ValbeLia.IxtadorAudiometry.Domain.Model;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output.Encoders
{
    /// <summary>
    /// Adds measurement and bone-vibrator encoders. Ixtador61OutputFieldFactory consults these before
    /// the general factory.
    /// </summary>
    public class Ixtador61OutputEncoderFactory : EncoderFactory
    {
        public Ixtador61OutputEncoderFactory()
        {
            // Each type here is registered once; types not registered here come from the general
            // factory.
            Add(MeasurementEncoder.Instance);
            Add(BoneVibratorEncoder.Instance);
        }

        public static Ixtador61OutputEncoderFactory Instance
        {
            get { return SingletonHelper.instance; }
        }

        private class SingletonHelper
        {
            static SingletonHelper() { }
            /// <summary>
            /// Created on first access to Instance, as with the other factories.
            /// </summary>
            internal static readonly Ixtador61OutputEncoderFactory instance = new Ixtador61OutputEncoderFactory();
        }
    }
}
