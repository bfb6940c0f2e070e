/*
 * Marks a session as a tympanometry session without adding any state to SessionInfo. It writes its
 * own moniker and version when serialized, and limits equality and kind checks to
 * TympanometrySessionInfo instances.
 */
using System;

using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelEntities;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    public class TympanometrySessionInfo : SessionInfo
    {
        #region Constructors

        public TympanometrySessionInfo()
        {
        }

        public TympanometrySessionInfo(TympanometrySessionInfo other) : base(other)
        {
        }

        public TympanometrySessionInfo(IObjectSource objectSource) : base(objectSource)
        {
        }

        #endregion

        #region ISerializable Interface and Members

        public const string Moniker = "TympanometrySessionInfo";
        private const string VersionValue = "1.0";

        public override void Serialize(ISerializer serializer)
        {
            if (serializer == null)
            {
                return;
            }

            base.Serialize(serializer);

            // Runs after base.Serialize, so Moniker is the last Name assigned here, followed by
            // version "1.0".
            serializer.Name = Moniker;
            SerializableUtil.WriteVersion(serializer, VersionValue);
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as TympanometrySessionInfo;

            // Requires obj to be a TympanometrySessionInfo or derived type before base equality
            // decides.
            return other != null && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool IsSameKind(IKind other)
        {
            // Only the type counts: any TympanometrySessionInfo is the same kind, whatever its
            // contents.
            return other is TympanometrySessionInfo;
        }

        public override string ToString()
        {
            // Uses typeof rather than GetType, so a derived instance still returns
            // "TympanometrySessionInfo".
            return typeof(TympanometrySessionInfo).Name;
        }

        #endregion
    }
}
