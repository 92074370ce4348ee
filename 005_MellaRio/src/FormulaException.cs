/*
 * Exception that carries an ErrorCode2 next to its message, readable through Code(). The
 * serialization constructor reads back the "code" and "message" entries that GetObjectData writes,
 * so those key names must stay matched.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal partial class FormulaException : ApplicationException
{
	private ErrorCode2 errorCode;

	public ErrorCode2 Code()
	{
		return errorCode;
	}

	internal FormulaException(ErrorCode2 code, string message)
		: base(message)
	{
		errorCode = code;
	}

	internal FormulaException(ErrorCode2 code, string message, Exception innerException)
		: base(message, innerException)
	{
		errorCode = code;
	}

	protected FormulaException(SerializationInfo info, StreamingContext context)
		: base(info.GetString("message"))
	{
		errorCode = (ErrorCode2)info.GetValue("code", typeof(ErrorCode2));
	}

	internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("code", errorCode);
		info.AddValue("message", Message);
	}
}
