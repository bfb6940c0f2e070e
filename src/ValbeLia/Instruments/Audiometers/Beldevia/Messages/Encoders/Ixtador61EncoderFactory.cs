/*
 * Singleton encoder registry holding only OnOffEncoder. Message, PushbuttonCodeMessage and
 * ErrorMessage build their fields from it, and the output field factory falls back to it.
 */
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.Instruments.Legacy.Messages;
using ValbeLia.Instruments.Legacy.Messages.Encoders;

namespace ValbeLia.Instruments.Audiometers.Beldevia.Messages.Encoders
{
    public class Ixtador61EncoderFactory : EncoderFactory
    {
        private Ixtador61EncoderFactory()
        {
            Add(OnOffEncoder.Instance);
        }

        public static Ixtador61EncoderFactory Instance
        {
            get { return SingletonHelper.instance; }
        }

        private class SingletonHelper
        {
            static SingletonHelper() { }
            /// <summary>
            /// The explicit static constructor on the nested class makes the instance get built on
            /// first access to Instance, and the runtime's type initialisation makes sure only one
            /// is created.
            /// </summary>
            internal static readonly Ixtador61EncoderFactory instance = new Ixtador61EncoderFactory();
        }
    }
}
