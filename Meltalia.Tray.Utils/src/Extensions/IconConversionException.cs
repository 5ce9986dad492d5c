/*
 * Declares an exception type whose two constructors pass a message, and optionally a wrapped inner
 * exception, to the base Exception.
 */
using System;
using JetBrains.Annotations;

namespace Meltalia.Tray.Utils.Extensions
{
    public class IconConversionException : Exception
    {
        [UsedImplicitly]
        public IconConversionException(string message) : base(message)
        {
        }

        /// <summary>
        /// The inner exception is kept as InnerException, so the original failure and its stack
        /// trace stay available.
        /// </summary>
        [UsedImplicitly]
        public IconConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
