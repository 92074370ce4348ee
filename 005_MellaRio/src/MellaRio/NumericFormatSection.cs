/*
 * Turns a number into its shortest digit text within a significant-digit budget and wraps it
 * between an optional prefix and suffix section. Format lets the base class handle the value first
 * and only formats it here if the result is still unformatted; DateTime values go through their
 * serial number. FormatNumber removes the sign, formats both sections with the absolute value,
 * picks a precision and asks Decimal for digits in fixed or exponent form. It then joins the sign,
 * prefix, digits and suffix and moves the sections' digit positions to match. The decimal
 * separator is read at construction and again whenever Configure is called.
 */
using System;
using System.Collections.Generic;
using System.Text;


using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections.ChartCollections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Rendering;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Autofilter;
using MellaRio.Core.Spreadsheet.HybridShapes;
using MellaRio;
using MellaRio.Core.Spreadsheet.Exporter;
using MellaRio.Core.Parsing.Excel;
using MellaRio.Core.Spreadsheet.Charts.Events;
using MellaRio.Core.Documents;
using MellaRio.Core.Parsing;
using MellaRio.Charts;
using MellaRio.Interface;
using MellaRio.Core.Spreadsheet.Charts.Trendlines;
using MellaRio.Core.Spreadsheet.Charts.Axislines;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Base.Drawing;
using MellaRio.Core.Spreadsheet.QueryTables.DataConection;

namespace MellaRio
{
internal class NumericFormatSection : CharComparer
{
	/// <summary>
	/// Smallest value at each precision whose rounded integer part has too many digits for plain
	/// form. Example: entry 5 is 99999.5, so at precision 5 the value 99999.6 goes to exponent
	/// form. There are 17 entries, so precision can index the array only up to 16.
	/// </summary>
	private static readonly double[] roundingLimits = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5,
				999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5,
				999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 10000000000000000D};

	/// <summary>
	/// Section formatted before the digits, or null.
	/// </summary>
	private CharComparer prefixSection;
	private CharComparer suffixSection;
	/// <summary>
	/// True when at least one section exists; only then are sections formatted, precision is passed
	/// their text and the output buffer is assembled.
	/// </summary>
	private bool hasSections;
	/// <summary>
	/// An elapsed date section cannot show a negative value, so the fallback text is used instead.
	/// </summary>
	private bool prefixIsElapsed;
	private bool suffixIsElapsed;
	/// <summary>
	/// Digit positions of the prefix followed by those of the suffix; null when neither section has
	/// any.
	/// </summary>
	private int[] digitsMask;
	/// <summary>
	/// Separator inserted between integer and fraction digits and after the leading digit in
	/// exponent form.
	/// </summary>
	private string numDecSep;
			
	/// <summary>
	/// Instantiates a numeric subsection.
	/// </summary>
	/// <param name="value">An instance of <see cref="FormatContext"/>.</param>
	/// <param name="left">The section placed before the number.</param>
	/// <param name="right">The section placed after the number.</param>
	internal NumericFormatSection(FormatContext value, CharComparer left, CharComparer right)
		: base(value, "")
	{
		// The global visitor supplies the separator until Configure gives another one.
		UpdateNumberFormat(ConverterOptions.GetVisitor());

		prefixSection = left;
		suffixSection = right;
		hasSections = false;
		prefixIsElapsed = false;
		suffixIsElapsed = false;

		if ( left != null)
		{
			hasSections = true;

			// The cast to DateConverter is reached only after the kind check reports Date.
			if (left.GetSectionKind() == ValueKind3.Date && ((DateConverter)(object)left).IsElapsed())
				prefixIsElapsed = true;

			// This stores the prefix's own array, not a copy of it.
			if (left.Positions != null)
				digitsMask = left.Positions;
		}

		if (right == null)
			return;

		hasSections = true;

		if (right.GetSectionKind() == ValueKind3.Date && ((DateConverter)(object)right).IsElapsed())
			suffixIsElapsed = true;

		if (right.Positions == null)
			return;

		// The suffix positions go after the prefix positions, so FormatNumber can fill them in
		// that order.
		if (digitsMask == null)
		{
			digitsMask = new int[right.Positions.Length];
			Array.Copy(right.Positions, digitsMask, digitsMask.Length);
		}
		else
		{
			int[] tmp = new int[digitsMask.Length + right.Positions.Length];
			Array.Copy(digitsMask, tmp, digitsMask.Length);
			Array.Copy(right.Positions, 0, tmp, digitsMask.Length, right.Positions.Length);
			digitsMask = tmp;
		}
	}
		
