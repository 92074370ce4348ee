/*
 * Parses a fraction number format, such as an integer group followed by a numerator, a slash and a
 * denominator, into separate value writers, then renders doubles as mixed or improper fractions.
 * Parse first normalizes the format and scans it once to find where the numerator starts, where
 * the slash is and which parts pad with '?'. A second pass then builds the integer, numerator and
 * denominator writers, plus an optional whole-only format used when the fraction rounds away.
 * Format splits a value into whole and fractional parts and picks a fixed or searched denominator;
 * Round uses the same rules. Both depend on the fields that Parse sets.
 */
using System;
using System.Text;
using System.Collections;

internal class NumberFormatParser : NumberFormatterBase
{
	/// <summary>
	/// Writer for the digits before the numerator; when it is null, Format writes an improper
	/// fraction and never calls FormatWhole.
	/// </summary>
	private ValueWriterBase integerPart;
	/// <summary>
	/// Writer that FormatWhole uses when the fraction disappears: the padded whole-only format when
	/// padWhole is set, otherwise integerPart itself.
	/// </summary>
	private ValueWriterBase wholePart;
	private ValueWriterBase numeratorPart;
	private ValueWriterBase denominatorPart;
	/// <summary>
	/// Index-map entries from every non-plain section, appended to the result before the fraction
	/// text; stays null when no section contributed any.
	/// </summary>
	private int[] codes;
	private int[] wholeCodes;
	// Fixed denominator when positive, otherwise the negated count of denominator placeholders.
	private int denominator;

	internal NumberFormatParser(ExportOptions context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Returns the codes that Parse collected, or null when none were collected.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] GetCodes()
	{
		return codes;
	}

