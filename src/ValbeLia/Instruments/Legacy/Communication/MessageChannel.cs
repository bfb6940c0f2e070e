/*
 * Sends and receives token-framed ASCII messages over a Stream. A background Reader thread hands
 * each decoded chunk to OnStreamReadEvent. That method buffers the text, cuts out every complete
 * frame and passes its inner text to the subclass's OnReceivedEncodedMessage. The subclass reports
 * decoded messages by setting LastMessageReceived, which raises MessageReceivedEvent on pool
 * threads, one message at a time and in order. Outgoing messages are queued with one in flight:
 * SendNextMessage frames a message and hands the bytes to the Writer thread, and the Writer's
 * callback after each write sends the next one. Read or write failures raise
 * CommunicationErrorEvent, and Dispose stops both threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Util;
using log4net;

namespace ValbeLia.Instruments.Legacy.Communication
{
    public abstract class MessageChannel : IMessageChannel
    {
        private static readonly Type ClassType = typeof (MessageChannel);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);
        /// <summary>
        /// Pairs subscribe and unsubscribe delegates for MessageReceivedEvent, so code holding a
        /// MessageChannel can attach handlers through this object.
        /// </summary>
        public static readonly EventInfo<MessageChannel, Action<IMessage>> MessageReceivedEventInfo =
            new EventInfo<MessageChannel, Action<IMessage>>((s, eh) => s.MessageReceivedEvent += eh,
                                                            (s, eh) => s.MessageReceivedEvent -= eh);
        /// <summary>
        /// The incoming pair marks frame boundaries in received text. The outgoing pair wraps every
        /// message that is not an IOutOfBandMessage.
        /// </summary>
        private readonly string incomingBeginToken;
        private readonly string incomingEndToken;
        private readonly string outgoingBeginToken;
        private readonly string outgoingEndToken;
        private readonly Stream stream;

        /// <summary>
        /// Holds received text that has not yet formed a complete frame. It is touched only from
        /// OnStreamReadEvent and FindEncodedMessage, which run on the reader thread.
        /// </summary>
        private readonly StringBuilder messageBuilder;
        /// <summary>
        /// Guarded by its own lock, together with isMessageBeingSent.
        /// </summary>
        private readonly Queue<IMessage> outgoingMessages;
        /// <summary>
        /// Notifications still to deliver. The head is the message whose handlers are running or
        /// about to run, and it is dequeued only after they return.
        /// </summary>
        private readonly Queue<IMessage> lastMessagesReceived;

        private readonly Reader reader;
        private readonly Writer writer;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public event Action<IMessage> MessageReceivedEvent = message => { };
        public event Action IoActivityEvent = () => { };
        public event Action CommunicationErrorEvent = () => { };

        private bool isDisposed;
        /// <summary>
        /// Limits IoActivityEvent to at most once per second.
        /// </summary>
        private DateTime nextPossibleTimeToIssueIoEvent = DateTime.MinValue;
        private IMessage lastReceivedMessage;
        /// <summary>
        /// Stays true from the moment a message is queued until SendNextMessage finds the queue
        /// empty. This keeps at most one encoded message handed to the Writer at a time.
        /// </summary>
        private bool isMessageBeingSent;


        protected MessageChannel(Stream stream, string beginToken, string endToken)
            : this(stream, beginToken, endToken, beginToken, endToken)
        {
        }


        protected MessageChannel(Stream stream, string incomingBeginToken, string incomingEndToken,
                                 string outgoingBeginToken, string outgoingEndToken)
        {
            this.stream = ArgumentUtil.VerifyMandatoryArgument(stream, "stream");
            this.incomingBeginToken = ArgumentUtil.VerifyMandatoryArgument(incomingBeginToken, "incomingBeginToken");
            this.incomingEndToken = ArgumentUtil.VerifyMandatoryArgument(incomingEndToken, "incomingEndToken");
            this.outgoingBeginToken = ArgumentUtil.VerifyMandatoryArgument(outgoingBeginToken, "outgoingBeginToken");
            this.outgoingEndToken = ArgumentUtil.VerifyMandatoryArgument(outgoingEndToken, "outgoingEndToken");

            messageBuilder = new StringBuilder();
            outgoingMessages = new Queue<IMessage>();
            isMessageBeingSent = false;
            isDisposed = false;

            lastMessagesReceived = new Queue<IMessage>();

            // Both threads start here, so OnReceivedEncodedMessage can run before a derived
            // constructor has finished.
            reader = new Reader(stream, OnStreamReadEvent, OnStreamReadErrorEvent);
            writer = new Writer(stream, OnStreamWriteEvent, OnStreamWriteErrorEvent);
        }


        /// <summary>
        /// The getter returns the last message whose delivery has started, not the last one
        /// assigned. Null assignments are ignored, and only an assignment into an empty queue
        /// schedules a delivery worker.
        /// </summary>
        public IMessage LastMessageReceived
        {
            get { return lastReceivedMessage; }
            protected set
            {
                if (value == null)
                    return;
                lock (lastMessagesReceived)
                {
                    lastMessagesReceived.Enqueue(value);
                    // A count above 1 means a worker is already pending or running, and its
                    // finally block will pick this message up.
                    if (lastMessagesReceived.Count > 1)
                        return;
                }
                ThreadPool.QueueUserWorkItem(IssueMessageReceivedEvent);
            }
        }


        private void IssueMessageReceivedEvent(object state)
        {
            IMessage message;
            lock (lastMessagesReceived)
            {
                // The worker peeks instead of dequeuing, so the message stays in the queue while
                // its handlers run. Setters arriving meanwhile see a count above 1 and do not
                // start a second worker.
                message = lastMessagesReceived.Peek();
                if (message == null)
                    return;
            }
            try
            {

                lastReceivedMessage = message;
                MessageReceivedEvent(message);
            }
            catch (Exception e)
            {
                // A failing handler is logged and swallowed, so the remaining queued messages are
                // still delivered.
                Logger.Warn("MessageReceivedEvent handler failed", e);
            }
            finally
            {
                bool anyMoreMessagesToIssue;
                lock (lastMessagesReceived)
                {
                    // The message leaves the queue only now. If more are waiting, the next
                    // delivery is scheduled on a fresh pool thread, which keeps the order but not
                    // the thread.
                    lastMessagesReceived.Dequeue();
                    anyMoreMessagesToIssue = lastMessagesReceived.Count > 0;
                }
                if (anyMoreMessagesToIssue)
                    ThreadPool.QueueUserWorkItem(IssueMessageReceivedEvent);
            }
        }


        /// <summary>
        /// The Writer calls this after every write attempt, successful or not, so the next queued
        /// message goes out.
        /// </summary>
        private void OnStreamWriteEvent()
        {
            SendNextMessage();
        }


        private void OnStreamWriteErrorEvent()
        {
            CommunicationErrorEvent();
        }


        private void OnStreamReadErrorEvent()
        {
            CommunicationErrorEvent();
        }


        /// <summary>
        /// Dequeues one message and frames it. When the queue is empty it clears
        /// isMessageBeingSent, which is the only place the in-flight flag is released.
        /// </summary>
        private void SendNextMessage()
        {
            IMessage message = null;

            lock (outgoingMessages)
            {
                isMessageBeingSent = outgoingMessages.Count > 0;
                if (!isMessageBeingSent)
                    return;
                message = outgoingMessages.Dequeue();
            }

            var memoryStream = new MemoryStream(256);
            // Encoding.ASCII turns any character outside ASCII into '?'.
            using (var streamWriter = new StreamWriter(memoryStream, Encoding.ASCII))
            {
                try
                {
                    if (message is IOutOfBandMessage)
                        message.Encode(streamWriter);
                    else
                    {
                        streamWriter.Write(outgoingBeginToken);
                        message.Encode(streamWriter);
                        // Flushing first puts the begin token and body into memoryStream, so the
                        // checksum covers them but not the end token.
                        streamWriter.Flush();
                        streamWriter.Write(CalculateAndEncodeChecksum(memoryStream.ToArray()));
                        streamWriter.Write(outgoingEndToken);
                    }
                    streamWriter.Flush();
                }
                catch (Exception e)
                {
                    // The message is dropped and the next queued one is sent, so the queue keeps moving.
                    Logger.Warn("Encoding of outgoing message failed", e);
                    SendNextMessage();
                    return;
                }
                // Writer.Send only queues the bytes. The Writer thread's callback later calls
                // SendNextMessage again.
                writer.Send(memoryStream.ToArray());
                if (Logger.IsDebugEnabled)
                {
                    // Only the first line of the encoded bytes is logged.
                    var streamReader = new StreamReader(new MemoryStream(memoryStream.ToArray()));
                    Logger.Debug(String.Format(">>> {0}", streamReader.ReadLine()));
                }
            }
        }

        /// <summary>
        /// A null message is ignored, and a disposed channel throws ObjectDisposedException. The
        /// caller that finds no message in flight encodes it on its own thread. Other callers
        /// return at once, and their messages go out later from the Writer's callback.
        /// </summary>
        public virtual void SendMessage(IMessage message)
        {
            if (message == null)
                return;

            lock (stream)
                if (isDisposed)
                    throw new ObjectDisposedException("MessageChannel", "no longer usable");

            var sendMessageNow = false;

            lock (outgoingMessages)
            {
                outgoingMessages.Enqueue(message);
                sendMessageNow = !isMessageBeingSent;
                isMessageBeingSent = true;
            }

            if (sendMessageNow)
                SendNextMessage();
        }


        /// <summary>
        /// Runs on the reader thread. If chunks arrive at 0, 0.4 and 1.2 seconds, IoActivityEvent
        /// is raised on the pool at 0 and 1.2 only.
        /// </summary>
        private void OnStreamReadEvent(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;
            if (DateTime.Now >= nextPossibleTimeToIssueIoEvent)
            {
                nextPossibleTimeToIssueIoEvent = DateTime.Now.AddSeconds(1);
                ThreadPool.QueueUserWorkItem(x => IoActivityEvent());
            }

            messageBuilder.Append(message);

            string encodedMessage;
            // Pulls out every complete frame now buffered. A trailing partial frame stays in
            // messageBuilder until later reads complete it.
            while ((encodedMessage = FindEncodedMessage()) != null)
            {
                if (Logger.IsDebugEnabled)
                    Logger.Debug("<<< " + encodedMessage);
                try
                {
                    OnReceivedEncodedMessage(encodedMessage);
                }
                catch (Exception e)
                {
                    // A failure in the subclass is logged, and the loop goes on with the next
                    // frame.
                    Logger.Warn("OnReceivedEncodedMessage failed", e);
                }
            }
        }


        protected abstract void OnReceivedEncodedMessage(string encodedMessage);


        protected abstract string CalculateAndEncodeChecksum(byte[] datumToChecksum);


        /// <summary>
        /// The pattern takes the begin token, then text that never contains the begin token, then
        /// the end token. With begin "&lt;" and end "&gt;", the buffer "x&lt;a&lt;b&gt;c" yields
        /// "b" and leaves "c", so the text before the last begin token is dropped. Since '.' does
        /// not match a newline, a frame whose body contains a newline is not found.
        /// </summary>
        private string FindEncodedMessage()
        {
            string theEncodedMessage = null;

            string beginTokenEscaped = Regex.Escape(incomingBeginToken);
            string messageFormat = string.Format("{0}(((?!{1}).)*){2}", beginTokenEscaped, beginTokenEscaped,
                                                 Regex.Escape(incomingEndToken));
            Match match = Regex.Match(messageBuilder.ToString(), messageFormat);
            if (match.Success)
            {
                theEncodedMessage = match.Groups[1].Value;
                messageBuilder.Remove(0, match.Index + match.Length);
            }

            return theEncodedMessage;
        }


        #region Dispose Pattern

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Repeat calls do nothing. The reader and writer are closed in turn, and a failure in one
        /// does not stop the other. Reader.Close waits for the reader thread, which only sees the
        /// cleared field after its current stream.Read returns or throws. The stream itself is not
        /// closed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            Exception readerException = null;
            Exception writerException = null;
            if (disposing)
            {
                try
                {
                    reader.Close();
                }
                catch (Exception e)
                {
                    readerException = e;
                }
                try
                {
                    writer.Close();
                }
                catch (Exception e)
                {
                    writerException = e;
                }
            }
            isDisposed = true;

            if (readerException != null)
                Logger.DebugFormat("Failed to close reader, error message = {0}", readerException.Message);
            if (writerException != null)
                Logger.DebugFormat("Failed to close writer, error message = {0}", writerException.Message);
        }

        #endregion


        /// <summary>
        /// Reads up to 512 bytes at a time on a background thread and passes each chunk, decoded as
        /// ASCII, to the callback on that thread. Clearing the thread field ends the loop. Timeouts
        /// are ignored. A disposed stream ends the loop quietly, while other read failures end it
        /// and raise errorCallback on the pool.
        /// </summary>
        private class Reader
        {
            private readonly Stream stream;
            private readonly Action<string> callback;
            private readonly Action errorCallback;
            private Thread thread;
            private readonly byte[] receiveBuffer;


            public Reader(Stream stream, Action<string> callback, Action errorCallback)
            {
                this.stream = ArgumentUtil.VerifyMandatoryArgument(stream, "stream");
                this.callback = ArgumentUtil.VerifyMandatoryArgument(callback, "callback");
                this.errorCallback = ArgumentUtil.VerifyMandatoryArgument(errorCallback, "errorCallback");

                receiveBuffer = new byte[512];


                thread = new Thread(ThreadExecute) { IsBackground = true, Name = "Message Channel Reader" };
                thread.Start();
            }


            private void ThreadExecute()
            {
                while (thread != null)
                    try
                    {
                        int byteCountRead = stream.Read(receiveBuffer, 0, receiveBuffer.Length);
        #pragma warning disable 420
                        // The field is checked again after Read returns, so data read while
                        // closing is not delivered.
                        if (thread != null && byteCountRead > 0)
                            callback(Encoding.ASCII.GetString(receiveBuffer, 0, byteCountRead));
        #pragma warning restore 420
                    }
                    catch (TimeoutException)
                    {
                        // exepect this to happen irregularly
                    }
                    catch (ObjectDisposedException)
                    {
                        thread = null;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MessageChannel.Logger.Error("Serial Port Read UnauthorizedAccessException.");
                        MessageChannel.Logger.Error(ex.Message);
                        ThreadPool.QueueUserWorkItem(o => errorCallback());
                        thread = null;

                    }
                    catch (IOException ex)
                    {
                        MessageChannel.Logger.Error("Serial Port Read IOException");
                        MessageChannel.Logger.Error(ex.Message);
                        ThreadPool.QueueUserWorkItem(o => errorCallback());
                        thread = null;
                    }
                    catch (Exception e)
                    {
        #pragma warning disable 420
                        // If Close has already cleared the field, the failure is taken as part of
                        // shutdown and not reported.
                        if (thread != null)
        #pragma warning restore 420
                        {
                            MessageChannel.Logger.ErrorFormat("Unexpected failure on stream.Read; reason is '{0}'.", e.Message);
                            ThreadPool.QueueUserWorkItem(o => errorCallback());
                            thread = null;
                        }
                    }
            }


            /// <summary>
            /// Clears the field, then waits for the loop to finish. It is called once, from
            /// Dispose, which guards against repeats.
            /// </summary>
            public void Close()
            {
                Thread theThread = thread;
                thread = null;
                theThread.Join();
            }
        }

        /// <summary>
        /// Writes queued byte arrays on a background thread, using Monitor wait and pulse. The
        /// callback runs after each write.
        /// </summary>
        private class Writer
        {
            private readonly Stream stream;
            private readonly Action callback;
            private readonly Action errorCallback;
            private Thread thread;
            private readonly Queue<byte[]> outgoingBytes;


            public Writer(Stream stream, Action callback, Action errorCallback)
            {
                this.stream = ArgumentUtil.VerifyMandatoryArgument(stream, "stream");
                this.callback = ArgumentUtil.VerifyMandatoryArgument(callback, "callback");
                this.errorCallback = ArgumentUtil.VerifyMandatoryArgument(errorCallback, "errorCallback");

                outgoingBytes = new Queue<byte[]>();


                thread = new Thread(ThreadExecute) { IsBackground = true, Name = "Message Channel Writer" };
                thread.Start();
            }

            public void Send(byte[] buffer)
            {
                if (buffer == null || buffer.Length == 0)
                    return;

                lock (outgoingBytes)
                {
        #pragma warning disable 420
                    // After Close, buffers are silently dropped.
                    if (thread == null)
                        return;
        #pragma warning restore 420
                    outgoingBytes.Enqueue(buffer);
                    Monitor.PulseAll(outgoingBytes);
                }
            }

            private void ThreadExecute()
            {
                while (thread != null)
                    try
                    {
                        byte[] outgoingBytes = null;
                        // Waits while the queue is empty and the writer is open. Send and Close
                        // both pulse, which ends the wait.
                        lock (this.outgoingBytes)
                            while (outgoingBytes == null && thread != null)
                                if (this.outgoingBytes.Count > 0)
                                    outgoingBytes = this.outgoingBytes.Dequeue();
                                else
                                    Monitor.Wait(this.outgoingBytes);
        #pragma warning disable 420
                        // Any buffers still queued at close are not written.
                        if (thread == null)
                            break;
        #pragma warning restore 420
                        try
                        {
                            stream.Write(outgoingBytes, 0, outgoingBytes.Length);
                        }
                        finally
                        {
                            // Runs even when Write throws, so the channel moves on to its next
                            // message. The exception still reaches the outer catch.
                            callback();
                        }
                    }
                    catch (Exception e)
                    {
        #pragma warning disable 420
                        if (thread != null)
        #pragma warning restore 420
                        {
                            // Timeouts are not logged, but they still raise errorCallback. Unlike
                            // the reader, the loop keeps running after an error.
                            if (!(e is TimeoutException))
                                MessageChannel.Logger.DebugFormat("Unexpected failure on stream.Write; reason is '{0}'.", e.Message.Trim());
                            ThreadPool.QueueUserWorkItem(o => errorCallback());
                        }
                    }
            }


            /// <summary>
            /// Clearing and pulsing under the lock wakes a waiting thread so it sees the null
            /// field. Join then waits for any write in progress.
            /// </summary>
            public void Close()
            {
                Thread theThread = thread;
                lock (outgoingBytes)
                {
                    thread = null;
                    Monitor.PulseAll(outgoingBytes);
                }
                theThread.Join();
            }
        }
    }
}
