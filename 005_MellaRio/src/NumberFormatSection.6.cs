/*
 * Formats numbers, integers and dates through a parsed number pattern. ParseNumberPattern (usually
 * reached via BuildPattern) fills patternInfo with scale, decimal, grouping and exponent data and
 * writes a normalized pattern. Format, RoundToScale and PatternInfo read that state, so parsing
 * must run before any of them. Format first lets the base class settle the value; only when the
 * result is still Unresolved does it scale the value and hand it to the subclass's FormatNumber.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class NumberFormatSection : FormatSection
{
	/// <summary>
	/// Set only by ParseNumberPattern.
	/// </summary>
	protected NumberPatternInfo patternInfo;

	protected abstract double RoundValue(double value);

	internal abstract void FormatNumber(FormatContext context, double value, FormattedValue result);

	internal NumberFormatSection(NumberFormatDefinition owner, string formatString)
		: base(owner, formatString)
	{
	}

	internal double RoundToScale(double value)
	{
		// Rounds in the scaled domain and then scales back, e.g. with a percent scale of 100,
		// 0.12345 becomes 12.345, is rounded by the subclass, then is divided by 100.
		return RoundValue(value * patternInfo.GetScale()) / patternInfo.GetScale();
	}

	internal NumberPatternInfo PatternInfo
	{
		get
		{
			return patternInfo;
		}
	}

	public override FormattedValue Format(FormatContext context, TypeCode typeCode, object value)
	{
		FormattedValue result = base.Format(context, typeCode, value);
		if (result.GetKind() != FormatValueKind.Unresolved)
		{
			return result;
		}
		switch (typeCode)
		{
		case TypeCode.Int32:
			FormatNumber(context, (int)value * patternInfo.GetScale(), result);
			return result;
		case TypeCode.Double:
			FormatNumber(context, (double)value * patternInfo.GetScale(), result);
			return result;
		// Dates are formatted as their serial number, multiplied by the same scale.
		case TypeCode.DateTime:
			FormatNumber(context, base.ToSerialDate((DateTime)value) * patternInfo.GetScale(), result);
			return result;
		}
		// Types other than Int32, Double and DateTime go to the base fallback unscaled.
		base.FormatFallback(value, typeCode, result);
		return result;
	}

	protected void BuildPattern(char[] format, int index, int end, StringBuilder builder)
	{
		// Two passes: the raw pattern is normalized into builder, then that text is re-read token
		// by token into the cleared builder.
		ParseNumberPattern(format, index, end, builder);
		format = builder.ToString().ToCharArray();
		builder.Length = 0;
		index = 0;
		end = format.Length;
		while (index < end)
		{
			index = ParseToken(format, index, end, builder);
		}
	}

	protected void ParseNumberPattern(char[] format, int index, int end, StringBuilder builder)
	{
		int stringKey = 8;
		string groupPattern;
		patternInfo = new NumberPatternInfo();
		int decimalDigits = 0;
		bool hasPercent = false;
		bool afterDecimal = false;
		int digitCount = 0;
		// Each digit adds at most one entry, so the pattern length is always enough room.
		int[] digitPositions = new int[end - index];
		while (index < end)
		{
			char c = format[index];
			switch (c)
			{
			case '#':
			case '?':
				if (patternInfo.GetDecimalPosition() >= 0)
				{
					if (afterDecimal)
					{
						decimalDigits++;
					}
				}
				else
				{
					// A scale below 1 here means a comma came between digits, as in "#,##0", so
					// the comma means grouping. Every digit then resets the scale to 1, so only
					// trailing commas keep their division by 1000.
					if (patternInfo.GetScale() < 1d)
					{
						patternInfo.SetGrouping(true);
					}
					digitPositions[digitCount] = builder.Length;
					digitCount++;
				}
				patternInfo.SetScale(1d);
				builder.Append(format[index]);
				index++;
				break;
			case '0':
				if (afterDecimal)
				{
					decimalDigits++;
					patternInfo.SetFractionOptional(false);
				}
				else if (patternInfo.GetDecimalPosition() < 0)
				{
					patternInfo.SetIntegerOptional(false);
					if (patternInfo.GetScale() < 1d)
					{
						patternInfo.SetGrouping(true);
					}
					digitPositions[digitCount] = builder.Length;
					digitCount++;
				}
				patternInfo.SetScale(1d);
				builder.Append(format[index]);
				index++;
				break;
			case '%':
				hasPercent = true;
				builder.Append(format[index]);
				index++;
				break;
			case '.':
				if (patternInfo.GetDecimalPosition() < 0)
				{
					patternInfo.SetDecimalPosition(builder.Length);
					afterDecimal = true;
				}
				builder.Append(format[index]);
				index++;
				break;
			case '/':
				// A fraction slash or exponent cancels a pending percent and ends decimal
				// counting.
				hasPercent = false;
				afterDecimal = false;
				builder.Append(format[index]);
				index++;
				break;
			case 'E':
			case 'e':
				patternInfo.SetExponentPosition(builder.Length);
				hasPercent = false;
				afterDecimal = false;
				builder.Append(format[index]);
				index++;
				break;
			case ',':
				// A comma right after '#' or '0' is dropped and divides the scale by 1000 for each
				// comma in the run. Any other comma is kept as text.
				if (index > 0 && (format[index - 1] == '#' || format[index - 1] == '0'))
				{
					index++;
					patternInfo.SetScale(patternInfo.GetScale() * 0.001);
					while (index < end && format[index] == ',')
					{
						patternInfo.SetScale(patternInfo.GetScale() * 0.001);
						index++;
					}
				}
				else
				{
					builder.Append(format[index]);
					index++;
				}
				break;
			default:
				index = AppendLiteral(format, index, end, builder);
				break;
			}
		}
		if (hasPercent)
		{
			patternInfo.SetScale(patternInfo.GetScale() * 100d);
		}
		patternInfo.SetDecimalDigits(decimalDigits);
		if (!patternInfo.UsesGrouping())
		{
			return;
		}
		// Commas are inserted from the right, so earlier positions stay valid. With seven digits,
		// digitCount becomes 4, then 1, putting commas before digits 4 and 1.
		if (digitCount >= 4)
		{
			digitCount -= 3;
			while (digitCount > 0)
			{
				builder.Insert(digitPositions[digitCount], ',');
				digitCount -= 3;
			}
			return;
		}
		// With fewer than four digits, a string chosen by digit count goes before the first digit.
		switch (digitCount)
		{
		case 1:
			groupPattern = RecordTableEnumerator.DecodeString("", stringKey);
			break;
		case 2:
			groupPattern = RecordTableEnumerator.DecodeString("", stringKey);
			break;
		default:
			groupPattern = RecordTableEnumerator.DecodeString("", stringKey);
			break;
		}
		builder.Insert(digitPositions[0], groupPattern);
	}

	private void ReplaceOptionalDigits(int start, int end, StringBuilder builder)
	{
		while (start < end)
		{
			// Only '#' is changed, within the range [start, end).
			if (builder[start] == '#')
			{
				builder[start] = '0';
			}
			start++;
		}
	}

	protected override int ParseToken(char[] format, int index, int end, StringBuilder builder)
	{
		char c = format[index];
		switch (c)
		{
		case '#':
		case '+':
		case ',':
		case '-':
		case '.':
		case '0':
		case 'E':
		case 'e':
			// Number pattern characters are copied through as they are; all others go to the base
			// parser.
			builder.Append(format[index]);
			index++;
			return index;
		default:
			return base.ParseToken(format, index, end, builder);
		}
	}

	public override FormatValueKind Kind
	{
		get
		{
			return FormatValueKind.Number;
		}
	}
}