	/// <summary>
	/// Gets the digits mask.
	/// </summary>
	/// <value>The digits mask.</value>
	internal override int[] Positions
	{
		get
		{
			return digitsMask;
		}
	}
		
	/// <summary>
	/// Left empty; all text comes from the sections and from the digits Decimal returns.
	/// </summary>
	protected override void Parse(char[] current, int index, int length)
	{
	}
		
	/// <summary>
	/// Formats a number.
	/// </summary>
	/// <param name="args">An instance of <see cref="CellWriter"/>.</param>
	/// <param name="argumentCode">An argument <see cref="TypeCode"/>.</param>
	/// <param name="argument">An argument.</param>
	/// <returns>Formatted number.</returns>
	public override ConversionResult Format(CellWriter args, TypeCode argumentCode, object argument)
	{
		// The base class may already have produced text or an error; any kind other than
		// Unformatted is returned unchanged.
		ConversionResult result = base.Format(args, argumentCode, argument);

		if (result.GetKind() != ValueKind3.Unformatted)
			return result;

		switch (argumentCode)
		{
			case TypeCode.Int32:
				int intValue = (int)argument;
				FormatNumber(args, intValue, result);
				break;

			case TypeCode.Double:
				FormatNumber(args, (double)argument, result);
				break;

			// Dates are formatted as their numeric serial value.
			case TypeCode.DateTime:
				FormatNumber(args, ToSerialNumber((DateTime)argument), result);
				break;

			// Types other than Int32, Double and DateTime go to the base class.
			default:
				base.FormatValue(argument, argumentCode, result);
				break;
		}

		return result;
	}
		
