/*
 * The four ear routings a channel can have, each built once in the static constructor; the private
 * constructor allows no others.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The ear or ears a channel is routed to.
    /// </summary>
    public sealed class Routing : Enumeration<Routing>
    {
        public static readonly Routing None;
        public static readonly Routing Left;
        public static readonly Routing Right;
        public static readonly Routing BothLeftAndRight;

        static Routing()
        {
            None = new Routing("None");
            Left = new Routing("Left");
            Right = new Routing("Right");
            // Both ears is a value of its own, not Left combined with Right.
            BothLeftAndRight = new Routing("BothLeftAndRight");
        }

        private Routing(string moniker)
            : base(moniker)
        {
        }
    }
}
