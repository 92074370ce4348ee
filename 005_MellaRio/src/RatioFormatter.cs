/*
 * Formats a number as a fraction according to a spreadsheet-style number format such as "# ?/?" or
 * "?/16". Parse normalizes the format, finds the end of an optional whole-number part and the
 * slash, then builds sub-formatters for the whole part (Numerator), the numerator (NumeratorNode)
 * and the denominator (ExponentFormat), a whole-only formatter (Denominator), and the Scale that
 * decides the denominator. Round and Format read that state, so Parse must run first. A positive
 * Scale is a fixed denominator; a negative one caps the denominator's digit count for
 * FindDenominator.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RatioFormatter : NumberFormatterBase
{
	internal RatioFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Returns the codes that Parse gathered from non-simple sub-formatters; Parse assigns Indexes
	/// only when at least one code was gathered.
	/// </summary>
	internal override int[] GetIndexes
	{
		get { return Indexes; }
	}

	protected override void Parse(char[] format, int position, int end)
	{
		bool leadingPadding = false;
		bool simple;
		bool hasZero;
		StringBuilder wholeText;
		bool wholeSimple;
		ArrayList codes;
		int digitCount = 0;

		StringBuilder builder = new StringBuilder(end - position);
		// The format is normalized into a new array, so every index below refers to the normalized
		// text and not to the caller's array.
		NormalizeFormat(format, position, end, builder);
		format = builder.ToString().ToCharArray();
		position = 0;
		end = format.Length;
		builder.Length = 0;
		int integerEnd = -1;
		int slashIndex = -1;
		int lastPlaceholder = -1;
		bool padNumerator = false;
		bool padWhole = false;

		// Locate the end of the whole part and the slash.
		while (position < end)
		{
			char ch = format[position];
			if (ch == '#' || ch == '0')
			{
				// lastPlaceholder is the index just past the last placeholder; a placeholder that
				// follows other characters marks the earlier run as the whole part. For "# ?/?",
				// the '?' at 2 sees lastPlaceholder 1, so integerEnd becomes 1.
				if (lastPlaceholder > 0 && lastPlaceholder < position)
				{
					integerEnd = lastPlaceholder;
					padNumerator = false;
				}
				position++;
				lastPlaceholder = position;
			}
			else if (ch == '?')
			{
				if (lastPlaceholder > 0 && lastPlaceholder < position)
				{
					integerEnd = lastPlaceholder;
				}
				padNumerator = true;
				position++;
				lastPlaceholder = position;
			}
			else if (ch == '/')
			{
				slashIndex = position;
				// No whole part was found, so nothing after the slash changes the padding flags.
				if (integerEnd < 0)
				{
					padNumerator = false;
					position = end;
				}
				else if (padNumerator)
				{
					padWhole = true;
					position = end;
				}
				else
				{
					// Otherwise the denominator is scanned: padding is needed when it has a '?',
					// and the numerator counts as padded too when no '#' or '0' came before that
					// '?'. Digits 1-9 after a placeholder keep the scan going; any other character
					// ends it.
					position++;
					lastPlaceholder = -1;
					leadingPadding = true;
					while (position < end)
					{
						char next = format[position];
						if (next == '#' || next == '0')
						{
							position++;
							lastPlaceholder = position;
							if (!padWhole)
							{
								leadingPadding = false;
							}
						}
						else if (next == '?')
						{
							padWhole = true;
							position++;
							lastPlaceholder = position;
						}
						else if (lastPlaceholder <= -1)
						{
							position = FormatNode.SkipSection(format, position, end);
						}
						else if (next > '0' && next <= '9')
						{
							position++;
							lastPlaceholder = position;
						}
						else
						{
							position = end;
						}
					}
					if (padWhole && leadingPadding)
					{
						padNumerator = true;
					}
				}
			}
			else
			{
				position = FormatNode.SkipSection(format, position, end);
			}
		}

		simple = true;
		hasZero = false;
		wholeText = null;
		wholeSimple = true;
		codes = new ArrayList();
		lastPlaceholder = -1;
		position = 0;

		// Whole part.
		if (integerEnd > -1)
		{
			builder.Length = 0;
			while (position < integerEnd)
			{
				char ch = format[position];
				switch (ch)
				{
					case '#':
						// A placeholder after a gap makes the whole part non-simple, as do '?',
						// '*' and '_'; a non-simple part gets a ParsedNode instead of a
						// ScientificNumberFormatter.
						if (lastPlaceholder > -1 && lastPlaceholder < position)
						{
							simple = false;
						}
						// Once a '0' has appeared, later '#' characters are written as '0'.
						builder.Append(hasZero ? '0' : '#');
						lastPlaceholder = position + 1;
						position++;
						break;
					case '0':
						if (lastPlaceholder > -1 && lastPlaceholder < position)
						{
							simple = false;
						}
						hasZero = true;
						builder.Append('0');
						lastPlaceholder = position + 1;
						position++;
						break;
					case '?':
						builder.Append('?');
						simple = false;
						lastPlaceholder = position + 1;
						position++;
						break;
					case '[':
						position = ApplicationInfo.ParseBracket(format, position, end, builder, false);
						break;
					case '*':
					case '_':
						simple = false;
						builder.Append(format[position]);
						position++;
						if (position < end)
						{
							builder.Append(format[position]);
							position++;
						}
						break;
					default:
						position = ReadLiteral(format, position, end, builder);
						break;
				}
			}

			// wholeText starts as a copy of the whole part; the passes below add padding to it
			// where the fraction would stand, for values written without a fraction.
			if (padWhole)
			{
				wholeText = new StringBuilder(format.Length);
				wholeText.Append(builder.ToString());
				// Without any '0', the character at integerEnd - 1 becomes '0', so a zero whole
				// part still prints a digit.
				if (!hasZero)
				{
					wholeText[integerEnd - 1] = '0';
				}
				wholeText.Append(' ');
				wholeSimple = simple;
			}
			else if (!hasZero)
			{
				builder[integerEnd - 1] = '0';
			}

			if (!simple)
			{
				ParsedNode node = new ParsedNode(ApplicationInfo, builder.ToString());
				AddCodes(node.GetIndexes, codes);
				Numerator = node;
				Codes = node.GetIndexes;
			}
			else
			{
				Numerator = new ScientificNumberFormatter(ApplicationInfo, builder.ToString());
			}
		}

		// Numerator part.
		simple = true;
		hasZero = false;
		builder.Length = 0;
		lastPlaceholder = -1;
		while (position < slashIndex)
		{
			char ch = format[position];
			switch (ch)
			{
				case '#':
					// A '#' before any '0' is dropped, and its insertion point is stored as
					// -builder.Length - 2, so -2 means index 0.
					if (hasZero)
					{
						builder.Append('0');
					}
					else
					{
						lastPlaceholder = -builder.Length - 2;
					}
					position++;
					break;
				case '0':
					hasZero = true;
					builder.Append('0');
					// When the numerator is padded, each placeholder adds matching filler to
					// wholeText: a space for '?', the text from BordersCollectionArrayWrapper.b
					// for '0'.
					if (padNumerator)
					{
						wholeSimple = false;
						wholeText.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
					}
					position++;
					break;
				case '?':
					builder.Append('?');
					simple = false;
					if (padNumerator)
					{
						wholeText.Append(' ');
					}
					// For '?' the stored value is the positive length just past it, telling it
					// apart from the negative '#' marker.
					lastPlaceholder = builder.Length;
					position++;
					break;
				case '*':
				case '_':
					simple = false;
					builder.Append(format[position]);
					if (padNumerator)
					{
						wholeSimple = false;
						wholeText.Append(format[position]);
					}
					position++;
					if (position < end)
					{
						builder.Append(format[position]);
						if (padNumerator)
						{
							wholeText.Append(format[position]);
						}
						position++;
					}
					break;
				case '[':
					position = ApplicationInfo.ParseBracket(format, position, end, builder, false);
					break;
				default:
					if (padNumerator)
					{
						wholeSimple = false;
						AppendPadding(format, position, end, wholeText);
					}
					position = ReadLiteral(format, position, end, builder);
					break;
			}
		}

		// Makes sure the numerator prints at least one digit: the last '?' becomes '0', or a '0'
		// is inserted where the dropped '#' characters stood. For "#/#", lastPlaceholder is -2 and
		// the numerator text becomes "0".
		if (!hasZero)
		{
			if (lastPlaceholder > 0)
			{
				builder[lastPlaceholder - 1] = '0';
			}
			else if (lastPlaceholder < -1)
			{
				builder.Insert(-lastPlaceholder - 2, '0');
			}
		}

		if (!simple)
		{
			ParsedNode node = new ParsedNode(ApplicationInfo, builder.ToString());
			AddCodes(node.GetIndexes, codes);
			NumeratorNode = node;
		}
		else
		{
			NumeratorNode = new ScientificNumberFormatter(ApplicationInfo, builder.ToString());
		}

		// This filler goes after the numerator's filler, where the slash sits in the fraction.
		if (padNumerator)
		{
			wholeText.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
		}

		// Denominator part.
		simple = true;
		hasZero = false;
		builder.Length = 0;
		lastPlaceholder = -1;
		Scale = 0;
		digitCount = 0;
		// Steps past the slash.
		position++;
		while (position < end)
		{
			char ch = format[position];
			switch (ch)
			{
				case '#':
					// A placeholder after a gap does not count as a denominator digit; the text
					// from BordersCollectionArrayWrapper.b is appended instead.
					if (lastPlaceholder > -1 && lastPlaceholder < position)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
					}
					else
					{
						builder.Append(hasZero ? '0' : '#');
						digitCount++;
						lastPlaceholder = position + 1;
					}
					position++;
					break;
				case '0':
					if (lastPlaceholder > -1 && lastPlaceholder < position)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
					}
					else
					{
						hasZero = true;
						builder.Append('0');
						digitCount++;
						// A '0' after fixed digits extends the fixed denominator: "/10" gives
						// Scale 1, then 10.
						if (Scale > 0)
						{
							Scale *= 10;
						}
						lastPlaceholder = position + 1;
					}
					if (padWhole)
					{
						wholeSimple = false;
						wholeText.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
					}
					position++;
					break;
				case '?':
					if (lastPlaceholder > -1 && lastPlaceholder < position)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 0));
					}
					else
					{
						builder.Append('?');
						digitCount++;
						simple = false;
						if (padWhole)
						{
							wholeText.Append(' ');
						}
						lastPlaceholder = position + 1;
					}
					position++;
					break;
				case '*':
				case '_':
					simple = false;
					builder.Append(format[position]);
					if (padWhole)
					{
						wholeSimple = false;
						wholeText.Append(format[position]);
					}
					position++;
					if (position < end)
					{
						builder.Append(format[position]);
						if (padWhole)
						{
							wholeText.Append(format[position]);
						}
						position++;
					}
					break;
				case '[':
					position = ApplicationInfo.ParseBracket(format, position, end, builder, false);
					break;
				default:
					// Digits 1-9 at the start, or right after a placeholder or digit, build a
					// fixed denominator: "/16" gives Scale 1, then 16.
					if ((lastPlaceholder < 0 || lastPlaceholder == position) && ch > '0' && ch <= '9')
					{
						if (Scale > 0)
						{
							Scale = Scale * 10 + (ch - '0');
						}
						else
						{
							Scale = ch - '0';
						}
						builder.Append(ch);
						lastPlaceholder = position + 1;
						position++;
					}
					else
					{
						// Literals after the first denominator placeholder become padding in
						// wholeText.
						if (padWhole && lastPlaceholder > -1)
						{
							wholeSimple = false;
							AppendPadding(format, position, end, wholeText);
						}
						position = ReadLiteral(format, position, end, builder);
					}
					break;
			}
		}

		if (Scale != 0)
		{
			ExponentFormat = new TemplateWriter(ApplicationInfo, builder.ToString());
		}
		else
		{
			ExponentFormat = CreateFormatter(simple, builder, codes);
		}
		// A negative Scale records the placeholder count: "?/??" gives -2, so FindDenominator
		// tries denominators below 100.
		if (Scale == 0)
		{
			Scale = -digitCount;
		}

		if (codes.Count > 0)
		{
			Indexes = new int[codes.Count];
			for (int index = 0; index < Indexes.Length; index++)
			{
				Indexes[index] = (int)codes[index];
			}
		}

		// Without padding, whole-only values reuse the whole-part formatter; with padding,
		// wholeText keeps them aligned with values that show a fraction.
		if (!padWhole)
		{
			if (Numerator != null)
			{
				Denominator = Numerator;
			}
			return;
		}

		if (!wholeSimple)
		{
			ParsedNode node = new ParsedNode(ApplicationInfo, wholeText.ToString());
			Codes = node.GetIndexes;
			Denominator = node;
		}
		else
		{
			Denominator = new ScientificNumberFormatter(ApplicationInfo, wholeText.ToString());
		}
	}

	/// <summary>
	/// Writes padding for one literal into wholeText as '_' followed by the character. A quoted
	/// string gets one such pair per character, and a backslash gets '_' plus the escaped
	/// character. position is a local copy, so the caller still reads the literal itself with
	/// ReadLiteral.
	/// </summary>
	private void AppendPadding(char[] format, int position, int end, StringBuilder builder)
	{
		char ch = format[position];
		if (ch == '"')
		{
			position++;
			while (position < end)
			{
				if (format[position] == '"')
				{
					return;
				}
				builder.Append('_');
				builder.Append(format[position]);
				position++;
			}
			return;
		}
		if (ch == '\\')
		{
			builder.Append('_');
			position++;
			if (position < end)
			{
				builder.Append(format[position]);
			}
			return;
		}
		builder.Append('_');
		builder.Append(format[position]);
	}

	/// <summary>
	/// Uses ScientificNumberFormatter for simple text and a FractionNode otherwise, collecting the
	/// node's codes; the builder is emptied afterwards.
	/// </summary>
	private NumberFormatterBase CreateFormatter(bool simple, StringBuilder builder, ArrayList codes)
	{
		NumberFormatterBase result;
		if (simple)
		{
			result = new ScientificNumberFormatter(ApplicationInfo, builder.ToString());
		}
		else
		{
			FractionNode node = new FractionNode(ApplicationInfo, builder.ToString());
			AddCodes(node.GetIndexes, codes);
			result = node;
		}
		builder.Length = 0;
		return result;
	}

	private void AddCodes(int[] values, ArrayList codes)
	{
		if (values == null)
		{
			return;
		}
		for (int index = 0; index < values.Length; index++)
		{
			codes.Add(values[index]);
		}
	}

	/// <summary>
	/// Rounds the magnitude to the nearest multiple of 1/factor, where factor is the fixed
	/// denominator or the best one for the fractional part, then restores the sign. With Scale 4,
	/// 2.3 becomes floor(9.2 + 0.5) / 4 = 2.25.
	/// </summary>
	protected override double Round(double value)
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
		int factor;
		if (Scale > 0)
		{
			factor = Scale;
		}
		else
		{
			factor = FindDenominator(value - Math.Floor(value));
		}
		value = Math.Floor(value * factor + 0.5) / factor;
		return negative ? -value : value;
	}

	/// <summary>
	/// Works on the magnitude, splits off the whole part and picks a numerator and denominator; a
	/// fraction that rounds to 0 or to a full unit is written as a whole number.
	/// </summary>
	internal override void Format(FormatContext context, double value, CellValueSink sink)
	{
		double numerator = 0d;
		int denominator = 0;
		int rounded;
		int position;
		StringBuilder builder = new StringBuilder();
		bool negative = value < 0d;
		if (negative)
		{
			value = -value;
		}
		double whole = Math.Floor(value);

		// With a whole-part formatter the fraction covers only value - whole; without one the
		// numerator absorbs the whole part, so 1.5 with "?/?" is written as 3/2.
		if (Numerator != null)
		{
			value -= whole;
			if (value == 0d)
			{
				WriteWhole(context, negative ? -whole : whole, sink, builder);
				return;
			}
		}

		if (Scale > 0)
		{
			numerator = value * Scale;
			// A numerator that would round past 32767 produces the context's overflow text
			// instead.
			if (numerator >= 32767.5)
			{
				sink.Write(context.GetOverflowText());
				return;
			}
			if (Numerator != null)
			{
				rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					WriteWhole(context, negative ? -whole : whole, sink, builder);
					return;
				}
				// A fraction that rounds to a full unit carries into the whole part: 2.99 with
				// "/4" gives 3.96, which rounds to 4, so 3 is written.
				if (rounded == Scale)
				{
					WriteWhole(context, negative ? -whole - 1d : whole + 1d, sink, builder);
					return;
				}
			}
			denominator = Scale;
		}
		else
		{
			if (value == 0d)
			{
				numerator = 0d;
				denominator = 1;
			}
			else
			{
				// Both arguments are the fractional part here, since value was already reduced
				// when a whole part exists.
				denominator = FindDenominator(Numerator != null ? value : value - whole);
				numerator = value * denominator;
			}
			rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (Numerator != null)
				{
					WriteWhole(context, negative ? -whole : whole, sink, builder);
					return;
				}
				// Without a whole part, a numerator that rounds to 0 is shown over 1, and one that
				// rounds to the denominator is shown as 1/1.
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (Numerator != null)
				{
					WriteWhole(context, negative ? -whole - 1d : whole + 1d, sink, builder);
					return;
				}
				numerator = 1d;
				denominator = 1;
			}
		}

		position = 0;
		if (Indexes != null)
		{
			sink.Write(Indexes);
		}
		// The sign goes in front of the whole part when there is one and onto the numerator
		// otherwise; the position returned by AppendFormatted is passed on to each later part.
		if (Numerator != null)
		{
			if (negative)
			{
				builder.Append('-');
			}
			position = AppendFormatted(sink, ((FormatNode)Numerator).FormatValue(context, TypeCode.Double, whole), builder, 0);
			negative = false;
		}
		position = AppendFormatted(sink, ((FormatNode)NumeratorNode).FormatValue(context, TypeCode.Double, negative ? -numerator : numerator), builder, position);
		builder.Append('/');
		if (ExponentFormat != null)
		{
			position = AppendFormatted(sink, ExponentFormat.FormatValue(context, TypeCode.Int32, denominator), builder, position);
		}
		sink.Write(ValueKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Writes the integer alone through Denominator, which Parse sets to the whole-part formatter
	/// or its padded form; each caller in Format runs only when Numerator is set.
	/// </summary>
	private void WriteWhole(FormatContext context, double value, CellValueSink sink, StringBuilder builder)
	{
		sink.Write(Codes);
		AppendFormatted(sink, ((FormatNode)Denominator).FormatValue(context, TypeCode.Double, value), builder, 0);
		sink.Write(ValueKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Tries each denominator from 2 up to 10^-Scale - 1 and keeps the one whose product with
	/// fraction lies nearest an integer; on a tie the smaller one stays. For 0.333 with Scale -1, 3
	/// gives 0.999, an error of 0.001. If 10^-Scale is 2 or less, 2 is returned.
	/// </summary>
	private int FindDenominator(double fraction)
	{
		int maxDenominator = (int)Math.Pow(10d, -Scale);
		int best = 2;
		double bestError = 1d;
		for (int candidate = 2; candidate < maxDenominator; candidate++)
		{
			double error = fraction * candidate;
			error -= Math.Floor(error);
			if (!(error < 0.5))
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
	/// Only NumeratorNode and ExponentFormat are attached to the source; the whole-part formatters
	/// are not.
	/// </summary>
	public override void Bind(DateInfoSource source)
	{
		NumeratorNode.Attach(source);
		ExponentFormat.Attach(source);
	}
}
