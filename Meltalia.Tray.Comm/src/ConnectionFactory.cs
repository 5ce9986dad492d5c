using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Comm.Pipe;

namespace Meltalia.Tray.Comm
{
    /// <summary>
    /// Factory class for communication connection objects
    /// </summary>
    public static class ConnectionFactory
    {
        /// <summary>
        /// Creates a new <see cref="IClientConnection"/>.
        /// </summary>
        /// <returns>The client connection</returns>
        public static IClientConnection CreateClientConnection()
        {
            // Every call returns a new, unconnected client; the caller must call Connect before
            // writing.
            return new PipeClientConnection();
        }

        /// <summary>
        /// Creates a new <see cref="IServerConnection"/>.
        /// </summary>
        /// <returns>The server connection</returns>
        public static IServerConnection CreateServerConnection()
        {
            // Every call returns a new server connection that does nothing until Start is called.
            return new PipeServerConnection();
        }
    }
}
