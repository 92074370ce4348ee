/*
 * Parses a fraction number format (integer part, numerator, slash, denominator) into a separate
 * formatter for each part, then writes numbers as an optional whole number followed by a fraction.
 * ParsePattern first scans the pattern to find where the integer part ends, where the slash is and
 * whether '?' padding is used. It then builds each part's sub-pattern in turn, collecting segment
 * ids from parts that are not plain. Denominator holds either a fixed denominator read from
 * literal digits or, when negative, the count of denominator placeholders, which bounds the search
 * in FindDenominator. Write, RoundValue and WriteWhole read the fields ParsePattern sets, so
 * parsing must happen first.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Number format pattern for fraction values (integer part, numerator and denominator)
/// </summary>
internal class FormulaTokenizer :
	FormatterBase
{
	#region Constructors

	/// <summary>
	/// Initializes a fraction format pattern instance.
	/// </summary>
	/// <param name="parent">Parent object</param>
	/// <param name="pattern">Number formatting pattern string</param>
	internal FormulaTokenizer(FormatContext parent, string pattern) : base(parent, pattern) {
	}

	#endregion

	#region Methods

	#region Pattern parsing

	/// <summary>
	/// Gets the collected token segments.
	/// </summary>
	/// <returns>Token array</returns>
	internal override int[] GetSegments()
	{
		// Segments is only assigned by ParsePattern when at least one segment id was collected
		// from a non-plain part.
		return Segments;
	}

	/// <summary>
	/// Prepares token list by formatting pattern.
	/// </summary>
	/// <param name="pattern">Number format pattern</param>
	/// <param name="start">Index of first pattern char that should be parsed</param>
	/// <param name="end">Index of next to last pattern char that should be parsed
	/// </param>
	protected override void ParsePattern(char[] pattern, int start, int end)
	{
		// The pattern is first normalised by PreparePattern into the builder, and the rest of the
		// method works on that result with start and end reset to cover all of it.
		StringBuilder builder = new StringBuilder(end - start);
		PreparePattern(pattern, start, end, builder);
		pattern = builder.ToString().ToCharArray();
		start = 0;
		end = pattern.Length;
		// The builder is cleared here and reused for each part's sub-pattern below.
		builder.Length = 0;

		int integerEnd = -1;
		int slashIndex = -1;
		int digitEnd = -1;
		bool numeratorQuestion = false;
		bool alignWhole = false;
		bool denominatorPlain = false;

		#region Locate integer part, numerator and denominator

		// The first pass only locates boundaries: integerEnd is where the integer placeholders
		// end, slashIndex is where the slash is, and alignWhole records that '?' padding is used
		// around the fraction.
		while (start < end)
		{
			char current = pattern[start];
			switch (current)
			{
				case '#':
				case '0':
					// A placeholder that follows a gap after an earlier placeholder run means that
					// earlier run was the integer part, so its end becomes integerEnd.
					if (digitEnd > 0 && digitEnd < start)
					{
						integerEnd = digitEnd;
						numeratorQuestion = false;
					}
					start++;
					digitEnd = start;
					break;

				case '?':
					if (digitEnd > 0 && digitEnd < start)
					{
						integerEnd = digitEnd;
					}
					numeratorQuestion = true;
					start++;
					digitEnd = start;
					break;

				case '/':
					slashIndex = start;
					// With no separate integer part, the scan stops here and the whole text before
					// the slash becomes the numerator.
					if (integerEnd < 0)
					{
						numeratorQuestion = false;
						start = end;
					}
					else if (numeratorQuestion)
					{
						alignWhole = true;
						start = end;
					}
					else
					{
						start++;
						digitEnd = -1;
						denominatorPlain = true;
						// Literal text before the first denominator placeholder is skipped; digits
						// 1-9 extend a run that has already started, and any other character ends
						// the scan.
						while (start < end)
						{
							char next = pattern[start];
							if (next == '#' || next == '0')
							{
								start++;
								digitEnd = start;
								if (!alignWhole)
								{
									denominatorPlain = false;
								}
							}
							else if (next == '?')
							{
								alignWhole = true;
								start++;
								digitEnd = start;
							}
							else if (digitEnd <= -1)
							{
								start = CharUtil.SkipElement(pattern, start, end);
							}
							else if (next > '0' && next <= '9')
							{
								start++;
								digitEnd = start;
							}
							else
							{
								start = end;
							}
						}
						// denominatorPlain stays true only if no '#' or '0' came before the
						// denominator's first '?', and that case is handled like a '?' numerator.
						if (alignWhole && denominatorPlain)
						{
							numeratorQuestion = true;
						}
					}
					break;

				default:
					start = CharUtil.SkipElement(pattern, start, end);
					break;
			}
		}

		#endregion

		bool plainPart = true;
		bool zeroSeen = false;
		StringBuilder wholeBuilder = null;
		bool wholePlain = true;
		ArrayList segments = new ArrayList();
		digitEnd = -1;
		start = 0;

		#region Integer part

		// The integer sub-pattern is copied from the start of the pattern up to integerEnd; after
		// the first '0', any later '#' is written as '0', and placeholders after a gap make the
		// part non-plain.
		if (integerEnd > -1)
		{
			builder.Length = 0;
			while (start < integerEnd)
			{
				switch (pattern[start])
				{
					case '#':
						if (digitEnd > -1 && digitEnd < start)
						{
							plainPart = false;
						}
						builder.Append(zeroSeen ? '0' : '#');
						digitEnd = start + 1;
						start++;
						break;

					case '0':
						if (digitEnd > -1 && digitEnd < start)
						{
							plainPart = false;
						}
						zeroSeen = true;
						builder.Append('0');
						digitEnd = start + 1;
						start++;
						break;

					case '?':
						builder.Append('?');
						plainPart = false;
						digitEnd = start + 1;
						start++;
						break;

					case '[':
						start = Escaper.CopyBracket(pattern, start, end, builder, false);
						break;

					case '_':
					case '*':
						plainPart = false;
						builder.Append(pattern[start]);
						start++;
						if (start < end)
						{
							builder.Append(pattern[start]);
							start++;
						}
						break;

					default:
						start = AppendLiteral(pattern, start, end, builder);
						break;
				}
			}

			// For aligned output the whole-number pattern starts as a copy of the integer pattern
			// plus a space; the numerator and denominator steps below then append padding to it in
			// place of the fraction.
			if (alignWhole)
			{
				wholeBuilder = new StringBuilder(pattern.Length);
				wholeBuilder.Append(builder.ToString());
				if (!zeroSeen)
				{
					// With no '0' in the integer part, the character at integerEnd - 1 is forced
					// to '0'.
					wholeBuilder[integerEnd - 1] = '0';
				}
				wholeBuilder.Append(' ');
				wholePlain = plainPart;
			}
			else if (!zeroSeen)
			{
				builder[integerEnd - 1] = '0';
			}

			// Plain parts get a ScientificFormatter; other parts get a FormulaReader whose segment
			// ids are added to the shared list.
			if (plainPart)
			{
				IntegerPart = new ScientificFormatter(Escaper, builder.ToString());
			}
			else
			{
				FormulaReader reader = new FormulaReader(Escaper, builder.ToString());
				AddSegments(reader.GetSegments(), segments);
				IntegerPart = reader;
				IntegerSegments = reader.GetSegments();
			}
		}

		#endregion

		#region Numerator

		plainPart = true;
		zeroSeen = false;
		builder.Length = 0;
		digitEnd = -1;

		// In the numerator, a leading '#' before any '0' is dropped, and its builder position is
		// stored in digitEnd as -length - 2, which keeps it apart from -1 (nothing seen) and from
		// a positive '?' position.
		while (start < slashIndex)
		{
			switch (pattern[start])
			{
				case '#':
					if (zeroSeen)
					{
						builder.Append('0');
					}
					else
					{
						digitEnd = -builder.Length - 2;
					}
					start++;
					break;

				case '0':
					zeroSeen = true;
					builder.Append('0');
					if (numeratorQuestion)
					{
						wholePlain = false;
						// A '0' in a padded numerator is matched in the whole-number pattern by
						// the text from HiddenText.
						wholeBuilder.Append(HiddenText());
					}
					start++;
					break;

				case '?':
					builder.Append('?');
					plainPart = false;
					if (numeratorQuestion)
					{
						wholeBuilder.Append(' ');
					}
					digitEnd = builder.Length;
					start++;
					break;

				case '[':
					start = Escaper.CopyBracket(pattern, start, end, builder, false);
					break;

				case '_':
				case '*':
					plainPart = false;
					builder.Append(pattern[start]);
					if (numeratorQuestion)
					{
						wholePlain = false;
						wholeBuilder.Append(pattern[start]);
					}
					start++;
					if (start < end)
					{
						builder.Append(pattern[start]);
						if (numeratorQuestion)
						{
							wholeBuilder.Append(pattern[start]);
						}
						start++;
					}
					break;

				default:
					if (numeratorQuestion)
					{
						wholePlain = false;
						// Literal text in a padded numerator becomes '_' padding in the
						// whole-number pattern, so it takes up width without being printed.
						AppendPadding(pattern, start, end, wholeBuilder);
					}
					start = AppendLiteral(pattern, start, end, builder);
					break;
			}
		}

		// Makes sure a numerator with no '0' still prints a digit. For "##", each '#' sets
		// digitEnd to -2 and nothing is appended, so '0' is inserted at index 0 to give "0"; for
		// "??", digitEnd is 2 and index 1 becomes '0', giving "?0".
		if (!zeroSeen)
		{
			if (digitEnd > 0)
			{
				builder[digitEnd - 1] = '0';
			}
			else if (digitEnd < -1)
			{
				builder.Insert(-digitEnd - 2, '0');
			}
		}

		if (plainPart)
		{
			NumeratorPart = new ScientificFormatter(Escaper, builder.ToString());
		}
		else
		{
			FormulaReader reader = new FormulaReader(Escaper, builder.ToString());
			AddSegments(reader.GetSegments(), segments);
			NumeratorPart = reader;
		}

		if (numeratorQuestion)
		{
			wholeBuilder.Append(HiddenText());
		}

		#endregion

		#region Denominator

		plainPart = true;
		zeroSeen = false;
		builder.Length = 0;
		digitEnd = -1;
		Denominator = 0;
		int denominatorDigits = 0;
		// Steps past the slash.
		start++;

		while (start < end)
		{
			char current = pattern[start];
			switch (current)
			{
				case '#':
					// A placeholder after a gap in the denominator is replaced by HiddenText
					// instead of counting as a digit.
					if (digitEnd > -1 && digitEnd < start)
					{
						builder.Append(HiddenText());
					}
					else
					{
						builder.Append(zeroSeen ? '0' : '#');
						denominatorDigits++;
						digitEnd = start + 1;
					}
					start++;
					break;

				case '0':
					if (digitEnd > -1 && digitEnd < start)
					{
						builder.Append(HiddenText());
					}
					else
					{
						zeroSeen = true;
						builder.Append('0');
						denominatorDigits++;
						// A '0' only extends a fixed denominator that has already started: for
						// "/10", '1' sets Denominator to 1 and the next '0' makes it 10.
						if (Denominator > 0)
						{
							Denominator *= 10;
						}
						digitEnd = start + 1;
					}
					if (alignWhole)
					{
						wholePlain = false;
						wholeBuilder.Append(HiddenText());
					}
					start++;
					break;

				case '?':
					if (digitEnd > -1 && digitEnd < start)
					{
						builder.Append(HiddenText());
					}
					else
					{
						builder.Append('?');
						denominatorDigits++;
						plainPart = false;
						if (alignWhole)
						{
							wholeBuilder.Append(' ');
						}
						digitEnd = start + 1;
					}
					start++;
					break;

				case '[':
					start = Escaper.CopyBracket(pattern, start, end, builder, false);
					break;

				case '_':
				case '*':
					plainPart = false;
					builder.Append(pattern[start]);
					if (alignWhole)
					{
						wholePlain = false;
						wholeBuilder.Append(pattern[start]);
					}
					start++;
					if (start < end)
					{
						builder.Append(pattern[start]);
						if (alignWhole)
						{
							wholeBuilder.Append(pattern[start]);
						}
						start++;
					}
					break;

				default:
					// Digits 1-9 start or continue a fixed denominator only when no placeholder
					// came before them or they follow the previous digit directly; '0' cannot
					// start one because of the > '0' test.
					if ((digitEnd < 0 || digitEnd == start) && current > '0' && current <= '9')
					{
						Denominator = Denominator > 0
							? Denominator * 10 + (current - '0')
							: current - '0';
						builder.Append(current);
						digitEnd = start + 1;
						start++;
					}
					else
					{
						if (alignWhole && digitEnd > -1)
						{
							wholePlain = false;
							AppendPadding(pattern, start, end, wholeBuilder);
						}
						start = AppendLiteral(pattern, start, end, builder);
					}
					break;
			}
		}

		// A fixed denominator always gets a CompiledFormat; otherwise CreatePart chooses by
		// plainPart.
		if (Denominator != 0)
		{
			DenominatorPart = new CompiledFormat(Escaper, builder.ToString());
		}
		else
		{
			DenominatorPart = CreatePart(plainPart, builder, segments);
		}

		if (Denominator == 0)
		{
			// A negative value encodes the placeholder count, so "/??" gives -2, which lets
			// FindDenominator try denominators up to 99.
			Denominator = -denominatorDigits;
		}

		#endregion

		if (segments.Count > 0)
		{
			Segments = new int[segments.Count];
			for (int index = 0; index < Segments.Length; index++)
			{
				Segments[index] = (int)segments[index];
			}
		}

		// Without alignment, whole numbers are written with the integer formatter itself.
		if (alignWhole)
		{
			if (wholePlain)
			{
				WholePart = new ScientificFormatter(Escaper, wholeBuilder.ToString());
			}
			else
			{
				FormulaReader reader = new FormulaReader(Escaper, wholeBuilder.ToString());
				IntegerSegments = reader.GetSegments();
				WholePart = reader;
			}
		}
		else if (IntegerPart != null)
		{
			WholePart = IntegerPart;
		}
	}

	/// <summary>
	/// Appends spacing placeholders for the pattern element at the given index.
	/// </summary>
	/// <param name="pattern">Number format pattern</param>
	/// <param name="start">Index of the pattern element</param>
	/// <param name="end">Index of next to last pattern char that should be parsed</param>
	/// <param name="format">Format number string builder to be appended.</param>
	private void AppendPadding(char[] pattern, int start, int end, StringBuilder format)
	{
		// Each literal character becomes '_' followed by that character, the format code for a
		// space as wide as that character: quoted text is converted up to the closing quote, and a
		// backslash escape is converted as one character.
		char current = pattern[start];
		if (current == '"')
		{
			start++;
			while (start < end)
			{
				if (pattern[start] == '"')
				{
					return;
				}
				format.Append('_');
				format.Append(pattern[start]);
				start++;
			}
		}
		else if (current == '\\')
		{
			format.Append('_');
			start++;
			if (start < end)
			{
				format.Append(pattern[start]);
			}
		}
		else
		{
			format.Append('_');
			format.Append(pattern[start]);
		}
	}

	/// <summary>
	/// Creates the formatter for a pattern part.
	/// </summary>
	/// <param name="plain">The part holds digit placeholders only</param>
	/// <param name="pattern">Pattern part; it is cleared afterwards.</param>
	/// <param name="tmpTokenList">Temporary token list</param>
	/// <returns>The new <see cref="FormatterBase"></see>
	///  instance.
	///  </returns>
	private FormatterBase CreatePart(bool plain, StringBuilder pattern, ArrayList tmpTokenList)
	{
		// The segment ids of a non-plain part are added to the shared list, and the builder is
		// cleared so the caller can reuse it.
		FormatterBase format;
		if (plain)
		{
			format = new ScientificFormatter(Escaper, pattern.ToString());
		}
		else
		{
			FunctionToken general = new FunctionToken(Escaper, pattern.ToString());
			AddSegments(general.GetSegments(), tmpTokenList);
			format = general;
		}

		pattern.Length = 0;
		return format;
	}

	/// <summary>
	/// Adds the given token parts to the token list.
	/// </summary>
	/// <param name="tokenParts">Token parts array</param>
	/// <param name="tokens">The <see cref="System.Collections.ArrayList"></see>
	///  instance to which the token parts will be added.
	///  </param>
	private void AddSegments(int[] tokenParts, ArrayList tokens)
	{
		// A part with no segments returns null here and contributes nothing.
		if (tokenParts == null)
		{
			return;
		}
		for (int i = 0; i < tokenParts.Length; i++)
		{
			tokens.Add(tokenParts[i]);
		}
	}

	private static string HiddenText()
	{
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 5);
	}

	#endregion

	#region Numeric Value

	/// <summary>
	/// Rounds the value to the precision of the fraction.
	/// </summary>
	/// <param name="numValue">Numeric value to round</param>
	/// <returns>Rounded numeric value
	/// </returns>
	protected override double RoundValue(double numValue)
	{
		// The sign is removed before rounding and restored after, so negative values round
		// symmetrically. Example: with Denominator 8, 0.3 gives floor(2.4 + 0.5) / 8 = 0.25.
		if (numValue == 0)
		{
			return 0;
		}

		bool negative = numValue < 0;
		if (negative)
		{
			numValue = -numValue;
		}

		// Without a fixed denominator, rounding uses the best denominator found for the fractional
		// part.
		int decs = Denominator > 0 ? Denominator : FindDenominator(numValue - Math.Floor(numValue));
		numValue = Math.Floor(numValue * decs + 0.5) / decs;

		return negative ? -numValue : numValue;
	}

	#endregion

	#region Value output

	/// <summary>
	/// Outputs given number as cell value to given encoder
	/// </summary>
	/// <param name="encoder">Encoder to use</param>
	/// <param name="number">Number value that should be encoded</param>
	/// <param name="outputTarget">Output target</param>
	internal override void Write(FormatContext2 encoder, double number, FormatBuffer outputTarget)
	{
		StringBuilder currentFormat = new StringBuilder();
		bool negative = number < 0;
		if (negative)
		{
			number = -number;
		}

		// When an integer part is formatted, only the fractional remainder goes into the fraction,
		// and a value with no remainder is written as a whole number.
		double integerPart = Math.Floor(number);
		if (IntegerPart != null)
		{
			number -= integerPart;
			if (number == 0)
			{
				WriteWhole(encoder, negative ? -integerPart : integerPart, outputTarget, currentFormat);
				return;
			}
		}

		double numerator;
		int denominator;
		if (Denominator > 0)
		{
			numerator = number * Denominator;
			// The rounded numerator must fit in 32767; at 32767.5 or more, the encoder's overflow
			// text is written instead.
			if (numerator >= 32767.5)
			{
				outputTarget.Append(encoder.GetOverflowText());
				return;
			}

			// A fraction that rounds to 0/d or d/d is written as a whole number instead. Example:
			// 2.97 with /8 gives 7.76, which rounds to 8, so 3 is written.
			if (IntegerPart != null)
			{
				int rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					WriteWhole(encoder, negative ? -integerPart : integerPart, outputTarget, currentFormat);
					return;
				}
				if (rounded == Denominator)
				{
					WriteWhole(encoder, negative ? -integerPart - 1 : integerPart + 1, outputTarget, currentFormat);
					return;
				}
			}

			denominator = Denominator;
		}
		else
		{
			if (number == 0)
			{
				numerator = 0;
				denominator = 1;
			}
			else
			{
				// Without an integer part, the search uses the value's fractional part but the
				// numerator covers the whole value, so 1.5 becomes 3/2.
				denominator = FindDenominator(IntegerPart != null ? number : number - integerPart);
				numerator = number * denominator;
			}

			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (IntegerPart != null)
				{
					WriteWhole(encoder, negative ? -integerPart : integerPart, outputTarget, currentFormat);
					return;
				}
				// With no integer part, a fraction that rounds to zero or one gets denominator 1.
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (IntegerPart != null)
				{
					WriteWhole(encoder, negative ? -integerPart - 1 : integerPart + 1, outputTarget, currentFormat);
					return;
				}
				numerator = 1;
				denominator = 1;
			}
		}

		int position = 0;

		// sign
		if (Segments != null)
		{
			outputTarget.Append(Segments);
		}

		// integer part
		if (IntegerPart != null)
		{
			// The sign goes in front of the integer part and is then cleared so the numerator is
			// not also signed; without an integer part, the numerator carries the sign.
			if (negative)
			{
				currentFormat.Append('-');
			}
			position = AppendFormatted(outputTarget, ((CharUtil)IntegerPart).FormatValue(encoder, TypeCode.Double, integerPart), currentFormat, 0);
			negative = false;
		}

		position = AppendFormatted(outputTarget, ((CharUtil)NumeratorPart).FormatValue(encoder, TypeCode.Double, negative ? -numerator : numerator), currentFormat, position);
		// The slash is added between the numerator and denominator text, and the text built up so
		// far is written as one Text token at the end.
		currentFormat.Append('/');
		if (DenominatorPart != null)
		{
			position = AppendFormatted(outputTarget, DenominatorPart.FormatValue(encoder, TypeCode.Int32, denominator), currentFormat, position);
		}

		outputTarget.Append(TokenKind.Text, currentFormat.ToString().ToCharArray());
	}

	/// <summary>
	/// Helper function - outputs a whole number without fraction
	/// </summary>
	/// <param name="encoder">Encoder that's used to read tokens</param>
	/// <param name="number">number value that should be formatted</param>
	/// <param name="outputTarget">Output target</param>
	/// <param name="format">Text buffer</param>
	private void WriteWhole(FormatContext2 encoder, double number, FormatBuffer outputTarget, StringBuilder format)
	{
		// Writes the whole-number segments, then the value formatted by WholePart, which is the
		// padded aligned pattern when alignment is used.
		outputTarget.Append(IntegerSegments);
		AppendFormatted(outputTarget, ((CharUtil)WholePart).FormatValue(encoder, TypeCode.Double, number), format, 0);
		outputTarget.Append(TokenKind.Text, format.ToString().ToCharArray());
	}

	#endregion

	#region Utils

	/// <summary>
	/// Finds the denominator that approximates the fraction best
	/// </summary>
	/// <param name="value">
	/// Value representing fractional part of value
	/// </param>
	/// <returns>
	/// Denominator with the smallest rounding error
	/// </returns>
	private int FindDenominator(double value)
	{
		// Only reached when Denominator is not positive, so the limit is 10 to the power of the
		// placeholder count.
		int limit = (int)Math.Pow(10, -Denominator);
		int best = 2;
		double bestError = 1;

		// Tries every denominator from 2 to limit - 1 and keeps the one where value times the
		// denominator is closest to an integer. Ties keep the smaller denominator because only a
		// strictly smaller error replaces it. Example: 0.333 with limit 10 gives error 0.001 at 3,
		// so 3 is returned. If the loop never runs, the result is 2.
		for (int current = 2; current < limit; current++)
		{
			double error = value * current;
			error -= Math.Floor(error);
			if (!(error < 0.5))
			{
				error = 1 - error;
			}
			if (error < bestError)
			{
				bestError = error;
				best = current;
			}
		}

		return best;
	}
	#endregion

	#region PropertyHandling

	public override void Initialize(FormatSettings data)
	{
		// Settings are applied only to the numerator and denominator formatters.
		NumeratorPart.ApplySettings(data);
		DenominatorPart.ApplySettings(data);
	}
	#endregion

	#endregion
}
