/*
 * Turns one fraction number-format section into separate formatters for the whole part, numerator
 * and denominator, then uses them to write a double as whole part, numerator, slash and
 * denominator. The parsing override must run first. It scans a rewritten copy of the format once
 * to find where the whole part ends, where the slash is and whether '?' padding is used, then
 * walks it again to build each part's format string. The formatting and rounding methods read the
 * fields it fills. jpt holds a positive fixed denominator, or minus the denominator's digit count,
 * which FindDenominator uses as its search bound.
 */
using System;
using System.Collections;
using System.Text;

//********************************************************************
/// <summary>
/// Number format with a fraction part: whole number, numerator and denominator
/// </summary>
internal class NumberFormat2 : DoubleConverter
{
	//********************************************************************
	// methods

	//================================================================
	internal NumberFormat2(FormatContext2 descriptor, string subString) : base( descriptor, subString )
	{
	}

	//================================================================
	internal override int[] Indexes()
	{
		// Returns jpr, which the parsing method assigns only when at least one sub-formatter
		// reported indexes.
		return jpr;
	}

	//================================================================
	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
	{
		StringBuilder builder;
		StringBuilder padding = null;
		ArrayList indexes;
		int wholeEnd, slash, lastDigit;
		int digitCount = 0;
		bool padNumerator, padDenominator;
		bool questionDenominator = false;
		bool plain, hasZero, plainPadding;
		char current;
		int key = 4;

		// The range is rewritten through jpl, and the copy replaces format, so every later index
		// counts from zero in the rewritten text.
		builder = new StringBuilder(end - start);
		jpl(format, start, end, builder);
		format = builder.ToString().ToCharArray();

		start = 0;
		end = format.Length;

		builder.Length = 0;

		wholeEnd = -1;
		slash = -1;
		lastDigit = -1;
		padNumerator = false;
		padDenominator = false;

		// First pass. A '#', '0' or '?' that follows a break after earlier placeholders ends the
		// whole part: wholeEnd becomes the index just past the last earlier placeholder.
		while (start < end)
		{
			current = format[start];

			if (current == '#' || current == '0')
			{
				if (lastDigit > 0 && lastDigit < start)
				{
					wholeEnd = lastDigit;
					padNumerator = false;
				}
				start++;
				lastDigit = start;
			}
			else if (current == '/')
			{
				slash = start;

				// With no whole part before the slash the section is a plain fraction, so scanning
				// stops and numerator padding is dropped.
				if (wholeEnd < 0)
				{
					padNumerator = false;
					start = end;
				}
				else if (padNumerator)
				{
					padDenominator = true;
					start = end;
				}
				else
				{
					start++;
					lastDigit = -1;
					questionDenominator = true;

					// Until a placeholder is seen, other characters are stepped over. After that,
					// digits 1 to 9 extend the run and anything else ends the scan.
					while (start < end)
					{
						current = format[start];

						if (current == '#' || current == '0')
						{
							start++;
							lastDigit = start;
							if (!padDenominator)
								questionDenominator = false;
						}
						else if (current == '?')
						{
							padDenominator = true;
							start++;
							lastDigit = start;
						}
						else if (lastDigit <= -1)
						{
							start = CharComparer.gcq(format, start, end);
						}
						else if (current > '0' && current <= '9')
						{
							start++;
							lastDigit = start;
						}
						else
						{
							start = end;
						}
					}

					// questionDenominator survives only if no '#' or '0' came before the
					// denominator's first '?'. In that case the numerator is padded too.
					if (padDenominator && questionDenominator)
						padNumerator = true;
				}
			}
			else if (current == '?')
			{
				if (lastDigit > 0 && lastDigit < start)
					wholeEnd = lastDigit;

				padNumerator = true;
				start++;
				lastDigit = start;
			}
			else
			{
				start = CharComparer.gcq(format, start, end);
			}
		}

		plain = true;
		hasZero = false;
		padding = null;
		plainPadding = true;
		indexes = new ArrayList();
		lastDigit = -1;

		start = 0;

		if (wholeEnd > -1)
		{
			builder.Length = 0;

			while (start < wholeEnd)
			{
				current = format[start];

				switch (current)
				{
					case '?':
						builder.Append('?');
						plain = false;
						lastDigit = start + 1;
						start++;
						break;

					case '[':
						start = gcn.aeup(format, start, end, builder, false);
						break;

					case '*':
					case '_':
						plain = false;
						builder.Append(format[start]);
						start++;
						if (start < end)
						{
							builder.Append(format[start]);
							start++;
						}
						break;

					case '#':
						// A gap between placeholders means the whole part cannot use the plain
						// formatter.
						if (lastDigit > -1 && lastDigit < start)
							plain = false;
						// Once a '0' has appeared, every later '#' in the whole part becomes '0'.
						builder.Append(hasZero ? '0' : '#');
						lastDigit = start + 1;
						start++;
						break;

					case '0':
						if (lastDigit > -1 && lastDigit < start)
							plain = false;
						hasZero = true;
						builder.Append('0');
						lastDigit = start + 1;
						start++;
						break;

					default:
						start = gcp(format, start, end, builder);
						break;
				}
			}

			// The padding copy of the whole part has its last position forced to '0', followed by
			// a separator space. When there is no padding and no '0' was seen, the whole part's
			// own last position gets the '0' instead.
			if (padDenominator)
			{
				padding = new StringBuilder(format.Length);
				padding.Append(builder.ToString());
				if (!hasZero)
					padding[wholeEnd - 1] = '0';
				padding.Append(' ');
				plainPadding = plain;
			}
			else if (!hasZero)
			{
				builder[wholeEnd - 1] = '0';
			}

			if (plain)
			{
				jpn = new ExponentialFormatter(gcn, builder.ToString());
			}
			else
			{
				NumberFormatter wholeFormatter = new NumberFormatter(gcn, builder.ToString());
				AddIndexes(wholeFormatter.Indexes(), indexes);
				jpn = wholeFormatter;
				jps = wholeFormatter.Indexes();
			}
		}

		plain = true;
		hasZero = false;
		builder.Length = 0;
		lastDigit = -1;

		// Numerator pass. With no whole part, start is still 0, so this begins at the section's
		// start.
		while (start < slash)
		{
			current = format[start];

			switch (current)
			{
				case '?':
					builder.Append('?');
					plain = false;
					// padding exists here because padNumerator can only stay true after a whole
					// part was found and padDenominator was set.
					if (padNumerator)
						padding.Append(' ');
					lastDigit = builder.Length;
					start++;
					break;

				case '[':
					start = gcn.aeup(format, start, end, builder, false);
					break;

				case '*':
				case '_':
					plain = false;
					builder.Append(format[start]);
					if (padNumerator)
					{
						plainPadding = false;
						padding.Append(format[start]);
					}
					start++;
					if (start < end)
					{
						builder.Append(format[start]);
						if (padNumerator)
							padding.Append(format[start]);
						start++;
					}
					break;

				case '#':
					if (hasZero)
						builder.Append('0');
					else
						lastDigit = -builder.Length - 2;
					start++;
					break;

				case '0':
					hasZero = true;
					builder.Append('0');
					if (padNumerator)
					{
						plainPadding = false;
						padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					start++;
					break;

				default:
					if (padNumerator)
					{
						plainPadding = false;
						AppendPadding(format, start, end, padding);
					}
					start = gcp(format, start, end, builder);
					break;
			}
		}

		// This guarantees the numerator at least one '0'. A positive lastDigit replaces the last
		// '?', and a negative one decodes the insertion point. For "#/", lastDigit is -2 and the
		// '0' is inserted at 0, giving "0".
		if (!hasZero)
		{
			if (lastDigit > 0)
				builder[lastDigit - 1] = '0';
			else if (lastDigit < -1)
				builder.Insert(-lastDigit - 2, '0');
		}

		if (plain)
		{
			jpp = new ExponentialFormatter(gcn, builder.ToString());
		}
		else
		{
			NumberFormatter numeratorFormatter = new NumberFormatter(gcn, builder.ToString());
			AddIndexes(numeratorFormatter.Indexes(), indexes);
			jpp = numeratorFormatter;
		}

		if (padNumerator)
			padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));

