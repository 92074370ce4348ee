/// <summary>
/// Splits a format pattern at each '@' into literal pieces and records fill directives, then
/// formats values against those pieces. Text values (booleans upper-cased, decimals and other types
/// via ToString) are copied into every '@' gap. Numbers and dates are formatted by another
/// evaluator, unless the pattern has no '@', in which case the literal itself is written with an
/// optional '-' prefix. Parse must fill segments before any formatting call. FormatText resets the
/// writePosition and fillIndex cursors, and WriteSegment advances them.
/// </summary>
internal class FormatFraction : FormatEvaluator
{
	/// <summary>
	/// One entry per '@'-delimited piece, with null for an empty piece; a pattern with n '@' signs
	/// yields n+1 entries, so "a@b" gives ["a","b"] and "@" gives [null,null].
	/// </summary>
	private char[][] segments;
	private int totalLength;
	/// <summary>
	/// The three arrays run in parallel, one entry per directive: the piece index, the offset
	/// inside that piece, and the code from FormatWriter.acyk; all stay null when the pattern has
	/// none.
	/// </summary>
	private int[] fillSegments;
	private int[] fillOffsets;
	private int[] fillCodes;
	private int writePosition;
	private int fillIndex;

	internal FormatFraction(FormatContext A_0, string A_1) : base(A_0, A_1)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] ArgumentPositions()
	{
		return fillCodes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalLength()
	{
		return totalLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLiteral()
	{
		// True exactly when the pattern contained no '@'.
		return segments.Length < 2;
	}

	protected override void Parse(char[] pattern, int start, int end)
	{
		System.Collections.ArrayList parts = new System.Collections.ArrayList(3);
		System.Collections.ArrayList fillPartList = null;
		System.Collections.ArrayList fillOffsetList = null;
		System.Collections.ArrayList fillCodeList = null;
		System.Text.StringBuilder current = new System.Text.StringBuilder(end - start);
		int pos = start;
		while (pos < end)
		{
			char ch = pattern[pos];
			switch (ch)
			{
			// Quoted text is copied verbatim; the closing quote is skipped by the increment at the
			// loop end, and an unclosed quote runs to the end of the pattern.
			case '"':
				pos++;
				while (pos < end && pattern[pos] != '"')
				{
					current.Append(pattern[pos]);
					pos++;
				}
				break;
			case '@':
				if (current.Length > 0)
				{
					parts.Add(current.ToString());
					current.Length = 0;
				}
				else
				{
					parts.Add(null);
				}
				break;
			// acza returns the position after the bracketed section, so continue skips the
			// loop-end increment.
			case '[':
				pos = CharBufferFactory.acza(pattern, pos, end, (System.Text.StringBuilder)null, true);
				continue;
			case '\\':
				pos++;
				if (pos < end)
				{
					current.Append(pattern[pos]);
				}
				break;
			// The directive's fill character is the following pattern character, which is
			// consumed; a trailing '*' or '_' is dropped. For example, "ab*x@" records piece 0 at
			// offset 2.
			case '*':
			case '_':
				if (pos + 1 < end)
				{
					if (fillPartList == null)
					{
						fillPartList = new System.Collections.ArrayList(3);
						fillOffsetList = new System.Collections.ArrayList(3);
						fillCodeList = new System.Collections.ArrayList(3);
					}
					fillPartList.Add(parts.Count);
					fillOffsetList.Add(current.Length);
					fillCodeList.Add(FormatWriter.acyk(pattern[pos] == '*', current.Length, pattern[pos + 1]));
					pos++;
				}
				break;
			default:
				current.Append(ch);
				break;
			}
			pos++;
		}
		// The remainder always becomes the last piece, even when it is empty.
		if (current.Length > 0)
		{
			parts.Add(current.ToString());
		}
		else
		{
			parts.Add(null);
		}
		segments = new char[parts.Count][];
		totalLength = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			string part = (string)parts[i];
			if (part != null)
			{
				segments[i] = part.ToCharArray();
				totalLength += segments[i].Length;
			}
		}
		if (fillCodeList == null)
		{
			return;
		}
		fillCodes = new int[fillCodeList.Count];
		fillSegments = new int[fillCodes.Length];
		fillOffsets = new int[fillCodes.Length];
		for (int i = 0; i < fillCodes.Length; i++)
		{
			fillSegments[i] = (int)fillPartList[i];
			fillOffsets[i] = (int)fillOffsetList[i];
			fillCodes[i] = (int)fillCodeList[i];
		}
	}

	public override FormatWriter Format(FormatSource A_0, System.TypeCode A_1, object A_2)
	{
		return FormatValue(A_0, A_1, A_2, false);
	}

	internal FormatWriter FormatValue(FormatSource context, System.TypeCode typeCode, object value, bool suppressValue)
	{
		// Only an Unresolved result from the base evaluator is formatted here; any other result is
		// returned as is.
		FormatWriter result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		if (result.acym() != OutputKind.Unresolved)
		{
			return result;
		}
		if (typeCode == System.TypeCode.Boolean)
		{
			FormatText(context, value.ToString().ToUpper(), result, suppressValue);
		}
		else if (typeCode == System.TypeCode.Int32)
		{
			FormatNumber(context, (int)value, result, suppressValue);
		}
		else
		{
			switch (typeCode)
			{
			case System.TypeCode.Double:
				FormatNumber(context, (double)value, result, suppressValue);
				break;
			case System.TypeCode.DateTime:
				FormatNumber(context, this.__n5feceb66ffc86f38d952786c((System.DateTime)value), result, suppressValue);
				break;
			case System.TypeCode.Decimal:
			default:
				FormatText(context, value.ToString(), result, suppressValue);
				break;
			}
		}
		return result;
	}

	private void FormatNumber(FormatSource context, double value, FormatWriter writer, bool suppressValue)
	{
		// With no '@', the literal is written and only the value's sign matters.
		if (IsLiteral())
		{
			WriteLiteral(writer, value < 0d);
			return;
		}
		SetPlainText(writer, suppressValue ? "" : ((FormatEvaluator)CharBufferFactory.aczb().mgh()).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, value).acyo());
	}

	private void FormatText(FormatSource context, string text, FormatWriter writer, bool suppressValue)
	{
		if (IsLiteral())
		{
			if (!suppressValue)
			{
				SetPlainText(writer, text);
				return;
			}
			WriteLiteral(writer, false);
			return;
		}
		if (fillCodes != null)
		{
			writer.acyk(fillCodes);
		}
		char[] textChars = text.ToCharArray();
		// One copy of the text goes into each gap. For example, pieces ["x","y"] and text "ab"
		// give a size of 2 + 2×1 = 4, producing "xaby".
		char[] buffer = new char[totalLength + textChars.Length * (segments.Length - 1)];
		writePosition = 0;
		fillIndex = 0;
		WriteSegment(buffer, 0, writer);
		for (int i = 1; i < segments.Length; i++)
		{
			System.Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);
			writePosition += textChars.Length;
			WriteSegment(buffer, i, writer);
		}
		writer.acyk(OutputKind.Text, buffer);
	}

	private void SetPlainText(FormatWriter writer, string text)
	{
		writer.acyk((int[])null);
		writer.acyk(System.Drawing.Color.Empty);
		writer.acyk(OutputKind.Text, text);
	}

	private void WriteLiteral(FormatWriter writer, bool negative)
	{
		if (fillCodes != null)
		{
			writer.acyk(fillCodes);
			for (int i = 0; i < fillCodes.Length; i++)
			{
				// A negative literal is written with a leading '-', so every fill position shifts
				// right by one.
				writer.acyk(i, negative ? 1 + fillOffsets[i] : fillOffsets[i]);
			}
		}
		char[] output;
		if (!negative)
		{
			output = segments[0] != null ? segments[0] : new char[0];
		}
		else if (segments[0] != null)
		{
			output = new char[segments[0].Length + 1];
			System.Array.Copy(segments[0], 0, output, 1, segments[0].Length);
			output[0] = '-';
		}
		else
		{
			output = new char[] { '-' };
		}
		writer.acyk(OutputKind.Text, output);
	}

	private void WriteSegment(char[] buffer, int index, FormatWriter writer)
	{
		if (fillCodes != null)
		{
			// Directives are recorded in piece order, so this loop emits those of the current
			// piece as absolute buffer positions; calls must come with increasing index.
			while (fillIndex < fillSegments.Length && fillSegments[fillIndex] == index)
			{
				writer.acyk(fillIndex, writePosition + fillOffsets[fillIndex]);
				fillIndex++;
			}
		}
		char[] segment = segments[index];
		if (segment != null)
		{
			System.Array.Copy(segment, 0, buffer, writePosition, segment.Length);
			writePosition += segment.Length;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override OutputKind __n4e07408562bedb8b60ce05c1()
	{
		return OutputKind.Text;
	}

	public override void Accept(FormatOptions A_0)
	{
	}
}
