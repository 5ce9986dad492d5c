/*
 * Adapts PipeServer to IServerConnection. Start opens a pipe server under the given name, parses
 * each raw payload into an IncomingMessage and forwards it into subjects that persist across
 * restarts, and does the same for connection-loss signals. Write serializes a GenericMessage and
 * passes it to the current server.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Comm.Parsing;
using Meltalia.Tray.Data.Operations;
using EndpointProto;

namespace Meltalia.Tray.Comm.Pipe
{
    internal class PipeServerConnection : IServerConnection
    {
        private readonly Subject<IncomingMessage> incomingMessages = new Subject<IncomingMessage>();
        private readonly SerialDisposable incomingSubscription = new SerialDisposable();

        private readonly Subject<Unit> connectionLost = new Subject<Unit>();
        private readonly SerialDisposable connectionLostSubscription = new SerialDisposable();
        private PipeServer pipe;

        public void Start(string pipeName)
        {
            // Starting again releases the previous server first. This matters because the pipe
            // allows only one server instance per name.
            DisposePipe();
            pipe = new PipeServer(pipeName);
            incomingSubscription.Disposable = pipe.IncomingMessages
                .Select(s => s.ParseMessage())
                .Subscribe(incomingMessages);
            connectionLostSubscription.Disposable = pipe.ConnectionLost.Subscribe(connectionLost);
        }

        public IObservable<IncomingMessage> Incoming => incomingMessages;

        public IObservable<Unit> ConnectionLost => connectionLost;

        public IObservable<Unit> Write(GenericMessage message)
        {
            // Start must have run first, because pipe is only assigned there.
            return pipe.WriteMessage(message.Serialize());
        }

        public void Dispose()
        {
            DisposePipe();
        }

        private void DisposePipe()
        {
            pipe?.Dispose();
        }
    }
}
