namespace GalvoTor.Tests.DataPorts
{
	using System;
	using System.ComponentModel;
	using System.Threading;
	using Stubs.Instrument;
	using ValbeLia.PublicInterface;
	using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;
	using Xunit;

	/// <summary>
	/// A device source as the program starts it, connected to a simulated instrument that has
	/// sent one session.
	/// </summary>
	internal sealed class SimulatedSource : IDisposable
	{
		private const int UsbVid = 0xEE2;

		private readonly SimulatedInstrument instrument;

		public SimulatedSource(int productId, IxtadorInstruments kind, string session)
		{
			instrument = new SimulatedInstrument(productId) { Patient = new SimulatedPatient(session) };
			instrument.PlugIn(4711, new Version(1, 0));
			Source = new SpiritDeviceSource(UsbVid, productId, kind) { UpdateDateTime = false };
			Source.Start();
			Assert.True(SpinWait.SpinUntil(() => Source.IsEnabled, TimeSpan.FromSeconds(15)), "The instrument did not connect.");

			using (var arrived = new ManualResetEventSlim())
			{
				PropertyChangedEventHandler onChanged = (sender, e) => arrived.Set();
				Source.PropertyChanged += onChanged;
				instrument.TransferData();
				var transferred = arrived.Wait(TimeSpan.FromSeconds(15));
				Source.PropertyChanged -= onChanged;
				Assert.True(transferred, "No session came from the instrument.");
			}
		}

		public SpiritDeviceSource Source { get; private set; }

		// Disconnect, not Stop: under Mono, destroying the USB watcher's window throws inside
		// WinForms.
		public void Dispose()
		{
			Source.Disconnect();
			instrument.Unplug();
		}
	}
}
