namespace GalvoTor.Tests.DataPorts
{
	using System;
	using System.IO;
	using System.Text;
	using System.Threading.Tasks;
	using ValbeLia.Instruments.Legacy.Communication;
	using Xunit;

	/// <summary>
	/// A legacy program on a virtual COM port: it opens the port's published path as a plain file,
	/// since Mono's SerialPort cannot open a pseudo-terminal.
	/// </summary>
	internal sealed class PortClient : IDisposable
	{
		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "galvotor-test-ports");

		private readonly FileStream stream;

		public PortClient(string portName)
		{
			stream = new FileStream(Path.Combine(Folder, portName), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
		}

		/// <summary>
		/// Sets the port folder for the ports a test creates.
		/// </summary>
		public static void UseTestFolder()
		{
			Environment.SetEnvironmentVariable("VSPORT_DIR", Folder);
		}

		public void Send(string text)
		{
			var bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		/// <summary>
		/// Reads the next record, up to and including its CR LF, and checks the two hex digits
		/// before the CR LF: the arithmetic-sum checksum of everything before them.
		/// </summary>
		public string ReadRecord()
		{
			var read = Task.Run(() =>
			{
				var record = new StringBuilder();
				int next;
				while ((next = stream.ReadByte()) >= 0)
				{
					record.Append((char)next);
					if (next == '\n')
					{
						break;
					}
				}

				return record.ToString();
			});
			Assert.True(read.Wait(TimeSpan.FromSeconds(15)), "No record came from the port.");
			var record = read.Result;
			Assert.EndsWith("\r\n", record);
			var body = Encoding.ASCII.GetBytes(record.Substring(0, record.Length - 4));
			Assert.Equal(ChecksumAlgorithms.CalculateArithmeticSumChecksum(body).ToString("X2"), record.Substring(record.Length - 4, 2));
			return record;
		}

		public void Dispose()
		{
			stream.Dispose();
		}
	}
}
