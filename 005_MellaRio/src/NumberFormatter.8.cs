/*
 * Formats numbers in a general style that fits a character budget, optionally wrapped by a leading
 * and a trailing section formatter. The dispatch override turns integers, doubles and dates into a
 * double for FormatNumber. FormatNumber runs the sections on the absolute value, obtains a
 * precision, builds the digit text with FormatGeneral and joins sign, section text and digits into
 * one char array for the CellWriter. FormatGeneral picks fixed-point or exponent form using the
 * rounding table and the three StringBuilder helpers, all of which use the stored decimal
 * separator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatter : FormatterBase2
{
	static NumberFormatter()
	{
		// Entry p (p ≥ 1) is the smallest magnitude whose rounded integer part needs more than p
		// characters; for example, entry 5 is 99999.5. FormatGeneral indexes this table by
		// precision, so precision must not exceed 16.
		roundingThresholds = new double[]
		{
			0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07, 9.999999995e+08,
			9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11, 9.9999999999995e+12, 9.99999999999995e+13,
			9.999999999999995e+14, 1e+16
		};
	}

	internal NumberFormatter(FormatContext context, FormatterBase2 positive, FormatterBase2 negative)
		: base(context, "")
	{
		// The separator comes from the pooled default settings until Configure replaces it.
		ApplySettings(BufferPool.adgz());
		positiveSection = positive;
		negativeSection = negative;
		isFractional = false;
		hasExponent = false;
		isScientific = false;
		// Any section sends FormatNumber down the section path. A section of kind Condition whose
		// IsZeroCondition check is true sets a flag that later rejects negative values.
		if (positive != null)
		{
			isFractional = true;
			if (positive.__nb17ef6d19c7a5b1ee83b907c() == CellDataKind.Condition && ((IsZeroCondition)positive).__n5feceb66ffc86f38d952786c())
			{
				hasExponent = true;
			}
			if (positive.DigitPlaces() != null)
			{
				digitPlaces = positive.DigitPlaces();
			}
		}
		if (negative == null)
		{
			return;
		}
		isFractional = true;
		if (negative.__nb17ef6d19c7a5b1ee83b907c() == CellDataKind.Condition && ((IsZeroCondition)negative).__n5feceb66ffc86f38d952786c())
		{
			isScientific = true;
		}
		if (negative.DigitPlaces() == null)
		{
			return;
		}
		// Places are stored positive first, then negative, the same order in which FormatNumber
		// numbers them. When only the negative section has places, they are copied into a new
		// array.
		if (digitPlaces == null)
		{
			digitPlaces = new int[negative.DigitPlaces().Length];
			Array.Copy(negative.DigitPlaces(), digitPlaces, digitPlaces.Length);
			return;
		}
		int[] combined = new int[digitPlaces.Length + negative.DigitPlaces().Length];
		Array.Copy(digitPlaces, combined, digitPlaces.Length);
		Array.Copy(negative.DigitPlaces(), 0, combined, digitPlaces.Length, negative.DigitPlaces().Length);
		digitPlaces = combined;
	}

	[SpecialName]
	internal override int[] DigitPlaces()
	{
		return digitPlaces;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
	{
	}

	public override CellWriter __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode valueType, object value)
	{
		// The base result is returned unless it is still Unformatted. Only then are Int32, Double
		// and DateTime values converted to double, dates through the DateTime overload, and any
		// other type is handed back to the base.
		CellWriter writer = base.__n5feceb66ffc86f38d952786c(context, valueType, value);
		if (writer.adgk() != CellDataKind.Unformatted)
		{
			return writer;
		}
		switch (valueType)
		{
		case TypeCode.Int32:
			FormatNumber(context, (double)(int)value, writer);
			return writer;
		case TypeCode.Double:
			FormatNumber(context, (double)value, writer);
			return writer;
		case TypeCode.DateTime:
			FormatNumber(context, __n5feceb66ffc86f38d952786c((System.DateTime)value), writer);
			return writer;
		default:
			base.__n5feceb66ffc86f38d952786c(value, valueType, writer);
			return writer;
		}
	}

	private void FormatNumber(FormatContext2 context, double value, CellWriter writer)
	{
		// Formatting works on the magnitude; the minus sign is put back into the final char array.
		bool isNegative;
		if (value < 0.0)
		{
			isNegative = true;
			value = -value;
		}
		else
		{
			isNegative = false;
		}
		CellWriter positiveResult = null;
		CellWriter negativeResult = null;
		if (isFractional)
		{
			// A negative value with either zero-condition flag, or a section result whose adgi()
			// is true, stops formatting and writes context.alwp() instead of digits.
			if (isNegative && (hasExponent || isScientific))
			{
				writer.adgi(context.alwp());
				return;
			}
			if (positiveSection != null)
			{
				positiveResult = positiveSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (positiveResult.adgi())
				{
					writer.adgi(context.alwp());
					return;
				}
			}
			if (negativeSection != null)
			{
				negativeResult = negativeSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (negativeResult.adgi())
				{
					writer.adgi(context.alwp());
					return;
				}
			}
		}
		int precision;
		// The precision is a character budget for the digit text, separator included. The
		// context's supplier receives the joined section text and the sign; without a supplier,
		// the pooled settings give the budget.
		if (context.alwo() != null)
		{
			StringBuilder sectionText = null;
			if (isFractional)
			{
				sectionText = new StringBuilder();
				if (positiveResult != null)
				{
					sectionText.Append(positiveResult.adgi(0, false));
				}
				if (negativeResult != null)
				{
					sectionText.Append(negativeResult.adgi(0, false));
				}
			}
			precision = context.alwo().__n5feceb66ffc86f38d952786c(sectionText == null ? null : sectionText.ToString(), isNegative);
		}
		else
		{
			precision = BufferPool.adgz().mlp();
		}
		if (precision < 1)
		{
			writer.adgi(context.alwp());
			return;
		}
		string text;
		// Zero skips FormatGeneral and uses the key-6 string. A null from FormatGeneral means the
		// value does not fit the budget.
		if (value != 0.0)
		{
			text = FormatGeneral(context, value, precision);
			if (text == null)
			{
				writer.adgi(context.alwp());
				return;
			}
		}
		else
		{
			int zeroKey = 6;
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", zeroKey);
		}
		char[] digits = text.ToCharArray();
		if (isFractional)
		{
			// The buffer holds the optional minus, the positive section's characters, the digits
			// and the negative section's characters, in that order.
			char[] buffer = new char[(isNegative ? 1 : 0)
				+ ((positiveResult == null || positiveResult.adgl() == null) ? 0 : positiveResult.adgl().Length)
				+ digits.Length
				+ ((negativeResult == null || negativeResult.adgl() == null) ? 0 : negativeResult.adgl().Length)];
			if (digitPlaces != null)
			{
				writer.adgi(digitPlaces);
			}
			int length = 0;
			if (isNegative)
			{
				buffer[0] = '-';
				length = 1;
			}
			int placeCount = 0;
			if (positiveResult != null)
			{
				if (positiveResult.adgo() != null)
				{
					placeCount = positiveResult.adgo().Length;
					// With a leading minus, every positive-section place index moves right by one.
					if (length > 0)
					{
						for (int index = 0; index < placeCount; index++)
						{
							writer.adgi(index, positiveResult.adgh(index) + length);
						}
					}
					else if (placeCount != digitPlaces.Length)
					{
						Array.Copy(positiveResult.adgo(), digitPlaces, placeCount);
					}
				}
				char[] prefix = positiveResult.adgl();
				if (prefix != null)
				{
					Array.Copy(prefix, 0, buffer, length, prefix.Length);
					length += prefix.Length;
				}
			}
			Array.Copy(digits, 0, buffer, length, digits.Length);
			length += digits.Length;
			if (negativeResult != null)
			{
				// Negative-section places are numbered after the positive ones and offset by the
				// text already in the buffer; for example, a sign plus a 2-char prefix plus 5
				// digits shifts them by 8.
				int suffixPlaces = negativeResult.adgq();
				for (int index = 0; index < suffixPlaces; index++)
				{
					writer.adgi(placeCount, negativeResult.adgh(index) + length);
					placeCount++;
				}
				char[] suffix = negativeResult.adgl();
				if (suffix != null)
				{
					Array.Copy(suffix, 0, buffer, length, suffix.Length);
					length += suffix.Length;
				}
			}
			digits = buffer;
		}
		else if (isNegative)
		{
			char[] signed = new char[digits.Length + 1];
			signed[0] = '-';
			Array.Copy(digits, 0, signed, 1, digits.Length);
			digits = signed;
		}
		writer.adgi(CellDataKind.Digits, digits);
	}

	/// <summary>
	/// Returns the digit text for a positive value within precision characters. It returns null for
	/// a value from 1 up to 9999.5 with too many integer digits, or for a value from 9999.5 up with
	/// precision below 5.
	/// </summary>
	private string FormatGeneral(FormatContext2 context, double value, int precision)
	{
		int stringKey = 12;
		if (value == 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		}
		// At 9999.5 and above, a value needing more integer characters than the budget switches to
		// exponent form. For example, 123456789 with precision 8 scales to 123 and becomes 1.23,
		// then the exponent text for +08.
		if (value >= 9999.5)
		{
			if (precision < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(precision);
			int exponent = (int)Math.Log10(value);
			if (value >= roundingThresholds[precision])
			{
				// Six characters, or seven for a three-digit exponent, are held back. What remains
				// is the number of mantissa digits kept after the leading one, so 123456789 with
				// precision 6 keeps only 1.
				precision -= exponent > 99 ? 7 : 6;
				if (precision > 0)
				{
					value /= Math.Pow(10.0, exponent - precision);
				}
				else
				{
					value /= Math.Pow(10.0, exponent);
				}
				builder.Append((long)(value + 0.5));
				// Rounding can add a digit: 99960000 with precision 7 rounds to 100, so the
				// exponent goes from 7 to 8 and trimming leaves 1.
				if (builder.Length > (precision > 0 ? precision + 1 : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// Fixed form, for example 12345.6 with precision 8: it scales to 1234560, trims to
			// 123456 and gets the separator after five digits, giving 12345.6.
			if (precision > exponent + 2)
			{
				value *= Math.Pow(10.0, precision - (exponent + 2));
			}
			builder.Append((long)(value + 0.5));
			if (builder.Length > (precision >= exponent + 2 ? precision - 1 : precision))
			{
				exponent++;
			}
			// Trimming stops at the last integer digit, so integer zeros are never removed.
			TrimTrailingZeros(builder, exponent);
			if (builder.Length > exponent + 1)
			{
				builder.Insert(exponent + 1, decimalSeparator);
			}
			return builder.ToString();
		}
		// Below 1, leadingZeros is one more than the count of zeros between the separator and the
		// first significant digit; for example, 0.05 gives 2.
		if (value < 1.0)
		{
			int leadingZeros = -(int)Math.Floor(Math.Log10(value));
			// When the zeros use up the budget, a precision below 5 returns the same key-12 string
			// used for zero. Otherwise the value is shown in exponent form, scaled like large
			// values.
			if (leadingZeros >= precision - 1)
			{
				if (precision < 5)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				}
				StringBuilder scientific = new StringBuilder(precision);
				precision -= leadingZeros > 99 ? 7 : 6;
				if (precision > 0)
				{
					value *= Math.Pow(10.0, precision + leadingZeros);
				}
				else
				{
					value *= Math.Pow(10.0, leadingZeros);
				}
				scientific.Append((long)(value + 0.5));
				if (scientific.Length > (precision > 0 ? precision + 1 : 1))
				{
					// A rounding carry makes the exponent one step less negative.
					leadingZeros--;
				}
				TrimTrailingZeros(scientific, 0);
				AppendExponent(scientific, -leadingZeros);
				return scientific.ToString();
			}
			StringBuilder fixedPoint = new StringBuilder(precision);
			// Plain decimal form: 0.05 with precision 6 appends 500 after 0.0 and trims to 0.05.
			if (precision < 5 || leadingZeros < 4 || precision == 6)
			{
				AppendLeadingZeros(fixedPoint, leadingZeros);
				int start = fixedPoint.Length;
				fixedPoint.Append((long)(value * Math.Pow(10.0, precision - 2) + 0.5));
				// Too many digits means rounding carried into a zero position. For example, 0.0999
				// with precision 4 gives 0.010, the zero before the 1 is removed and trimming
				// leaves 0.1; 0.999 with precision 4 drops the leading 0 and separator and ends as
				// 1.
				if (fixedPoint.Length - start > precision - 1 - leadingZeros)
				{
					if (leadingZeros > 1)
					{
						fixedPoint.Remove(start - 1, 1);
						start -= 2;
					}
					else
					{
						fixedPoint.Remove(0, 2);
						start = 0;
					}
				}
				TrimTrailingZeros(fixedPoint, start);
				return fixedPoint.ToString();
			}
			// With four leading zeros, a carry is written as 0.00 followed by the first rounded
			// digit; for example, 0.000999 with precision 7 rounds to 100 and gives 0.001.
			if (leadingZeros == 4)
			{
				long rounded = (long)(value * Math.Pow(10.0, precision - 2) + 0.5);
				string roundedText = rounded.ToString();
				if (roundedText.Length > precision - 5)
				{
					AppendLeadingZeros(fixedPoint, 3);
					fixedPoint.Append(roundedText[0]);
					return fixedPoint.ToString();
				}
			}
			// Otherwise the mantissa is scaled to at most precision - 5 digits; a longer result
			// marks a carry, which lowers leadingZeros.
			if (precision > 6)
			{
				value *= Math.Pow(10.0, precision + leadingZeros - 6);
			}
			else
			{
				value *= Math.Pow(10.0, leadingZeros);
			}
			fixedPoint.Append((long)(value + 0.5));
			bool carried = false;
			if (fixedPoint.Length > precision - 5)
			{
				leadingZeros--;
				carried = true;
			}
			TrimTrailingZeros(fixedPoint, 0);
			// Without a carry, a mantissa short enough to fit after the zeros is written as a
			// plain decimal; otherwise exponent form is used.
			if (!carried && fixedPoint.Length < precision - leadingZeros)
			{
				string mantissa = fixedPoint.ToString();
				fixedPoint.Length = 0;
				AppendLeadingZeros(fixedPoint, leadingZeros);
				fixedPoint.Append(mantissa);
				return fixedPoint.ToString();
			}
			AppendExponent(fixedPoint, -leadingZeros);
			return fixedPoint.ToString();
		}
		if (value >= roundingThresholds[precision])
		{
			return null;
		}
		// lastIntegerDigit is the index of the last integer digit, one less than the integer digit
		// count.
		int lastIntegerDigit;
		if (value >= 1000.0)
		{
			lastIntegerDigit = 3;
		}
		else if (value >= 100.0)
		{
			lastIntegerDigit = 2;
		}
		else if (value >= 10.0)
		{
			lastIntegerDigit = 1;
		}
		else
		{
			lastIntegerDigit = 0;
		}
		// Scaling keeps precision - 1 digits, leaving room for the separator. For example, 12.345
		// with precision 6 becomes 12345 and then 12.345, while 99.99 with precision 4 rounds to
		// 1000, gains an integer digit and trims to 100.
		if (precision > lastIntegerDigit + 2)
		{
			value *= Math.Pow(10.0, precision - lastIntegerDigit - 2);
		}
		StringBuilder result = new StringBuilder(precision);
		result.Append((long)(value + 0.5));
		if (result.Length > (precision >= lastIntegerDigit + 2 ? precision - 1 : precision))
		{
			lastIntegerDigit++;
		}
		TrimTrailingZeros(result, lastIntegerDigit);
		if (result.Length > lastIntegerDigit + 1)
		{
			result.Insert(lastIntegerDigit + 1, decimalSeparator);
		}
		return result.ToString();
	}

	/// <summary>
	/// Removes trailing '0' characters, but never the one at minIndex or any before it.
	/// </summary>
	private void TrimTrailingZeros(StringBuilder builder, int minIndex)
	{
		int index = builder.Length - 1;
		while (index > minIndex && builder[index] == '0')
		{
			index--;
		}
		builder.Length = index + 1;
	}

	/// <summary>
	/// Writes '0', the separator, then count - 1 zeros, so a count of 2 gives 0.0 before the
	/// significant digits.
	/// </summary>
	private void AppendLeadingZeros(StringBuilder builder, int count)
	{
		builder.Append('0');
		builder.Append(decimalSeparator);
		for (int index = 1; index < count; index++)
		{
			builder.Append('0');
		}
	}

	/// <summary>
	/// Puts the separator after the first digit when more digits follow. It then appends the key-12
	/// string, the sign and at least two exponent digits, so 8 ends in +08 and -123 in -123.
	/// </summary>
	private void AppendExponent(StringBuilder builder, int exponent)
	{
		int stringKey = 12;
		if (builder.Length > 1)
		{
			builder.Insert(1, decimalSeparator);
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		if (exponent < 0)
		{
			builder.Append('-');
			exponent = -exponent;
		}
		else
		{
			builder.Append('+');
		}
		if (exponent < 10)
		{
			builder.Append('0');
		}
		builder.Append(exponent);
	}

	[SpecialName]
	public override CellDataKind __n5feceb66ffc86f38d952786c()
	{
		return CellDataKind.General;
	}

	private void ApplySettings(FormatSettings settings)
	{
		decimalSeparator = settings.mlj().ahrr();
	}

	public override void Configure(FormatSettings settings)
	{
		ApplySettings(settings);
	}
}
