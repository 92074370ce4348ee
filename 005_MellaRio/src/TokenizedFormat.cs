/*
 * Formats values against a text format section. Tokenize splits the format into literal parts
 * around each '@' placeholder. While doing so it unquotes strings, skips bracketed sections and
 * records each '*' or '_' segment with its part index and offset. FormatValueCore lets the base
 * section format first, and only an Unformatted result falls through to FormatText or
 * FormatNumber. FormatText interleaves the value between the parts through AppendPart, which
 * advances the shared writePosition and segmentIndex fields, so both are reset before each pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TokenizedFormat : FormatSection
{
	/// <summary>
	/// One entry per literal part between '@' placeholders, so Length minus one is the number of
	/// placeholders. A null entry marks an empty part.
	/// </summary>
	private char[][] textParts;

	/// <summary>
	/// Encoded segment codes, kept parallel with segmentPartIndexes and segmentOffsets. All three
	/// stay null when the format has no '*' or '_'.
	/// </summary>
	private int[] segmentCodes;

	private int[] segmentPartIndexes;

	private int[] segmentOffsets;

	/// <summary>
	/// Sum of the non-null part lengths, used to size the output array in FormatText.
	/// </summary>
	private int totalLength;

	/// <summary>
	/// This field and segmentIndex are cursor state that AppendPart advances during a single
	/// FormatText call.
	/// </summary>
	private int writePosition;

	private int segmentIndex;

	internal TokenizedFormat(FormatContext context, string format)
		: base(context, format)
	{
	}

	internal override int[] SegmentCounts()
	{
		return segmentCodes;
	}

	internal int TotalLength()
	{
		return totalLength;
	}

	internal bool IsSingleSection()
	{
		return textParts.Length < 2;
	}

	protected override void Tokenize(char[] chars, int start, int end)
	{
		ArrayList parts = new ArrayList(3);
		ArrayList partIndexes = null;
		ArrayList offsets = null;
		ArrayList codes = null;
		StringBuilder builder = new StringBuilder(end - start);
		while (start < end)
		{
			char c = chars[start];
			// The shared increment at the loop's end consumes the closing quote. An unterminated
			// quote takes the rest of the format, so "x"@"y" yields the parts "x" and "y".
			if (c == '"')
			{
				start++;
				while (start < end && chars[start] != '"')
				{
					builder.Append(chars[start]);
					start++;
				}
			}
			else if (c == '@')
			{
				// A placeholder with nothing collected before it still adds a part (null), which
				// keeps part positions aligned with placeholders.
				if (builder.Length > 0)
				{
					parts.Add(builder.ToString());
					builder.Length = 0;
				}
				else
				{
					parts.Add(null);
				}
			}
			else if (c == '*' || c == '_')
			{
				// The following character is consumed with the marker. A trailing '*' or '_' has
				// no following character and is ignored. The offset recorded is relative to the
				// start of the current part.
				if (start + 1 < end)
				{
					if (partIndexes == null)
					{
						partIndexes = new ArrayList(3);
						offsets = new ArrayList(3);
						codes = new ArrayList(3);
					}
					partIndexes.Add(parts.Count);
					offsets.Add(builder.Length);
					codes.Add(FormatBuffer.EncodeSegment(chars[start] == '*', builder.Length, chars[start + 1]));
					start++;
				}
			}
			else if (c == '[')
			{
				// SkipBracket returns the next position itself, so continue bypasses the shared
				// increment.
				start = RuntimeContext.SkipBracket(chars, start, end, (StringBuilder)null, true);
				continue;
			}
			else if (c == '\\')
			{
				start++;
				if (start < end)
				{
					builder.Append(chars[start]);
				}
			}
			else
			{
				builder.Append(c);
			}
			start++;
		}
		// The final part is always added, even if empty, so textParts has at least one entry.
		if (builder.Length > 0)
		{
			parts.Add(builder.ToString());
		}
		else
		{
			parts.Add(null);
		}
		textParts = new char[parts.Count][];
		totalLength = 0;
		for (int i = 0; i < textParts.Length; i++)
		{
			string part = (string)parts[i];
			if (part != null)
			{
				textParts[i] = part.ToCharArray();
				totalLength += textParts[i].Length;
			}
		}
		if (codes != null)
		{
			segmentCodes = new int[codes.Count];
			segmentPartIndexes = new int[segmentCodes.Length];
			segmentOffsets = new int[segmentCodes.Length];
			for (int i = 0; i < segmentCodes.Length; i++)
			{
				segmentPartIndexes[i] = (int)partIndexes[i];
				segmentOffsets[i] = (int)offsets[i];
				segmentCodes[i] = (int)codes[i];
			}
		}
	}

	public override FormatBuffer FormatValue(FormatOutput output, TypeCode typeCode, object value)
	{
		return FormatValueCore(output, typeCode, value, false);
	}

	internal FormatBuffer FormatValueCore(FormatOutput output, TypeCode typeCode, object value, bool literalOnly)
	{
		FormatBuffer buffer = base.FormatCore(output, typeCode, value);
		if (buffer.GetKind() != FormatKind.Unformatted)
		{
			return buffer;
		}
		switch (typeCode)
		{
		case TypeCode.Boolean:
			FormatText(output, value.ToString().ToUpper(), buffer, literalOnly);
			break;
		case TypeCode.Int32:
			FormatNumber(output, (double)(int)value, buffer, literalOnly);
			break;
		case TypeCode.Double:
			FormatNumber(output, (double)value, buffer, literalOnly);
			break;
		case TypeCode.DateTime:
			ToSerialDate((DateTime)value);
			FormatNumber(output, ToSerialDate((DateTime)value), buffer, literalOnly);
			break;
		default:
			FormatText(output, value.ToString(), buffer, literalOnly);
			break;
		}
		return buffer;
	}

	private void FormatNumber(FormatOutput output, double value, FormatBuffer buffer, bool literalOnly)
	{
		if (IsSingleSection())
		{
			// A format without '@' shows only its first part, prefixed by a minus sign for
			// negative numbers.
			ApplySign(buffer, value < 0d);
			return;
		}
		// Otherwise the number is rendered with the general format, or as an empty string when
		// literalOnly is set.
		WriteText(buffer, literalOnly ? "" : ((FormatSection)RuntimeContext.Current().GetGeneralFormat()).FormatCore(output, TypeCode.Double, value).GetText());
	}

	private void FormatText(FormatOutput output, string value, FormatBuffer buffer, bool literalOnly)
	{
		if (IsSingleSection())
		{
			if (!literalOnly)
			{
				WriteText(buffer, value);
				return;
			}
			ApplySign(buffer, false);
			return;
		}
		if (segmentCodes != null)
		{
			buffer.SetSegments(segmentCodes);
		}
		char[] valueChars = value.ToCharArray();
		// For example, parts "(" and ")" with value "ab" need 2 + 2 * 1 = 4 chars, which gives
		// "(ab)".
		char[] result = new char[totalLength + valueChars.Length * (textParts.Length - 1)];
		writePosition = 0;
		segmentIndex = 0;
		AppendPart(result, 0, buffer);
		for (int i = 1; i < textParts.Length; i++)
		{
			Array.Copy(valueChars, 0, result, writePosition, valueChars.Length);
			writePosition += valueChars.Length;
			AppendPart(result, i, buffer);
		}
		buffer.SetText(FormatKind.Text, result);
	}

	private void WriteText(FormatBuffer buffer, string text)
	{
		buffer.SetSegments(null);
		buffer.SetColor(Color.Empty);
		buffer.SetText(FormatKind.Text, text);
	}

	private void ApplySign(FormatBuffer buffer, bool negative)
	{
		if (segmentCodes != null)
		{
			buffer.SetSegments(segmentCodes);
			for (int i = 0; i < segmentCodes.Length; i++)
			{
				// A leading minus shifts every segment one position to the right.
				buffer.SetSegmentOffset(i, negative ? (1 + segmentOffsets[i]) : segmentOffsets[i]);
			}
		}
		char[] text;
		if (negative)
		{
			if (textParts[0] != null)
			{
				text = new char[textParts[0].Length + 1];
				Array.Copy(textParts[0], 0, text, 1, textParts[0].Length);
				text[0] = '-';
			}
			else
			{
				text = new char[] { '-' };
			}
		}
		else if (textParts[0] != null)
		{
			text = textParts[0];
		}
		else
		{
			text = new char[0];
		}
		buffer.SetText(FormatKind.Text, text);
	}

	private void AppendPart(char[] target, int partIndex, FormatBuffer buffer)
	{
		if (segmentCodes != null)
		{
			// Segments recorded for this part are placed at writePosition plus their offset within
			// the part, before the part is copied. Tokenize appended them in ascending part order,
			// so one forward pass finds them all.
			while (segmentIndex < segmentPartIndexes.Length && segmentPartIndexes[segmentIndex] == partIndex)
			{
				buffer.SetSegmentOffset(segmentIndex, writePosition + segmentOffsets[segmentIndex]);
				segmentIndex++;
			}
		}
		char[] part = textParts[partIndex];
		if (part != null)
		{
			Array.Copy(part, 0, target, writePosition, part.Length);
			writePosition += part.Length;
		}
	}

	public override FormatKind SectionKind()
	{
		return FormatKind.Text;
	}

	public override void Accept(FormatOptions options)
	{
	}
}
