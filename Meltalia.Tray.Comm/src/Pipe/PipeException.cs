using System;

namespace Meltalia.Tray.Comm.Pipe
{
    /// <summary>
    /// A known pipe failure (connect, create, read or write); only these are retried with backoff.
    /// </summary>
    public class PipeException : Exception
    {
        public PipeException(string message) : base(message)
        {
        }

        public PipeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
