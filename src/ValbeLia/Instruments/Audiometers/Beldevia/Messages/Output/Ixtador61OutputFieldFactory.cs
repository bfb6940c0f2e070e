/*
 * Field factory for output messages whose encoder lookup tries the output-specific registry first.
 * It falls back to the general Ixtador61 registry when that one returns null. Every instance
 * shares one static lookup object.
 */
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders;
using ValbeLia.Instruments.Legacy.Messages;

using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output.Encoders;
using ValbeLia.Instruments.Legacy.Messages.Encoders;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output
{
    public class Ixtador61OutputFieldFactory : FieldFactory
    {
        private class EncoderFactory : IEncoderFactory
        {
            private static readonly IEncoderFactory SpecificEncoderFactory = 
                Encoders.Ixtador61OutputEncoderFactory.Instance;

            private static readonly IEncoderFactory GeneralEncoderFactory = 
                Ixtador61EncoderFactory.Instance;

            public IEncoder<TType> CreateEncoder<TType>()
            {
                // A null from the specific factory means "not registered", so the bone vibrator
                // and measurement encoders take precedence, and everything else comes from the
                // general factory.
                return SpecificEncoderFactory.CreateEncoder<TType>() 
                    ?? GeneralEncoderFactory.CreateEncoder<TType>();
            }
        }

        /// <summary>
        /// Shared by every Ixtador61OutputFieldFactory instance.
        /// </summary>
        private static readonly IEncoderFactory OutputFieldEncoders = new EncoderFactory();

        public Ixtador61OutputFieldFactory() : base(OutputFieldEncoders)
        { }
    }
}
