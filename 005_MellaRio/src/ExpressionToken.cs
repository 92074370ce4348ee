/*
 * Parses a format section containing date and time codes into an ordered list of nodes, then
 * renders a date by concatenating their output. Parse scans the pattern once: runs of date and
 * time letters become DateTimeFormatter patterns, and fill or spacing codes become ConstantToken
 * parts whose offsets are collected into segmentLengths. Markers such as AM/PM, fractional
 * seconds, bracketed units, five M's and three or more A's become their own formatter objects.
 * Parse also sets the rounding step, latestRoundableDate, isTrimmed and hasTimePart, all of which
 * Format reads.
 */
using System;
using System.Collections;
using System.Text;

internal partial class ExpressionToken : CultureFormatterBase
{
	/// <summary>
	/// Option bit set through SetOption when an AM/PM marker is found; after the scan Parse reads
	/// it with HasOption to pick the hour letter case for every date-time run.
	/// </summary>
	private const short AmPmFlag = 128;

	internal ExpressionToken(FormatContext bcm, string btk)
		: base(bcm, btk)
	{
	}

	/// <summary>
	/// Holds the offsets reported by every ConstantToken, in pattern order; Parse leaves it
	/// unassigned when no constant reports any.
	/// </summary>
	internal override int[] GetSegmentLengths
	{
		get
		{
			return segmentLengths;
		}
	}

	/// <summary>
	/// Rounds the date when asked, lets the base class try first, and only when that yields
	/// FUNCTION builds the text itself from the nodes, passing round as false so nothing is rounded
	/// twice.
	/// </summary>
	internal override FormattedResult Format(CellContext context, DateTime date, double value, bool round)
	{
		if (round && roundingMilliseconds != 0 && HasTimePart)
		{
			// DateTime.AddMilliseconds throws past DateTime.MaxValue, so dates within
			// roundingMilliseconds of it are formatted unrounded; a FUNCTION result is then
			// replaced by the context's overflow text.
			if (date.CompareTo(latestRoundableDate) > 0)
			{
				FormattedResult unrounded = base.Format(context, date, value, round);
				if (unrounded.GetValueType() == CellValueType2.FUNCTION)
					unrounded.SetValue(context.GetOverflowText());
				return unrounded;
			}

			// Shifts by half the smallest shown unit: 500 ms with whole seconds, 50 with one
			// fraction digit, 5 with two.
			date = date.AddMilliseconds(roundingMilliseconds);
		}

		// Any result other than FUNCTION is returned as the base class produced it.
		FormattedResult tokens = base.Format(context, date, value, false);
		if (tokens.GetValueType() != CellValueType2.FUNCTION)
			return tokens;

		if (segmentLengths != null)
			tokens.SetValue(segmentLengths);

		StringBuilder text = new StringBuilder();
		int position = 0;
		// Constants are written through AppendConstant, which also receives and returns the
		// running position; every other node formats the same date and value, and its text is
		// appended.
		for (int i = 0; i < nodes.Length; i++)
		{
			if (nodes[i].GetNodeType() == CellValueType2.CONSTANT)
			{
				position = AppendConstant(tokens, ((ConstantToken)nodes[i]).Evaluate(context, TypeCode.Double, 0d), text, position);
			}
			else
			{
				FormattedResult part = ((CultureFormatterBase)nodes[i]).Format(context, date, value, false);
				text.Append(part.GetText());
			}
		}

		tokens.SetValue(CellValueType2.NUMBER, text.ToString());
		return tokens;
	}

