namespace ZALNERO.Common.GeneralHardware
{
    /// <summary>
    /// A measurement created on the hardware; it runs between Start and Stop.
    /// </summary>
    public interface IMeasurement
    {
        bool Running { get; }

        void Start();

        void Stop();
    }
}