		plain = true;
		hasZero = false;
		builder.Length = 0;
		lastDigit = -1;
		jpt = 0;
		digitCount = 0;
		// Steps past the slash to the denominator.
		start++;

		while (start < end)
		{
			current = format[start];

			switch (current)
			{
				case '?':
					// A placeholder after a break in the denominator's digit run is not counted as
					// a digit.
					if (lastDigit > -1 && lastDigit < start)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					else
					{
						builder.Append('?');
						digitCount++;
						plain = false;
						if (padDenominator)
							padding.Append(' ');
						lastDigit = start + 1;
					}
					start++;
					break;

				case '[':
					start = gcn.aeup(format, start, end, builder, false);
					break;

				case '*':
				case '_':
					plain = false;
					builder.Append(format[start]);
					if (padDenominator)
					{
						plainPadding = false;
						padding.Append(format[start]);
					}
					start++;
					if (start < end)
					{
						builder.Append(format[start]);
						if (padDenominator)
							padding.Append(format[start]);
						start++;
					}
					break;

				case '#':
					if (lastDigit > -1 && lastDigit < start)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					else
					{
						builder.Append(hasZero ? '0' : '#');
						digitCount++;
						lastDigit = start + 1;
					}
					start++;
					break;

				case '0':
					if (lastDigit > -1 && lastDigit < start)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					else
					{
						hasZero = true;
						builder.Append('0');
						digitCount++;
						// A '0' directly after literal digits scales the fixed denominator. "/10"
						// yields jpt 1, then 10.
						if (jpt > 0)
							jpt *= 10;
						lastDigit = start + 1;
					}
					if (padDenominator)
					{
						plainPadding = false;
						padding.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					start++;
					break;

				default:
					// Literal digits 1 to 9 count toward the fixed denominator only at the start
					// of the run or right after the previous digit. "/16" gives jpt 16.
					if ((lastDigit < 0 || lastDigit == start) && current > '0' && current <= '9')
					{
						if (jpt > 0)
							jpt = jpt * 10 + (current - '0');
						else
							jpt = current - '0';
						builder.Append(current);
						lastDigit = start + 1;
						start++;
					}
					else
					{
						if (padDenominator && lastDigit > -1)
						{
							plainPadding = false;
							AppendPadding(format, start, end, padding);
						}
						start = gcp(format, start, end, builder);
					}
					break;
			}
		}

		// A fixed denominator uses a template. Otherwise CreateToken picks the formatter, and
		// builder is cleared.
		if (jpt != 0)
			jpq = new FormatTemplate(gcn, builder.ToString());
		else
			jpq = CreateToken(plain, builder, indexes);

		// Stores minus the digit count: "??" gives -2, so FindDenominator tries denominators below
		// 100.
		if (jpt == 0)
			jpt = -digitCount;

		if (indexes.Count > 0)
		{
			jpr = new int[indexes.Count];
			for (int index = 0; index < jpr.Length; index++)
				jpr[index] = (int) indexes[index];
		}

		// Without padding, an integer value is written with the plain whole-part formatter.
		if (padDenominator)
		{
			if (plainPadding)
			{
				jpo = new ExponentialFormatter(gcn, padding.ToString());
			}
			else
			{
				NumberFormatter paddingFormatter = new NumberFormatter(gcn, padding.ToString());
				jps = paddingFormatter.Indexes();
				jpo = paddingFormatter;
			}
		}
		else if (jpn != null)
		{
			jpo = jpn;
		}
	}

