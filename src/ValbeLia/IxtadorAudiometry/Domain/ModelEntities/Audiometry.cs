using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelEntities;

namespace ValbeLia.IxtadorAudiometry.Domain.ModelEntities
{
    /// <summary>
    /// The base of every audiometric test: a test that knows the audiometer it came from.
    /// </summary>
    public abstract class Audiometry : Test
    {
        protected Audiometry()
        {
        }

        protected Audiometry(Audiometry other)
            : base(other)
        {
            OriginatingAudiometer = other.OriginatingAudiometer;
        }

        public AudiometerType OriginatingAudiometer { get; set; }
    }
}
