using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// Whether the test was made with a hearing aid.
    /// </summary>
    public sealed class Assist : Enumeration<Assist>
    {
        public static readonly Assist Unaided;

        static Assist()
        {
            Unaided = new Assist("Unaided");
        }

        private Assist(string moniker)
            : base(moniker)
        {
        }
    }
}
