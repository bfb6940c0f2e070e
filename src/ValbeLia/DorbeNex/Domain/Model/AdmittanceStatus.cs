/*
 * Defines the fixed set of AdmittanceStatus instances, with monikers "Y", "B", "G" and "B/G". The
 * static constructor creates them once and makes Y the DefaultValue.
 */
using System.Collections.Generic;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.DorbeNex.Domain.Model
{
    /// <summary>
    ///  The domain enumeration of admittance status on an instrument touple.
    /// </summary>
    public sealed class AdmittanceStatus : Enumeration<AdmittanceStatus>
    {
        public static readonly AdmittanceStatus Y;
        public static readonly AdmittanceStatus B;
        public static readonly AdmittanceStatus G;
        public static readonly AdmittanceStatus Bg;

        /// <summary>
        /// Builds a new list on every read that holds Y, B and G but not Bg, so a caller that
        /// changes the list affects no other caller.
        /// </summary>
        public static IEnumerable<AdmittanceStatus> EtfIntactValues
        {
            get { return new List<AdmittanceStatus> { Y, B, G }; }
        }

        static AdmittanceStatus()
        {
            Y = new AdmittanceStatus("Y");
            B = new AdmittanceStatus("B");
            G = new AdmittanceStatus("G");
            Bg = new AdmittanceStatus("B/G");
            DefaultValue = Y;
        }

        private AdmittanceStatus(string moniker)
            : base(moniker)
        {
        }
    }
}
