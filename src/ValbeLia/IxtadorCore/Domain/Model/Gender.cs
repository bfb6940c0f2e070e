/*
 * Gender has exactly two members, Male and Female. The static constructor creates both, so Values
 * and Convert see both.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// The gender of a patient.
    /// </summary>
    public sealed class Gender : Enumeration<Gender>
    {
        public static readonly Gender Male;
        public static readonly Gender Female;

        static Gender()
        {
            // Male is created before Female, so Values lists Male first.
            Male = new Gender("Male");
            Female = new Gender("Female");
        }

        private Gender(string moniker)
            : base(moniker)
        {
        }
    }
}
