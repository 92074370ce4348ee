/*
 * Exception that pairs a message with an ErrorCode3 reason: either constructor stores the reason,
 * GetReason returns it, and GetObjectData writes reason and message into serialization data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using MellaRio.Core.Spreadsheet.Collections;

[Serializable]
internal partial class FormulaException : ApplicationException
{
  private ErrorCode3 reason;

  internal FormulaException(ErrorCode3 reason, string message)
    : base(message)
  {
    this.reason = reason;
  }

  /// <summary>
  /// Keeps the causing exception as the inner exception.
  /// </summary>
  internal FormulaException(ErrorCode3 reason, string message, Exception innerException)
    : base(message, innerException)
  {
    this.reason = reason;
  }

  internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    // Both keys come from RecordTableEnumerator.b with this index.
    int index = 2;
    info.AddValue(RecordTableEnumerator.b("", index), this.reason);
    info.AddValue(RecordTableEnumerator.b("", index), this.Message);
  }

  [SpecialName]
  public ErrorCode3 GetReason()
  {
    return this.reason;
  }
}