	/// <summary>
	/// Rebuilds nodes, segmentLengths and the flags from scratch for the given slice of the
	/// pattern; the rounding step starts at 500 ms and can only shrink.
	/// </summary>
	protected override void Parse(char[] format, int start, int end)
	{
		isTrimmed = false;
		hasTimePart = false;
		roundingMilliseconds = 500;
		bool inDateTime = false;
		bool inConstant = false;
		ArrayList parts = new ArrayList(3);
		ArrayList offsets = new ArrayList(3);
		StringBuilder sb = new StringBuilder(end - start);

		// CopyPattern writes the slice into the builder, and the scan then works on that copy,
		// indexed from zero.
		CopyPattern(format, start, end, sb);
		format = sb.ToString().ToCharArray();
		sb.Length = 0;
		start = 0;
		end = format.Length;

		while (start < end)
		{
			char c = format[start];
			switch (c)
			{
				case 'G':
				case 'H':
				case 'd':
				case 'g':
				case 'h':
				case 'm':
				case 's':
				case 'y':
					// A date letter ends any pending constant, so the constant's text does not
					// merge into the date pattern.
					if (inConstant)
					{
						AddConstant(parts, offsets, sb);
						inConstant = false;
					}
					inDateTime = true;
					sb.Append(format[start]);
					start++;
					break;

				// These codes take the next character, if any, along with them, as their argument.
				case '*':
				case '_':
					// Closes the current date-time run as a plain string part before the
					// two-character code starts a constant.
					if (inDateTime)
					{
						parts.Add(sb.ToString());
						sb.Length = 0;
						inDateTime = false;
					}
					inConstant = true;
					sb.Append(format[start]);
					start++;
					if (start < end)
					{
						sb.Append(format[start]);
						start++;
					}
					break;

				case '.':
					// A dot directly after 's' starts fractional seconds: the zeros are counted
					// and become a SkipNode. With no zeros, the dot is consumed and kept as
					// literal text.
					if (start > 0 && format[start - 1] == 's')
					{
						start++;
						int fractionStart = start;
						while (start < end && format[start] == '0')
							start++;

						if (start > fractionStart)
						{
							int digits = start - fractionStart;
							AddFormatter(parts, offsets, sb, inDateTime, inConstant, new SkipNode(Context, null, null, digits));
							inDateTime = false;
							inConstant = false;
							// For example, "ss.000" gives three digits, which turns rounding off
							// entirely, while "ss.0" caps the step at 50 ms.
							switch (digits)
							{
								case 1:
									roundingMilliseconds = Math.Min(50, roundingMilliseconds);
									break;
								case 2:
									roundingMilliseconds = Math.Min(5, roundingMilliseconds);
									break;
								default:
									roundingMilliseconds = 0;
									break;
							}
						}
						else
							sb.Append('.');
					}
					else
					{
						sb.Append('.');
						start++;
					}
					break;

				case 'A':
				case 'a':
					// Each form needs at least two more characters: "A/P" uses one-character AM
					// and PM texts, "AM/PM" uses two-character ones. Anything unmatched falls
					// through to AppendLiteral.
					if (start + 2 < format.Length)
					{
						char next = format[start + 1];
						if (next == '/')
						{
							char third = format[start + 2];
							if (third == 'p' || third == 'P')
							{
								AddFormatter(parts, offsets, sb, inDateTime, inConstant, new AmPmFormatter(Context, null, null, new String(format, start, 1), new String(format, start + 2, 1)));
								inDateTime = false;
								inConstant = false;
								start += 3;
								SetOption(AmPmFlag, true);
								break;
							}
						}
						else if (next == 'M' || next == 'm')
						{
							if (format[start + 2] == '/' && start + 4 < format.Length
								&& (format[start + 3] == 'p' || format[start + 3] == 'P')
								&& (format[start + 4] == 'm' || format[start + 4] == 'M'))
							{
								AddFormatter(parts, offsets, sb, inDateTime, inConstant, new AmPmFormatter(Context, null, null, new String(format, start, 2), new String(format, start + 3, 2)));
								inDateTime = false;
								inConstant = false;
								SetOption(AmPmFlag, true);
								start += 5;
								break;
							}
						}
						else if (next == 'A' || next == 'a')
						{
							int last = start + 2;
							while (last < format.Length && (format[last] == 'A' || format[last] == 'a'))
								last++;

							// Needs three or more A's in a row; the flag is true from four, so
							// "AAA" passes false and "AAAA" passes true.
							if (last - start > 2)
							{
								AddFormatter(parts, offsets, sb, inDateTime, inConstant, new NumericCellFormatter(Context, null, null, last - start > 3));
								inDateTime = false;
								inConstant = false;
								start = last;
								break;
							}
						}
					}
					start = AppendLiteral(format, start, format.Length, sb);
					break;

				case 'M':
					{
						int first = start;
						start++;
						while (start < end && format[start] == 'M')
							start++;

						// Only a run of exactly five M's gets its own formatter; shorter or longer
						// runs stay in the date-time pattern.
						if (start - first == 5)
						{
							AddFormatter(parts, offsets, sb, inDateTime, inConstant, new MonthInitialFormatter(Context, null, null));
							inDateTime = false;
							inConstant = false;
						}
						else
						{
							if (inConstant)
							{
								AddConstant(parts, offsets, sb);
								inConstant = false;
							}
							inDateTime = true;
							for (; first < start; first++)
								sb.Append('M');
						}
						break;
					}

				case '[':
					{
						int unit = -1;
						if (start + 1 < end)
						{
							switch (format[start + 1])
							{
								case 'H':
								case 'h':
									unit = 0;
									break;
								case 'M':
								case 'm':
									unit = 1;
									break;
								case 'S':
								case 's':
									unit = 2;
									break;
							}
						}

						if (unit <= -1)
						{
							start = Context.AppendBracket(format, start, end, sb, false);
						}
						else
						{
							// The length counts from after the first unit letter up to and
							// including the ']': "[h]" gives 1, and "[hh]" gives 2.
							isTrimmed = true;
							start += 2;
							int unitStart = start;
							while (start < end && format[start] != ']')
								start++;

							start++;
							AddFormatter(parts, offsets, sb, inDateTime, inConstant, new RangeNode(Context, null, null, unit, start - unitStart));
							inDateTime = false;
							inConstant = false;
						}
						break;
					}

				// Matched only when followed by the second AmText character, '/', and the first
				// two PmText characters; otherwise the character is kept as plain text.
				case '\u4E0A':
					if (start + 4 < format.Length
						&& format[start + 1] == FormulaSymbols.AmText[1]
						&& format[start + 2] == '/'
						&& format[start + 3] == FormulaSymbols.PmText[0]
						&& format[start + 4] == FormulaSymbols.PmText[1])
					{
						AddFormatter(parts, offsets, sb, inDateTime, inConstant, new AmPmFormatter(Context, null, null, new String(format, start, 2), new String(format, start + 3, 2)));
						inDateTime = false;
						inConstant = false;
						SetOption(AmPmFlag, true);
						start += 5;
					}
					else
					{
						sb.Append(format[start]);
						start++;
					}
					break;

				default:
					start = AppendLiteral(format, start, end, sb);
					break;
			}
		}

		// Literal text scanned while a date-time run was open went into the same builder, so it
		// becomes part of that run's pattern.
		if (inDateTime)
		{
			parts.Add(sb.ToString());
		}
		else if (inConstant)
		{
			AddConstant(parts, offsets, sb);
			inConstant = false;
		}
		else if (sb.Length > 0)
		{
			// Trailing literal text attaches as a suffix to the last part, or becomes the only
			// part when nothing else was parsed.
			if (parts.Count > 0)
				((CellFormatterBase)parts[parts.Count - 1]).SetSuffix(Unescape(sb));
			else
				parts.Add(sb.ToString());
		}

		if (parts.Count > 0)
		{
			nodes = new FormulaNode[parts.Count];
			for (int i = 0; i < nodes.Length; i++)
			{
				if (parts[i] is string)
				{
					string pattern = (string)parts[i];
					char[] chars = pattern.ToCharArray();
					// The hour case is chosen only after the whole scan, so runs that come before
					// an AM/PM marker are also switched to 'h'; without a marker every 'h' becomes
					// 'H'.
					if (HasOption(AmPmFlag))
					{
						if (FormatBase.ReplaceChar(chars, 0, chars.Length, 'H', 'h'))
							pattern = new String(chars);
					}
					else if (FormatBase.ReplaceChar(chars, 0, chars.Length, 'h', 'H'))
					{
						pattern = new String(chars);
					}

					nodes[i] = new DateTimeFormatter(Context, pattern, false);
					if (!hasTimePart)
						hasTimePart = pattern.IndexOfAny(new char[] { 'H', 'h', 'm', 's' }) >= 0;
				}
				else
				{
					nodes[i] = (FormulaNode)parts[i];
					// Only nodes of type NUMBER contribute their own HasTimePart; a string run
					// counts when its pattern contains H, h, m or s.
					if (!hasTimePart && nodes[i].GetNodeType() == CellValueType2.NUMBER)
						hasTimePart = ((CultureFormatterBase)nodes[i]).HasTimePart;
				}
			}
		}

		if (offsets.Count > 0)
		{
			segmentLengths = new int[offsets.Count];
			for (int i = 0; i < segmentLengths.Length; i++)
				segmentLengths[i] = (int)offsets[i];
		}

		// Format only uses latestRoundableDate when rounding is on, so it is computed only when
		// the step is positive.
		if (roundingMilliseconds > 0)
			latestRoundableDate = DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
	}

