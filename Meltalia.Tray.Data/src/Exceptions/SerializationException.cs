using System;

namespace Meltalia.Tray.Data.Exceptions {
  /// <summary>
  /// Common base of the serialization, deserialization and validation failures, so callers can
  /// catch them together.
  /// </summary>
  public abstract class SerializationException : Exception {
    protected SerializationException(string message, Exception reason) : base(message, reason) {
    }
  }
}