	//================================================================
	private void AppendPadding(char[] format, int index, int end, StringBuilder padding)
	{
		// Copies literal text into the padding as '_'-prefixed characters. A quoted run is copied
		// character by character until its closing quote, a backslash escapes one character, and
		// any other character is copied singly.
		char current = format[index];

		if (current == '\"')
		{
			index++;
			while (index < end)
			{
				if (format[index] == '\"')
					return;

				padding.Append('_');
				padding.Append(format[index]);
				index++;
			}
		}
		else if (current == '\\')
		{
			padding.Append('_');
			index++;
			if (index < end)
				padding.Append(format[index]);
		}
		else
		{
			padding.Append('_');
			padding.Append(current);
		}
	}

	//================================================================
	private DoubleConverter CreateToken(bool plain, StringBuilder builder, ArrayList indexes)
	{
		DoubleConverter token;

		// The plain flag selects ExponentialFormatter. Otherwise a ConditionFormat is built, and
		// its indexes join the shared list.
		if (plain)
		{
			token = new ExponentialFormatter(gcn, builder.ToString());
		}
		else
		{
			ConditionFormat condition = new ConditionFormat(gcn, builder.ToString());
			AddIndexes(condition.Indexes(), indexes);
			token = condition;
		}

		builder.Length = 0;
		return token;
	}

	//================================================================
	private void AddIndexes(int[] source, ArrayList target)
	{
		// A sub-formatter without indexes adds nothing.
		if (source == null)
			return;

		for (int i = 0; i < source.Length; i++)
			target.Add(source[i]);
	}

	//================================================================
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		// Rounds to the nearest multiple of 1/denominator, with the sign restored afterward. With
		// jpt 8, 2.3 becomes floor(18.4 + 0.5) / 8 = 2.25.
		if (value == 0.0)
			return 0;

		bool negative = value < 0;
		if (negative)
			value = - value;

		int tmp;
		if (jpt <= 0)
			tmp = FindDenominator(value - System.Math.Floor(value));
		else
			tmp = jpt;

		value = System.Math.Floor(value * tmp + 0.5) / tmp;

