// Stand-in for the NamedPipeWrapper NuGet package, written from its callers
// (securKEY FormPipeServer, securMail RibbonMail); not the original library's source.
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    /// <summary>
    /// Serves one pipe name to any number of clients at once: a background thread creates a new
    /// server pipe instance per client. All events are raised on background threads.
    /// </summary>
    public class NamedPipeServer<T>
    {
        private readonly string _pipeName;
        private readonly object _lock = new object();
        private readonly List<NamedPipeConnection<T, T>> _connections = new List<NamedPipeConnection<T, T>>();
        private int _nextId;
        private volatile bool _started;
        private volatile bool _stopped;

        public NamedPipeServer(string pipeName)
        {
            _pipeName = pipeName ?? throw new ArgumentNullException(nameof(pipeName));
        }

        public event ConnectionEventHandler<T, T> ClientConnected;
        public event ConnectionEventHandler<T, T> ClientDisconnected;
        public event ConnectionMessageEventHandler<T, T> ClientMessage;
        public event PipeExceptionEventHandler Error;

        /// <summary>Starts accepting clients on a background thread. Returns at once.</summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_started) return;
                _started = true;
                _stopped = false;
            }
            new Thread(AcceptLoop) { IsBackground = true, Name = "NamedPipeWrapper server " + _pipeName }.Start();
        }

        /// <summary>Queues a message to every connected client.</summary>
        public void PushMessage(T message)
        {
            foreach (var connection in Snapshot())
                connection.PushMessage(message);
        }

        private List<NamedPipeConnection<T, T>> Snapshot()
        {
            lock (_lock) return new List<NamedPipeConnection<T, T>>(_connections);
        }

        private NamedPipeServerStream CreateInstance()
        {
            return new NamedPipeServerStream(_pipeName, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        private void AcceptLoop()
        {
            bool errorReported = false;
            NamedPipeServerStream next = null;
            try
            {
                while (!_stopped)
                {
                    NamedPipeServerStream stream = null;
                    try
                    {
                        stream = next ?? CreateInstance();
                        next = null;
                        stream.WaitForConnection();
                        // Create the next waiting instance before this connection can be closed.
                        // Mono/.NET on Unix share one listening socket among the instances of a pipe
                        // name and close it (dropping clients already queued on it) when the last
                        // instance is disposed; keeping one instance waiting at all times avoids that.
                        next = CreateInstance();
                        errorReported = false;

                        int id = Interlocked.Increment(ref _nextId);
                        var connection = new NamedPipeConnection<T, T>(id, "Client " + id, stream);
                        connection.ReceiveMessage += OnReceiveMessage;
                        connection.Disconnected += OnDisconnected;
                        connection.Error += RaiseError;
                        bool accepted;
                        lock (_lock)
                        {
                            accepted = !_stopped;
                            if (accepted) _connections.Add(connection);
                        }
                        if (!accepted) break;   // Stop() raced us (e.g. its own wake-up connection)
                        stream = null;

                        try { ClientConnected?.Invoke(connection); }
                        catch (Exception ex) { RaiseError(ex); }
                        connection.Open();
                    }
                    catch (ThreadAbortException)
                    {
                        break;   // Mono aborts background threads at process exit
                    }
                    catch (Exception ex)
                    {
                        if (_stopped) break;
                        // Report the first failure of a streak only, then retry calmly.
                        if (!errorReported) RaiseError(ex);
                        errorReported = true;
                        Thread.Sleep(1000);
                    }
                    finally
                    {
                        try { stream?.Dispose(); } catch { }
                    }
                }
            }
            finally
            {
                try { next?.Dispose(); } catch { }
            }
        }

        private void OnReceiveMessage(NamedPipeConnection<T, T> connection, T message)
        {
            ClientMessage?.Invoke(connection, message);
        }

        private void OnDisconnected(NamedPipeConnection<T, T> connection)
        {
            lock (_lock) _connections.Remove(connection);
            ClientDisconnected?.Invoke(connection);
        }

        private void RaiseError(Exception exception)
        {
            try { Error?.Invoke(exception); } catch { }
        }
    }
}
