/*
 * Signals a rejected data version with a message of the form "dataType: message". The
 * four-argument form builds that message: for example, expected 3 and actual 2 give "X:
 * Unsupported Y version: expected=3, actual=2".
 */
using System;

namespace Meltalia.Tray.Data.Exceptions {
  public class UnsupportedVersionException : Exception {
    public UnsupportedVersionException(string dataType, string message) : base($"{dataType}: {message}") {
    }

    public UnsupportedVersionException(string dataType, string versionType, int expectedVersion, int actualVersion) :
      this(dataType, $"Unsupported {versionType} version: expected={expectedVersion}, actual={actualVersion}") {
    }
  }
}
