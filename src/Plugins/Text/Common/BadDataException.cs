/*
 * Exception the RIFF dictionary loader throws for malformed input, such as bad headers or chunk
 * sizes.
 */
using System;

namespace PeltaLix.Support {
  public class BadDataException : Exception {
    public BadDataException() { }
    public BadDataException(string message) : base(message) { }
    public BadDataException(string message, Exception inner) : base(message, inner) { }
  }
}
