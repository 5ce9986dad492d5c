using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Comm.Pipe
{
    public partial class PipeClient
    {
        public PipeClient(string pipeName)
        {
            this.pipeName = pipeName;
            clients = new BehaviorSubject<PipeClientStream>(DisconnectedClient);
            // Connecting runs on the thread pool so the constructor returns at once; only
            // PipeException is retried. A lost connection is reported but not re-established, and the
            // error never reaches incomingMessages, so its subscribers stay subscribed.
            connection = ConnectPipe(pipeName)
                .RetryWithBackoffStrategy(ConnectionBackoffStrategy, e => e is PipeException)
                .SubscribeOn(Scheduler.ThreadPool)
                .Do(s => clients.OnNext(new PipeClientStream(s)))
                .Do(_ => log.Debug("Successfully connected to pipe {pipeName}", pipeName))
                .SelectMany(s => s.GetMessages())
                .Subscribe(incomingMessages.OnNext, e =>
                {
                    log.Error("Connection to pipe {pipeName} lost: " + e.Message, pipeName);
                    clients.OnNext(DisconnectedClient);
                    connectionLost.OnNext(Unit.Default);
                });
        }
    }
}
