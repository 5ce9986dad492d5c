/*
 * Helpers that turn Protobuf data into text: Summarize decodes the raw bytes as text and shortens
 * the string to maxLength, and ToJson returns a wrapper that formats the message as JSON only when
 * its ToString is called.
 */
using System;
using System.Text;
using Google.Protobuf;

namespace Meltalia.Tray.Utils.Extensions
{
    public static class ProtobufExtensions
    {
        // A version of ToString for bytes objects from Protobuf, where we assume
        // that the content is a plain text readable anyhow.
        public static string Summarize(this ByteString thisRef, int maxLength = 500)
        {
            var byteArray = thisRef.ToByteArray();
            // Encoding.Default depends on the platform: UTF-8 on .NET Core, the system ANSI code
            // page on .NET Framework.
            var rawString = Encoding.Default.GetString(byteArray);
            return rawString.Summarize(maxLength);
        }

        public static ToStringWrapper<IMessage> ToJson(
            this IMessage message
        ) =>
            new ToStringWrapper<IMessage>(
                message,
                msg => JsonFormatter.Default.Format(msg)
            );
    }

    public sealed class ToStringWrapper<T>
    {
        private readonly T wrappedObject;
        private readonly Func<T, string> toString;

        public ToStringWrapper(T wrappedObject, Func<T, string> toString) {
            this.wrappedObject = wrappedObject;
            this.toString = toString;
        }

        /// <summary>
        /// Gives null when no formatting delegate was passed in.
        /// </summary>
        public override string ToString() => toString?.Invoke(wrappedObject);
    }
}
