/*
 * Lists the possible outcomes of a reflex test as ReflexTestResults instances, each pairing a
 * moniker with a display phrase from Resources. It also answers whether an outcome counts as a
 * detected reflex. Instances are made only in the static constructor, and NoData is the
 * DefaultValue.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
    public class ReflexTestResults : Enumeration<ReflexTestResults>
    {
        #region TypeMembers

        public static readonly ReflexTestResults DNT;
        public static readonly ReflexTestResults NS;
        public static readonly ReflexTestResults CNTTNF;
        public static readonly ReflexTestResults CNTITH;
        public static readonly ReflexTestResults NA;
        public static readonly ReflexTestResults NT;
        public static readonly ReflexTestResults NR;
        public static readonly ReflexTestResults Yes;
        public static readonly ReflexTestResults NT_;
        public static readonly ReflexTestResults NR_;
        public static readonly ReflexTestResults NtCal;
        public static readonly ReflexTestResults NotTested;
        public static readonly ReflexTestResults RefexDetected;
        public static readonly ReflexTestResults NoReflex;
        public static readonly ReflexTestResults NoData;


        /// <summary>
        /// Several monikers share one phrase: NT, NT_ and NotTested all show NotTestedPhrase, and
        /// NR, NR_ and NoReflex all show NoReflexPhrase, so only the moniker tells them apart.
        /// </summary>
        static ReflexTestResults()
        {
            DNT = new ReflexTestResults("DNT", Resources.DidNotTestPhrase);
            NS = new ReflexTestResults("NS", Resources.NotSetPhrase);
            CNTTNF = new ReflexTestResults("CNTTNF", Resources.CouldNotTestThresholdNotFoundPhrase);
            CNTITH = new ReflexTestResults("CNTITH", Resources.CouldnotTestIntensityTooHighPhrase);
            NA = new ReflexTestResults("NA", Resources.NotAvailablePhrase);
            NT = new ReflexTestResults("NT", Resources.NotTestedPhrase);
            NR = new ReflexTestResults("NR", Resources.NoReflexPhrase);
            Yes = new ReflexTestResults("Yes", Resources.Yes);
            NT_ = new ReflexTestResults("NT_", Resources.NotTestedPhrase);
            NR_ = new ReflexTestResults("NR_", Resources.NoReflexPhrase);
            NtCal = new ReflexTestResults("NtCal", Resources.NtCalPhrase);
            NotTested = new ReflexTestResults("NotTested", Resources.NotTestedPhrase);
            RefexDetected= new ReflexTestResults("RefexDetected", Resources.ReflexDetectedPhrase);
            NoReflex = new ReflexTestResults("NoReflex", Resources.NoReflexPhrase);
            // NoData shows a single space rather than a Resources phrase, so the default outcome
            // displays as blank text.
            NoData = new ReflexTestResults("NoData", " ");
            DefaultValue = NoData;
        }
        #endregion
        private ReflexTestResults(string moniker, string linguaFranca)
            : base(moniker, linguaFranca)
        {
        }

        /// <summary>
        /// Returns true only for Yes and RefexDetected, using the inherited Equals. Every other
        /// outcome gives false, including NoData and the no-reflex ones.
        /// </summary>
        public bool ReflexFound()
        {
            return Equals(Yes) || Equals(RefexDetected);
        }
    }
}
