/*
 * Describes a piece of hardware: the serials detected, connecting by serial number and
 * disconnecting, and lookup by type of the measurements and interfaces it offers. It also raises
 * events when the connection is established or lost.
 */
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware
{
    /// <summary>
    /// A connected instrument and the interfaces it serves.
    /// </summary>
    public interface IGeneralHardware
    {
        IList<long> DetectedHardware { get; }

        long Serial { get; }

        bool Connected { get; }

        /// <summary>
        /// Takes a serial number of the same long type as DetectedHardware and Serial, and reports
        /// whether the connection succeeded.
        /// </summary>
        bool Connect(long serialnumber);

        void Disconnect();

        ConnectionType ConnectionType { get; }

        string ProductName { get; }

        /// <summary>
        /// CreateMeasurement and GetInterface are both keyed by their type argument, such as
        /// IAudiometer or IPcControlMode.
        /// </summary>
        T CreateMeasurement<T>();

        IMeasurement RunningMeasurement { get; }

        T GetInterface<T>();

        bool GetFeatureSupported(string name);

        event ConnectionLostDelegate ConnectionLost;

        event ConnectionEstablishedDelegate ConnectionEstablished;
    }
}
