/*
 * Holds a formatting context and a shared result object, and parses the format string once, in the
 * constructor, through the abstract Evaluate. The Format overloads reset and fill that shared
 * result: built-in string formats pass straight through as text, and otherwise a value from the
 * context may be applied. The static helpers walk format characters token by token, so quoted
 * runs, bracketed sections and the escape, fill and pad characters are treated as single units.
 */
using System;
using System.Text;

/// <summary>
/// Provides the ability to convert a value to a string using format information.
/// </summary>
internal abstract class TokenParserBase : CellFormat14
{
	#region Fields (2)

	/// <summary>
	/// Formatting services - supplies the environment.
	/// </summary>
	protected FormatContext Workbook;

	/// <summary>
	/// One instance serves every call: Format calls afvh on it first and returns this same object
	/// each time, so a result a caller keeps is changed by the next Format call.
	/// </summary>
	protected FormatResult2 Result = new FormatResult2();

	#endregion Fields

	#region Constructors (1)

	internal TokenParserBase(FormatContext instance, String format)
	{
		this.Workbook = instance;

		// Fall back to the default format
		if (format == null)
			format = instance.afvx();

		// Evaluate
		var chars = format.ToCharArray();

		// Evaluate is virtual and runs inside the base constructor, before any derived constructor
		// body, so overrides must not rely on state those bodies set.
		this.Evaluate(chars, 0, chars.Length);
	}

	#endregion Constructors

	#region Methods (19)

	public abstract ValueKind2 GetValueType();

	public abstract void Visit(FormatVisitor visitor);

	protected abstract void Evaluate(char[] buffer, int offset, int length);

	public virtual FormatResult2 Format(ValueContext context, object value)
	{
		// The type code comes from the runtime type, so a null value throws here.
		return Format(context, System.Type.GetTypeCode(value.GetType()), value);
	}

	public virtual FormatResult2 Format(ValueContext context, System.TypeCode typeCode, object value)
	{
		Result.afvh();

		if (typeCode == TypeCode.String && DateConversion.IsBuiltInFormat((string) value))
		{
			Result.afvi(ValueKind2.String, value.ToString());
			return Result;
		}

		// The context's afvz value is applied only when ColorCheck.afyi rejects it.
		if (!ColorCheck.afyi(this.Workbook.afvz()))
		{
			Result.afvi(this.Workbook.afvz());
		}

		return Result;
	}

	public FormatContext GetContext()
	{
		return this.Workbook;
	}

	internal virtual int[] GetIndexes()
	{
		return null;
	}

	#endregion

	protected void SetText(object value, System.TypeCode typeCode, FormatResult2 result)
	{
		switch (typeCode)
		{
			case TypeCode.Boolean:
				result.afvi(
					ValueKind2.String,
					(Boolean) value ?
						Resources.Strings.kTrueString :
						Resources.Strings.kFalseString);
				return;

			default:
				result.afvi(ValueKind2.String, value.ToString());
				break;
		}
	}

	protected void SetText(object value, FormatResult2 result)
	{
		if (!(value is Boolean))
		{
			result.afvi(ValueKind2.String, value.ToString());
			return;
		}

		result.afvi(ValueKind2.String, ((Boolean)value) ? Resources.Strings.kTrueString : Resources.Strings.kFalseString);
	}

	protected DateTime DoubleToDate(Double value)
	{
		return DateConversion.ToDateTime(value, this.Workbook.afvy().ohd());
	}

	protected Double DateToDouble(DateTime value)
	{
		return DateConversion.ToOADate(value, this.Workbook.afvy().ohd());
	}

	/// <summary>
	/// Copies afvn() entries from source into target starting at index, each shifted by the length
	/// text had before the append; with text of length 5 a source entry of 2 is stored as 7.
	/// Returns the next free index in target.
	/// </summary>
	protected int AppendResult(
		FormatResult2 target, FormatResult2 source, StringBuilder text, int index)
	{
		int length;
		int start;

		// Get length
		length = source.afvn();
		if (length > 0)
		{
			// Build string
			start = text.Length;

			// Loop
			for (int i = 0; i < length; i++)
			{
				target.afvi(index, start + source.afvi(i));
				index++;
			}
		}

		text.Append(source.afvi());
		return index;
	}

