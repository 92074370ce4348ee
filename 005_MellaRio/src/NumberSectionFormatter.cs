/*
 * Formats a numeric cell value as text that fits a character width, optionally wrapped in text
 * produced by a positive and a negative section formatter. The format entry point takes this path
 * only when the base formatter returns an Error-typed result: Int32, Double and DateTime values
 * become a double and go to FormatNumber. FormatNumber strips the sign, runs both sections on the
 * absolute value, gets the width, and builds the digits with FormatGeneral. FormatGeneral chooses
 * fixed or scientific notation using the shared roundingThresholds table and the trimming,
 * leading-zero and exponent helpers. The decimal separator comes from settings applied at
 * construction or later through Configure.
 */
using System;
using System.Text;

internal partial class NumberSectionFormatter : FormatBase
{
	internal NumberSectionFormatter(FormatContext context, FormatBase positive, FormatBase negative)
		: base(context, "")
	{
		// The separator is read before anything else, so FormatGeneral always has one even if
		// Configure is never called.
		ApplySettings(CharBufferPool.aewf());
		positiveSection = positive;
		negativeSection = negative;
		isSectioned = false;
		hasZeroSection = false;
		hasTextSection = false;
		if (positive != null)
		{
			isSectioned = true;
			// The cast assumes such a section derives from CultureFormatterBase. A section that
			// reports CellValueType2.Shape but does not would throw InvalidCastException here.
			if (positive.__nf5ca38f748a1d6eaf726b8a4() == CellValueType2.Shape && ((CultureFormatterBase)positive).__n5feceb66ffc86f38d952786c())
			{
				hasZeroSection = true;
			}
			if (positive.DigitIndexes() != null)
			{
				// The positive section's array is kept as the same reference, while the negative
				// section's indexes below are copied into a new array.
				digitMap = positive.DigitIndexes();
			}
		}
		if (negative == null)
		{
			return;
		}
		isSectioned = true;
		if (negative.__nf5ca38f748a1d6eaf726b8a4() == CellValueType2.Shape && ((CultureFormatterBase)negative).__n5feceb66ffc86f38d952786c())
		{
			hasTextSection = true;
		}
		if (negative.DigitIndexes() == null)
		{
			return;
		}
		if (digitMap == null)
		{
			int[] array = new int[negative.DigitIndexes().Length];
			Array.Copy(negative.DigitIndexes(), array, array.Length);
			digitMap = array;
		}
		else
		{
			// Combined layout puts the positive section's indexes first, then the negative's. For
			// example, 2 and 3 entries give a 5-entry map, with the negative's starting at index
			// 2.
			int[] array2 = new int[digitMap.Length + negative.DigitIndexes().Length];
			Array.Copy(digitMap, array2, digitMap.Length);
			Array.Copy(negative.DigitIndexes(), 0, array2, digitMap.Length, negative.DigitIndexes().Length);
			digitMap = array2;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] DigitIndexes()
	{
		return digitMap;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int offset, int count)
	{
	}

	public override FormattedResult __n5feceb66ffc86f38d952786c(CellContext context, TypeCode typeCode, object value)
	{
		FormattedResult result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		// Any result not typed Error is returned unchanged, so the number formatting below only
		// runs for values the base could not handle.
		if (result.aevq() != CellValueType2.Error)
		{
			return result;
		}
		switch (typeCode)
		{
		case TypeCode.Int32:
			FormatNumber(context, (double)(int)value, result);
			return result;
		case TypeCode.Double:
			FormatNumber(context, (double)value, result);
			return result;
		case TypeCode.DateTime:
			// The DateTime is first turned into a double by an overload and then formatted like
			// any other number.
			FormatNumber(context, __n5feceb66ffc86f38d952786c((DateTime)value), result);
			return result;
		default:
			base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
			return result;
		}
	}

	private void FormatNumber(CellContext context, double value, FormattedResult result)
	{
		bool isNegative;
		// Only the magnitude is formatted. The sign is added back as a leading '-' once the text
		// is assembled.
		if (value < 0.0)
		{
			isNegative = true;
			value = -value;
		}
		else
		{
			isNegative = false;
		}
		FormattedResult positiveResult = null;
		FormattedResult negativeResult = null;
		if (isSectioned)
		{
			// A negative value is refused outright when either section set one of the flags from
			// the constructor, and the result is filled from context.anmv() instead of text.
			if (isNegative && (hasZeroSection || hasTextSection))
			{
				result.aevo(context.anmv());
				return;
			}
			if (positiveSection != null)
			{
				// Both sections receive the absolute value as a Double. If either one reports
				// failure through aevo(), the whole format stops the same way.
				positiveResult = positiveSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (positiveResult.aevo())
				{
					result.aevo(context.anmv());
					return;
				}
			}
			if (negativeSection != null)
			{
				negativeResult = negativeSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (negativeResult.aevo())
				{
					result.aevo(context.anmv());
					return;
				}
			}
		}
		int digits;
		if (context.anmu() != null)
		{
			StringBuilder sectionText = null;
			if (isSectioned)
			{
				sectionText = new StringBuilder();
				if (positiveResult != null)
				{
					sectionText.Append(positiveResult.aevo(0, false));
				}
				if (negativeResult != null)
				{
					sectionText.Append(negativeResult.aevo(0, false));
				}
			}
			// The width comes from the context, which is given the sections' combined text (null
			// when unsectioned) and the sign, so it can subtract the room they take.
			digits = context.anmu().__n5feceb66ffc86f38d952786c(sectionText == null ? null : sectionText.ToString(), isNegative);
		}
		else
		{
			digits = CharBufferPool.aewf().nzi();
		}
		// A width below 1 cannot hold even one digit. This check also ensures FormatGeneral is
		// never called with width 0.
		if (digits < 1)
		{
			result.aevo(context.anmv());
			return;
		}
		string text;
		if (value == 0.0)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		else
		{
			text = FormatGeneral(context, value, digits);
			if (text == null)
			{
				result.aevo(context.anmv());
				return;
			}
		}
		char[] chars = text.ToCharArray();
		if (isSectioned)
		{
			// For example, a negative value with a 2-character prefix, a 5-character number and a
			// 1-character suffix needs a buffer of 1 + 2 + 5 + 1 = 9.
			int prefixLength = (positiveResult == null || positiveResult.aevr() == null) ? 0 : positiveResult.aevr().Length;
			int suffixLength = (negativeResult == null || negativeResult.aevr() == null) ? 0 : negativeResult.aevr().Length;
			char[] buffer = new char[(isNegative ? 1 : 0) + prefixLength + chars.Length + suffixLength];
			if (digitMap != null)
			{
				result.aevo(digitMap);
			}
			int position = 0;
			if (isNegative)
			{
				buffer[0] = '-';
				position = 1;
			}
			int digitCount = 0;
			if (positiveResult != null)
			{
				if (positiveResult.aevu() != null)
				{
					digitCount = positiveResult.aevu().Length;
					// A leading '-' moves every prefix character one slot right, so each of the
					// positive section's digit positions is shifted by position.
					if (position > 0)
					{
						for (int k = 0; k < digitCount; k++)
						{
							result.aevo(k, positiveResult.aevn(k) + position);
						}
					}
					else if (digitCount != digitMap.Length)
					{
						Array.Copy(positiveResult.aevu(), digitMap, digitCount);
					}
				}
				char[] prefix = positiveResult.aevr();
				if (prefix != null)
				{
					Array.Copy(prefix, 0, buffer, position, prefix.Length);
					position += prefix.Length;
				}
			}
			Array.Copy(chars, 0, buffer, position, chars.Length);
			position += chars.Length;
			if (negativeResult != null)
			{
				// The negative section's digit positions are numbered after the positive's and
				// offset by where the suffix starts, just past the number.
				int count = negativeResult.aevw();
				for (int k = 0; k < count; k++)
				{
					result.aevo(digitCount, negativeResult.aevn(k) + position);
					digitCount++;
				}
				char[] suffix = negativeResult.aevr();
				if (suffix != null)
				{
					Array.Copy(suffix, 0, buffer, position, suffix.Length);
					position += suffix.Length;
				}
			}
			chars = buffer;
		}
		else if (isNegative)
		{
			char[] signed = new char[chars.Length + 1];
			signed[0] = '-';
			Array.Copy(chars, 0, signed, 1, chars.Length);
			chars = signed;
		}
		result.aevo(CellValueType2.Text, chars);
	}

	private string FormatGeneral(CellContext context, double value, int digits)
	{
		if (value == 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		}
		// 9999.5 is the point where rounding gives five integer digits, so these values need a
		// width of at least 5.
		if (value >= 9999.5)
		{
			if (digits < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(digits);
			int exponent = (int)Math.Log10(value);
			// roundingThresholds[digits] is the smallest value that rounds to more than digits
			// integer digits. Because digits indexes the 17-entry table, it must be at most 16
			// here.
			if (value >= roundingThresholds[digits])
			{
				// Six characters, or seven for a three-digit exponent, are set aside for the
				// leading digit, separator and exponent. The rest are fraction digits. Example:
				// 123456789 with width 8 leaves 2; dividing by 10^6 rounds to 123, giving "1.23"
				// and exponent +08.
				digits -= exponent > 99 ? 7 : 6;
				if (digits > 0)
				{
					value /= Math.Pow(10.0, (double)(exponent - digits));
				}
				else
				{
					value /= Math.Pow(10.0, (double)exponent);
				}
				builder.Append((long)(value + 0.5));
				// Rounding can carry into an extra digit. For example, 999999999.6 with width 8
				// rounds to 1000, so the exponent becomes 9 and the mantissa trims to "1".
				if (builder.Length > (digits > 0 ? digits + 1 : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// The value is scaled so the rounded integer holds digits-1 significant figures,
			// leaving one character for the separator. Example: 12345.678 with width 8 becomes
			// 1234568, giving "12345" separator "68".
			if (digits > exponent + 2)
			{
				value *= Math.Pow(10.0, (double)(digits - (exponent + 2)));
			}
			builder.Append((long)(value + 0.5));
			if (builder.Length > (digits >= exponent + 2 ? digits - 1 : digits))
			{
				exponent++;
			}
			TrimTrailingZeros(builder, exponent);
			if (builder.Length > exponent + 1)
			{
				builder.Insert(exponent + 1, decimalSeparator);
			}
			return builder.ToString();
		}
		if (value < 1.0)
		{
			// This is the position of the first significant digit. For 0.00123, log10 is about
			// -2.91, so the result is 3.
			int leadingZeros = -(int)Math.Floor(Math.Log10(value));
			if (leadingZeros >= digits - 1)
			{
				if (digits < 5)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				}
				StringBuilder scientific = new StringBuilder(digits);
				digits -= leadingZeros > 99 ? 7 : 6;
				if (digits > 0)
				{
					value *= Math.Pow(10.0, (double)(digits + leadingZeros));
				}
				else
				{
					value *= Math.Pow(10.0, (double)leadingZeros);
				}
				scientific.Append((long)(value + 0.5));
				if (scientific.Length > (digits > 0 ? digits + 1 : 1))
				{
					leadingZeros--;
				}
				TrimTrailingZeros(scientific, 0);
				AppendExponent(scientific, -leadingZeros);
				return scientific.ToString();
			}
			StringBuilder fraction = new StringBuilder(digits);
			// Example: 0.00123 with width 8 gives "0.00" and then 1230, which trims to "0.00123".
			// When rounding carries, as with 0.0999999 reaching 100000, one leading zero is
			// removed, giving "0.1".
			if (digits < 5 || leadingZeros < 4 || digits == 6)
			{
				AppendLeadingZeros(fraction, leadingZeros);
				int start = fraction.Length;
				fraction.Append((long)(value * Math.Pow(10.0, (double)(digits - 2)) + 0.5));
				if (fraction.Length - start > digits - 1 - leadingZeros)
				{
					if (leadingZeros > 1)
					{
						fraction.Remove(start - 1, 1);
						start -= 2;
					}
					else
					{
						fraction.Remove(0, 2);
						start = 0;
					}
				}
				TrimTrailingZeros(fraction, start);
				return fraction.ToString();
			}
			if (leadingZeros == 4)
			{
				// A 4-zero value that rounds up to the next power is written as a single digit.
				// For example, 0.0009999 with width 7 rounds to 100 and becomes "0.001".
				string rounded = ((long)(value * Math.Pow(10.0, (double)(digits - 2)) + 0.5)).ToString();
				if (rounded.Length > digits - 5)
				{
					AppendLeadingZeros(fraction, 3);
					fraction.Append(rounded[0]);
					return fraction.ToString();
				}
			}
			if (digits > 6)
			{
				value *= Math.Pow(10.0, (double)(digits + leadingZeros - 6));
			}
			else
			{
				value *= Math.Pow(10.0, (double)leadingZeros);
			}
			fraction.Append((long)(value + 0.5));
			bool roundedUp = false;
			if (fraction.Length > digits - 5)
			{
				leadingZeros--;
				roundedUp = true;
			}
			TrimTrailingZeros(fraction, 0);
			// Fixed form is used when the mantissa fits after the zeros, otherwise scientific.
			// Example: 0.00012345 with width 7 gives "12" and then "0.00012". 0.0000123456 with
			// width 8 gives "123", which does not fit, so it becomes "1.23" with exponent -05.
			if (!roundedUp && fraction.Length < digits - leadingZeros)
			{
				string mantissa = fraction.ToString();
				fraction.Length = 0;
				AppendLeadingZeros(fraction, leadingZeros);
				fraction.Append(mantissa);
				return fraction.ToString();
			}
			AppendExponent(fraction, -leadingZeros);
			return fraction.ToString();
		}
		if (value >= roundingThresholds[digits])
		{
			return null;
		}
		int integerDigits;
		// integerDigits is the number of integer digits minus one, for values from 1 up to 9999.5.
		if (value >= 1000.0)
		{
			integerDigits = 3;
		}
		else if (value >= 100.0)
		{
			integerDigits = 2;
		}
		else if (value >= 10.0)
		{
			integerDigits = 1;
		}
		else
		{
			integerDigits = 0;
		}
		if (digits > integerDigits + 2)
		{
			value *= Math.Pow(10.0, (double)(digits - integerDigits - 2));
		}
		StringBuilder plain = new StringBuilder(digits);
		plain.Append((long)(value + 0.5));
		// A carry such as 9.9996 with width 5 rounding to 10000 adds an integer digit, so the
		// result trims to "10". Without a carry, 3.14159 with width 5 gives "3.142".
		if (plain.Length > (digits >= integerDigits + 2 ? digits - 1 : digits))
		{
			integerDigits++;
		}
		TrimTrailingZeros(plain, integerDigits);
		if (plain.Length > integerDigits + 1)
		{
			plain.Insert(integerDigits + 1, decimalSeparator);
		}
		return plain.ToString();
	}

	/// <summary>
	/// Zeros at or before keepIndex are never removed, which protects the integer part and the
	/// digit before the exponent.
	/// </summary>
	private void TrimTrailingZeros(StringBuilder builder, int keepIndex)
	{
		int index = builder.Length - 1;
		while (index > keepIndex && builder[index] == '0')
		{
			index--;
		}
		builder.Length = index + 1;
	}

	/// <summary>
	/// For example, count 3 writes "0", the separator, and two more zeros, ready for the first
	/// significant digit.
	/// </summary>
	private void AppendLeadingZeros(StringBuilder builder, int count)
	{
		builder.Append('0');
		builder.Append(decimalSeparator);
		for (int k = 1; k < count; k++)
		{
			builder.Append('0');
		}
	}

	private void AppendExponent(StringBuilder builder, int exponent)
	{
		// A one-digit mantissa gets no separator. The exponent always has a sign and at least two
		// digits, as in +08 or -05.
		if (builder.Length > 1)
		{
			builder.Insert(1, decimalSeparator);
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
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

	[System.Runtime.CompilerServices.SpecialName]
	public override CellValueType2 __n5feceb66ffc86f38d952786c()
	{
		return CellValueType2.NOP;
	}

	/// <summary>
	/// The separator is stored in a field, so a later Configure call replaces the one used by every
	/// following format.
	/// </summary>
	private void ApplySettings(FormatSettings settings)
	{
		decimalSeparator = settings.nzc().ajhf();
	}

	public override void Configure(FormatSettings settings)
	{
		ApplySettings(settings);
	}

	static NumberSectionFormatter()
	{
		// Entry d is 10^d - 0.5 for d from 1 to 15, the value at which rounding yields d+1 integer
		// digits. Entries 0 and 16 are 0.95 and 1E+16.
		roundingThresholds = new double[17]
		{
			0.95,
			9.5,
			99.5,
			999.5,
			9999.5,
			99999.5,
			999999.5,
			9999999.5,
			99999999.5,
			999999999.5,
			9999999999.5,
			99999999999.5,
			999999999999.5,
			9999999999999.5,
			99999999999999.5,
			999999999999999.5,
			1E+16
		};
	}
}
