/*
 * Abstract base for a tympanometer device. Derived classes supply its state through abstract
 * properties and Dispose, while this class owns two events, IoActivityEvent and
 * InstrumentErrorMessage, and the protected methods that raise them. Subscriptions are added and
 * removed without locks by swapping the delegate fields with Interlocked.CompareExchange. Static
 * name strings give the property names as values.
 */
using System;

using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelProperties;
using ValbeLia.IxtadorCore.Framework.Property;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.DorbeNex.Domain.Model;

namespace ValbeLia.DorbeNex.Domain.ModelEntities
{
    /// <summary>
    ///   This class captures an Instrument for the Tympanometry Domain, at its core this the interface
    ///   through which we communicate with a tympanometer.
    /// </summary>
    public abstract class Tympanometer : NotifyPropertyChanged, ITympanometer<Tympanometry>, IDevice
    {
        #region Properties

        /// <summary>
        /// Each static name is computed once from a lambda over the property rather than written as
        /// literal text.
        /// </summary>
        public static readonly string IsEnabledPropertyName = TypeUtil.GetPropertyName<Tympanometer>(x => x.IsEnabled);

        public abstract bool IsEnabled { get; }

        public static readonly string TestBatteryPropertyName = TypeUtil.GetPropertyName<Tympanometer>(x => x.TympanometryTestBattery);

        public abstract ITestBattery TympanometryTestBattery { get; }

        public abstract TympanometerTypes TympanometerType { get; }

        public static readonly string SerialNumberPropertyName = TypeUtil.GetPropertyName<Tympanometer>(x => x.SerialNumber);
        public abstract ShortText SerialNumber { get; }

        public static readonly string DescriptionPropertyName = TypeUtil.GetPropertyName<Tympanometer>(x => x.Description);
        public abstract ShortText Description { get; }

        /// <summary>
        /// The only property with storage here and a public setter, so derived classes do not have
        /// to supply it.
        /// </summary>
        public ReadDataType ReadDataType { get; set; }

        public abstract Version FirmwareVersion { get; }

        #endregion

        #region Events

        /// <summary>
        /// Starts as an empty lambda rather than null, so subscribers are combined with it and
        /// RaiseIoActivityEvent can call it directly.
        /// </summary>
        private Action ioActivityEvent = () => { };

        /// <inheritdoc/>
        public event Action IoActivityEvent
        {
            // Lock-free add: read the current delegate, combine it with value, and publish the
            // result only if the field still holds what was read. Otherwise CompareExchange
            // returns the newer delegate and the loop retries with it, so a concurrent add or
            // remove is not lost.
            add
            {
                Action handler;
                Action tempHandler = ioActivityEvent;
                do
                {
                    handler = tempHandler;
                    Action newHandler = (Action)Delegate.Combine(handler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref ioActivityEvent, newHandler, handler);
                } while (tempHandler != handler);
            }

            // Uses the same retry loop as add, but with Delegate.Remove; removing a handler that
            // was never added leaves the delegate unchanged.
            remove
            {
                Action handler;
                Action tempHandler = ioActivityEvent;
                do
                {
                    handler = tempHandler;
                    Action newHandler = (Action)Delegate.Remove(handler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref ioActivityEvent, newHandler, handler);
                } while (tempHandler != handler);
            }
        }

        /// <summary>
        /// Starts null, unlike ioActivityEvent, so raising it needs the null check in
        /// PostInstrumentError.
        /// </summary>
        private Action<int> instrumentErrorMessage;

        public event Action<int> InstrumentErrorMessage
        {
            add
            {
                Action<int> handler;
                Action<int> tempHandler = instrumentErrorMessage;
                do
                {
                    handler = tempHandler;
                    Action<int> newHandler = (Action<int>)Delegate.Combine(handler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref instrumentErrorMessage, newHandler, handler);
                } while (tempHandler != handler);
            }

            remove
            {
                Action<int> handler;
                Action<int> tempHandler = instrumentErrorMessage;
                do
                {
                    handler = tempHandler;
                    Action<int> newHandler = (Action<int>)Delegate.Remove(handler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref instrumentErrorMessage, newHandler, handler);
                } while (tempHandler != handler);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Relies on ioActivityEvent being non-null; it keeps the empty handler it starts with,
        /// which no caller can remove.
        /// </summary>
        protected void RaiseIoActivityEvent()
        {
            ioActivityEvent();
        }

        /// <summary>
        /// Passes the integer error code to every subscriber and does nothing when there are none.
        /// </summary>
        protected void PostInstrumentError(int message)
        {
            if (instrumentErrorMessage != null)
            {
                instrumentErrorMessage(message);
            }
        }

        public abstract void Dispose();

        #endregion

        #region Constructors

        protected Tympanometer()
        {
        }

        #endregion
    }
}