	/// <summary>
	/// length is an end position, not a count from offset. A quoted run is copied without its
	/// quotes and the scan resumes past the closing quote; with no closing quote it consumes the
	/// rest. A trailing backslash appends nothing.
	/// </summary>
	protected virtual int ScanToken(char[] buffer, int offset, int length, StringBuilder output)
	{
		char c = buffer[offset];

		if (c == '"')
		{
			offset++;
			int start = offset;

			while (offset < length)
			{
				if (buffer[offset] == '"')
				{
					SpreadsheetDateHelper.AppendQuotedSpan(output, buffer, start, offset);
					return offset + 1;
				}

				offset++;
			}

			SpreadsheetDateHelper.AppendQuotedSpan(output, buffer, start, offset);
			return offset;
		}

		switch (c)
		{
			case '[':
				return this.Workbook.afvy(buffer, offset, length, output, true);

			case '\\':
				offset++;
				if (offset >= length)
					return offset;

				SpreadsheetDateHelper.AppendQuotedChar(output, buffer[offset]);
				offset++;
				return offset;
		}

		SpreadsheetDateHelper.AppendQuotedChar(output, buffer[offset]);
		offset++;
		return offset;
	}

	protected virtual int ScanValue(char[] buffer, int offset, int length, StringBuilder output)
	{
		return ScanBracketed(buffer, offset, length, output);
	}

	/// <summary>
	/// Copies one token verbatim, delimiters included; an unterminated quote or bracket copies
	/// everything up to length.
	/// </summary>
	internal static int ScanBracketed(char[] buffer, int offset, int length, StringBuilder output)
	{
		Char c = buffer[offset];

		switch (c)
		{
			case '"':
				output.Append('"');
				offset++;
				while (offset < length)
				{
					output.Append(buffer[offset]);
					if (buffer[offset] == '"')
					{
						offset++;
						break;
					}

					offset++;
				}
				return offset;

			case '[':
				output.Append('[');
				offset++;
				while (offset < length)
				{
					output.Append(buffer[offset]);
					if (buffer[offset] == ']')
					{
						offset++;
						break;
					}

					offset++;
				}
				return offset;

			case '*':
			case '_':
				output.Append(buffer[offset]);
				offset++;
				if (offset < length)
				{
					output.Append(buffer[offset]);
					offset++;
				}
				return offset;

			case '\\':
				output.Append('\\');
				offset++;
				if (offset < length)
				{
					output.Append(buffer[offset]);
					offset++;
				}
				return offset;

			default:
				output.Append(buffer[offset]);
				offset++;
				return offset;
		}
	}

	/// <summary>
	/// For an unterminated quote or bracket the returned position is length + 1, for example 4 for
	/// "ab with length 3.
	/// </summary>
	internal static int SkipToken(char[] buffer, int offset, int length)
	{
		switch (buffer[offset])
		{
			case '"':
				do { offset++; } while (offset < length && buffer[offset] != '"');
				offset++;
				return offset;

			case '[':
				do { offset++; } while (offset < length && buffer[offset] != ']');
				offset++;
				return offset;

			case '\\':
			case '_':
			case '*':
				offset++;
				if (offset < length)
					offset++;
				return offset;

			default:
				offset++;
				return offset;
		}
	}

	/// <summary>
	/// Edits buffer in place and returns true if any character was replaced. Quoted runs and the
	/// character after '\\', '_' or '*' are skipped, but bracketed sections are not.
	/// </summary>
	internal static bool ReplaceChar(
		Char[] buffer, int offset, int length, Char oldChar, Char newChar)
	{
		bool result;
		Char c;

		// Set default
		result = false;

		// Loop
		while (offset < length)
		{
			// Switch
			switch ((c = buffer[offset]))
			{
				case '"':
					do { offset++; } while (offset < length && buffer[offset] != '"');
					offset++;
					break;

				case '\\':
				case '_':
				case '*':
					offset++;
					if (offset < length)
						offset++;
					break;

				default:
					if (c == oldChar)
					{
						result = true;
						buffer[offset] = newChar;
					}

					offset++;
					break;
			}
		}

		return result;
	}
}
