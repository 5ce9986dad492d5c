using System;

namespace Meltalia.Tray
{
    /// <summary>
    /// Thrown when the command line does not describe a runnable mode; App shuts down with exit
    /// code 1 on it.
    /// </summary>
    public class RuntimeSettingsException : Exception
    {
        public RuntimeSettingsException(string message) : base(message)
        {
        }
    }
}
