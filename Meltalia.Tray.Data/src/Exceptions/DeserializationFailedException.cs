/*
 * Reports a failed deserialization, naming the target type and the cause's message and keeping the
 * cause as the inner exception.
 */
using System;

namespace Meltalia.Tray.Data.Exceptions {
  public class DeserializationFailedException : SerializationException {
    public DeserializationFailedException(Type contentType, Exception reason) : base($"Deserialization failed for content type {contentType.Name}: {reason.Message}", reason) {
    }
  }
}
