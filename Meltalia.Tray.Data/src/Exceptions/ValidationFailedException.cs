/*
 * Reports a failed schema validation, quoting the underlying error's message and keeping the error
 * as the inner exception.
 */
using System;

namespace Meltalia.Tray.Data.Exceptions {
  public class ValidationFailedException : SerializationException {
    public ValidationFailedException(Exception reason) : base($"Validation failed ({reason.Message}): {reason.Message}", reason) {
    }
  }
}
