using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ValbeLia.IxtadorCore.Util
{
    /// <summary>
    /// A pipe within the process: bytes written by one thread are read by another, in order. Read
    /// waits until there is data; once the stream is closed, a waiting or later Read throws
    /// ObjectDisposedException.
    /// </summary>
    public class BlockingStream : Stream
    {
        private readonly Queue<byte> buffer = new Queue<byte>();
        private bool isClosed;

        public override bool CanRead
        {
            get { return !isClosed; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return !isClosed; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        /// <summary>
        /// Waits for at least one byte, then gives as many as are there, up to count.
        /// </summary>
        public override int Read(byte[] destination, int offset, int count)
        {
            lock (buffer)
            {
                while (buffer.Count == 0)
                {
                    if (isClosed)
                        throw new ObjectDisposedException(GetType().Name);
                    Monitor.Wait(buffer);
                }
                var read = 0;
                while (read < count && buffer.Count > 0)
                    destination[offset + read++] = buffer.Dequeue();
                return read;
            }
        }

        public override void Write(byte[] source, int offset, int count)
        {
            lock (buffer)
            {
                if (isClosed)
                    throw new ObjectDisposedException(GetType().Name);
                for (var index = offset; index < offset + count; index++)
                    buffer.Enqueue(source[index]);
                Monitor.PulseAll(buffer);
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (buffer)
            {
                isClosed = true;
                buffer.Clear();
                Monitor.PulseAll(buffer);
            }
            base.Dispose(disposing);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