	/// <summary>
	/// Formats a double number.
	/// </summary>
	/// <param name="args">Format arguments.</param>
	/// <param name="value">Number value.</param>
	/// <param name="result">Formatting result.</param>
	private void FormatNumber(CellWriter args, double value, ConversionResult result)
	{
		bool isNegative = false;

		// Sections and Decimal work with the absolute value; the minus sign is added again when
		// the output is built.
		if (value < 0)
		{
			isNegative = true;
			value = -value;
		}

		ConversionResult left = null;
		ConversionResult right = null;

		if (hasSections)
		{
			// Both sections are formatted with the absolute value. Any error, or a negative value
			// shown with an elapsed section, gives the fallback text.
			if (isNegative && (prefixIsElapsed || suffixIsElapsed))
			{
				result.SetText(args.GetFallbackText());
				return;
			}

			if (prefixSection != null)
			{
				left = prefixSection.Format(args, TypeCode.Double, value);
				if (left.HasError())
				{
					result.SetText(args.GetFallbackText());
					return;
				}
			}

			if (suffixSection != null)
			{
				right = suffixSection.Format(args, TypeCode.Double, value);
				if (right.HasError())
				{
					result.SetText(args.GetFallbackText());
					return;
				}
			}
		}

		int precision;
		// A provider gets the joined text of both sections, or null when there are none, plus the
		// sign, so it can leave room for them.
		if (args.GetPrecisionProvider() != null)
		{
			StringBuilder sb = null;
			if (hasSections)
			{
				sb = new StringBuilder();

				if (left != null)
					sb.Append(left.GetText(0, false));

				if (right != null)
					sb.Append(right.GetText(0, false));
			}
			precision = args.GetPrecisionProvider().GetPrecision(sb == null ? null : sb.ToString(), isNegative);
		}
		else
		{
			precision = ConverterOptions.GetVisitor().GetPrecision();
		}

		// A precision of zero or below gives the fallback text; Decimal is never called with it.
		if (precision < 1)
		{
			result.SetText(args.GetFallbackText());
			return;
		}

		string digits;
		// Zero is handled here because Decimal takes Math.Log10 of the value.
		if (value == 0)
		{
			digits = RecordTableEnumerator.Decode("", 4);
		}
		else
		{
			digits = Decimal(args, value, precision);
			if (digits == null)
			{
				result.SetText(args.GetFallbackText());
				return;
			}
		}

		char[] chars = digits.ToCharArray();

		if (hasSections)
		{
			int signLength = isNegative ? 1 : 0;
			// The buffer holds the sign, prefix chars, digits and suffix chars, laid out in that
			// order.
			char[] buf = new char[signLength
				+ (left == null || left.GetChars() == null ? 0 : left.GetChars().Length)
				+ chars.Length
				+ (right == null || right.GetChars() == null ? 0 : right.GetChars().Length)];

			if (digitsMask != null)
				result.SetPositions(digitsMask);

			int start = 0;
			if (isNegative)
			{
				buf[0] = '-';
				start = 1;
			}

			// Counts the prefix positions already written so the suffix positions go in the slots
			// after them.
			int count = 0;
			if (left != null)
			{
				if (left.GetPositions() != null)
				{
					count = left.GetPositions().Length;
					// A leading minus sign moves every prefix position one character to the right.
					if (start > 0)
					{
						for (int i = 0; i < count; i++)
						{
							result.SetPosition(i, left.GetPosition(i) + start);
						}
					}
					else if (count != digitsMask.Length)
					{
						// With no sign, prefix positions need no shift. They are copied only when
						// the suffix also has positions.
						Array.Copy(left.GetPositions(), digitsMask, count);
					}
				}

				char[] prefix = left.GetChars();
				if (prefix != null)
				{
					Array.Copy(prefix, 0, buf, start, prefix.Length);
					start += prefix.Length;
				}
			}

			Array.Copy(chars, 0, buf, start, chars.Length);
			start += chars.Length;

			if (right != null)
			{
				// Suffix positions are relative to the suffix, so they are shifted by the length
				// of the sign, prefix and digits.
				int rightCount = right.GetPositionCount();
				for (int i = 0; i < rightCount; i++)
				{
					result.SetPosition(count, right.GetPosition(i) + start);
					count++;
				}

				char[] suffix = right.GetChars();
				if (suffix != null)
				{
					Array.Copy(suffix, 0, buf, start, suffix.Length);
					start += suffix.Length;
				}
			}

			chars = buf;
		}
		else if (isNegative)
		{
			// With no sections, only the sign is added in front of the digits.
			char[] signed = new char[chars.Length + 1];
			signed[0] = '-';
			Array.Copy(chars, 0, signed, 1, chars.Length);
			chars = signed;
		}

		result.SetValue(ValueKind3.Formatted, chars);
	}

