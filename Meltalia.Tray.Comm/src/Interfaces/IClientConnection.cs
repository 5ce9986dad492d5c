using System;
using System.Reactive;
using Meltalia.Tray.Comm.Model;
using NLog;
using EndpointProto;

namespace Meltalia.Tray.Comm.Interfaces
{
    /// <summary>
    /// Represents a connection to the target (Tray or agent)
    /// </summary>
    public interface IClientConnection: IDisposable
    {
        /// <summary>
        /// Connect to given pipe name
        /// </summary>
        /// <param name="target">Exact name identifying the target pipe</param>
        void Connect(string target);
        /// <summary>
        /// Messages received through this connection
        /// </summary>
        IObservable<IncomingMessage> Incoming { get; }
        /// <summary>
        /// Connection lost (even pipe broken)
        /// </summary>
        IObservable<Unit> ConnectionLost { get; }
        /// <summary>
        /// Write a message to the existing out-connection
        /// </summary>
        /// <param name="message">Message to write, invoker is responsible for proper format</param>
        IObservable<Unit> Write(GenericMessage message);
    }
}
