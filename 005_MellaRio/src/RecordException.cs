/*
 * An exception that carries an ErrorCode next to its message. Record() returns the code, and
 * GetObjectData writes both the code and the message into the serialization info under two keys.
 */
using System;
using System.Runtime.Serialization;
using MellaRio.Core.Spreadsheet.Collections;

[Serializable]
internal class RecordException : ApplicationException
{
	private ErrorCode code;

	internal RecordException(ErrorCode code, string message)
		: base(message)
	{
		this.code = code;
	}

	internal RecordException(ErrorCode code, string message, Exception innerException)
		: base(message, innerException)
	{
		this.code = code;
	}

	internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		int num = 17;
		info.AddValue(RecordTableEnumerator.b("", num), code);
		info.AddValue(RecordTableEnumerator.b("", num), base.Message);
	}

	public ErrorCode Record()
	{
		return code;
	}
}
