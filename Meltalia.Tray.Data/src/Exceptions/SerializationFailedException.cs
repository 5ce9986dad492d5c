/*
 * Reports a failed serialization, naming the source type and the cause's message and keeping the
 * cause as the inner exception.
 */
using System;

namespace Meltalia.Tray.Data.Exceptions {
  public class SerializationFailedException : SerializationException {
    public SerializationFailedException(Type contentType, Exception reason) : base($"Serialization failed for content type {contentType.Name} ({reason.Message}).", reason) {
    }
  }
}
