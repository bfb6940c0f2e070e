/*
 * Defines exactly three fixed instances, Air, Bone and SoundField, built once in the static
 * constructor before the class is first used; the private constructor lets only this class create
 * them, each passing its moniker to the base.
 */
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// The path by which the sound reaches the ear.
    /// </summary>
    public sealed class ConductionType : Enumeration<ConductionType>
    {
        public static readonly ConductionType Air;
        public static readonly ConductionType Bone;
        public static readonly ConductionType SoundField;

        static ConductionType()
        {
            Air = new ConductionType("Air");
            Bone = new ConductionType("Bone");
            SoundField = new ConductionType("SoundField");
        }

        private ConductionType(string moniker)
            : base(moniker)
        {
        }
    }
}
