/*
 * Server end of a named-pipe link carrying protobuf byte strings. The constructor starts a
 * background chain that creates a single-instance message-mode pipe server and waits for a client.
 * It then publishes the stream as connected, reads its messages into IncomingMessages, and after
 * any failure or completion recreates the server indefinitely. WriteMessage shares state with that
 * chain through the server behavior subject and writes only while that subject holds a connected
 * entry. Creation and connection errors become PipeException so that both paths can retry them
 * with exponential backoff.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.AccessControl;
using System.Security.Principal;
using NLog;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Extensions;
using Google.Protobuf;
using Meltalia.Tray.Comm.Parsing;

namespace Meltalia.Tray.Comm.Pipe
{
    /// <summary>
    /// Manages Inter-Process Communication with Named Pipes.
    /// Context: a "NamedPipeServer" is created in each process. Multiple pipe clients can connect to the named pipe server, but in the current context only one client
    /// is created at a time. When the client disconnects, a new client is immediately recreated. In other words, there is
    /// always a connected client in the context of this implementation. Each pipe is created in message mode, allowing for
    /// IPC with messages instead of streaming. we never create more than 1 instance of the named pipe server at the same time.
    /// </summary>
    public class PipeServer : IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The backoff delay grows with each attempt up to 30 seconds; it is used both for server
        /// creation and for writes.
        /// </summary>
        private static readonly Func<int, TimeSpan> ConnectionBackoffStrategy = Meltalia.Tray.Utils.ObservableExtensions.CreateExponentialBackoffStrategyWithMax(TimeSpan.FromSeconds(30));

        private readonly Subject<Unit> connectionLost = new Subject<Unit>();

        private readonly IDisposable infiniteServerRespawn;
        private readonly Subject<ByteString> incomingMessages = new Subject<ByteString>();

        /// <summary>
        /// Starts in the disconnected state; the constructor's chain then moves it between
        /// connected and disconnected entries.
        /// </summary>
        private readonly BehaviorSubject<PipeServerStream> server = new BehaviorSubject<PipeServerStream>(DisconnectedServer);
        private readonly string pipeName;
        /// <summary>
        /// Never assigned, so it is the default struct value: IsConnected false and Stream null.
        /// </summary>
        private static readonly PipeServerStream DisconnectedServer;

        public IObservable<ByteString> IncomingMessages => incomingMessages;

        public IObservable<Unit> ConnectionLost => connectionLost;

        public PipeServer(string pipeName)
        {
            this.pipeName = pipeName;
            // A connected stream is published before reading starts, so writers can use it. An
            // error resets the subject to disconnected, so writes wait. The handler given to
            // DoUponException raises ConnectionLost. Retry resubscribes after errors and Repeat
            // after completion, so a new server and a new wait for a client follow every
            // disconnect.
            infiniteServerRespawn = CreateServerAndConnectClient(pipeName)
                .SubscribeOn(Scheduler.ThreadPool)
                .Do(c => server.OnNext(new PipeServerStream(c)), _ => server.OnNext(DisconnectedServer))
                .Do(
                    _ => log.Debug("Successfully connected client to pipe {pipeName}", pipeName),
                    e => log.Error("Failed to setup server or connect client to pipe {pipeName}: " + e.Message, pipeName)
                )
                .SelectMany(s => s.GetMessages())
                .Do(
                    msg => log.Debug("Successfully read message on server pipe {pipeName}: {msg}", pipeName, msg),
                    e => log.Error("Read failure on pipe {pipeName}: " + e.Message + "." + (e is PipeException ? " Respawning server..." : string.Empty), pipeName)
                )
                .DoUponException((Exception e) => connectionLost.OnNext(Unit.Default))
                .Retry() // Infinitely recreate manager, in case we don't get a connection...
                .Repeat()
                .Subscribe(incomingMessages);
        }

        public void Dispose()
        {
            infiniteServerRespawn.Dispose();
            server.Dispose();
            incomingMessages.Dispose();
            connectionLost.Dispose();
        }

        /// <summary>
        /// Filters for a connected server, writes once and completes through Take(1). A
        /// PipeException resubscribes after a backoff delay, and the behavior subject replays its
        /// latest entry, so a retry waits until the respawned server has a client.
        /// </summary>
        public IObservable<Unit> WriteMessage(ByteString msg)
        {
            return server
                .Where(s => s.IsConnected)
                .Do(_ => log.Debug("Writing message on pipe {pipeName}: " + (log.IsDebugEnabled ? msg.ToStringUtf8() : msg.ToStringUtf8().Summarize(500))))
                .SelectMany(s => s.Stream.WriteData(msg))
                .RetryWithBackoffStrategy(ConnectionBackoffStrategy, e => e is PipeException)
                .Take(1);
        }

        /// <summary>
        /// Wrapping in Observable.Create means each subscription, including each Retry from the
        /// constructor, builds a fresh server instance instead of reusing one.
        /// </summary>
        private static IObservable<NamedPipeServerStream> CreateServerAndConnectClient(string name)
        {
            return Observable.Create<NamedPipeServerStream>(obs =>
            {
                return CreateServer(name)
                    .SelectMany(stream =>
                    {
                        log.Debug("Awaiting client connection on pipe server {name}...", name);
                        // The begin/end wait pair becomes an observable that fires once a client
                        // connects; the stream is then emitted in its place.
                        var startWaitForConnection = Observable.FromAsyncPattern(stream.BeginWaitForConnection, stream.EndWaitForConnection);
                        return startWaitForConnection().Select(_ => stream);
                    })
                    .Catch<NamedPipeServerStream, InvalidOperationException>(e => { throw new PipeException("Failed to create pipe server '" + name + "': pipe already open", e); })
                    .Catch<NamedPipeServerStream, System.IO.IOException>(e => { throw new PipeException("Failed to create pipe server '" + name + "': pipe connection broken", e); })
                    .Catch<NamedPipeServerStream, ObjectDisposedException>(e => { throw new PipeException("Failed to create pipe server '" + name + "': pipe is closed", e); })
                    .RetryWithBackoffStrategy(ConnectionBackoffStrategy, e => e is PipeException)
                    .Subscribe(obs);
            });
        }

        private static IObservable<NamedPipeServerStream> CreateServer(string name)
        {
            return Observable.Create<NamedPipeServerStream>(obs =>
            {
                log.Debug("Creating pipe server {name}...", name);
                // The access list grants the current user full control plus the right to create
                // new instances, and grants everyone read and write access.
                var access = new PipeSecurity();

                // Endpoint watchdog needs acces to the TRAY pipe to send the shutdown command.
                access.AddAccessRule(
                    new PipeAccessRule(
                        WindowsIdentity.GetCurrent().User,
                        PipeAccessRights.CreateNewInstance | PipeAccessRights.FullControl,
                        AccessControlType.Allow
                    )
                );

                // EndpointTray needs access to the pipe
                access.AddAccessRule(
                    new PipeAccessRule(
                        new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        PipeAccessRights.ReadWrite,
                        AccessControlType.Allow
                    )
                );

                try
                {
                    // The instance limit is 1, so creating a second server with the same name
                    // fails with IOException while an earlier instance has not been disposed.
                    var stream = new NamedPipeServerStream(name,
                        PipeDirection.InOut,
                        1,
                        PipeTransmissionMode.Message,
                        PipeOptions.Asynchronous,
                        0,
                        0,
                        access
                    );
                    obs.OnNext(stream);
                    // Disposal disconnects a connected client before disposing the stream, which
                    // frees the single instance slot for the next CreateServer call.
                    return Disposable.Create(() =>
                    {
                        if (stream.IsConnected)
                            stream.Disconnect();
                        stream.Dispose();
                    });
                }
                catch (System.IO.IOException e)
                {
                    // An IOException here is reported as the instance limit being reached and
                    // becomes a PipeException, so it is retried.
                    obs.OnError(new PipeException("Failed to create pipe server '" + name + "', max number of server instances reached", e));
                    return Disposable.Empty;
                }
            });
        }

        /// <summary>
        /// Immutable snapshot of the server stream; only the constructor that takes a stream yields
        /// IsConnected true.
        /// </summary>
        private struct PipeServerStream
        {
            public PipeServerStream(NamedPipeServerStream stream) : this()
            {
                Stream = stream;
                IsConnected = true;
            }

            public bool IsConnected { get; }
            public NamedPipeServerStream Stream { get; }
        }
    }
}
