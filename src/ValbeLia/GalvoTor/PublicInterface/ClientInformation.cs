/*
 * Holds one client's id, its instrument subscriptions and two settable flags; the list starts with
 * the constructor's instrument and grows only through AddInstrument.
 */
using System;
using System.Collections.Generic;

namespace ValbeLia.GalvoTor.PublicInterface
{
    using ValbeLia.PublicInterface;

    internal class ClientInformation
    {
        public Guid ClientId { get; private set; }

        public List<IxtadorInstruments> InstrumentSubscriptions { get; private set; }

        public bool Legacy { get; set; }

        public bool IsRequestingData { get; set; }

        public ClientInformation(Guid clientId, IxtadorInstruments instrument)
        {
            ClientId = clientId;
            InstrumentSubscriptions = new List<IxtadorInstruments>();
            InstrumentSubscriptions.Add(instrument);
        }

        /// <summary>
        /// Adding an instrument already in the list leaves the list unchanged, as judged by
        /// Contains.
        /// </summary>
        public void AddInstrument(IxtadorInstruments instrument)
        {
            if (!InstrumentSubscriptions.Contains(instrument))
            {
                InstrumentSubscriptions.Add(instrument);
            }
        }
    }
}
