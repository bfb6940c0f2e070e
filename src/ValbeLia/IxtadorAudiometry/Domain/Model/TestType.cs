/*
 * Declares the closed set of audiometric test kinds as singletons that compare by reference and
 * are looked up by moniker through Convert.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The kind of audiometric test.
    /// </summary>
    public sealed class TestType : Enumeration<TestType>
    {
        public static readonly TestType PureToneLowFrequency;
        public static readonly TestType PureToneHighFrequency;
        public static readonly TestType Speech;
        public static readonly TestType Sisi;
        public static readonly TestType Alternate;

        static TestType()
        {
            // Creation order here is the order of Values; no DefaultValue is set, so it stays
            // null.
            PureToneLowFrequency = new TestType("PureToneLowFrequency");
            PureToneHighFrequency = new TestType("PureToneHighFrequency");
            Speech = new TestType("Speech");
            Sisi = new TestType("Sisi");
            Alternate = new TestType("Alternate");
        }

        /// <summary>
        /// Private, so no instances exist beyond these five.
        /// </summary>
        private TestType(string moniker)
            : base(moniker)
        {
        }
    }
}
