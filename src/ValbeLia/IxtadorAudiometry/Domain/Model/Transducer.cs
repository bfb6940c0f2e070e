/*
 * Declares the four channel transducers as reference-compared singletons, which Convert finds by
 * moniker.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The output transducer of a channel.
    /// </summary>
    public sealed class Transducer : Enumeration<Transducer>
    {
        public static readonly Transducer Bone;
        public static readonly Transducer Speaker;
        public static readonly Transducer Phone;
        public static readonly Transducer Insert;

        static Transducer()
        {
            // Each constructor call registers its instance, so Values lists Bone, Speaker, Phone,
            // Insert; DefaultValue is never set and stays null.
            Bone = new Transducer("Bone");
            Speaker = new Transducer("Speaker");
            Phone = new Transducer("Phone");
            Insert = new Transducer("Insert");
        }

        private Transducer(string moniker)
            : base(moniker)
        {
        }
    }
}
