/*
 * Compiles a format string into literal segments split at each '@' (the places where a value's
 * text is inserted) and renders values into a FormatBuffer through them. Parse fills segments,
 * literalLength and three parallel placeholder arrays; FormatValue then chooses a rendering path
 * by TypeCode. Text rendering uses writePosition and argumentCursor as shared cursors: ApplyValue
 * resets both, and CopySegment advances them while it builds the output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class CompiledFormat : CharUtil
{
	/// <summary>
	/// One entry per '@'-separated part, so there is one more entry than there are '@' characters;
	/// an empty part is stored as null, not as an empty array.
	/// </summary>
	private char[][] segments;

	private int literalLength;

	/// <summary>
	/// Parallel to argumentOffsets and argumentIndices, one slot per '*' or '_' placeholder,
	/// holding the segment index it falls in; all three stay null when the format has none.
	/// </summary>
	private int[] argumentSegments;

	private int[] argumentOffsets;

	private int[] argumentIndices;

	/// <summary>
	/// Running write index into the output array, shared between ApplyValue and CopySegment.
	/// </summary>
	private int writePosition;

	/// <summary>
	/// Next placeholder whose absolute position is still to be set; valid because placeholders are
	/// recorded in ascending segment order.
	/// </summary>
	private int argumentCursor;

	internal override int[] ArgumentIndices()
	{
		return argumentIndices;
	}

	internal int LiteralLength()
	{
		return literalLength;
	}

	/// <summary>
	/// True when the format has no '@', so values are never spliced into the literal.
	/// </summary>
	internal bool IsSimple()
	{
		return segments.Length < 2;
	}

	internal CompiledFormat(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Example: the input `"Total: "@" units"` produces segments "Total: " and " units" with
	/// literalLength 13, and "@@" produces three null segments.
	/// </summary>
	protected override void Parse(char[] chars, int start, int end)
	{
		ArrayList parts = new ArrayList(3);
		ArrayList placeholderSegments = null;
		ArrayList placeholderOffsets = null;
		ArrayList placeholderCodes = null;
		StringBuilder builder = new StringBuilder(end - start);
		while (start < end)
		{
			char c = chars[start];
			switch (c)
			{
			// Closes the current part; an '@' with nothing before it still adds a null part so
			// segment indices stay aligned with the '@' count.
			case '@':
				if (builder.Length > 0)
				{
					parts.Add(builder.ToString());
					builder.Length = 0;
				}
				else
				{
					parts.Add(null);
				}
				start++;
				break;
			// A backslash takes the next character literally; a trailing backslash moves start
			// past end, which ends the loop.
			case '\\':
				start++;
				if (start < end)
				{
					builder.Append(chars[start]);
				}
				start++;
				break;
			// Copies quoted text verbatim; an unclosed quote runs to the end of the input.
			case '"':
				start++;
				while (start < end && chars[start] != '"')
				{
					builder.Append(chars[start]);
					start++;
				}
				start++;
				break;
			// The placeholder's position is relative to the current part, so it is stored as the
			// part index plus the builder length; a '*' or '_' that is the final character is
			// skipped and no placeholder is recorded.
			case '*':
			case '_':
				if (start + 1 < end)
				{
					if (placeholderSegments == null)
					{
						placeholderSegments = new ArrayList(3);
						placeholderOffsets = new ArrayList(3);
						placeholderCodes = new ArrayList(3);
					}
					placeholderSegments.Add(parts.Count);
					placeholderOffsets.Add(builder.Length);
					placeholderCodes.Add(FormatBuffer.EncodePlaceholder(chars[start] == '*', builder.Length, chars[start + 1]));
					start++;
				}
				start++;
				break;
			case '[':
				start = Escaper.SkipBracket(chars, start, end, null, true);
				break;
			default:
				builder.Append(chars[start]);
				start++;
				break;
			}
		}
		// The trailing part is always added, so segments is never empty.
		if (builder.Length > 0)
		{
			parts.Add(builder.ToString());
		}
		else
		{
			parts.Add(null);
		}
		segments = new char[parts.Count][];
		literalLength = 0;
		for (int i = 0; i < parts.Count; i++)
		{
			object part = parts[i];
			if (part != null)
			{
				segments[i] = ((string)part).ToCharArray();
				literalLength += segments[i].Length;
			}
		}
		if (placeholderCodes != null)
		{
			argumentIndices = new int[placeholderCodes.Count];
			argumentSegments = new int[argumentIndices.Length];
			argumentOffsets = new int[argumentIndices.Length];
			for (int j = 0; j < argumentIndices.Length; j++)
			{
				argumentSegments[j] = (int)placeholderSegments[j];
				argumentOffsets[j] = (int)placeholderOffsets[j];
				argumentIndices[j] = (int)placeholderCodes[j];
			}
		}
	}

	public override FormatBuffer Format(FormatContext2 context, TypeCode typeCode, object value)
	{
		return FormatValue(context, typeCode, value, false);
	}

	internal FormatBuffer FormatValue(FormatContext2 context, TypeCode typeCode, object value, bool hideValue)
	{
		FormatBuffer buffer = base.CreateBuffer(context, typeCode, value);
		// Any kind other than Pending means the base class has already produced the result.
		if (buffer.GetKind() != TokenKind.Pending)
		{
			return buffer;
		}
		switch (typeCode)
		{
		case TypeCode.Boolean:
			// Upper-cases the name from ToString, giving "TRUE" or "FALSE".
			ApplyValue(context, value.ToString().ToUpper(), buffer, hideValue);
			break;
		case TypeCode.Int32:
			ApplyValue(context, (double)(int)value, buffer, hideValue);
			break;
		case TypeCode.Double:
			ApplyValue(context, (double)value, buffer, hideValue);
			break;
		case TypeCode.DateTime:
			this.DateToNumber((DateTime)value);
			ApplyValue(context, this.DateToNumber((DateTime)value), buffer, hideValue);
			break;
		default:
			ApplyValue(context, value.ToString(), buffer, hideValue);
			break;
		}
		return buffer;
	}

	private void ApplyValue(FormatContext2 context, double value, FormatBuffer buffer, bool hideValue)
	{
		if (IsSimple())
		{
			WriteLiteral(buffer, value < 0.0);
			return;
		}
		// With '@' segments present, numbers ignore the segments and are shown as general-format
		// text, or as an empty string when hidden.
		SetPlainText(buffer, hideValue ? "" : ((CharUtil)Escaper.GetDefaults().GeneralFormat()).CreateBuffer(context, TypeCode.Double, value).GetText());
	}

	/// <summary>
	/// A simple format shows the text itself unless it is hidden; otherwise the value is written
	/// once at every '@'.
	/// </summary>
	private void ApplyValue(FormatContext2 context, string text, FormatBuffer buffer, bool hideValue)
	{
		if (IsSimple())
		{
			if (!hideValue)
			{
				SetPlainText(buffer, text);
				return;
			}
			WriteLiteral(buffer, false);
			return;
		}
		if (argumentIndices != null)
		{
			buffer.SetArgumentIndices(argumentIndices);
		}
		char[] textChars = text.ToCharArray();
		// Sized exactly: literalLength plus one copy of the text per '@'; for example 13 + 1×1 =
		// 14 characters for "5" in the two-segment example above.
		char[] result = new char[literalLength + textChars.Length * (segments.Length - 1)];
		writePosition = 0;
		argumentCursor = 0;
		CopySegment(result, 0, buffer);
		for (int i = 1; i < segments.Length; i++)
		{
			Array.Copy(textChars, 0, result, writePosition, textChars.Length);
			writePosition += textChars.Length;
			CopySegment(result, i, buffer);
		}
		buffer.SetContent(TokenKind.Text, result);
	}

	private void SetPlainText(FormatBuffer buffer, string text)
	{
		buffer.SetArgumentIndices(null);
		buffer.SetColor(Color.Empty);
		buffer.SetContent(TokenKind.Text, text);
	}

	/// <summary>
	/// Writes only the first segment, prefixed with '-' when negative, with placeholder positions
	/// set from their offsets.
	/// </summary>
	private void WriteLiteral(FormatBuffer buffer, bool negative)
	{
		if (argumentIndices != null)
		{
			buffer.SetArgumentIndices(argumentIndices);
			for (int i = 0; i < argumentIndices.Length; i++)
			{
				int offset = argumentOffsets[i];
				if (negative)
				{
					// Shifts the position by one to make room for the inserted '-'.
					offset = 1 + argumentOffsets[i];
				}
				buffer.SetArgumentPosition(i, offset);
			}
		}
		char[] literal;
		if (negative)
		{
			// An empty format yields just "-" for negatives and an empty array otherwise.
			if (segments[0] == null)
			{
				literal = new char[1] { '-' };
			}
			else
			{
				literal = new char[segments[0].Length + 1];
				Array.Copy(segments[0], 0, literal, 1, segments[0].Length);
				literal[0] = '-';
			}
		}
		else if (segments[0] != null)
		{
			literal = segments[0];
		}
		else
		{
			literal = new char[0];
		}
		buffer.SetContent(TokenKind.Text, literal);
	}

	/// <summary>
	/// Before copying, converts each placeholder in this segment from a segment-relative offset
	/// into an absolute output position.
	/// </summary>
	private void CopySegment(char[] target, int index, FormatBuffer buffer)
	{
		if (argumentIndices != null)
		{
			while (argumentCursor < argumentSegments.Length && argumentSegments[argumentCursor] == index)
			{
				buffer.SetArgumentPosition(argumentCursor, writePosition + argumentOffsets[argumentCursor]);
				argumentCursor++;
			}
		}
		char[] segment = segments[index];
		if (segment != null)
		{
			Array.Copy(segment, 0, target, writePosition, segment.Length);
			writePosition += segment.Length;
		}
	}

	public override TokenKind GetResultKind()
	{
		return TokenKind.Text;
	}

	public override void Configure(FormatSettings settings)
	{
	}
}
