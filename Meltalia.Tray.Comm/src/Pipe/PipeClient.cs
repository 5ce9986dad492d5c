/*
 * Client end of a named-pipe link that exchanges protobuf byte strings. The latest client stream
 * sits in a behavior subject. WriteMessage waits on that subject for a connected entry, writes
 * once and retries failed writes with exponential backoff. Received payloads and connection-loss
 * signals are offered to callers as observables. ConnectPipe opens a local asynchronous in/out
 * pipe, switches it to message read mode and reports each connect failure as a PipeException.
 */
using System;
using System.IO.Pipes;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Utils;
using NLog;
using Google.Protobuf;
using Meltalia.Tray.Comm.Parsing;

namespace Meltalia.Tray.Comm.Pipe
{
    public partial class PipeClient: IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The delay grows exponentially with the attempt number but is capped at 20 seconds.
        /// </summary>
        private static readonly Func<int, TimeSpan> ConnectionBackoffStrategy = Meltalia.Tray.Utils.ObservableExtensions.CreateExponentialBackoffStrategyWithMax(TimeSpan.FromSeconds(20));

        /// <summary>
        /// Holds the current stream state; as a behavior subject it replays the latest entry to
        /// each new writer.
        /// </summary>
        private readonly BehaviorSubject<PipeClientStream> clients;

        private readonly IDisposable connection;
        private readonly Subject<Unit> connectionLost = new Subject<Unit>();
        private readonly Subject<ByteString> incomingMessages = new Subject<ByteString>();

        private readonly string pipeName;
        private const int ConnectTimeout = 50;
        /// <summary>
        /// Never assigned, so it keeps the default struct value: IsConnected false and a null
        /// Stream, which marks the no-client state.
        /// </summary>
        private static readonly PipeClientStream DisconnectedClient;

        public IObservable<ByteString> IncomingMessages => incomingMessages;

        public IObservable<Unit> ConnectionLost => connectionLost;

        private struct PipeClientStream
        {
            public PipeClientStream(NamedPipeClientStream stream) : this()
            {
                Stream = stream;
                IsConnected = true;
            }

            public bool IsConnected { get; set; }
            public NamedPipeClientStream Stream { get; set; }
        }

        public void Dispose()
        {
            connection.Dispose();
            clients.Dispose();
            incomingMessages.Dispose();
            connectionLost.Dispose();
        }

        public IObservable<Unit> WriteMessage(ByteString msg)
        {
            // Take(1) ends the write after the first result. A PipeException resubscribes to
            // clients, which replays the latest entry, so the retry waits until a connected stream
            // appears.
            return clients
                .Where(c => c.IsConnected)
                .Do(_ => log.Debug("Writing message on pipe {pipeName}: {msg} bytes", pipeName, msg.Length))
                .SelectMany(c => c.Stream.WriteData(msg))
                .RetryWithBackoffStrategy(ConnectionBackoffStrategy, e => e is PipeException)
                .Take(1);
        }

        private IObservable<NamedPipeClientStream> ConnectPipe(string name)
        {
            return Observable.Create<NamedPipeClientStream>(obs =>
            {
                var stream = new NamedPipeClientStream(".", name, PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    log.Debug("Connecting to pipe {name}...", name);
                    // Waits at most ConnectTimeout, 50 milliseconds, before throwing
                    // TimeoutException.
                    stream.Connect(ConnectTimeout);
                    log.Debug("Setting pipe {name} into message read mode...", name);
                    stream.ReadMode = PipeTransmissionMode.Message;
                    obs.OnNext(stream);
                }
                catch (TimeoutException e)
                {
                    obs.OnError(new PipeException("Timed out while connecting to pipe '" + name + "'", e));
                }
                catch (InvalidOperationException e)
                {
                    obs.OnError(new PipeException("Failed to connect to pipe '" + name + "': client already connected", e));
                }
                catch (Exception e) when (e is NotSupportedException || e is System.IO.IOException)
                {
                    obs.OnError(new PipeException("Failed to set pipe '" + name + "' to message mode", e));
                }
                // The stream is disposed when the subscription ends, after success and after an
                // error alike.
                return Disposable.Create(() => stream.Dispose());
            });
        }
    }
}
