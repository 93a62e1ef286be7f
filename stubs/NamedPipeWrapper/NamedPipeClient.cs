// Stand-in for the NamedPipeWrapper NuGet package, written from its callers
// (securKEY FormPipeServer, securMail RibbonMail); not the original library's source.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    /// <summary>
    /// Connects to a <see cref="NamedPipeServer{T}"/> on a background thread, retrying until the
    /// server is there, and reconnecting if the connection drops (until <see cref="Stop()"/>).
    /// Messages pushed while not connected are queued and sent once connected.
    /// All events are raised on background threads.
    /// </summary>
    /// <example>One-shot sender:
    /// <code>
    /// var client = new NamedPipeClient&lt;string&gt;("securPipe");
    /// client.Start();
    /// client.PushMessage(json);
    /// bool delivered = client.Stop();   // waits (up to 5 s) until the message was written
    /// </code></example>
    public class NamedPipeClient<T>
    {
        /// <summary>How long <see cref="Stop()"/> waits for queued messages to be written.</summary>
        public const int DefaultStopTimeout = 5000;

        private readonly string _pipeName;
        private readonly object _lock = new object();
        private readonly Queue<T> _pending = new Queue<T>();           // guarded by _lock
        private readonly ManualResetEvent _connectedEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private NamedPipeConnection<T, T> _connection;                   // guarded by _lock
        private bool _started;
        private volatile bool _stopped;

        public NamedPipeClient(string pipeName)
        {
            _pipeName = pipeName ?? throw new ArgumentNullException(nameof(pipeName));
        }

        public event ConnectionMessageEventHandler<T, T> ServerMessage;
        public event ConnectionEventHandler<T, T> Disconnected;
        public event PipeExceptionEventHandler Error;

        /// <summary>Starts connecting on a background thread. Returns at once.</summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_started) return;
                _started = true;
            }
            new Thread(ConnectLoop) { IsBackground = true, Name = "NamedPipeWrapper client " + _pipeName }.Start();
        }

        /// <summary>
        /// Sends a message to the server; returns at once. Before the connection is up (or while it
        /// is being re-established) the message is queued and sent once connected.
        /// </summary>
        public void PushMessage(T message)
        {
            lock (_lock)
            {
                if (_connection != null && _connection.IsConnected) _connection.PushMessage(message);
                else _pending.Enqueue(message);
            }
        }

        /// <summary>
        /// Waits up to <see cref="DefaultStopTimeout"/> ms for queued messages to be written, then
        /// disconnects and stops. Returns true if every pushed message was written.
        /// </summary>
        public bool Stop()
        {
            return Stop(DefaultStopTimeout);
        }

        /// <summary>
        /// Waits up to <paramref name="millisecondsTimeout"/> ms (Timeout.Infinite: no limit) for
        /// queued messages to be written, then disconnects and stops.
        /// Returns true if every pushed message was written.
        /// </summary>
        public bool Stop(int millisecondsTimeout)
        {
            bool flushed = Flush(millisecondsTimeout);

            NamedPipeConnection<T, T> connection;
            lock (_lock)
            {
                _stopped = true;
                connection = _connection;
                _connection = null;
            }
            _stopEvent.Set();
            connection?.Close();
            return flushed;
        }

        private bool Flush(int millisecondsTimeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                NamedPipeConnection<T, T> connection;
                bool pending;
                lock (_lock)
                {
                    connection = _connection;
                    pending = _pending.Count > 0;
                }
                if (!pending && connection == null) return true;   // nothing was ever pushed unsent

                if (pending)
                {
                    lock (_lock) if (!_started) return false;       // never started: cannot deliver
                    if (!_connectedEvent.WaitOne(NamedPipeConnection<T, T>.Remaining(millisecondsTimeout, watch)))
                        return false;
                    continue;   // pending messages were handed to the new connection
                }

                // False on timeout, or if the connection dropped with messages still queued.
                return connection.Flush(NamedPipeConnection<T, T>.Remaining(millisecondsTimeout, watch));
            }
        }

        private void ConnectLoop()
        {
            bool errorReported = false;
            int id = 0;
            while (!_stopped)
            {
                NamedPipeClientStream stream = null;
                try
                {
                    stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                    ConnectWithRetry(stream);
                    if (_stopped)
                    {
                        stream.Dispose();
                        break;
                    }
                    errorReported = false;

                    var connection = new NamedPipeConnection<T, T>(++id, "Server", stream);
                    var closed = new ManualResetEvent(false);
                    connection.ReceiveMessage += OnReceiveMessage;
                    connection.Error += RaiseError;
                    connection.Disconnected += c =>
                    {
                        lock (_lock)
                        {
                            if (_connection == c) _connection = null;
                        }
                        _connectedEvent.Reset();
                        try { Disconnected?.Invoke(c); }
                        catch (Exception ex) { RaiseError(ex); }
                        closed.Set();
                    };

                    bool accepted;
                    lock (_lock)
                    {
                        accepted = !_stopped;
                        if (accepted)
                        {
                            _connection = connection;
                            while (_pending.Count > 0) connection.PushMessage(_pending.Dequeue());
                            _connectedEvent.Set();
                        }
                    }
                    if (!accepted)
                    {
                        stream.Dispose();
                        break;
                    }
                    stream = null;
                    connection.Open();

                    WaitHandle.WaitAny(new WaitHandle[] { closed, _stopEvent });
                    if (!_stopped) Thread.Sleep(100);   // before reconnecting
                }
                catch (ThreadAbortException)
                {
                    break;   // Mono aborts background threads at process exit
                }
                catch (Exception ex)
                {
                    try { stream?.Dispose(); } catch { }
                    if (_stopped) break;
                    if (!errorReported) RaiseError(ex);
                    errorReported = true;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>Retries until the server is there (or Stop() is called).</summary>
        private void ConnectWithRetry(NamedPipeClientStream stream)
        {
            while (!_stopped)
            {
                try
                {
                    stream.Connect(250);
                    return;
                }
                catch (TimeoutException) { }
                catch (System.IO.IOException)
                {
                    // Unix: socket file missing or refused while the server sets up its next instance.
                    if (_stopEvent.WaitOne(100)) return;
                }
            }
        }

        private void OnReceiveMessage(NamedPipeConnection<T, T> connection, T message)
        {
            ServerMessage?.Invoke(connection, message);
        }

        private void RaiseError(Exception exception)
        {
            try { Error?.Invoke(exception); } catch { }
        }
    }
}