	private void AddFormatter(ArrayList parts, ArrayList offsets, StringBuilder text,
			   bool inDateTime, bool inConstant, CellFormatterBase formatter)
	{
		if (inDateTime)
		{
			parts.Add(text.ToString());
			text.Length = 0;
		}
		else if (inConstant)
		{
			AddConstant(parts, offsets, text);
		}
		else if (text.Length > 0)
		{
			formatter.SetPrefix(Unescape(text));
		}

		parts.Add(formatter);
	}

	/// <summary>
	/// Consumes and clears the builder, and appends every offset the new constant reports to the
	/// shared list in order.
	/// </summary>
	private void AddConstant(ArrayList parts, ArrayList offsets, StringBuilder text)
	{
		ConstantToken constant = new ConstantToken(Context, text.ToString());
		text.Length = 0;
		parts.Add(constant);

		int[] indexes = constant.Offsets;
		for (int i = 0; i < indexes.Length; i++)
		{
			int index = indexes[i];
			offsets.Add(index);
		}
	}

	/// <summary>
	/// Removes paired double quotes and keeps their contents as written. A backslash outside quotes
	/// is dropped, and the following character is kept unexamined: a, backslash, quote, b yields
	/// a"b. An unclosed quote loses only its opening mark, and the builder is cleared before
	/// returning.
	/// </summary>
	private string Unescape(StringBuilder text)
	{
		int index = 0;
		while (index < text.Length)
		{
			char c = text[index];
			if (c == '"')
			{
				text.Remove(index, 1);
				while (index < text.Length && text[index] != '"')
					index++;

				if (index < text.Length)
				{
					text.Remove(index, 1);
					index--;
				}
			}
			else if (c == '\\')
			{
				text.Remove(index, 1);
			}
			index++;
		}

		string result = text.ToString();
		text.Length = 0;
		return result;
	}

	/// <summary>
	/// True once Parse has seen a bracketed H, M or S unit.
	/// </summary>
	public override bool IsTrimmed
	{
		get
		{
			return isTrimmed;
		}
	}

	public override bool HasTimePart
	{
		get
		{
			return hasTimePart;
		}
	}

	/// <summary>
	/// Always NUMBER, whatever the nodes produce.
	/// </summary>
	public override CellValueType2 ResultType
	{
		get
		{
			return CellValueType2.NUMBER;
		}
	}

	/// <summary>
	/// Passes the settings on to each parsed node in pattern order.
	/// </summary>
	public override void ApplySettings(FormatSettings arr)
	{
		foreach (FormulaNode token in nodes)
			token.UpdateSettings(arr);
	}
}
