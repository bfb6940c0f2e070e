// Stand-in for the VSPortLib ActiveX virtual serial port library, which cannot be had outside
// Windows. A port is a Unix pseudo-terminal set to raw mode; its slave end is published as a
// symbolic link named after the port (for example COM5) in the folder named by the environment
// variable VSPORT_DIR, or <temp>/vsport when it is not set. Any program that opens that path talks
// to the port. Only the members the product calls are here.
namespace VSPortLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Raised when bytes have arrived from the other end of the port.
    /// </summary>
    public delegate void IVSPortAxEvents_OnRxCharEventHandler(int Count);

    /// <summary>
    /// One virtual serial port on a pseudo-terminal.
    /// </summary>
    public class VSPortAxClass : IDisposable
    {
        /// <summary>
        /// Names the folder the ports are published in.
        /// </summary>
        private const string FolderVariable = "VSPORT_DIR";

        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const int TCSANOW = 0;
        private const short POLLIN = 1;
        private const int PollMilliseconds = 100;

        private readonly object sync = new object();
        private readonly List<byte> received = new List<byte>();
        private int master = -1;
        private int slave = -1;
        private string publishedPath;
        private Thread reader;
        private volatile bool running;

        public event IVSPortAxEvents_OnRxCharEventHandler OnRxChar;

        public int Baudrate { get; set; }

        public int Parity { get; set; }

        public int Databits { get; set; }

        public int StopBits { get; set; }

        public int ControlHandShake { get; set; }

        public int FlowReplace { get; set; }

        public bool IsCreated => master >= 0;

        /// <summary>
        /// True while the port exists; bytes written before a client opens it wait in the
        /// pseudo-terminal.
        /// </summary>
        public bool IsOpened => master >= 0;

        public int InCount
        {
            get
            {
                lock (sync)
                {
                    Pull(0);
                    return received.Count;
                }
            }
        }

        /// <summary>
        /// The folder ports are published in.
        /// </summary>
        private static string PortFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(FolderVariable);
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "vsport") : folder;
            }
        }

        /// <summary>
        /// Clears published names whose pseudo-terminal no longer exists.
        /// </summary>
        public void ResetBus()
        {
            if (!Directory.Exists(PortFolder))
            {
                return;
            }

            foreach (var path in Directory.GetFiles(PortFolder))
            {
                if (IsStale(path))
                {
                    unlink(path);
                }
            }
        }

        /// <summary>
        /// Makes the pseudo-terminal and publishes it under the name; false when the name is taken
        /// or the terminal cannot be made.
        /// </summary>
        public bool CreatePort(string name)
        {
            if (IsCreated || string.IsNullOrEmpty(name))
            {
                return false;
            }

            Directory.CreateDirectory(PortFolder);
            var path = Path.Combine(PortFolder, name);
            if (IsStale(path))
            {
                unlink(path);
            }

            int fd = posix_openpt(O_RDWR | O_NOCTTY);
            if (fd < 0)
            {
                return false;
            }

            var slaveName = new StringBuilder(256);
            if (grantpt(fd) != 0 || unlockpt(fd) != 0 || ptsname_r(fd, slaveName, (IntPtr)slaveName.Capacity) != 0)
            {
                close(fd);
                return false;
            }

            // The port keeps its own slave open, so the terminal lives while clients come and go.
            int slaveFd = open(slaveName.ToString(), O_RDWR | O_NOCTTY);
            if (slaveFd < 0 || !MakeRaw(slaveFd) || symlink(slaveName.ToString(), path) != 0)
            {
                if (slaveFd >= 0)
                {
                    close(slaveFd);
                }

                close(fd);
                return false;
            }

            master = fd;
            slave = slaveFd;
            publishedPath = path;
            running = true;
            reader = new Thread(ReadLoop) { IsBackground = true, Name = "VSPort " + name };
            reader.Start();
            return true;
        }

        /// <summary>
        /// Returns up to count received bytes as a byte array.
        /// </summary>
        public object ReadArray(int count)
        {
            lock (sync)
            {
                Pull(0);
                var size = Math.Min(count, received.Count);
                var bytes = received.GetRange(0, size).ToArray();
                received.RemoveRange(0, size);
                return bytes;
            }
        }

        /// <summary>
        /// Returns everything received so far as text.
        /// </summary>
        public string ReadStr()
        {
            var bytes = (byte[])ReadArray(int.MaxValue);
            return Encoding.GetEncoding(28591).GetString(bytes);
        }

        public void WriteArray(object data)
        {
            var bytes = data as byte[];
            if (bytes == null || !IsCreated)
            {
                return;
            }

            var offset = 0;
            while (offset < bytes.Length)
            {
                var chunk = new byte[bytes.Length - offset];
                Array.Copy(bytes, offset, chunk, 0, chunk.Length);
                var written = (int)write(master, chunk, (IntPtr)chunk.Length);
                if (written <= 0)
                {
                    throw new IOException("Writing to the virtual serial port failed.");
                }

                offset += written;
            }
        }

        public void WriteStr(string text)
        {
            WriteArray(Encoding.GetEncoding(28591).GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Stops the reader, closes the terminal and deletes the published name.
        /// </summary>
        public void Dispose()
        {
            running = false;
            if (reader != null && reader != Thread.CurrentThread)
            {
                reader.Join(1000);
            }

            reader = null;
            lock (sync)
            {
                if (publishedPath != null)
                {
                    unlink(publishedPath);
                    publishedPath = null;
                }

                if (slave >= 0)
                {
                    close(slave);
                    slave = -1;
                }

                if (master >= 0)
                {
                    close(master);
                    master = -1;
                }
            }
        }

        private void ReadLoop()
        {
            while (running)
            {
                int count;
                lock (sync)
                {
                    if (master < 0)
                    {
                        return;
                    }

                    Pull(PollMilliseconds);
                    count = received.Count;
                }

                if (count > 0)
                {
                    OnRxChar?.Invoke(count);
                }
            }
        }

        /// <summary>
        /// Moves the bytes waiting on the terminal into the receive buffer, waiting at most the
        /// given time for the first of them. Called under the lock.
        /// </summary>
        private void Pull(int timeout)
        {
            if (master < 0)
            {
                return;
            }

            var poll = new PollFd { fd = master, events = POLLIN };
            var buffer = new byte[4096];
            while (Poll(ref poll, 1, timeout) > 0 && (poll.revents & POLLIN) != 0)
            {
                var count = (int)read(master, buffer, (IntPtr)buffer.Length);
                if (count <= 0)
                {
                    return;
                }

                for (var i = 0; i < count; i++)
                {
                    received.Add(buffer[i]);
                }

                timeout = 0;
            }
        }

        private static bool MakeRaw(int fd)
        {
            // Large enough for struct termios on every libc.
            var termios = new byte[256];
            if (tcgetattr(fd, termios) != 0)
            {
                return false;
            }

            cfmakeraw(termios);
            return tcsetattr(fd, TCSANOW, termios) == 0;
        }

        /// <summary>
        /// A published name is stale when the terminal it points to is gone.
        /// </summary>
        private static bool IsStale(string path)
        {
            var target = new StringBuilder(256);
            var length = (int)readlink(path, target, (IntPtr)target.Capacity);
            return length > 0 && !File.Exists(target.ToString(0, length));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", EntryPoint = "poll", SetLastError = true)]
        private static extern int Poll(ref PollFd fds, uint nfds, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int ptsname_r(int fd, StringBuilder buffer, IntPtr length);

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int action, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string path);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string path);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr readlink(string path, StringBuilder buffer, IntPtr size);
    }
}