	/// <summary>
	/// Formats a positive double number.
	/// </summary>
	/// <param name="fmt_args">Format arguments.</param>
	/// <param name="value">Number value.</param>
	/// <param name="precision">Count of significant digits.</param>
	/// <returns>Formatted digits or null when the number does not fit.</returns>
	private string Decimal(CellWriter fmt_args, double value, int precision)
	{
		if (value == 0)
			return RecordTableEnumerator.Decode("", 4);

		// Values that round to five or more integer digits need a precision of at least 5, or the
		// result is null and the caller shows the fallback text.
		if (value >= 9999.5)
		{
			if (precision < 5)
				return null;

			StringBuilder buffer = new StringBuilder(precision);
			// Truncated log10 is the number of integer digits minus one, e.g. 5 for 123456.7.
			int length = (int)Math.Log10(value);

			// Exponent form keeps six fewer significant digits, or seven when the exponent has
			// three digits, to leave room for the exponent. Example: 1.5e12 at precision 11 has
			// length 12, precision becomes 5, and the value is divided by 10^7 to 150000. Trailing
			// zeros are then removed and the exponent added, giving 1, separator, 5, exponent
			// marker, +12.
			if (value >= roundingLimits[precision])
			{
				precision -= length > 99 ? 7 : 6;
				if (precision > 0)
				{
					value /= Math.Pow(10, length - precision);
				}
				else
				{
					value /= Math.Pow(10, length);
				}

				buffer.Append((long)(value + 0.5));
				// Rounding up such as 9.6 to 10 adds a digit, so the exponent grows by one.
				if (buffer.Length > (precision > 0 ? precision + 1 : 1))
					length++;

				chkrounding(buffer, 0);
				appendExponent(buffer, length);
				return buffer.ToString();
			}

			// Scales so the rounded integer holds precision-1 digits. Example: 123456.7 at
			// precision 6 gives 123457 with no fraction.
			if (precision > length + 2)
				value *= Math.Pow(10, precision - (length + 2));

			buffer.Append((long)(value + 0.5));
			if (buffer.Length > (precision >= length + 2 ? precision - 1 : precision))
				length++;

			chkrounding(buffer, length);
			if (buffer.Length > length + 1)
				buffer.Insert(length + 1, numDecSep);

			return buffer.ToString();
		}

		if (value < 1)
		{
			// Counts the zeros before the first significant digit plus one, e.g. 0.05 gives 2.
			int exponent = -(int)Math.Floor(Math.Log10(value));

			// Values this small use exponent form. With a precision below 5 there is no room for
			// it, and the Decode result is returned instead of digits.
			if (exponent >= precision - 1)
			{
				if (precision < 5)
					return RecordTableEnumerator.Decode("", 4);

				StringBuilder buffer2 = new StringBuilder(precision);
				precision -= exponent > 99 ? 7 : 6;
				if (precision > 0)
				{
					value *= Math.Pow(10, precision + exponent);
				}
				else
				{
					value *= Math.Pow(10, exponent);
				}

				buffer2.Append((long)(value + 0.5));
				if (buffer2.Length > (precision > 0 ? precision + 1 : 1))
					exponent--;

				chkrounding(buffer2, 0);
				appendExponent(buffer2, -exponent);
				return buffer2.ToString();
			}

			StringBuilder buf = new StringBuilder(precision);

			// Exponent form with a fixed-form fallback, used for precisions of 5, 7 or more and
			// values below 0.001.
			if (precision >= 5 && exponent >= 4 && precision != 6)
			{
				// At exponent 4, if the scaled digits are longer than precision-5, the result is
				// 0, separator, three zeros and only the first digit.
				if (exponent == 4)
				{
					string str = ((long)(value * Math.Pow(10, precision - 2) + 0.5)).ToString();
					if (str.Length > precision - 5)
					{
						fillZeros(buf, 3);
						buf.Append(str[0]);
						return buf.ToString();
					}
				}

				if (precision <= 6)
				{
					value *= Math.Pow(10, exponent);
				}
				else
				{
					value *= Math.Pow(10, precision + exponent - 6);
				}

				buf.Append((long)(value + 0.5));

				bool carried = false;
				// More digits than precision-5 means rounding carried into a new digit, so the
				// exponent drops by one.
				if (buf.Length > precision - 5)
				{
					exponent--;
					carried = true;
				}

				chkrounding(buf, 0);

				// If the digits fit in fixed form without a carry, they are put after the leading
				// zeros, not in exponent form.
				if (!carried && buf.Length < precision - exponent)
				{
					string str2 = buf.ToString();
					buf.Length = 0;
					fillZeros(buf, exponent);
					buf.Append(str2);
					return buf.ToString();
				}

				appendExponent(buf, -exponent);
				return buf.ToString();
			}

			// Fixed form. Example: 0.05 at precision 6 gives 0.0, then 500, then trailing zeros
			// are removed, leaving 0.05.
			fillZeros(buf, exponent);
			int bufNumber = buf.Length;
			buf.Append((long)(value * Math.Pow(10, precision - 2) + 0.5));

			// A carry past the leading zeros removes one zero. Example with a one-character
			// separator: 0.09999 at precision 5 becomes 0.0100, then 0.100, then 0.1. With
			// exponent 1 the 0 and separator are removed, so 0.96 at precision 3 becomes 1.
			if (buf.Length - bufNumber > precision - 1 - exponent)
			{
				if (exponent <= 1)
				{
					buf.Remove(0, 2);
					bufNumber = 0;
				}
				else
				{
					buf.Remove(bufNumber - 1, 1);
					bufNumber -= 2;
				}
			}

			chkrounding(buf, bufNumber);
			return buf.ToString();
		}

		// Values from 1 to 9999.5 that round past the allowed integer digits give null.
		if (value >= roundingLimits[precision])
			return null;

		// One less than the integer digit count; it is the index of the last integer digit.
		int integerDigits;
		if (value >= 1000)
			integerDigits = 3;
		else if (value >= 100)
			integerDigits = 2;
		else if (value >= 10)
			integerDigits = 1;
		else
			integerDigits = 0;

		if (precision > integerDigits + 2)
			value *= Math.Pow(10, precision - integerDigits - 2);

		StringBuilder buffer3 = new StringBuilder(precision);
		buffer3.Append((long)(value + 0.5));

		// A carry such as 9.96 at precision 3 rounding to 100 adds an integer digit, so the result
		// is 10 and no separator is needed.
		if (buffer3.Length > (precision >= integerDigits + 2 ? precision - 1 : precision))
			integerDigits++;

		// Trailing zeros are removed only from the fraction part, which starts after index
		// integerDigits.
		chkrounding(buffer3, integerDigits);
		if (buffer3.Length > integerDigits + 1)
			buffer3.Insert(integerDigits + 1, numDecSep);

		return buffer3.ToString();
	}

