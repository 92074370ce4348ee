/*
 * Parses a fraction number pattern into separate sub-formats for an optional whole part, the
 * numerator and the denominator, then uses them to render or round a double as a fraction. The
 * pattern method first scans the rewritten pattern to find where the whole-number run ends and
 * where the slash is. It then rebuilds each part in its own buffer, choosing a ScientificFormatter
 * for plain digit runs and a SectionTokenizer, NumericToken or SegmentPattern otherwise, and
 * gathers their position arrays into jos. jou ends up holding either a fixed denominator read from
 * literal digits, or minus the count of denominator placeholders, which bounds FindDenominator.
 * The pattern method must run before the formatting and rounding methods, which read the fields it
 * sets.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// A user-defined number format.
/// </summary>
internal partial class NumberFormatter : Calculator
{
	/// <summary>
	/// Initializes new instance of <c>NumberFormatter</c>.
	/// </summary>
	internal NumberFormatter(FormatContext oWorkbookImpl, string strPattern) : base(oWorkbookImpl, strPattern)
	{
	}

	#region Methods

	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] GetPositions()
	{
		// Stays null unless at least one sub-format reported positions during pattern parsing.
		return jos;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int index, int end)
	{
		StringBuilder buffer = new StringBuilder(end - index);
		// jom rewrites the given range into buffer, and all later passes work on that rewritten
		// copy starting at index 0.
		jom(pattern, index, end, buffer);

		pattern = buffer.ToString().ToCharArray();
		index = 0;
		end = pattern.Length;

		buffer.Length = 0;

		// Passed with an empty string to RecordTableEnumerator.b each time that result is appended
		// below.
		int stringKey = 14;
		int integerEnd = -1;
		int slash = -1;
		int digitEnd = -1;
		bool padded = false;
		bool aligned = false;
		bool denominatorPadded = false;

		// Locate the integer part and the fraction bar
		while (index < end)
		{
			char thechar = pattern[index];
			if (thechar == '#' || thechar == '0')
			{
				// A digit after a gap starts a new run, so the previous run becomes the whole
				// part; a run begun by '#' or '0' resets padded, which tracks whether the latest
				// run holds a '?'. For "# ?/?" integerEnd becomes 1, slash 3, and padded and
				// aligned both become true.
				if (digitEnd > 0 && digitEnd < index)
				{
					integerEnd = digitEnd;
					padded = false;
				}
				index++;
				digitEnd = index;
			}
			else if (thechar == '?')
			{
				if (digitEnd > 0 && digitEnd < index)
				{
					integerEnd = digitEnd;
				}
				padded = true;
				index++;
				digitEnd = index;
			}
			else if (thechar == '/')
			{
				slash = index;
				// With no whole part, only the slash position matters; with a '?' in the numerator
				// the fraction is aligned; otherwise the denominator is scanned for '?'.
				if (integerEnd < 0)
				{
					padded = false;
					index = end;
				}
				else if (padded)
				{
					aligned = true;
					index = end;
				}
				else
				{
					index++;
					digitEnd = -1;
					// Stays true only while no '#' or '0' precedes the first '?', so padded is set
					// below only when the denominator starts with '?'.
					denominatorPadded = true;
					while (index < end)
					{
						thechar = pattern[index];
						if (thechar == '#' || thechar == '0')
						{
							index++;
							digitEnd = index;
							if (!aligned)
							{
								denominatorPadded = false;
							}
						}
						else if (thechar == '?')
						{
							aligned = true;
							index++;
							digitEnd = index;
						}
						else if (digitEnd <= -1)
						{
							// Tokens before the first denominator digit are skipped; gbv's result
							// is where scanning resumes.
							index = ConverterBase.gbv(pattern, index, end);
						}
						else if (thechar > '0' && thechar <= '9')
						{
							index++;
							digitEnd = index;
						}
						else
						{
							index = end;
						}
					}

					if (aligned && denominatorPadded)
					{
						padded = true;
					}
				}
			}
			else
			{
				index = ConverterBase.gbv(pattern, index, end);
			}
		}

		bool simple = true;
		bool hasZero = false;
		StringBuilder wholeBuffer = null;
		bool wholeSimple = true;
		ArrayList positions = new ArrayList();
		int digitCount = 0;
		digitEnd = -1;
		index = 0;

		// Integer part
		if (integerEnd > -1)
		{
			buffer.Length = 0;
			while (index < integerEnd)
			{
				char thechar = pattern[index];
				switch (thechar)
				{
					case '?':
						buffer.Append('?');
						simple = false;
						digitEnd = index + 1;
						index++;
						break;

					case '#':
						// A digit after a gap (literal text between digits) makes the part
						// non-simple, so it needs a SectionTokenizer instead of a
						// ScientificFormatter.
						if (digitEnd > -1 && digitEnd < index)
						{
							simple = false;
						}
						// Once a '0' has appeared, later '#' are written as '0', so "0#" becomes
						// "00".
						buffer.Append(hasZero ? '0' : '#');
						digitEnd = index + 1;
						index++;
						break;

					case '0':
						if (digitEnd > -1 && digitEnd < index)
						{
							simple = false;
						}
						hasZero = true;
						buffer.Append('0');
						digitEnd = index + 1;
						index++;
						break;

					case '[':
						index = FormatEnvironment.aerw(pattern, index, end, buffer, false);
						break;

					case '*':
					// '*' and '_' take the following character with them and always make the part
					// non-simple.
					case '_':
						simple = false;
						buffer.Append(thechar);
						index++;
						if (index < end)
						{
							buffer.Append(pattern[index]);
							index++;
						}
						break;

					default:
						index = gbu(pattern, index, end, buffer);
						break;
				}
			}

			// wholeBuffer starts as a copy of the whole part plus a space; the numerator and
			// denominator passes add filler to it so output with no fraction keeps the fraction's
			// width.
			if (aligned)
			{
				wholeBuffer = new StringBuilder(pattern.Length);
				wholeBuffer.Append(buffer.ToString());
				if (!hasZero)
				{
					wholeBuffer[integerEnd - 1] = '0';
				}
				wholeBuffer.Append(' ');
				wholeSimple = simple;
			}
			else if (!hasZero)
			{
				// Without any '0', the character at integerEnd - 1 becomes '0'; when the buffer
				// mirrors the pattern one-to-one, that is the last digit of the run.
				buffer[integerEnd - 1] = '0';
			}

			if (simple)
			{
				joo = new ScientificFormatter(FormatEnvironment, buffer.ToString());
			}
			else
			{
				// Its positions go both into the shared list and into jot, which FormatWhole
				// reports.
				SectionTokenizer integerFormat = new SectionTokenizer(FormatEnvironment, buffer.ToString());
				AddAll(integerFormat.__nd4735e3a265e16eee03f5971(), positions);
				joo = integerFormat;
				jot = integerFormat.__nd4735e3a265e16eee03f5971();
			}
		}

		simple = true;
		hasZero = false;
		buffer.Length = 0;
		digitEnd = -1;

		// Numerator
		while (index < slash)
		{
			char thechar = pattern[index];
			switch (thechar)
			{
				case '?':
					buffer.Append('?');
					simple = false;
					if (padded)
					{
						wholeBuffer.Append(' ');
					}
					digitEnd = buffer.Length;
					index++;
					break;

				case '#':
					// Leading '#' write nothing; digitEnd stores -(buffer.Length) - 2 so a '0' can
					// be inserted at that spot later. For "#", digitEnd is -2 and the insert at
					// -(-2) - 2 = 0 gives "0".
					if (hasZero)
					{
						buffer.Append('0');
					}
					else
					{
						digitEnd = -buffer.Length - 2;
					}
					index++;
					break;

				case '0':
					hasZero = true;
					buffer.Append('0');
					if (padded)
					{
						wholeSimple = false;
						wholeBuffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					index++;
					break;

				case '[':
					index = FormatEnvironment.aerw(pattern, index, end, buffer, false);
					break;

				case '*':
				case '_':
					simple = false;
					buffer.Append(thechar);
					if (padded)
					{
						wholeSimple = false;
						wholeBuffer.Append(thechar);
					}
					index++;
					if (index < end)
					{
						buffer.Append(pattern[index]);
						if (padded)
						{
							wholeBuffer.Append(pattern[index]);
						}
						index++;
					}
					break;

				default:
					if (padded)
					{
						wholeSimple = false;
						AppendSpacing(pattern, index, end, wholeBuffer);
					}
					index = gbu(pattern, index, end, buffer);
					break;
			}
		}

		// With no '0', one digit is forced: after "??" digitEnd is 2, so buffer becomes "?0".
		if (!hasZero)
		{
			if (digitEnd > 0)
			{
				buffer[digitEnd - 1] = '0';
			}
			else if (digitEnd < -1)
			{
				buffer.Insert(-digitEnd - 2, '0');
			}
		}

		if (simple)
		{
			joq = new ScientificFormatter(FormatEnvironment, buffer.ToString());
		}
		else
		{
			SectionTokenizer numeratorFormat = new SectionTokenizer(FormatEnvironment, buffer.ToString());
			AddAll(numeratorFormat.__nd4735e3a265e16eee03f5971(), positions);
			joq = numeratorFormat;
		}

		if (padded)
		{
			wholeBuffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}

		simple = true;
		hasZero = false;
		buffer.Length = 0;
		digitEnd = -1;
		// Literal denominator digits accumulate into jou; index++ skips past the slash.
		jou = 0;
		digitCount = 0;
		index++;

		// Denominator
		while (index < end)
		{
			char thechar = pattern[index];
			switch (thechar)
			{
				case '?':
					// A placeholder after a gap is not counted as a digit.
					if (digitEnd > -1 && digitEnd < index)
					{
						buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					else
					{
						buffer.Append('?');
						digitCount++;
						simple = false;
						if (aligned)
						{
							wholeBuffer.Append(' ');
						}
						digitEnd = index + 1;
					}
					index++;
					break;

				case '#':
					if (digitEnd > -1 && digitEnd < index)
					{
						buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					else
					{
						buffer.Append(hasZero ? '0' : '#');
						digitCount++;
						digitEnd = index + 1;
					}
					index++;
					break;

				case '0':
					if (digitEnd > -1 && digitEnd < index)
					{
						buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					else
					{
						hasZero = true;
						buffer.Append('0');
						digitCount++;
						// A '0' after literal digits scales the fixed denominator: "/10" gives 1
						// from '1', then 10.
						if (jou > 0)
						{
							jou *= 10;
						}
						digitEnd = index + 1;
					}
					if (aligned)
					{
						wholeSimple = false;
						wholeBuffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					index++;
					break;

				case '[':
					index = FormatEnvironment.aerw(pattern, index, end, buffer, false);
					break;

				case '*':
				case '_':
					simple = false;
					buffer.Append(thechar);
					if (aligned)
					{
						wholeSimple = false;
						wholeBuffer.Append(thechar);
					}
					index++;
					if (index < end)
					{
						buffer.Append(pattern[index]);
						if (aligned)
						{
							wholeBuffer.Append(pattern[index]);
						}
						index++;
					}
					break;

				default:
					// Digits 1 to 9 count as a fixed denominator only at the start or directly
					// after the previous digit: "/16" gives jou 1, then 1 * 10 + 6 = 16.
					if ((digitEnd < 0 || digitEnd == index) && thechar > '0' && thechar <= '9')
					{
						// Fixed denominator
						jou = jou > 0 ? jou * 10 + (thechar - '0') : thechar - '0';
						buffer.Append(thechar);
						digitEnd = index + 1;
						index++;
					}
					else
					{
						if (aligned && digitEnd > -1)
						{
							wholeSimple = false;
							AppendSpacing(pattern, index, end, wholeBuffer);
						}
						index = gbu(pattern, index, end, buffer);
					}
					break;
			}
		}

		if (jou != 0)
		{
			jor = new SegmentPattern(FormatEnvironment, buffer.ToString());
		}
		else
		{
			jor = CreateSubFormat(simple, buffer, positions);
		}

		// A placeholder denominator stores minus its digit count, so "/??" leaves jou at -2.
		if (jou == 0)
		{
			jou = -digitCount;
		}

		if (positions.Count > 0)
		{
			jos = new int[positions.Count];
			for (int i = 0; i < jos.Length; i++)
			{
				jos[i] = (int)positions[i];
			}
		}

		// An aligned format gets its own whole-only format from wholeBuffer; otherwise the whole
		// part's format doubles for it.
		if (aligned)
		{
			if (wholeSimple)
			{
				jop = new ScientificFormatter(FormatEnvironment, wholeBuffer.ToString());
			}
			else
			{
				SectionTokenizer wholeFormat = new SectionTokenizer(FormatEnvironment, wholeBuffer.ToString());
				jot = wholeFormat.__nd4735e3a265e16eee03f5971();
				jop = wholeFormat;
			}
		}
		else if (joo != null)
		{
			jop = joo;
		}
	}

	// Replaces literal text with space of the same width
	private void AppendSpacing(char[] characters, int start, int end, StringBuilder str)
	{
		// Each character is written as '_' plus itself, which in spreadsheet number formats
		// reserves that character's width. Quoted text is copied up to the closing quote, and a
		// backslash escapes one character.
		char c = characters[start];
		if (c == '"')
		{
			for (int i = start + 1; i < end; i++)
			{
				if (characters[i] == '"')
				{
					return;
				}
				str.Append('_');
				str.Append(characters[i]);
			}
		}
		else if (c == '\\')
		{
			str.Append('_');
			if (start + 1 < end)
			{
				str.Append(characters[start + 1]);
			}
		}
		else
		{
			str.Append('_');
			str.Append(c);
		}
	}

	// Create a new sub format for the given pattern text.
	private Calculator CreateSubFormat(bool simple, StringBuilder bufff, ArrayList formatli)
	{
		Calculator subformat;
		if (simple)
		{
			subformat = new ScientificFormatter(FormatEnvironment, bufff.ToString());
		}
		else
		{
			NumericToken aDateFormat = new NumericToken(FormatEnvironment, bufff.ToString());

			AddAll(aDateFormat.__nd4735e3a265e16eee03f5971(), formatli);

			subformat = aDateFormat;
		}
		// The buffer is cleared, so the caller can reuse it.
		bufff.Length = 0;

		return subformat;
	}

	//copy the integerarray's content to arrayList
	private void AddAll(int[] integerarray, ArrayList arrayli)
	{
		int i;
		if (integerarray != null)
		{
			for (i = 0; i < integerarray.Length; i++)
			{
				arrayli.Add(integerarray[i]);
			}
		}
	}

	/// <summary>
	/// Rounds the number to the closest fraction with the format's denominator.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double d)
	{
		// Rounds to a multiple of 1/pow. With jou 16 and d 0.3, Floor(4.8 + 0.5) / 16 gives 5/16 =
		// 0.3125. With "/?" and d 2.3, FindDenominator(0.3) picks 3, and Floor(6.9 + 0.5) / 3
		// gives 7/3.
		if (0d == d)
		{
			return 0.0;
		}

		bool neg = d < 0;
		int pow;

		if (neg)
		{
			d = -d;
		}

		if (jou > 0)
		{
			pow = jou;
		}
		else
		{
			pow = FindDenominator(d - System.Math.Floor(d));
		}

		d = System.Math.Floor(d * pow + 0.5) / pow;
		return neg ? -d : d;
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatContext2 workbook, double d, FormatOutput utility)
	{
		StringBuilder sb = new StringBuilder();
		// The sign is removed here. The whole part is split off only when there is a whole-part
		// format; otherwise the fraction is improper.
		bool neg = (d < 0d);
		if (neg)
		{
			d = -d;
		}

		double whole = Math.Floor(d);
		if (joo != null)
		{
			d -= whole;
			if (d == 0d)
			{
				FormatWhole(workbook, neg ? -whole : whole, utility, sb);
				return;
			}
		}

		double numerator;
		int denominator;
		if (jou > 0)
		{
			numerator = d * jou;
			// A scaled numerator at or above 32767.5 emits anhx's result instead of a fraction.
			if (numerator >= 32767.5)
			{
				utility.aerg(workbook.anhx());
				return;
			}

			if (joo != null)
			{
				// A fraction that rounds to 0 or to a full denominator prints as a whole number
				// only: with jou 16 and a fraction of 0.97, 15.52 rounds to 16, so whole + 1 is
				// shown.
				int mCount = (int)(numerator + 0.5);
				if (0 == mCount)
				{
					FormatWhole(workbook, neg ? -whole : whole, utility, sb);
					return;
				}
				if (mCount == jou)
				{
					FormatWhole(workbook, neg ? -whole - 1d : whole + 1d, utility, sb);
					return;
				}
			}
			denominator = jou;
		}
		else
		{
			if (d == 0d)
			{
				numerator = 0d;
				denominator = 1;
			}
			else
			{
				// The search always uses only the fractional part, but the numerator uses d, so it
				// still includes the whole part when no whole format exists.
				denominator = FindDenominator(joo != null ? d : d - whole);
				numerator = d * denominator;
			}

			int mCount = (int)(numerator + 0.5);
			if (0 == mCount)
			{
				if (joo != null)
				{
					FormatWhole(workbook, neg ? -whole : whole, utility, sb);
					return;
				}
				// With no whole part, a zero numerator is shown over 1, and a numerator equal to
				// the denominator becomes 1/1.
				denominator = 1;
			}
			else if (mCount == denominator)
			{
				if (joo != null)
				{
					FormatWhole(workbook, neg ? -whole - 1d : whole + 1d, utility, sb);
					return;
				}
				numerator = 1d;
				denominator = 1;
			}
		}

		int length = 0;
		if (jos != null)
		{
			utility.aerg(jos);
		}

		if (joo != null)
		{
			// The sign goes in front of the whole part and is then cleared, so the numerator
			// prints unsigned; without a whole part the sign stays on the numerator.
			if (neg)
			{
				sb.Append('-');
			}
			length = __n5feceb66ffc86f38d952786c(utility, ((ConverterBase)joo).__n5feceb66ffc86f38d952786c(workbook, System.TypeCode.Double, whole), sb, 0);
			neg = false;
		}

		length = __n5feceb66ffc86f38d952786c(utility, ((ConverterBase)joq).__n5feceb66ffc86f38d952786c(
			workbook, System.TypeCode.Double, neg ? -numerator : numerator), sb, length);
		sb.Append('/');

		if (jor != null)
		{
			length = __n5feceb66ffc86f38d952786c(utility, jor.
				__n5feceb66ffc86f38d952786c(workbook, System.TypeCode.Int32, denominator), sb, length);
		}

		utility.aerg(ValueKind2.Text, sb.ToString().ToCharArray());
	}

	/// <summary>
	/// Outputs the value with the whole number format only.
	/// </summary>
	private void FormatWhole(FormatContext2 workbook, double d, FormatOutput utility, StringBuilder sb)
	{
		// Reports jot's positions, then formats d with jop alone.
		utility.aerg(jot);

		__n5feceb66ffc86f38d952786c(
				utility,
				((ConverterBase)jop).__n5feceb66ffc86f38d952786c(
					workbook,
					System.TypeCode.Double,
					d
				),
				sb,
				0
		);

		utility.aerg(ValueKind2.Text, sb.ToString().ToCharArray());
	}

	//Finds the denominator that gives the closest fraction
	private int FindDenominator(double d)
	{
		// Tries each denominator from 2 to 10^(-jou) - 1, so jou -1 tests 2 to 9. It keeps the one
		// whose multiple of d lies nearest an integer; because the test uses a strict <, the
		// smallest wins on ties. If the range is empty, 2 is returned.
		int limit = (int)System.Math.Pow(10, -jou);
		int best = 2;
		double bestError = 1;
		for (int md = 2; md < limit; md++)
		{
			double frac = d * md;
			frac -= Math.Floor(frac);
			if (!(frac < 0.5))
			{
				frac = 1 - frac;
			}
			if (frac < bestError)
			{
				bestError = frac;
				best = md;
			}
		}
		return best;
	}
	#endregion

	public override void __n5feceb66ffc86f38d952786c(Visitor importer)
	{
		// Only the numerator and denominator formats receive the visitor.
		joq.__n4523540f1504cd17100c4835(importer);
		jor.__n4523540f1504cd17100c4835(importer);
	}
}
