/*
 * Parses a fraction number format such as "# ?/8" into separate formatters for the whole part,
 * numerator and denominator, then renders doubles as a whole number plus a fraction. Parse scans
 * the normalized format once to find where the integer digits end, where the slash is, and whether
 * question-mark padding applies. It then builds each part in order, along with an extra padded
 * format for values that have no fraction. The field fixedDenominator links parsing to output: a
 * positive value is a literal denominator, and a negative value is minus the count of denominator
 * placeholders. RoundValue, Format and FindDenominator all read it.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatParser : NumberFormatBase
{
	internal NumberFormatParser(FormatContext context, string format) : base(context, format)
	{
	}

	private static string PaddingText
	{
		get { return RecordTableEnumerator.b("", 0); }
	}

	internal override int[] GetCodes()
	{
		return codes;
	}

	protected override void Parse(char[] chars, int index, int end)
	{
		// The format is normalized into a fresh char array first, so every index below refers to
		// the normalized text and not the caller's array.
		StringBuilder buffer = new StringBuilder(end - index);
		NormalizeFormat(chars, index, end, buffer);
		chars = buffer.ToString().ToCharArray();
		index = 0;
		end = chars.Length;
		buffer.Length = 0;

		int integerEnd = -1;
		int slash = -1;
		int last = -1;
		bool padded = false;
		bool wholePadded = false;
		bool onlyQuestionMarks = false;

		// First pass: a placeholder that follows a gap after earlier placeholders marks
		// integerEnd. For "# ?/?", integerEnd becomes 1, padded becomes true, and the slash then
		// sets wholePadded and stops the scan.
		while (index < end)
		{
			char ch = chars[index];
			if (ch == '#' || ch == '0')
			{
				if (last > 0 && last < index)
				{
					integerEnd = last;
					padded = false;
				}
				index++;
				last = index;
			}
			else if (ch == '/')
			{
				slash = index;
				if (integerEnd < 0)
				{
					padded = false;
					index = end;
				}
				else if (padded)
				{
					wholePadded = true;
					index = end;
				}
				else
				{
					// Scans the denominator to decide padding. padded becomes true only when
					// wholePadded is set and no '#' or '0' appeared before the first '?'.
					index++;
					last = -1;
					onlyQuestionMarks = true;
					while (index < end)
					{
						char next = chars[index];
						if (next == '#' || next == '0')
						{
							index++;
							last = index;
							if (!wholePadded)
							{
								onlyQuestionMarks = false;
							}
						}
						else if (next == '?')
						{
							wholePadded = true;
							index++;
							last = index;
						}
						else if (last <= -1)
						{
							index = FormatSection.SkipLiteral(chars, index, end);
						}
						else if (next > '0' && next <= '9')
						{
							index++;
							last = index;
						}
						else
						{
							index = end;
						}
					}
					if (wholePadded && onlyQuestionMarks)
					{
						padded = true;
					}
				}
			}
			else if (ch == '?')
			{
				if (last > 0 && last < index)
				{
					integerEnd = last;
				}
				padded = true;
				index++;
				last = index;
			}
			else
			{
				index = FormatSection.SkipLiteral(chars, index, end);
			}
		}

		// From here padded implies wholePadded, and both require integerEnd > -1, so whole is
		// always built before any padded branch appends to it.
		bool simple = true;
		bool hasZero = false;
		StringBuilder whole = null;
		bool wholeSimple = true;
		ArrayList codeList = new ArrayList();
		int placeholders = 0;
		last = -1;
		index = 0;

		if (integerEnd > -1)
		{
			buffer.Length = 0;
			while (index < integerEnd)
			{
				char ch = chars[index];
				switch (ch)
				{
					case '?':
						buffer.Append('?');
						simple = false;
						last = index + 1;
						index++;
						break;
					case '[':
						index = Context.ParseBracket(chars, index, end, buffer, false);
						break;
					case '_':
					case '*':
						simple = false;
						buffer.Append(ch);
						index++;
						if (index < end)
						{
							buffer.Append(chars[index]);
							index++;
						}
						break;
					case '#':
						if (last > -1 && last < index)
						{
							simple = false;
						}
						buffer.Append(hasZero ? '0' : '#');
						last = index + 1;
						index++;
						break;
					case '0':
						if (last > -1 && last < index)
						{
							simple = false;
						}
						hasZero = true;
						buffer.Append('0');
						last = index + 1;
						index++;
						break;
					default:
						index = AppendLiteral(chars, index, end, buffer);
						break;
				}
			}

			// The whole-only format is the integer text followed by a space. Later steps extend it
			// so a value with no fraction lines up with mixed-fraction output.
			if (wholePadded)
			{
				whole = new StringBuilder(chars.Length);
				whole.Append(buffer.ToString());
				// With no '0' in the integer part, the last integer placeholder is forced to '0'
				// so a zero whole part still shows a digit.
				if (!hasZero)
				{
					whole[integerEnd - 1] = '0';
				}
				whole.Append(' ');
				wholeSimple = simple;
			}
			else if (!hasZero)
			{
				buffer[integerEnd - 1] = '0';
			}

			// A part with no '?', '_', '*' or separated digits uses the simpler formatter.
			// Otherwise a token formatter is used, and its codes are collected in codeList.
			if (simple)
			{
				integerFormat = new ScientificNumberFormatter(Context, buffer.ToString());
			}
			else
			{
				FormatTokens integerTokens = new FormatTokens(Context, buffer.ToString());
				AddCodes(integerTokens.GetCodes(), codeList);
				integerFormat = integerTokens;
				wholeNumberCodes = integerTokens.GetCodes();
			}
		}

		simple = true;
		hasZero = false;
		buffer.Length = 0;
		last = -1;

		while (index < slash)
		{
			char ch = chars[index];
			switch (ch)
			{
				case '?':
					buffer.Append('?');
					simple = false;
					if (padded)
					{
						whole.Append(' ');
					}
					last = buffer.Length;
					index++;
					break;
				case '[':
					index = Context.ParseBracket(chars, index, end, buffer, false);
					break;
				case '_':
				case '*':
					simple = false;
					buffer.Append(ch);
					if (padded)
					{
						wholeSimple = false;
						whole.Append(ch);
					}
					index++;
					if (index < end)
					{
						buffer.Append(chars[index]);
						if (padded)
						{
							whole.Append(chars[index]);
						}
						index++;
					}
					break;
				// Before any '0', '#' adds nothing and stores its insert position as -(length +
				// 2), so a position of 0 stays distinguishable from "unset". For "##" at buffer
				// start, last is -2 and '0' is later inserted at index 0.
				case '#':
					if (hasZero)
					{
						buffer.Append('0');
					}
					else
					{
						last = -buffer.Length - 2;
					}
					index++;
					break;
				case '0':
					hasZero = true;
					buffer.Append('0');
					if (padded)
					{
						wholeSimple = false;
						whole.Append(PaddingText);
					}
					index++;
					break;
				default:
					if (padded)
					{
						wholeSimple = false;
						AppendPadding(chars, index, end, whole);
					}
					index = AppendLiteral(chars, index, end, buffer);
					break;
			}
		}

		// The numerator must show at least one digit: either the last '?' becomes '0', or a '0' is
		// inserted where the leading '#' run was.
		if (!hasZero)
		{
			if (last > 0)
			{
				buffer[last - 1] = '0';
			}
			else if (last < -1)
			{
				buffer.Insert(-last - 2, '0');
			}
		}

		if (simple)
		{
			numeratorFormat = new ScientificNumberFormatter(Context, buffer.ToString());
		}
		else
		{
			FormatTokens numeratorTokens = new FormatTokens(Context, buffer.ToString());
			AddCodes(numeratorTokens.GetCodes(), codeList);
			numeratorFormat = numeratorTokens;
		}

		if (padded)
		{
			whole.Append(PaddingText);
		}

		simple = true;
		hasZero = false;
		buffer.Length = 0;
		last = -1;
		fixedDenominator = 0;
		placeholders = 0;
		index++;

		// Digits 1–9 right after the slash, or right after each other, build a literal
		// denominator. In "?/16", '1' gives 1 and '6' gives 16. A following '0' multiplies it, so
		// "?/10" gives 10.
		while (index < end)
		{
			char ch = chars[index];
			switch (ch)
			{
				case '?':
					// A placeholder separated from the previous one by a gap gets PaddingText
					// instead of counting as another denominator digit.
					if (last > -1 && last < index)
					{
						buffer.Append(PaddingText);
					}
					else
					{
						buffer.Append('?');
						placeholders++;
						simple = false;
						if (wholePadded)
						{
							whole.Append(' ');
						}
						last = index + 1;
					}
					index++;
					break;
				case '[':
					index = Context.ParseBracket(chars, index, end, buffer, false);
					break;
				case '_':
				case '*':
					simple = false;
					buffer.Append(ch);
					if (wholePadded)
					{
						wholeSimple = false;
						whole.Append(ch);
					}
					index++;
					if (index < end)
					{
						buffer.Append(chars[index]);
						if (wholePadded)
						{
							whole.Append(chars[index]);
						}
						index++;
					}
					break;
				case '#':
					if (last > -1 && last < index)
					{
						buffer.Append(PaddingText);
					}
					else
					{
						buffer.Append(hasZero ? '0' : '#');
						placeholders++;
						last = index + 1;
					}
					index++;
					break;
				case '0':
					if (last > -1 && last < index)
					{
						buffer.Append(PaddingText);
					}
					else
					{
						hasZero = true;
						buffer.Append('0');
						placeholders++;
						if (fixedDenominator > 0)
						{
							fixedDenominator *= 10;
						}
						last = index + 1;
					}
					if (wholePadded)
					{
						wholeSimple = false;
						whole.Append(PaddingText);
					}
					index++;
					break;
				default:
					if ((last < 0 || last == index) && ch > '0' && ch <= '9')
					{
						if (fixedDenominator > 0)
						{
							fixedDenominator = fixedDenominator * 10 + (ch - '0');
						}
						else
						{
							fixedDenominator = ch - '0';
						}
						buffer.Append(ch);
						last = index + 1;
						index++;
					}
					else
					{
						if (wholePadded && last > -1)
						{
							wholeSimple = false;
							AppendPadding(chars, index, end, whole);
						}
						index = AppendLiteral(chars, index, end, buffer);
					}
					break;
			}
		}

		if (fixedDenominator != 0)
		{
			denominatorFormat = new IntegerFormatNode(Context, buffer.ToString());
		}
		else
		{
			denominatorFormat = CreatePart(simple, buffer, codeList);
		}

		// A zero here means no literal denominator was found, so its negation stores the
		// placeholder count. FindDenominator uses that count: two placeholders give -2 and a
		// search limit of 100.
		if (fixedDenominator == 0)
		{
			fixedDenominator = -placeholders;
		}

		if (codeList.Count > 0)
		{
			codes = new int[codeList.Count];
			for (int k = 0; k < codes.Length; k++)
			{
				codes[k] = (int)codeList[k];
			}
		}

		if (wholePadded)
		{
			if (wholeSimple)
			{
				wholeNumberFormat = new ScientificNumberFormatter(Context, whole.ToString());
			}
			else
			{
				FormatTokens wholeTokens = new FormatTokens(Context, whole.ToString());
				wholeNumberCodes = wholeTokens.GetCodes();
				wholeNumberFormat = wholeTokens;
			}
		}
		else if (integerFormat != null)
		{
			wholeNumberFormat = integerFormat;
		}
	}

	/// <summary>
	/// Turns each literal character into a '_' plus that character in the whole-only format. Only
	/// the first character after a backslash is handled, and index is not returned.
	/// </summary>
	private void AppendPadding(char[] chars, int index, int end, StringBuilder target)
	{
		char ch = chars[index];
		if (ch == '"')
		{
			index++;
			while (index < end && chars[index] != '"')
			{
				target.Append('_');
				target.Append(chars[index]);
				index++;
			}
		}
		else if (ch == '\\')
		{
			target.Append('_');
			index++;
			if (index < end)
			{
				target.Append(chars[index]);
			}
		}
		else
		{
			target.Append('_');
			target.Append(ch);
		}
	}

	/// <summary>
	/// Unlike the numerator, the denominator uses a SectionFormatNode when it is not simple. The
	/// buffer is cleared after the part is built.
	/// </summary>
	private NumberFormatBase CreatePart(bool simple, StringBuilder buffer, ArrayList codeList)
	{
		NumberFormatBase part;
		if (simple)
		{
			part = new ScientificNumberFormatter(Context, buffer.ToString());
		}
		else
		{
			SectionFormatNode section = new SectionFormatNode(Context, buffer.ToString());
			AddCodes(section.GetCodes(), codeList);
			part = section;
		}
		buffer.Length = 0;
		return part;
	}

	private void AddCodes(int[] source, ArrayList target)
	{
		if (source == null)
		{
			return;
		}
		for (int k = 0; k < source.Length; k++)
		{
			target.Add(source[k]);
		}
	}

	/// <summary>
	/// Rounds to the nearest fraction that can be shown. With a fixed denominator of 8, 2.3 gives
	/// floor(18.4 + 0.5) / 8 = 2.25. The sign is removed first so rounding works the same for
	/// negatives.
	/// </summary>
	protected override double RoundValue(double value)
	{
		if (value == 0d)
		{
			return 0d;
		}
		bool negative = value < 0d;
		if (negative)
		{
			value = -value;
		}
		int denominator;
		if (fixedDenominator > 0)
		{
			denominator = fixedDenominator;
		}
		else
		{
			denominator = FindDenominator(value - Math.Floor(value));
		}
		value = Math.Floor(value * denominator + 0.5) / denominator;
		return negative ? -value : value;
	}

	internal override void Format(FormatContext2 context, double value, IValueSink sink)
	{
		StringBuilder text = new StringBuilder();
		bool negative = value < 0d;
		if (negative)
		{
			value = -value;
		}
		// When an integer part exists, only the fractional remainder goes into the fraction.
		// Without one, the whole value becomes the numerator, such as 7/2.
		double whole = Math.Floor(value);

		if (integerFormat != null)
		{
			value -= whole;
			if (value == 0d)
			{
				FormatWhole(context, negative ? -whole : whole, sink, text);
				return;
			}
		}

		double numerator;
		int denominator;
		if (fixedDenominator > 0)
		{
			numerator = value * fixedDenominator;
			// A numerator at or above 32767.5 is reported as overflow instead of being rendered.
			if (numerator >= 32767.5)
			{
				sink.Add(context.CreateOverflow());
				return;
			}
			if (integerFormat != null)
			{
				// When rounding pushes the numerator to 0 or to the full denominator, the value is
				// shown as a whole number: 2.99 with /8 rounds to 8/8 and prints as 3.
				int rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					FormatWhole(context, negative ? -whole : whole, sink, text);
					return;
				}
				if (rounded == fixedDenominator)
				{
					FormatWhole(context, negative ? -whole - 1d : whole + 1d, sink, text);
					return;
				}
			}
			denominator = fixedDenominator;
		}
		else
		{
			if (value != 0d)
			{
				// For the search, the fraction is the remainder: value when the whole part was
				// already removed, or value minus whole otherwise.
				denominator = FindDenominator(integerFormat != null ? value : value - whole);
				numerator = value * denominator;
			}
			else
			{
				numerator = 0d;
				denominator = 1;
			}

			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (integerFormat != null)
				{
					FormatWhole(context, negative ? -whole : whole, sink, text);
					return;
				}
				// With no integer part, an approximate zero becomes 0/1 and a full denominator
				// becomes 1/1.
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (integerFormat != null)
				{
					FormatWhole(context, negative ? -whole - 1d : whole + 1d, sink, text);
					return;
				}
				numerator = 1d;
				denominator = 1;
			}
		}

		int position = 0;
		if (codes != null)
		{
			sink.Add(codes);
		}
		if (integerFormat != null)
		{
			// A negative sign goes in front of the integer text and is then cleared. Without an
			// integer part, the numerator itself is formatted as negative.
			if (negative)
			{
				text.Append('-');
			}
			position = WriteResult(sink, ((FormatSection)integerFormat).FormatValue(context, TypeCode.Double, whole), text, 0);
			negative = false;
		}
		position = WriteResult(sink, ((FormatSection)numeratorFormat).FormatValue(context, TypeCode.Double, negative ? -numerator : numerator), text, position);
		text.Append('/');
		if (denominatorFormat != null)
		{
			position = WriteResult(sink, denominatorFormat.FormatValue(context, TypeCode.Int32, denominator), text, position);
		}
		sink.Add(ResultKind.Text, text.ToString().ToCharArray());
	}

	/// <summary>
	/// Used when no fraction remains. The value passed in already carries the sign and any carry
	/// from rounding up.
	/// </summary>
	private void FormatWhole(FormatContext2 context, double value, IValueSink sink, StringBuilder text)
	{
		sink.Add(wholeNumberCodes);
		WriteResult(sink, ((FormatSection)wholeNumberFormat).FormatValue(context, TypeCode.Double, value), text, 0);
		sink.Add(ResultKind.Text, text.ToString().ToCharArray());
	}

	/// <summary>
	/// Tries every denominator from 2 up to 10^placeholders - 1 and keeps the first one whose
	/// multiple of the fraction is nearest a whole number. For 0.5, candidate 2 gives error 0. If
	/// the limit is 2 or less, the loop never runs and 2 is returned.
	/// </summary>
	private int FindDenominator(double fraction)
	{
		int limit = (int)Math.Pow(10d, -fixedDenominator);
		int best = 2;
		double bestError = 1d;
		for (int candidate = 2; candidate < limit; candidate++)
		{
			double error = fraction * candidate;
			error -= Math.Floor(error);
			if (error >= 0.5)
			{
				error = 1d - error;
			}
			if (error < bestError)
			{
				bestError = error;
				best = candidate;
			}
		}
		return best;
	}

	/// <summary>
	/// The provider is passed only to the numerator and denominator formatters.
	/// </summary>
	public override void SetProvider(FormatProvider provider)
	{
		numeratorFormat.AttachProvider(provider);
		denominatorFormat.AttachProvider(provider);
	}
}
