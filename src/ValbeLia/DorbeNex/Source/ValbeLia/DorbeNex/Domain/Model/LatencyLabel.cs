/*
 * Defines eight latency labels and orders them through CompareTo by their position in the
 * LatencyLabels list, with None first and Total last. Each rank is found once on first use and
 * then cached.
 */
using System;
using System.Collections.Generic;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Source.ValbeLia.DorbeNex.Domain.Model
{
    public class LatencyLabel : Enumeration<LatencyLabel>
    {
        #region TypeDefinition

        public static readonly LatencyLabel None;
        public static readonly LatencyLabel L1;
        public static readonly LatencyLabel L2;
        public static readonly LatencyLabel L3;
        public static readonly LatencyLabel L4;
        public static readonly LatencyLabel Rise;
        public static readonly LatencyLabel Fall;
        public static readonly LatencyLabel Total;

        public static readonly List<LatencyLabel> LatencyLabels;

        static LatencyLabel()
        {
            None = new LatencyLabel("None", string.Empty);
            L1 = new LatencyLabel("L1", Resources.L1Label);
            L2 = new LatencyLabel("L2", Resources.L2Label);
            L3 = new LatencyLabel("L3", Resources.L3Label);
            L4 = new LatencyLabel("L4", Resources.L4Label);
            Rise = new LatencyLabel("Rise", Resources.RiseLabel);
            Fall = new LatencyLabel("Fall", Resources.FallLabel);
            Total = new LatencyLabel("Total", Resources.TotolLabel);

            // This list sets the ordering, so reordering it changes every comparison. It is filled
            // only after all instances exist, so Rank must not be read before this line runs.
            LatencyLabels = new List<LatencyLabel> { None , L1, L2, L3, L4, Rise, Fall, Total };
            DefaultValue = None;
        }

        /// <summary>
        /// int.MinValue marks a rank that is not yet computed, since IndexOf never returns it.
        /// </summary>
        private int rank = int.MinValue;

        private LatencyLabel(string moniker, string linguaFranca)
            : base(moniker, linguaFranca)
        {
        }
        #endregion

        private int Rank
        {
            get
            {
                if(rank == int.MinValue)
                {
                    rank = LatencyLabels.IndexOf(this);
                }
                return rank;
            }
        }

        public int CompareTo(object obj)
        {
            var other = obj as LatencyLabel;
            
            if( other != null)
            {
                return CompareTo(other);
            }
            return 1;
        }

        public int CompareTo(LatencyLabel other)
        {
            // Subtracts ranks: L3 against L1 gives 3 - 1 = 2, so L3 sorts after L1. A null other
            // gives 1, as does a non-LatencyLabel passed to the object overload.
            return other != null ? Rank - other.Rank : 1;
        }
    }
}