	/// <summary>
	/// Removes the trailing zeros after the start position.
	/// </summary>
	/// <param name="buffer">A string builder.</param>
	/// <param name="startBuffer">Start position.</param>
	private void chkrounding(StringBuilder buffer, int startBuffer)
	{
		// Scans back from the end and stops at startBuffer, so the digit at that index and all
		// before it stay.
		int pos = buffer.Length - 1;

		while (pos > startBuffer)
		{
			if (buffer[pos] == '0')
				pos--;
			else
				break;
		}

		buffer.Length = pos + 1;
	}

	/// <summary>
	/// Appends a zero, the decimal separator and the leading fraction zeros.
	/// </summary>
	/// <param name="buf">A string builder.</param>
	/// <param name="startExp">Count of zeros after the integer zero.</param>
	private void fillZeros(StringBuilder buf, int startExp)
	{
		buf.Append('0');
		buf.Append(numDecSep);
		// Starts at 1, so startExp 1 writes only the 0 and the separator, and startExp 2 adds one
		// zero.
		for (int i = 1; i < startExp; i++)
		{
			buf.Append('0');
		}
	}
		
	/// <summary>
	/// Appends the exponent.
	/// </summary>
	/// <param name="buf">A string builder.</param>
	/// <param name="exponent">Exponent</param>
	private void appendExponent(StringBuilder buf, int exponent)
	{
		// The separator goes after the leading digit only if more digits follow.
		if (buf.Length > 1)
		{
			buf.Insert(1, numDecSep);
		}

		// The exponent marker comes from the decoder; then an explicit sign is added.
		buf.Append(RecordTableEnumerator.Decode("", 9));

		if (exponent < 0)
		{
			buf.Append('-');
			exponent = -exponent;
		}
		else
		{
			buf.Append('+');
		}

		// The exponent always has at least two digits, e.g. +06; three-digit exponents are written
		// in full.
		if (exponent < 10)
			buf.Append('0');

		buf.Append(exponent);
	}
		
	/// <summary>
	/// Gets the kind of the section.
	/// </summary>
	public override ValueKind3 Kind
	{
		get
		{
			return ValueKind3.Number;
		}
	}
		
	/// <summary>
	/// Updates the number format
	/// </summary>
	/// <param name="numberFormat">The instance of <see cref="FormatVisitor"/>.</param>
	private void UpdateNumberFormat(FormatVisitor numberFormat)
	{
	    numDecSep = numberFormat.GetNumberFormat().GetDecimalSeparator();
	}
		

	/// <summary>
	/// Refreshes the separator used by later Format calls.
	/// </summary>
	public override void Configure(FormatVisitor numberFormat)
	{
		UpdateNumberFormat(numberFormat);
	}
}
}
