/*
 * The response button's two states, each built once in the static constructor.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The state of the subject's response button.
    /// </summary>
    public sealed class SubjectResponse : Enumeration<SubjectResponse>
    {
        public static readonly SubjectResponse Released;
        public static readonly SubjectResponse Pressed;

        static SubjectResponse()
        {
            Released = new SubjectResponse("Released");
            Pressed = new SubjectResponse("Pressed");
        }

        /// <summary>
        /// Private, so no response value can be created outside this class.
        /// </summary>
        private SubjectResponse(string moniker)
            : base(moniker)
        {
        }
    }
}
