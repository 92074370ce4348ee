/*
 * Formats a number as a fraction using a spreadsheet-style format with an optional whole-number
 * part, a numerator and a slash-separated denominator. ParseFormat splits the prepared pattern
 * into these three sections and builds one sub-formatter for each, plus a padded whole-number
 * formatter when '?' placeholders are used. The denominator field holds either a fixed denominator
 * taken from literal digits, or the negated count of denominator placeholders. Round and
 * WriteValue use that field to pick or search for a denominator. WriteValue then writes the whole
 * part, numerator, '/' and denominator through the sub-formatters.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatParser : DoubleConverter
{
	internal NumberFormatParser(FormatContext2 context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Returns the positions gathered from the non-simple sub-formatters, or null when none of them
	/// reported any.
	/// </summary>
	internal override int[] GetValues()
	{
		return valuePositions;
	}

	protected override void ParseFormat(char[] chars, int offset, int count)
	{
		// Everything below works on the output of PrepareFormat, so every index refers to that
		// prepared copy and not to the caller's array.
		StringBuilder builder = new StringBuilder(count - offset);
		PrepareFormat(chars, offset, count, builder);
		chars = builder.ToString().ToCharArray();
		offset = 0;
		count = chars.Length;
		builder.Length = 0;

		// integerEnd is the index just past the whole-number placeholders, and stays -1 when the
		// pattern has no whole-number part. numeratorPadded and usePadding record whether '?'
		// placeholders need a padded whole-only formatter.
		int integerEnd = -1;
		int slashIndex = -1;
		int lastDigit = -1;
		bool numeratorPadded = false;
		bool usePadding = false;
		bool leadingPadding = false;

		// Locate the end of the whole-number part and the fraction slash.
		while (offset < count)
		{
			switch (chars[offset])
			{
			case '#':
			case '0':
				// A placeholder after a gap means the previous group was the whole number; for "#
				// ?/?" the '#' ends at 1, the space is skipped, and the '?' at 2 sets integerEnd
				// to 1.
				if (lastDigit > 0 && lastDigit < offset)
				{
					integerEnd = lastDigit;
					numeratorPadded = false;
				}
				offset++;
				lastDigit = offset;
				break;
			case '?':
				if (lastDigit > 0 && lastDigit < offset)
					integerEnd = lastDigit;
				numeratorPadded = true;
				offset++;
				lastDigit = offset;
				break;
			case '/':
				slashIndex = offset;
				// Without a whole-number part no padded form is built, so scanning stops at the
				// slash.
				if (integerEnd < 0)
				{
					numeratorPadded = false;
					offset = count;
				}
				else if (numeratorPadded)
				{
					usePadding = true;
					offset = count;
				}
				else
				{
					offset++;
					lastDigit = -1;
					// leadingPadding stays true only if no '#' or '0' comes before the first '?'
					// of the denominator.
					leadingPadding = true;
					while (offset < count)
					{
						char next = chars[offset];
						if (next == '#' || next == '0')
						{
							offset++;
							lastDigit = offset;
							if (!usePadding)
								leadingPadding = false;
						}
						else if (next == '?')
						{
							usePadding = true;
							offset++;
							lastDigit = offset;
						}
						else if (lastDigit <= -1)
							offset = ValueFormatter.SkipToken(chars, offset, count);
						else if (chars[offset] > '0' && chars[offset] <= '9')
						{
							offset++;
							lastDigit = offset;
						}
						else
							offset = count;
					}
					// A denominator that starts with '?' makes the numerator padded as well, even
					// when the numerator itself used '#' or '0'.
					if (usePadding && leadingPadding)
						numeratorPadded = true;
				}
				break;
			default:
				offset = ValueFormatter.SkipToken(chars, offset, count);
				break;
			}
		}

		bool simple = true;
		bool hasZero = false;
		StringBuilder padding = null;
		bool simplePadding = true;
		ArrayList positions = new ArrayList();
		lastDigit = -1;
		offset = 0;

		// Whole-number part.
		if (integerEnd > -1)
		{
			builder.Length = 0;
			while (offset < integerEnd)
			{
				switch (chars[offset])
				{
				case '?':
					builder.Append('?');
					simple = false;
					lastDigit = offset + 1;
					offset++;
					break;
				case '[':
					offset = ApplicationHost.ParseBracket(chars, offset, count, builder, false);
					break;
				case '_':
				case '*':
					simple = false;
					builder.Append(chars[offset]);
					offset++;
					if (offset < count)
					{
						builder.Append(chars[offset]);
						offset++;
					}
					break;
				case '#':
					if (lastDigit > -1 && lastDigit < offset)
						simple = false;
					// Once a '0' has been seen, later '#' placeholders are written as '0', so
					// digits after the first forced zero are always shown.
					builder.Append(hasZero ? '0' : '#');
					lastDigit = offset + 1;
					offset++;
					break;
				case '0':
					if (lastDigit > -1 && lastDigit < offset)
						simple = false;
					hasZero = true;
					builder.Append('0');
					lastDigit = offset + 1;
					offset++;
					break;
				default:
					offset = AppendLiteral(chars, offset, count, builder);
					break;
				}
			}

			// The padded copy forces its last whole-number position to '0' and adds a space, so a
			// whole-only value still shows its integer while the fraction area is reserved as
			// blanks.
			if (usePadding)
			{
				padding = new StringBuilder(chars.Length);
				padding.Append(builder.ToString());
				if (!hasZero)
					padding[integerEnd - 1] = '0';
				padding.Append(' ');
				simplePadding = simple;
			}
			else if (!hasZero)
				builder[integerEnd - 1] = '0';

			// A plain digit run goes to ScientificFormatter; gaps, '?', '_' or '*' need
			// FormatParser2, whose positions are collected for the output.
			if (simple)
				integerFormatter = new ScientificFormatter(ApplicationHost, builder.ToString());
			else
			{
				FormatParser2 integerParser = new FormatParser2(ApplicationHost, builder.ToString());
				CollectPositions(integerParser.GetValues(), positions);
				integerFormatter = integerParser;
				wholePositions = integerParser.GetValues();
			}
		}

		simple = true;
		hasZero = false;
		builder.Length = 0;
		lastDigit = -1;

		// Numerator.
		while (offset < slashIndex)
		{
			switch (chars[offset])
			{
			case '?':
				builder.Append('?');
				simple = false;
				if (numeratorPadded)
					padding.Append(' ');
				// Stores a positive one-based index so the '?' can later be swapped for '0' if the
				// numerator has no zero.
				lastDigit = builder.Length;
				offset++;
				break;
			case '[':
				offset = ApplicationHost.ParseBracket(chars, offset, count, builder, false);
				break;
			case '_':
			case '*':
				simple = false;
				builder.Append(chars[offset]);
				if (numeratorPadded)
				{
					simplePadding = false;
					padding.Append(chars[offset]);
				}
				offset++;
				if (offset < count)
				{
					builder.Append(chars[offset]);
					if (numeratorPadded)
						padding.Append(chars[offset]);
					offset++;
				}
				break;
			case '#':
				if (hasZero)
					builder.Append('0');
				else
					lastDigit = -builder.Length - 2;
				offset++;
				break;
			case '0':
				hasZero = true;
				builder.Append('0');
				if (numeratorPadded)
				{
					simplePadding = false;
					padding.Append(RecordTableEnumerator.b("", 3));
				}
				offset++;
				break;
			default:
				if (numeratorPadded)
				{
					simplePadding = false;
					AppendPadding(chars, offset, count, padding);
				}
				offset = AppendLiteral(chars, offset, count, builder);
				break;
			}
		}

		// A numerator without '0' gets one forced zero, either replacing the last '?' or inserted
		// where the leading '#' was. As a result a zero numerator prints as "0" and never as
		// nothing.
		if (!hasZero)
		{
			if (lastDigit > 0)
				builder[lastDigit - 1] = '0';
			else if (lastDigit < -1)
				builder.Insert(-lastDigit - 2, '0');
		}

		if (simple)
			numeratorFormatter = new ScientificFormatter(ApplicationHost, builder.ToString());
		else
		{
			FormatParser2 numeratorParser = new FormatParser2(ApplicationHost, builder.ToString());
			CollectPositions(numeratorParser.GetValues(), positions);
			numeratorFormatter = numeratorParser;
		}

		if (numeratorPadded)
			padding.Append(RecordTableEnumerator.b("", 3));

		simple = true;
		hasZero = false;
		builder.Length = 0;
		lastDigit = -1;
		denominator = 0;
		int digitCount = 0;
		// Steps past the slash; when the pattern has no slash, slashIndex is -1 and this starts
		// the denominator scan at the next character.
		offset++;

		// Denominator.
		while (offset < count)
		{
			switch (chars[offset])
			{
			case '?':
				// A placeholder that follows a gap after earlier denominator digits is not counted
				// as a digit.
				if (lastDigit > -1 && lastDigit < offset)
					builder.Append(RecordTableEnumerator.b("", 3));
				else
				{
					builder.Append('?');
					digitCount++;
					simple = false;
					if (usePadding)
						padding.Append(' ');
					lastDigit = offset + 1;
				}
				offset++;
				break;
			case '[':
				offset = ApplicationHost.ParseBracket(chars, offset, count, builder, false);
				break;
			case '_':
			case '*':
				simple = false;
				builder.Append(chars[offset]);
				if (usePadding)
				{
					simplePadding = false;
					padding.Append(chars[offset]);
				}
				offset++;
				if (offset < count)
				{
					builder.Append(chars[offset]);
					if (usePadding)
						padding.Append(chars[offset]);
					offset++;
				}
				break;
			case '#':
				if (lastDigit > -1 && lastDigit < offset)
					builder.Append(RecordTableEnumerator.b("", 3));
				else
				{
					builder.Append(hasZero ? '0' : '#');
					digitCount++;
					lastDigit = offset + 1;
				}
				offset++;
				break;
			case '0':
				if (lastDigit > -1 && lastDigit < offset)
					builder.Append(RecordTableEnumerator.b("", 3));
				else
				{
					hasZero = true;
					builder.Append('0');
					digitCount++;
					// A '0' right after literal digits extends a fixed denominator, so "?/10" goes
					// from 1 to 10. A leading '0' leaves denominator at 0, so it counts as a
					// placeholder digit.
					if (denominator > 0)
						denominator *= 10;
					lastDigit = offset + 1;
				}
				if (usePadding)
				{
					simplePadding = false;
					padding.Append(RecordTableEnumerator.b("", 3));
				}
				offset++;
				break;
			default:
				// Literal digits 1-9 count as a fixed denominator only before any placeholder or
				// directly after the previous digit; for "?/16" the result is 16.
				if ((lastDigit < 0 || lastDigit == offset) &&
				    chars[offset] > '0' && chars[offset] <= '9')
				{
					if (denominator > 0)
						denominator = denominator * 10 + (chars[offset] - '0');
					else
						denominator = chars[offset] - '0';
					builder.Append(chars[offset]);
					lastDigit = offset + 1;
					offset++;
				}
				else
				{
					if (usePadding && lastDigit > -1)
					{
						simplePadding = false;
						AppendPadding(chars, offset, count, padding);
					}
					offset = AppendLiteral(chars, offset, count, builder);
				}
				break;
			}
		}

		if (denominator != 0)
			denominatorFormatter = new NumberFormatSection(ApplicationHost, builder.ToString());
		else
			denominatorFormatter = CreateDenominatorFormatter(simple, builder, positions);

		// With no fixed denominator the field stores minus the digit count, so "?/??" gives -2 and
		// FindDenominator searches denominators below 100.
		if (denominator == 0)
			denominator = -digitCount;

		if (positions.Count > 0)
		{
			valuePositions = new int[positions.Count];
			for (int i = 0; i < valuePositions.Length; i++)
				valuePositions[i] = (int)positions[i];
		}

		// The padded formatter is used for whole-only values; without padding, whole-only values
		// reuse the integer formatter.
		if (usePadding)
		{
			if (simplePadding)
				wholeFormatter = new ScientificFormatter(ApplicationHost, padding.ToString());
			else
			{
				FormatParser2 paddingParser = new FormatParser2(ApplicationHost, padding.ToString());
				wholePositions = paddingParser.GetValues();
				wholeFormatter = paddingParser;
			}
		}
		else if (integerFormatter != null)
			wholeFormatter = integerFormatter;
	}

	private void AppendPadding(char[] chars, int offset, int count, StringBuilder builder)
	{
		// Each literal character is emitted with a '_' prefix, so in spreadsheet format syntax it
		// takes up that character's width without printing it. Quoted text and backslash escapes
		// are unwrapped first.
		char current = chars[offset];
		if (current == '"')
		{
			offset++;
			while (offset < count && chars[offset] != '"')
			{
				builder.Append('_');
				builder.Append(chars[offset]);
				offset++;
			}
		}
		else if (current == '\\')
		{
			builder.Append('_');
			offset++;
			if (offset < count)
				builder.Append(chars[offset]);
		}
		else
		{
			builder.Append('_');
			builder.Append(current);
		}
	}

	private DoubleConverter CreateDenominatorFormatter(bool simple, StringBuilder builder, ArrayList positions)
	{
		DoubleConverter formatter;
		// Like the other sections, a plain run gets ScientificFormatter; otherwise
		// RoundedNumberFormat is used and its positions are added to the shared list. The builder
		// is cleared before returning.
		if (simple)
			formatter = new ScientificFormatter(ApplicationHost, builder.ToString());
		else
		{
			RoundedNumberFormat rounded = new RoundedNumberFormat(ApplicationHost, builder.ToString());
			CollectPositions(rounded.GetValues(), positions);
			formatter = rounded;
		}
		builder.Length = 0;
		return formatter;
	}

	private void CollectPositions(int[] descriptionList, ArrayList indexList)
	{
		if (descriptionList == null)
			return;
		for (int i = 0; i < descriptionList.Length; i++)
			indexList.Add(descriptionList[i]);
	}

	protected override double Round(double dub)
	{
		// Rounds to the nearest multiple of 1/denominator. For example, 0.33 with one '?' digit
		// finds 3 and gives floor(0.99 + 0.5) / 3 = 1/3. The sign is put back afterwards, so
		// halves round away from zero.
		if (dub == 0)
			return 0;

		bool neg = dub < 0;
		if (neg)
			dub = -dub;

		int mul;
		if (denominator <= 0)
			mul = FindDenominator(dub - Math.Floor(dub));
		else
			mul = denominator;

		dub = Math.Floor(dub * mul + 0.5) / mul;
		if (neg)
			return -dub;
		return dub;
	}

	internal override void WriteValue(ConvertContext context, double num, ConversionResult output)
	{
		StringBuilder header = new StringBuilder();
		bool neg = num < 0;
		if (neg)
			num = -num;

		double whole = Math.Floor(num);
		if (integerFormatter != null)
		{
			num -= whole;
			if (num == 0)
			{
				WriteWholeNumber(context, neg ? -whole : whole, output, header);
				return;
			}
		}

		double numerator;
		int decPlaces;
		if (denominator > 0)
		{
			numerator = num * denominator;
			// A numerator that would round above 32767 is written as the context's overflow
			// result.
			if (numerator >= 32767.5)
			{
				output.Add(context.GetOverflow());
				return;
			}

			if (integerFormatter != null)
			{
				// Rounding to 0 or to the full denominator shows only a whole number; 2.97 with "#
				// ?/4" gives n = 4 and writes 3.
				int n = (int)(numerator + 0.5);
				if (n == 0)
				{
					WriteWholeNumber(context, neg ? -whole : whole, output, header);
					return;
				}
				if (n == denominator)
				{
					WriteWholeNumber(context, neg ? -whole - 1 : whole + 1, output, header);
					return;
				}
			}
			decPlaces = denominator;
		}
		else
		{
			if (num == 0)
			{
				numerator = 0;
				decPlaces = 1;
			}
			else
			{
				// When integerFormatter is set, num already holds only the fractional part.
				// Otherwise the denominator is searched on the fraction alone, and the numerator
				// takes the whole value.
				decPlaces = FindDenominator(integerFormatter != null ? num : num - whole);
				numerator = num * decPlaces;
			}

			int n2 = (int)(numerator + 0.5);
			if (n2 == 0)
			{
				if (integerFormatter != null)
				{
					WriteWholeNumber(context, neg ? -whole : whole, output, header);
					return;
				}
				decPlaces = 1;
			}
			else if (n2 == decPlaces)
			{
				if (integerFormatter != null)
				{
					WriteWholeNumber(context, neg ? -whole - 1 : whole + 1, output, header);
					return;
				}
				// Without a whole-number part, a fraction that rounds up to one is shown as 1/1.
				numerator = 1;
				decPlaces = 1;
			}
		}

		int l = 0;
		if (valuePositions != null)
			output.Add(valuePositions);

		if (integerFormatter != null)
		{
			if (neg)
				header.Append('-');
			// The sign goes into the whole part, and neg is cleared so the numerator is not
			// negated a second time. Each AppendFormatted call is given the offset returned by the
			// one before it.
			l = AppendFormatted(output, ((ValueFormatter)integerFormatter).Format(context, TypeCode.Double, whole), header, 0);
			neg = false;
		}

		l = AppendFormatted(output, ((ValueFormatter)numeratorFormatter).Format(context, TypeCode.Double, neg ? -numerator : numerator), header, l);
		header.Append('/');
		if (denominatorFormatter != null)
			l = AppendFormatted(output, denominatorFormatter.Format(context, TypeCode.Int32, decPlaces), header, l);

		output.Add(ValueKind5.Text, header.ToString().ToCharArray());
	}

	private void WriteWholeNumber(ConvertContext context, double num, ConversionResult output, StringBuilder header)
	{
		// Used only when integerFormatter is set, which also means wholeFormatter has been
		// assigned in ParseFormat.
		output.Add(wholePositions);
		AppendFormatted(output, ((ValueFormatter)wholeFormatter).Format(context, TypeCode.Double, num), header, 0);
		output.Add(ValueKind5.Text, header.ToString().ToCharArray());
	}

	private int FindDenominator(double num)
	{
		// upper limit for fractions denominator
		int denLimit = (int)Math.Pow(10, -denominator);
		int best = 2;
		double arg = 1;

		// Keeps the denominator whose multiple is closest to an integer. Because the comparison is
		// strict, the smallest denominator wins a tie, and 2 is the result when the loop does not
		// run.
		for (int den = 2; den < denLimit; den++)
		{
			double test = num * den;
			test -= Math.Floor(test);

			if (test >= 0.5)
				test = 1 - test;

			if (test < arg)
			{
				arg = test;
				best = den;
			}
		}

		return best;
	}

	public override void ApplySettings(FormatSettings settings)
	{
		// Only the numerator and denominator formatters receive the settings.
		numeratorFormatter.UpdateSettings(settings);
		denominatorFormatter.UpdateSettings(settings);
	}
}