	/// <summary>
	/// Works in two passes: the first locates numeratorStart, slashPos and the padding flags, and
	/// the second builds each part from those positions.
	/// </summary>
	protected override void Parse(char[] format, int pos, int end)
	{
		StringBuilder sb = new StringBuilder(end - pos);
		Normalize(format, pos, end, sb);
		// Both passes index this normalized copy, so the positions found in the first pass stay
		// valid in the second.
		format = sb.ToString().ToCharArray();
		pos = 0;
		end = format.Length;
		sb.Length = 0;
		int numeratorStart = -1;
		int slashPos = -1;
		int digitEnd = -1;
		bool padNumerator = false;
		bool padWhole = false;
		int key = 17;

		// Locate the numerator, the slash and the kind of padding used.
		while (pos < end)
		{
			char c = format[pos];
			if (c == '#' || c == '0')
			{
				// A digit run that starts after a gap means the earlier run was the integer part.
				// For "# ?/?", '#' leaves digitEnd at 1, the space is skipped, and the '?' at
				// position 2 sets numeratorStart to 1.
				if (digitEnd > 0 && digitEnd < pos)
				{
					numeratorStart = digitEnd;
					padNumerator = false;
				}
				pos++;
				digitEnd = pos;
			}
			else if (c == '?')
			{
				if (digitEnd > 0 && digitEnd < pos)
					numeratorStart = digitEnd;
				padNumerator = true;
				pos++;
				digitEnd = pos;
			}
			else if (c == '/')
			{
				// With no integer part, the scan stops here. A padded numerator makes the
				// whole-only format padded too. Otherwise the denominator is scanned to find out
				// whether it pads with '?'.
				slashPos = pos;
				if (numeratorStart < 0)
				{
					padNumerator = false;
					pos = end;
				}
				else if (padNumerator)
				{
					padWhole = true;
					pos = end;
				}
				else
				{
					pos++;
					digitEnd = -1;
					bool onlyQuestionMarks = true;
					while (pos < end)
					{
						char dc = format[pos];
						if (dc == '#' || dc == '0')
						{
							pos++;
							digitEnd = pos;
							if (!padWhole)
								onlyQuestionMarks = false;
						}
						else if (dc == '?')
						{
							padWhole = true;
							pos++;
							digitEnd = pos;
						}
						else if (digitEnd <= -1)
						{
							pos = ValueWriterBase.SkipQuoted(format, pos, end);
						}
						else if (dc > '0' && dc <= '9')
						{
							pos++;
							digitEnd = pos;
						}
						else
						{
							pos = end;
						}
					}
					// The numerator is also padded when no '#' or '0' comes before the
					// denominator's first '?'.
					if (padWhole && onlyQuestionMarks)
						padNumerator = true;
				}
			}
			else
			{
				pos = ValueWriterBase.SkipQuoted(format, pos, end);
			}
		}

		bool plain = true;
		bool hasZero = false;
		StringBuilder wholeSb = null;
		bool wholePlain = true;
		ArrayList codeList = new ArrayList();
		digitEnd = -1;
		pos = 0;

		// Integer part.
		if (numeratorStart > -1)
		{
			sb.Length = 0;
			while (pos < numeratorStart)
			{
				char c = format[pos];
				switch (c)
				{
				case '?':
					sb.Append('?');
					plain = false;
					digitEnd = pos + 1;
					pos++;
					break;
				case '[':
					pos = Context.ParseColor(format, pos, end, sb, false);
					break;
				case '_':
				case '*':
					plain = false;
					sb.Append(c);
					pos++;
					if (pos < end)
					{
						sb.Append(format[pos]);
						pos++;
					}
					break;
				case '#':
					if (digitEnd > -1 && digitEnd < pos)
						plain = false;
					// After the first '0', any later '#' is written as '0', so every integer
					// position from the first zero onward always prints.
					sb.Append(hasZero ? '0' : '#');
					digitEnd = pos + 1;
					pos++;
					break;
				case '0':
					if (digitEnd > -1 && digitEnd < pos)
						plain = false;
					hasZero = true;
					sb.Append('0');
					digitEnd = pos + 1;
					pos++;
					break;
				default:
					pos = ParseEscaped(format, pos, end, sb);
					break;
				}
			}
			// Copies the integer format into wholeSb and forces the character at numeratorStart -
			// 1 to '0' unless a zero is already present, so a whole of zero still shows a digit.
			// The trailing space separates it from the padding.
			if (padWhole)
			{
				wholeSb = new StringBuilder(format.Length);
				wholeSb.Append(sb.ToString());
				if (!hasZero)
					wholeSb[numeratorStart - 1] = '0';
				wholeSb.Append(' ');
				wholePlain = plain;
			}
			else if (!hasZero)
			{
				sb[numeratorStart - 1] = '0';
			}
			// A section without '?', padding or gaps goes to ScientificFormatter. Any other
			// section becomes a NumericFormatSection, whose index map is collected into codes and
			// kept as wholeCodes.
			if (plain)
			{
				integerPart = new ScientificFormatter(Context, sb.ToString());
			}
			else
			{
				NumericFormatSection section = new NumericFormatSection(Context, sb.ToString());
				CollectCodes(section.GetIndexMap(), codeList);
				integerPart = section;
				wholeCodes = section.GetIndexMap();
			}
		}

		// Numerator.
		plain = true;
		hasZero = false;
		sb.Length = 0;
		digitEnd = -1;
		// Starts at numeratorStart, where the integer loop stopped, or at 0 when there is no
		// integer part, and runs up to the slash.
		while (pos < slashPos)
		{
			char c = format[pos];
			switch (c)
			{
			case '?':
				sb.Append('?');
				plain = false;
				// While the numerator is padded, each '?' becomes a space in wholeSb so that the
				// whole-only output keeps the width of the fraction.
				if (padNumerator)
					wholeSb.Append(' ');
				digitEnd = sb.Length;
				pos++;
				break;
			case '[':
				pos = Context.ParseColor(format, pos, end, sb, false);
				break;
			case '_':
			case '*':
				plain = false;
				sb.Append(c);
				if (padNumerator)
				{
					wholePlain = false;
					wholeSb.Append(c);
				}
				pos++;
				if (pos < end)
				{
					sb.Append(format[pos]);
					if (padNumerator)
						wholeSb.Append(format[pos]);
					pos++;
				}
				break;
			case '#':
				if (hasZero)
					sb.Append('0');
				else
					digitEnd = -sb.Length - 2;
				pos++;
				break;
			case '0':
				hasZero = true;
				sb.Append('0');
				if (padNumerator)
				{
					wholePlain = false;
					wholeSb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
				}
				pos++;
				break;
			default:
				if (padNumerator)
				{
					wholePlain = false;
					AppendAsSpacing(format, pos, end, wholeSb);
				}
				pos = ParseEscaped(format, pos, end, sb);
				break;
			}
		}
		// Makes sure the numerator always shows at least one digit. After a '?', digitEnd - 1 is
		// that '?' and it is replaced with '0'. For a lone "#", digitEnd is -2, so '0' is inserted
		// at index 0.
		if (!hasZero)
		{
			if (digitEnd > 0)
				sb[digitEnd - 1] = '0';
			else if (digitEnd < -1)
				sb.Insert(-digitEnd - 2, '0');
		}
		if (plain)
		{
			numeratorPart = new ScientificFormatter(Context, sb.ToString());
		}
		else
		{
			NumericFormatSection section = new NumericFormatSection(Context, sb.ToString());
			CollectCodes(section.GetIndexMap(), codeList);
			numeratorPart = section;
		}
		if (padNumerator)
			wholeSb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));

		// Denominator.
		plain = true;
		hasZero = false;
		sb.Length = 0;
		digitEnd = -1;
		denominator = 0;
		int placeholderCount = 0;
		// Steps past the slash.
		pos++;
		while (pos < end)
		{
			char c = format[pos];
			switch (c)
			{
			case '?':
				// A placeholder after the first digit run has ended is not counted; the fixed
				// GetString text is appended in its place.
				if (digitEnd > -1 && digitEnd < pos)
				{
					sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
				}
				else
				{
					sb.Append('?');
					placeholderCount++;
					plain = false;
					if (padWhole)
						wholeSb.Append(' ');
					digitEnd = pos + 1;
				}
				pos++;
				break;
			case '[':
				pos = Context.ParseColor(format, pos, end, sb, false);
				break;
			case '_':
			case '*':
				plain = false;
				sb.Append(c);
				if (padWhole)
				{
					wholePlain = false;
					wholeSb.Append(c);
				}
				pos++;
				if (pos < end)
				{
					sb.Append(format[pos]);
					if (padWhole)
						wholeSb.Append(format[pos]);
					pos++;
				}
				break;
			case '#':
				if (digitEnd > -1 && digitEnd < pos)
				{
					sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
				}
				else
				{
					sb.Append(hasZero ? '0' : '#');
					placeholderCount++;
					digitEnd = pos + 1;
				}
				pos++;
				break;
			case '0':
				if (digitEnd > -1 && digitEnd < pos)
				{
					sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
				}
				else
				{
					hasZero = true;
					sb.Append('0');
					placeholderCount++;
					// A '0' right after a fixed digit scales the fixed denominator, so "/10" goes
					// from 1 to 10; a leading '0' is counted as a placeholder instead.
					if (denominator > 0)
						denominator *= 10;
					digitEnd = pos + 1;
				}
				if (padWhole)
				{
					wholePlain = false;
					wholeSb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
				}
				pos++;
				break;
			default:
				// Digits 1 to 9 at the start of the denominator or adjoining the current run build
				// a fixed denominator: "/16" gives 1, then 16.
				if ((digitEnd < 0 || digitEnd == pos) && c > '0' && c <= '9')
				{
					if (denominator > 0)
						denominator = denominator * 10 + (c - '0');
					else
						denominator = c - '0';
					sb.Append(c);
					digitEnd = pos + 1;
					pos++;
				}
				else
				{
					if (padWhole && digitEnd > -1)
					{
						wholePlain = false;
						AppendAsSpacing(format, pos, end, wholeSb);
					}
					pos = ParseEscaped(format, pos, end, sb);
				}
				break;
			}
		}
		// A fixed denominator gets an ExtendedBranch writer; otherwise BuildSection picks the
		// writer from the plain flag.
		if (denominator != 0)
			denominatorPart = new ExtendedBranch(Context, sb.ToString());
		else
			denominatorPart = BuildSection(plain, sb, codeList);
		// Stores the placeholder count negated: "??" gives -2, so FindDenominator later tries
		// denominators below 100.
		if (denominator == 0)
			denominator = -placeholderCount;
		if (codeList.Count > 0)
		{
			codes = new int[codeList.Count];
			for (int i = 0; i < codes.Length; i++)
				codes[i] = (int)codeList[i];
		}
		// Without padding, wholePart reuses integerPart and stays null when there is no integer
		// part, which is fine because only the integer-part paths call FormatWhole.
		if (padWhole)
		{
			if (wholePlain)
			{
				wholePart = new ScientificFormatter(Context, wholeSb.ToString());
			}
			else
			{
				NumericFormatSection section = new NumericFormatSection(Context, wholeSb.ToString());
				wholeCodes = section.GetIndexMap();
				wholePart = section;
			}
		}
		else if (integerPart != null)
		{
			wholePart = integerPart;
		}
	}

	// Writes literal text as spacing of the same width.
	private void AppendAsSpacing(char[] format, int pos, int end, StringBuilder sb)
	{
		char c = format[pos];
		if (c == '"')
		{
			pos++;
			while (pos < end)
			{
				if (format[pos] == '"')
					return;
				sb.Append('_');
				sb.Append(format[pos]);
				pos++;
			}
		}
		else if (c == '\\')
		{
			sb.Append('_');
			pos++;
			if (pos < end)
				sb.Append(format[pos]);
		}
		else
		{
			sb.Append('_');
			sb.Append(c);
		}
	}

	/// <summary>
	/// Clears sb after building, so the caller's buffer is always empty when this returns.
	/// </summary>
	private NumberFormatterBase BuildSection(bool plain, StringBuilder sb, ArrayList codeList)
	{
		NumberFormatterBase part = null;
		if (plain)
		{
			part = new ScientificFormatter(Context, sb.ToString());
		}
		else
		{
			ConditionalFormatSection section = new ConditionalFormatSection(Context, sb.ToString());
			CollectCodes(section.GetIndexMap(), codeList);
			part = section;
		}
		sb.Length = 0;
		return part;
	}

	private void CollectCodes(int[] indexMap, ArrayList codeList)
	{
		// A null map adds nothing.
		if (indexMap == null)
			return;
		for (int j = 0; j < indexMap.Length; j++)
			codeList.Add(indexMap[j]);
	}

	/// <summary>
	/// Drops the sign, multiplies by the fixed denominator or by the best denominator for the
	/// fractional part, rounds half up and divides. For example, 2.3 with denominator 4 gives
	/// floor(9.2 + 0.5) / 4 = 2.25.
	/// </summary>
	protected override double Round(double d)
	{
		if (d == 0.0)
			return 0;
		bool neg = d < 0;
		if (neg)
			d = -d;
		int mul;
		if (denominator > 0)
			mul = denominator;
		else
			mul = FindDenominator(d - Math.Floor(d));
		d = Math.Floor(d * mul + 0.5) / mul;
		if (neg)
			return -d;
		return d;
	}

	/// <summary>
	/// The sign is removed first and added back in front of the first part written.
	/// </summary>
	internal override void Format(EvalContext context, double value, FormatResult result)
	{
		StringBuilder sb = new StringBuilder();
		bool neg = value < 0;
		if (neg)
			value = -value;
		double whole = Math.Floor(value);
		double numerator;
		int divisor;
		if (integerPart != null)
		{
			// With an integer part, only the fractional remainder goes into the fraction; an exact
			// integer is written whole.
			value -= whole;
			if (value == 0.0)
			{
				FormatWhole(context, neg ? -whole : whole, result, sb);
				return;
			}
		}
		if (denominator > 0)
		{
			numerator = value * denominator;
			// A numerator of 32767.5 or more produces the overflow text instead.
			if (numerator >= 32767.5)
			{
				result.Append(context.GetOverflow());
				return;
			}
			if (integerPart != null)
			{
				int rounded = (int)(numerator + 0.5);
				// A fraction that rounds to zero or to a full unit is folded into the whole
				// number. For example, 2.99 with /4 gives a numerator of 3.96, which rounds to 4
				// and prints 3.
				if (rounded == 0)
				{
					FormatWhole(context, neg ? -whole : whole, result, sb);
					return;
				}
				if (rounded == denominator)
				{
					FormatWhole(context, neg ? -whole - 1.0 : whole + 1.0, result, sb);
					return;
				}
			}
			divisor = denominator;
		}
		else
		{
			if (value == 0.0)
			{
				numerator = 0.0;
				divisor = 1;
			}
			else
			{
				// Without an integer part, the search still uses only the fractional part, but the
				// numerator covers the whole value: 2.5 finds divisor 2 and numerator 5, giving
				// 5/2.
				divisor = FindDenominator(integerPart != null ? value : value - whole);
				numerator = value * divisor;
			}
			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (integerPart != null)
				{
					FormatWhole(context, neg ? -whole : whole, result, sb);
					return;
				}
				// Without an integer part, a value that rounds to zero prints with divisor 1, and
				// one that rounds to a full unit prints as 1 over 1.
				divisor = 1;
			}
			else if (rounded == divisor)
			{
				if (integerPart != null)
				{
					FormatWhole(context, neg ? -whole - 1.0 : whole + 1.0, result, sb);
					return;
				}
				numerator = 1.0;
				divisor = 1;
			}
		}
		int n = 0;
		if (codes != null)
			result.Append(codes);
		if (integerPart != null)
		{
			// The minus sign goes before the integer part and is then cleared; without an integer
			// part, the sign travels on the numerator value.
			if (neg)
				sb.Append('-');
			n = AppendFormatted(result, integerPart.FormatValue(context, TypeCode.Double, whole), sb, 0);
			neg = false;
		}
		// Each AppendFormatted call returns the running count that is passed to the next call.
		n = AppendFormatted(result, numeratorPart.FormatValue(context, TypeCode.Double, neg ? -numerator : numerator), sb, n);
		sb.Append('/');
		if (denominatorPart != null)
			n = AppendFormatted(result, denominatorPart.FormatValue(context, TypeCode.Int32, divisor), sb, n);
		result.Append(CellDataType2.Text, sb.ToString().ToCharArray());
	}

	/// <summary>
	/// Writes the whole number alone, preceded by wholeCodes.
	/// </summary>
	private void FormatWhole(EvalContext context, double value, FormatResult result, StringBuilder sb)
	{
		result.Append(wholeCodes);
		AppendFormatted(result, wholePart.FormatValue(context, TypeCode.Double, value), sb, 0);
		result.Append(CellDataType2.Text, sb.ToString().ToCharArray());
	}

	// Finds the denominator with the smallest rounding error below the placeholder limit.
	private int FindDenominator(double d)
	{
		int limit = (int)Math.Pow(10.0, -denominator);
		int best = 2;
		double bestError = 1.0;
		for (int i = 2; i < limit; i++)
		{
			double error = d * i;
			error -= Math.Floor(error);
			if (!(error < 0.5))
				error = 1.0 - error;
			if (error < bestError)
			{
				bestError = error;
				best = i;
			}
		}
		return best;
	}

	/// <summary>
	/// Passes the locale formatter to the numerator and denominator writers.
	/// </summary>
	public override void ApplyLocale(LocaleFormatter formatter)
	{
		numeratorPart.Accept(formatter);
		denominatorPart.Accept(formatter);
	}
}
