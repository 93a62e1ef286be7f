// Stand-in for the NamedPipeWrapper NuGet package, written from its callers
// (securKEY FormPipeServer, securMail RibbonMail); not the original library's source.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace NamedPipeWrapper
{
    /// <summary>
    /// One end of an established pipe connection. Messages are read on a background thread and
    /// written from a queue by another background thread, so <see cref="PushMessage"/> never blocks.
    /// Wire format per message: 4-byte big-endian signed length, then that many UTF-8 bytes
    /// (length -1 stands for a null message).
    /// </summary>
    public sealed class NamedPipeConnection<TRead, TWrite>
    {
        private readonly PipeStream _stream;
        private readonly object _lock = new object();
        private readonly Queue<TWrite> _queue = new Queue<TWrite>();
        private bool _closing;   // guarded by _lock
        private int _closed;     // 0/1, Interlocked

        internal NamedPipeConnection(int id, string name, PipeStream stream)
        {
            Id = id;
            Name = name;
            _stream = stream;
        }

        /// <summary>Connection number (server side: 1, 2, ... per server).</summary>
        public int Id { get; }

        /// <summary>Display name, e.g. "Client 1".</summary>
        public string Name { get; }

        internal bool IsConnected => Volatile.Read(ref _closed) == 0;

        internal event ConnectionMessageEventHandler<TRead, TWrite> ReceiveMessage;
        internal event ConnectionEventHandler<TRead, TWrite> Disconnected;
        internal event PipeExceptionEventHandler Error;

        /// <summary>Queues a message to be sent to the other end. Returns at once.</summary>
        public void PushMessage(TWrite message)
        {
            lock (_lock)
            {
                if (_closing) return;
                _queue.Enqueue(message);
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Starts the reader and writer threads.</summary>
        internal void Open()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "NamedPipeWrapper reader " + Name }.Start();
            new Thread(WriteLoop) { IsBackground = true, Name = "NamedPipeWrapper writer " + Name }.Start();
        }

        /// <summary>
        /// Waits until every queued message has been written (and, where the platform supports it,
        /// read by the other end). Returns false on timeout or if the connection dropped first.
        /// </summary>
        internal bool Flush(int millisecondsTimeout)
        {
            var watch = Stopwatch.StartNew();
            lock (_lock)
            {
                while (_queue.Count > 0 && !_closing)
                {
                    int wait = Remaining(millisecondsTimeout, watch);
                    if (wait == 0) return false;
                    Monitor.Wait(_lock, wait);
                }
                if (_queue.Count > 0) return false;
            }
            try
            {
                // Windows: blocks until the reader has taken everything out of the pipe, so data is
                // not lost when we close right after. Unix sockets (Mono/.NET on Linux) throw
                // PlatformNotSupportedException; there data written before close is delivered anyway.
                _stream.WaitForPipeDrain();
            }
            catch (PlatformNotSupportedException) { }
            catch (NotSupportedException) { }
            catch (NotImplementedException) { }
            catch (Exception) { return IsConnected; }
            return true;
        }

        /// <summary>Closes the connection; raises Disconnected once.</summary>
        internal void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) != 0) return;
            lock (_lock)
            {
                _closing = true;
                Monitor.PulseAll(_lock);
            }
            try { _stream.Dispose(); } catch { }
            try { Disconnected?.Invoke(this); }
            catch (Exception ex) { RaiseError(ex); }
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[4];
                while (true)
                {
                    if (!ReadExactly(header, 4)) break;
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    string text;
                    if (length == -1) text = null;
                    else if (length < 0) throw new InvalidDataException("NamedPipeWrapper: bad message length " + length);
                    else
                    {
                        var body = new byte[length];
                        if (!ReadExactly(body, length)) break;
                        text = Encoding.UTF8.GetString(body);
                    }
                    TRead message = MessageConvert.FromString<TRead>(text);
                    try { ReceiveMessage?.Invoke(this, message); }
                    catch (Exception ex) { RaiseError(ex); }
                }
            }
            catch (IOException) { }            // pipe broken: an ordinary disconnect
            catch (ObjectDisposedException) { }
            catch (ThreadAbortException) { }   // Mono aborts background threads at process exit
            catch (Exception ex)
            {
                if (IsConnected) RaiseError(ex);
            }
            finally
            {
                Close();
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int n = _stream.Read(buffer, offset, count - offset);
                if (n <= 0) return false;
                offset += n;
            }
            return true;
        }

        private void WriteLoop()
        {
            try
            {
                while (true)
                {
                    TWrite message;
                    lock (_lock)
                    {
                        while (_queue.Count == 0 && !_closing) Monitor.Wait(_lock);
                        if (_closing) return;
                        message = _queue.Peek();
                    }

                    string text = MessageConvert.ToString(message);
                    byte[] frame;
                    if (text == null)
                    {
                        frame = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                    }
                    else
                    {
                        int length = Encoding.UTF8.GetByteCount(text);
                        frame = new byte[4 + length];
                        frame[0] = (byte)(length >> 24);
                        frame[1] = (byte)(length >> 16);
                        frame[2] = (byte)(length >> 8);
                        frame[3] = (byte)length;
                        Encoding.UTF8.GetBytes(text, 0, text.Length, frame, 4);
                    }
                    _stream.Write(frame, 0, frame.Length);
                    _stream.Flush();

                    lock (_lock)
                    {
                        // Dequeue only after the write, so Flush() also waits for the message in flight.
                        if (_queue.Count > 0) _queue.Dequeue();
                        Monitor.PulseAll(_lock);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (ThreadAbortException) { }   // Mono aborts background threads at process exit
            catch (Exception ex)
            {
                if (IsConnected) RaiseError(ex);
            }
            finally
            {
                Close();
            }
        }

        private void RaiseError(Exception ex)
        {
            try { Error?.Invoke(ex); } catch { }
        }

        internal static int Remaining(int millisecondsTimeout, Stopwatch watch)
        {
            if (millisecondsTimeout == Timeout.Infinite) return Timeout.Infinite;
            long left = millisecondsTimeout - watch.ElapsedMilliseconds;
            return left <= 0 ? 0 : (int)left;
        }
    }

    /// <summary>Message &lt;-&gt; string: every caller sends strings.</summary>
    internal static class MessageConvert
    {
        public static string ToString<T>(T value)
        {
            return (string)(object)value;
        }

        public static T FromString<T>(string text)
        {
            return (T)(object)text;
        }
    }
}
