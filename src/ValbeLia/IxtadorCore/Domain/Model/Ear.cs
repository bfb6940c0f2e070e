/*
 * Declares Left and Right as the only ear instances, compared by reference; Convert maps "Left" or
 * "Right" to them and other text to null.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// The ear a test is made on.
    /// </summary>
    public sealed class Ear : Enumeration<Ear>
    {
        public static readonly Ear Left;
        public static readonly Ear Right;

        static Ear()
        {
            Left = new Ear("Left");
            Right = new Ear("Right");
        }

        private Ear(string moniker)
            : base(moniker)
        {
        }
    }
}
