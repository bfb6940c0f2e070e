/*
 * Delegates every read to readFrom and every write and flush to writeTo, with no buffer of its
 * own. It owns both inner streams and disposes them with itself. Seeking, length and position are
 * not supported.
 */
using System;
using System.IO;

namespace ValbeLia.IxtadorCore.Util
{
    /// <summary>
    /// Joins two one-way streams into one two-way stream: reads come from one, writes go to the
    /// other. Closing it closes both, which also releases a Read that is waiting.
    /// </summary>
    public class CouplingStream : Stream
    {
        private readonly Stream readFrom;
        private readonly Stream writeTo;

        public CouplingStream(Stream readFrom, Stream writeTo)
        {
            // Either stream being null throws ArgumentNullException at construction, so later
            // calls never meet a null inner stream.
            this.readFrom = readFrom.VerifyMandatoryArgument("readFrom");
            this.writeTo = writeTo.VerifyMandatoryArgument("writeTo");
        }

        public override bool CanRead
        {
            // Each direction reports only its own stream, so the coupled stream can be readable
            // while no longer writable, or the reverse.
            get { return readFrom.CanRead; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return writeTo.CanWrite; }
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
            // Only the write side is flushed, since nothing is buffered on the read side.
            writeTo.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Blocks exactly as long as the inner stream does; with a BlockingStream underneath,
            // this waits until the writer on the other end has sent data.
            return readFrom.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            writeTo.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The inner streams are disposed only on an explicit Dispose, not from a
                // finalizer; afterwards the caller must not use them on their own.
                readFrom.Dispose();
                writeTo.Dispose();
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
