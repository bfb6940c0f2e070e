/*
 * The two ways a single frequency's measurement can end, each built once in the static constructor
 * as a closed set.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// How a measurement at one frequency ended.
    /// </summary>
    public sealed class CompletionStatus : Enumeration<CompletionStatus>
    {
        public static readonly CompletionStatus Successful;
        public static readonly CompletionStatus NoResponse;

        static CompletionStatus()
        {
            Successful = new CompletionStatus("Successful");
            NoResponse = new CompletionStatus("NoResponse");
        }

        /// <summary>
        /// Private, so Successful and NoResponse are the only instances that can exist.
        /// </summary>
        private CompletionStatus(string moniker)
            : base(moniker)
        {
        }
    }
}
