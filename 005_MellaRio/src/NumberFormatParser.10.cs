/// <summary>
/// Parses a spreadsheet-style fraction format (optional integer part, numerator, slash,
/// denominator) into separate sub-formatters and then writes doubles as fractions with them. The
/// parse method first scans the rewritten format to find where the integer digits end, where the
/// slash is and whether '?' space alignment is needed. It then makes three passes that build the
/// integer (iat), numerator (iav) and denominator (iaw) patterns, plus a padding pattern (iau) used
/// when only a whole number is shown. iaz is shared by the rounding and formatting methods: a
/// positive value is a fixed denominator, a negative one is minus the number of denominator digits
/// that bounds the search in FindDenominator.
/// </summary>
internal class NumberFormatParser : NumberFormatterBase
{
	internal NumberFormatParser(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Returns the digit arrays gathered from the non-simple sections during parsing; the field
	/// stays null when no section contributed any.
	/// </summary>
	internal override int[] GetDigitArray()
	{
		return iax;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder(end - start);
		// Every later index refers to this rewritten copy, not to the caller's array.
		iar(format, start, end, builder);
		format = builder.ToString().ToCharArray();
		start = 0;
		end = format.Length;
		builder.Length = 0;
		int integerEnd = -1;
		int slashIndex = -1;
		int last = -1;
		bool questionAlign = false;
		bool hasQuestion = false;
		bool leadingQuestion = false;
		// First scan: '#', '0' and '?' runs are tracked through last, the end of the latest digit
		// run, and every other token is skipped whole by eqo.
		while (start < end)
		{
			char ch = format[start];
			switch (ch)
			{
			case '#':
			case '0':
				// A digit starting a new run after a gap shows the earlier run was the integer
				// part; for "# ?/?" the '?' at index 2 sets integerEnd to 1.
				if (last > 0 && last < start)
				{
					integerEnd = last;
					questionAlign = false;
				}
				start++;
				last = start;
				break;
			case '?':
				if (last > 0 && last < start)
				{
					integerEnd = last;
				}
				questionAlign = true;
				start++;
				last = start;
				break;
			case '/':
				slashIndex = start;
				// Without an integer part the scan stops, and the later passes start the numerator
				// at index 0.
				if (integerEnd < 0)
				{
					questionAlign = false;
					start = end;
				}
				else if (questionAlign)
				{
					// A numerator ending in '?' is enough to need space alignment, so the
					// denominator is not examined.
					hasQuestion = true;
					start = end;
				}
				else
				{
					// Scan the denominator: tokens before its first digit are skipped, digits 1-9
					// after a digit continue it, and anything else ends the scan.
					start++;
					last = -1;
					leadingQuestion = true;
					while (start < end)
					{
						char next = format[start];
						if (next == '#' || next == '0')
						{
							start++;
							last = start;
							if (!hasQuestion)
							{
								leadingQuestion = false;
							}
						}
						else if (next == '?')
						{
							hasQuestion = true;
							start++;
							last = start;
						}
						else if (last <= -1)
						{
							start = FormatterBase2.eqo(format, start, end);
						}
						else if (format[start] > '0' && format[start] <= '9')
						{
							start++;
							last = start;
						}
						else
						{
							start = end;
						}
					}
					// A denominator whose first digit is '?' turns alignment on even when the
					// numerator ended in '#' or '0'.
					if (hasQuestion && leadingQuestion)
					{
						questionAlign = true;
					}
				}
				break;
			default:
				start = FormatterBase2.eqo(format, start, end);
				break;
			}
		}
		bool simple = true;
		bool hasZero = false;
		System.Text.StringBuilder padding = null;
		bool paddingSimple = true;
		System.Collections.ArrayList digits = new System.Collections.ArrayList();
		last = -1;
		start = 0;
		// Integer pass, only when an integer part was found; a gap between digits or any '?', '_'
		// or '*' makes the section non-simple.
		if (integerEnd > -1)
		{
			builder.Length = 0;
			while (start < integerEnd)
			{
				char ch = format[start];
				switch (ch)
				{
				case '?':
					builder.Append('?');
					simple = false;
					last = start + 1;
					start++;
					break;
				case '[':
					start = eql.adbj(format, start, end, builder, false);
					break;
				case '_':
				case '*':
					simple = false;
					builder.Append(format[start]);
					start++;
					if (start < end)
					{
						builder.Append(format[start]);
						start++;
					}
					break;
				case '#':
					if (last > -1 && last < start)
					{
						simple = false;
					}
					// After a '0', later '#' placeholders are written as '0'.
					builder.Append(hasZero ? '0' : '#');
					last = start + 1;
					start++;
					break;
				case '0':
					if (last > -1 && last < start)
					{
						simple = false;
					}
					hasZero = true;
					builder.Append('0');
					last = start + 1;
					start++;
					break;
				default:
					start = eqn(format, start, end, builder);
					break;
				}
			}
			if (hasQuestion)
			{
				// The padding pattern starts as a copy of the integer pattern plus a space; the
				// later passes add a blank for each '?' so the whole-only output keeps the
				// fraction's width.
				padding = new System.Text.StringBuilder(format.Length);
				padding.Append(builder.ToString());
				if (!hasZero)
				{
					// Forcing the last integer position to '0' makes an all-'#' integer part still
					// show 0.
					padding[integerEnd - 1] = '0';
				}
				padding.Append(' ');
				paddingSimple = simple;
			}
			else if (!hasZero)
			{
				builder[integerEnd - 1] = '0';
			}
			if (simple)
			{
				iat = new ScientificNumberFormatter(eql, builder.ToString());
			}
			else
			{
				LiteralFormat literal = new LiteralFormat(eql, builder.ToString());
				AddDigits(literal.GetDigitArray(), digits);
				iat = literal;
				iay = literal.GetDigitArray();
			}
		}
		simple = true;
		hasZero = false;
		builder.Length = 0;
		last = -1;
		// Numerator pass, from the current position up to the slash.
		while (start < slashIndex)
		{
			char ch = format[start];
			switch (ch)
			{
			case '?':
				builder.Append('?');
				simple = false;
				if (questionAlign)
				{
					padding.Append(' ');
				}
				last = builder.Length;
				start++;
				break;
			case '[':
				start = eql.adbj(format, start, end, builder, false);
				break;
			case '_':
			case '*':
				simple = false;
				builder.Append(format[start]);
				if (questionAlign)
				{
					paddingSimple = false;
					padding.Append(format[start]);
				}
				start++;
				if (start < end)
				{
					builder.Append(format[start]);
					if (questionAlign)
					{
						padding.Append(format[start]);
					}
					start++;
				}
				break;
			case '#':
				if (hasZero)
				{
					builder.Append('0');
				}
				else
				{
					// A '#' before any '0' is dropped, and last records -(length)-2, kept apart
					// from the positive '?' positions, as the place a zero may be inserted.
					last = -builder.Length - 2;
				}
				start++;
				break;
			case '0':
				hasZero = true;
				builder.Append('0');
				if (questionAlign)
				{
					paddingSimple = false;
					padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
				}
				start++;
				break;
			default:
				if (questionAlign)
				{
					paddingSimple = false;
					AppendLiteralPadding(format, start, end, padding);
				}
				start = eqn(format, start, end, builder);
				break;
			}
		}
		// A numerator without '0' gets one digit forced: "##" leaves last at -2 and becomes "0",
		// while "?" has its '?' replaced by '0'.
		if (!hasZero)
		{
			if (last > 0)
			{
				builder[last - 1] = '0';
			}
			else if (last < -1)
			{
				builder.Insert(-last - 2, '0');
			}
		}
		if (simple)
		{
			iav = new ScientificNumberFormatter(eql, builder.ToString());
		}
		else
		{
			LiteralFormat literal = new LiteralFormat(eql, builder.ToString());
			AddDigits(literal.GetDigitArray(), digits);
			iav = literal;
		}
		if (questionAlign)
		{
			padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
		}
		simple = true;
		hasZero = false;
		builder.Length = 0;
		last = -1;
		// iaz collects a fixed denominator written as literal digits.
		iaz = 0;
		int denominatorDigits = 0;
		// Steps past the slash.
		start++;
		while (start < end)
		{
			char ch = format[start];
			switch (ch)
			{
			case '?':
				// A placeholder after a gap in the denominator does not count as a digit.
				if (last > -1 && last < start)
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
				}
				else
				{
					builder.Append('?');
					denominatorDigits++;
					simple = false;
					if (hasQuestion)
					{
						padding.Append(' ');
					}
					last = start + 1;
				}
				start++;
				break;
			case '[':
				start = eql.adbj(format, start, end, builder, false);
				break;
			case '_':
			case '*':
				simple = false;
				builder.Append(format[start]);
				if (hasQuestion)
				{
					paddingSimple = false;
					padding.Append(format[start]);
				}
				start++;
				if (start < end)
				{
					builder.Append(format[start]);
					if (hasQuestion)
					{
						padding.Append(format[start]);
					}
					start++;
				}
				break;
			case '#':
				if (last > -1 && last < start)
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
				}
				else
				{
					builder.Append(hasZero ? '0' : '#');
					denominatorDigits++;
					last = start + 1;
				}
				start++;
				break;
			case '0':
				if (last > -1 && last < start)
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
				}
				else
				{
					hasZero = true;
					builder.Append('0');
					denominatorDigits++;
					if (iaz > 0)
					{
						// A '0' directly after a literal digit scales the fixed denominator, so
						// "?/10" gives 1 and then 10.
						iaz *= 10;
					}
					last = start + 1;
				}
				if (hasQuestion)
				{
					paddingSimple = false;
					padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", 12));
				}
				start++;
				break;
			default:
				// Digits 1-9 count only at the start or straight after another denominator
				// character: "?/16" gives 1, then 1*10+6 = 16.
				if ((last < 0 || last == start) && format[start] > '0' && format[start] <= '9')
				{
					if (iaz > 0)
					{
						iaz = iaz * 10 + (format[start] - 48);
					}
					else
					{
						iaz = format[start] - 48;
					}
					builder.Append(format[start]);
					last = start + 1;
					start++;
				}
				else
				{
					if (hasQuestion && last > -1)
					{
						paddingSimple = false;
						AppendLiteralPadding(format, start, end, padding);
					}
					start = eqn(format, start, end, builder);
				}
				break;
			}
		}
		if (iaz != 0)
		{
			iaw = new PatternTokenizer(eql, builder.ToString());
		}
		else
		{
			iaw = CreateSection(simple, builder, digits);
		}
		// With no fixed denominator iaz stores the digit count negated, so "??" gives -2 and a
		// search limit of 100.
		if (iaz == 0)
		{
			iaz = -denominatorDigits;
		}
		if (digits.Count > 0)
		{
			iax = new int[digits.Count];
			for (int index = 0; index < iax.Length; index++)
			{
				iax[index] = (int)digits[index];
			}
		}
		if (hasQuestion)
		{
			// The padding formatter is used only when '?' alignment exists; otherwise whole-only
			// output goes through the integer formatter.
			if (paddingSimple)
			{
				iau = new ScientificNumberFormatter(eql, padding.ToString());
			}
			else
			{
				LiteralFormat literal = new LiteralFormat(eql, padding.ToString());
				iay = literal.GetDigitArray();
				iau = literal;
			}
		}
		else if (iat != null)
		{
			iau = iat;
		}
	}

	/// <summary>
	/// Writes '_' before each literal character, which in spreadsheet formats reserves that
	/// character's width; it works on its own copy of start, and the caller then advances with eqn.
	/// </summary>
	private void AppendLiteralPadding(char[] format, int start, int end, System.Text.StringBuilder padding)
	{
		char ch = format[start];
		if (ch == '"')
		{
			start++;
			while (start < end)
			{
				if (format[start] == '"')
				{
					start++;
					return;
				}
				padding.Append('_');
				padding.Append(format[start]);
				start++;
			}
			return;
		}
		if (ch == '\\')
		{
			padding.Append('_');
			start++;
			if (start < end)
			{
				padding.Append(format[start]);
				start++;
			}
			return;
		}
		padding.Append('_');
		padding.Append(format[start]);
		start++;
	}

	/// <summary>
	/// Builds the denominator section and clears builder so the caller can reuse it.
	/// </summary>
	private NumberFormatterBase CreateSection(bool simple, System.Text.StringBuilder builder, System.Collections.ArrayList digits)
	{
		NumberFormatterBase result;
		if (simple)
		{
			result = new ScientificNumberFormatter(eql, builder.ToString());
		}
		else
		{
			SectionFormat section = new SectionFormat(eql, builder.ToString());
			AddDigits(section.GetDigitArray(), digits);
			result = section;
		}
		builder.Length = 0;
		return result;
	}

	/// <summary>
	/// Copies a section's digit array into the shared list; a null array adds nothing.
	/// </summary>
	private void AddDigits(int[] source, System.Collections.ArrayList digits)
	{
		if (source != null)
		{
			for (int i = 0; i < source.Length; i++)
			{
				digits.Add(source[i]);
			}
		}
	}

	/// <summary>
	/// Rounds to the nearest multiple of 1/denominator, keeping the sign: 0.25 with iaz -1 finds
	/// denominator 4 and gives floor(1.5)/4 = 0.25.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		int denominator;
		if (iaz > 0)
		{
			denominator = iaz;
		}
		else
		{
			// The search uses only the fractional part, so the integer part never affects the
			// chosen denominator.
			denominator = FindDenominator(value - System.Math.Floor(value));
		}
		value = System.Math.Floor(value * denominator + 0.5) / denominator;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	internal override void __n5feceb66ffc86f38d952786c(DateFormatInput input, double value, FormatPart part)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		// Formatting works on the absolute value, and the sign is written back once, ahead of the
		// first number shown.
		double whole = System.Math.Floor(value);
		if (iat != null)
		{
			// With an integer section only the fraction goes into the numerator; without one the
			// whole value does, so 1.5 with "?/4" prints 6/4.
			value -= whole;
			if (value == 0.0)
			{
				FormatWhole(input, negative ? -whole : whole, part, builder);
				return;
			}
		}
		double numerator;
		int denominator;
		if (iaz > 0)
		{
			numerator = value * iaz;
			// A numerator at or above 32767.5 is not written as a fraction; the part gets
			// input.alqt() instead.
			if (numerator >= 32767.5)
			{
				part.adat(input.alqt());
				return;
			}
			if (iat != null)
			{
				// A fraction that rounds to 0 or to a full denominator shows only the whole
				// number, rounded up in the latter case.
				int rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					FormatWhole(input, negative ? -whole : whole, part, builder);
					return;
				}
				if (rounded == iaz)
				{
					FormatWhole(input, negative ? -whole - 1.0 : whole + 1.0, part, builder);
					return;
				}
			}
			denominator = iaz;
		}
		else
		{
			if (value != 0.0)
			{
				// Without an integer section 1.5 gives FindDenominator(0.5) = 2 and numerator 3,
				// printing 3/2.
				denominator = FindDenominator(iat != null ? value : value - whole);
				numerator = value * denominator;
			}
			else
			{
				numerator = 0.0;
				denominator = 1;
			}
			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (iat != null)
				{
					FormatWhole(input, negative ? -whole : whole, part, builder);
					return;
				}
				// Without an integer section a zero numerator is shown over 1.
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (iat != null)
				{
					FormatWhole(input, negative ? -whole - 1.0 : whole + 1.0, part, builder);
					return;
				}
				// This happens only for values just below 1, such as 0.999 with one digit, which
				// is shown as 1/1.
				numerator = 1.0;
				denominator = 1;
			}
		}
		int position = 0;
		if (iax != null)
		{
			part.adat(iax);
		}
		if (iat != null)
		{
			if (negative)
			{
				builder.Append('-');
			}
			// The minus sign goes before the whole number, and negative is cleared so the
			// numerator is not signed again.
			position = __n5feceb66ffc86f38d952786c(part, ((FormatterBase2)iat).__n5feceb66ffc86f38d952786c(input, System.TypeCode.Double, (object)whole), builder, 0);
			negative = false;
		}
		position = __n5feceb66ffc86f38d952786c(part, ((FormatterBase2)iav).__n5feceb66ffc86f38d952786c(input, System.TypeCode.Double, (object)(negative ? -numerator : numerator)), builder, position);
		// Each sub-formatter writes into the same builder, and position passes the running offset
		// from one call to the next.
		builder.Append('/');
		if (iaw != null)
		{
			position = __n5feceb66ffc86f38d952786c(part, iaw.__n5feceb66ffc86f38d952786c(input, System.TypeCode.Int32, (object)denominator), builder, position);
		}
		part.adat(ValueKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Writes only the whole number through iau using the digit array iay, so the output width
	/// follows the padding pattern when one exists.
	/// </summary>
	private void FormatWhole(DateFormatInput input, double value, FormatPart part, System.Text.StringBuilder builder)
	{
		part.adat(iay);
		__n5feceb66ffc86f38d952786c(part, ((FormatterBase2)iau).__n5feceb66ffc86f38d952786c(input, System.TypeCode.Double, (object)value), builder, 0);
		part.adat(ValueKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Tries every denominator from 2 up to 10^digits - 1 and keeps the one whose multiple of the
	/// fraction lies nearest an integer; 0.25 with one digit reaches error 0 at 4.
	/// </summary>
	private int FindDenominator(double fraction)
	{
		int limit = (int)System.Math.Pow(10.0, (double)(-iaz));
		int best = 2;
		double bestError = 1.0;
		for (int denominator = 2; denominator < limit; denominator++)
		{
			double error = fraction * denominator;
			error -= System.Math.Floor(error);
			// The error is the distance to the nearest integer, and the strict < below keeps the
			// smallest denominator on ties.
			if (!(error < 0.5))
			{
				error = 1.0 - error;
			}
			if (error < bestError)
			{
				bestError = error;
				best = denominator;
			}
		}
		return best;
	}

	/// <summary>
	/// Only the numerator and denominator formatters receive the settings; the integer and padding
	/// formatters are not passed them here.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(FormatSettings settings)
	{
		iav.__n8527a891e224136950ff32ca(settings);
		iaw.__n8527a891e224136950ff32ca(settings);
	}
}
