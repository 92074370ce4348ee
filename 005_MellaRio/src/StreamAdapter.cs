/*
 * Passes an error context, cast to AppContext, and a value to ExtendedFormat.
 */
using System;

internal class StreamAdapter : ExtendedFormat
{
  internal StreamAdapter(ErrorContext A_0, object A_1)
    : base((AppContext) A_0, A_1)
  {
  }
}
