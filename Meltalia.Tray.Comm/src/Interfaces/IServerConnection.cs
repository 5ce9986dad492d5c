using System;
using Meltalia.Tray.Comm.Model;
using System.Reactive;
using EndpointProto;

namespace Meltalia.Tray.Comm.Interfaces
{
    /// <summary>
    /// Represents a Tray server connection
    /// </summary>
    public interface IServerConnection : IDisposable
    {
        /// <summary>
        /// Start the server with given pipe name
        /// </summary>
        /// <param name="pipeName">Exact pipe name, without \\.\pipe prefix</param>
        void Start(string pipeName);
        /// <summary>
        /// Messages received by the server
        /// </summary>
        IObservable<IncomingMessage> Incoming { get; }
        /// <summary>
        /// Connection lost
        /// </summary>
        IObservable<Unit> ConnectionLost { get; }
        /// <summary>
        /// Write a response through the established pipe connection
        /// </summary>
        /// <param name="message">Message to write, invoker is responsible for proper format</param>
        IObservable<Unit> Write(GenericMessage message);
    }
}