		return negative ? -value : value;
	}

	//================================================================
	public override void __n5feceb66ffc86f38d952786c(ConverterVisitor visitor)
	{
		// Only the numerator and denominator formatters are visited.
		jpp.__n6f4b6612125fb3a0daecd279(visitor);
		jpq.__n6f4b6612125fb3a0daecd279(visitor);
	}

	//================================================================
	internal override void __n5feceb66ffc86f38d952786c(ConversionContext context, double value, ConversionResult output)
	{
		StringBuilder sb = new StringBuilder();
		bool negative = value < 0.0;
		double whole;
		double num = 0;
		int den = 0, rounded, length;

		// Works on the absolute value, and the sign is re-applied when writing.
		if (negative)
			value = - value;

		whole = System.Math.Floor(value);

		if (jpn != null)
		{
			value -= whole;

			// With a whole-part formatter, an integer value is written as a whole number only.
			if (value == 0.0)
			{
				WriteWhole(context, negative ? -whole : whole, output, sb);
				return;
			}
		}

		if (jpt > 0)
		{
			num = value * jpt;

			// Numerators from 32767.5 upward stop here, and no fraction text is written.
			if (num >= 32767.5)
			{
				output.aetz(context.anlg());
				return;
			}

			if (jpn != null)
			{
				// A numerator that rounds to 0 or to the full denominator collapses to a whole
				// number. With jpt 4, 2.9 gives num 3.6, which rounds to 4, so 3 is written.
				rounded = (int) (num + 0.5);

				if (rounded == 0)
				{
					WriteWhole(context, negative ? -whole : whole, output, sb);
					return;
				}

				if (rounded == jpt)
				{
					WriteWhole(context, negative ? -whole - 1.0 : whole + 1.0, output, sb);
					return;
				}
			}

			den = jpt;
		}
		else
		{
			if (value == 0.0)
			{
				num = 0.0;
				den = 1;
			}
			else
			{
				// Without a whole part, num keeps the integer part, so the fraction is improper.
				// With "?/?", 1.5 gets den 2 and num 3, written as "3/2".
				den = FindDenominator(jpn != null ? value : value - whole);
				num = value * den;
			}

			rounded = (int) (num + 0.5);

			if (rounded == 0)
			{
				if (jpn != null)
				{
					WriteWhole(context, negative ? -whole : whole, output, sb);
					return;
				}

				// An unlabelled zero fraction is written with denominator 1, and one that rounds
				// up to den becomes 1/1.
				den = 1;
			}
			else if (rounded == den)
			{
				if (jpn != null)
				{
					WriteWhole(context, negative ? -whole - 1.0 : whole + 1.0, output, sb);
					return;
				}

				num = 1.0;
				den = 1;
			}
		}

		length = 0;

		if (jpr != null)
			output.aetz(jpr);

		if (jpn != null)
		{
			// The sign goes before the whole part and is then cleared, so the numerator prints
			// unsigned. Without a whole part, the sign goes on the numerator.
			if (negative)
				sb.Append('-');

			length = __n5feceb66ffc86f38d952786c(output, ((CharComparer) jpn).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, whole), sb, 0);
			negative = false;
		}

		// Each part's output is chained through sb with the running length. The numerator receives
		// num unrounded.
		length = __n5feceb66ffc86f38d952786c(output, ((CharComparer) jpp).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, negative ? -num : num), sb, length);
		sb.Append('/');

		if (jpq != null)
			length = __n5feceb66ffc86f38d952786c(output, jpq.__n5feceb66ffc86f38d952786c(context, System.TypeCode.Int32, den), sb, length);

		output.aetz(ConverterKind.Text, sb.ToString().ToCharArray());
	}

	//================================================================
	private void WriteWhole(ConversionContext context, double value, ConversionResult output, StringBuilder sb)
	{
		// The whole-number output uses jps and the padding formatter jpo, so it keeps the fraction
		// section's alignment.
		output.aetz(jps);
		__n5feceb66ffc86f38d952786c(output, ((CharComparer) jpo).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, value), sb, 0);
		output.aetz(ConverterKind.Text, sb.ToString().ToCharArray());
	}

	//================================================================
	private int FindDenominator(double x)
	{
		// Brute-force search over denominators from 2 to 10^digits - 1 for the one that brings x
		// times it closest to an integer. Strict < keeps the smaller denominator on ties. When the
		// range is empty, 2 is returned. For x 0.333 with one digit, 3 gives distance 0.001 and
		// wins.
		int prec = (int) System.Math.Pow(10, -jpt);
		int d = 2;
		double best = 1.0;
		double res;

		for (int dd = 2; dd < prec; dd++)
		{
			res = x * dd;
			res -= System.Math.Floor(res);

			if (res >= 0.5)
				res = 1.0 - res;

			if (res < best)
			{
				best = res;
				d = dd;
			}
		}

		return d;
	}
}
