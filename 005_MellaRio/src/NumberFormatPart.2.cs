/*
 * Formats an integer, double or DateTime (turned into a serial number) as general-style text that
 * must fit a character budget, then places it between optional text from a positive and a negative
 * section. The constructor records which sections exist and joins their Digits arrays into one
 * buffer. Format lets the base class decide first and only formats itself when the base result
 * kind is DateTime. FormatNumber gets the budget, calls FormatGeneral, and assembles sign, prefix,
 * digits and suffix while moving the sections' index entries. DecimalSeparator must be loaded, by
 * the constructor or Initialize, before any formatting.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NumberFormatPart : FormatSection
{
	static NumberFormatPart()
	{
		// Has 17 entries indexed by the character budget. From index 1 on, entry d is the smallest
		// value that rounds to a (d+1)-digit integer and so cannot fit in d characters: with d =
		// 2, 99.5 rounds to 100.
		RoundingThresholds = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07, 9.999999995e+08, 9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11, 9.9999999999995e+12, 9.99999999999995e+13, 9.999999999999995e+14, 1e+16 };
	}

	internal NumberFormatPart(FormatBase owner, FormatSection positiveSection, FormatSection negativeSection)
		: base(owner, "")
	{
		// Loads the separator from the default source so formatting works even if Initialize is
		// never called.
		LoadDecimalSeparator(FormatSource.aehy());
		PositiveSection = positiveSection;
		NegativeSection = negativeSection;
		hasNumberPart = false;
		hasZeroPart = false;
		hasTextPart = false;
		if (positiveSection != null)
		{
			hasNumberPart = true;
			// A negative number cannot be shown when either section is a Formula-kind
			// ConditionalPart whose fwi() is true; FormatNumber checks these flags.
			if (positiveSection.__n2858dcd1057d3eae7f7d5f78() == CellValueKind.Formula && ((ConditionalPart)positiveSection).fwi())
			{
				hasZeroPart = true;
			}
			if (positiveSection.Digits != null)
			{
				digitBuffer = positiveSection.Digits;
			}
		}
		if (negativeSection != null)
		{
			hasNumberPart = true;
			if (negativeSection.__n2858dcd1057d3eae7f7d5f78() == CellValueKind.Formula && ((ConditionalPart)negativeSection).fwi())
			{
				hasTextPart = true;
			}
			if (negativeSection.Digits != null)
			{
				// Digits are joined positive-first. FormatNumber relies on this order when it
				// writes the positive section's index entries before the negative section's.
				if (digitBuffer != null)
				{
					int[] array = new int[digitBuffer.Length + negativeSection.Digits.Length];
					Array.Copy(digitBuffer, array, digitBuffer.Length);
					Array.Copy(negativeSection.Digits, 0, array, digitBuffer.Length, negativeSection.Digits.Length);
					digitBuffer = array;
					return;
				}
				digitBuffer = new int[negativeSection.Digits.Length];
				Array.Copy(negativeSection.Digits, digitBuffer, digitBuffer.Length);
			}
		}
	}

	internal override int[] Digits
	{
		get
		{
			return digitBuffer;
		}
	}

	/// <summary>
	/// There is no pattern text to parse, because the base receives an empty string and the layout
	/// comes from the two sections.
	/// </summary>
	protected override void ParseFormat(char[] chars, int start, int length)
	{
	}

	public override FormatResult7 Format(FormatContext2 context, TypeCode typeCode, object value)
	{
		FormatResult7 result = base.Format(context, typeCode, value);
		// Any kind other than DateTime means the base already produced the result, so it is
		// returned unchanged.
		if (result.aehl() != CellValueKind.DateTime)
		{
			return result;
		}
		switch (typeCode)
		{
		case TypeCode.Int32:
		{
			int num = (int)value;
			FormatNumber(context, (double)num, result);
			return result;
		}
		case TypeCode.Double:
			FormatNumber(context, (double)value, result);
			return result;
		case TypeCode.DateTime:
			FormatNumber(context, ToSerialNumber((DateTime)value), result);
			return result;
		// Decimal values are not formatted here and go to base.ApplyValue like unknown types.
		case TypeCode.Decimal:
		default:
			base.ApplyValue(value, typeCode, result);
			return result;
		}
	}

	private void FormatNumber(FormatContext2 context, double value, FormatResult7 result)
	{
		bool negative;
		// The sign is removed here and written back as a leading '-' in the assembled text, so the
		// sections and FormatGeneral only see the absolute value.
		if (value < 0.0)
		{
			negative = true;
			value = -value;
		}
		else
		{
			negative = false;
		}
		FormatResult7 positiveResult = null;
		FormatResult7 negativeResult = null;
		if (hasNumberPart)
		{
			if (negative && (hasZeroPart || hasTextPart))
			{
				result.aehi(context.amxo());
				return;
			}
			if (PositiveSection != null)
			{
				// Both sections format the absolute value. If either result reports aehk(), the
				// result is set from context.amxo() and formatting stops.
				positiveResult = PositiveSection.Format(context, TypeCode.Double, value);
				if (positiveResult.aehk())
				{
					result.aehi(context.amxo());
					return;
				}
			}
			if (NegativeSection != null)
			{
				negativeResult = NegativeSection.Format(context, TypeCode.Double, value);
				if (negativeResult.aehk())
				{
					result.aehi(context.amxo());
					return;
				}
			}
		}
		int digits;
		if (context.amxn() == null)
		{
			digits = FormatSource.aehy().nnj();
		}
		else
		{
			StringBuilder stringBuilder = null;
			if (hasNumberPart)
			{
				stringBuilder = new StringBuilder();
				if (positiveResult != null)
				{
					stringBuilder.Append(positiveResult.aehn(0, false));
				}
				if (negativeResult != null)
				{
					stringBuilder.Append(negativeResult.aehn(0, false));
				}
			}
			// The budget comes from the context's amxn(), which is given the joined section texts
			// and the sign. Without it, the default source's value is used.
			digits = context.amxn().__n5feceb66ffc86f38d952786c(stringBuilder == null ? null : stringBuilder.ToString(), negative);
		}
		if (digits < 1)
		{
			result.aehi(context.amxo());
			return;
		}
		string text;
		if (value == 0.0)
		{
			text = RecordTableEnumerator.b("\u200F", 5);
		}
		else
		{
			text = FormatGeneral(context, value, digits);
			if (text == null)
			{
				result.aehi(context.amxo());
				return;
			}
		}
		char[] chars = text.ToCharArray();
		if (hasNumberPart)
		{
			// The buffer holds exactly sign + prefix + number text + suffix, so no resizing
			// happens.
			char[] buffer = new char[(negative ? 1 : 0) + (positiveResult == null || positiveResult.aehi() == null ? 0 : positiveResult.aehi().Length) + chars.Length + (negativeResult == null || negativeResult.aehi() == null ? 0 : negativeResult.aehi().Length)];
			if (digitBuffer != null)
			{
				result.aehi(digitBuffer);
			}
			int offset = 0;
			if (negative)
			{
				buffer[0] = '-';
				offset = 1;
			}
			int position = 0;
			if (positiveResult != null)
			{
				if (positiveResult.aehp() != null)
				{
					position = positiveResult.aehp().Length;
					if (offset > 0)
					{
						for (int i = 0; i < position; i++)
						{
							// With a sign at index 0, each of the positive section's index entries
							// moves right by one.
							result.aehi(i, positiveResult.aehi(i) + offset);
						}
					}
					else if (position != digitBuffer.Length)
					{
						Array.Copy(positiveResult.aehp(), digitBuffer, position);
					}
				}
				char[] prefix = positiveResult.aehi();
				if (prefix != null)
				{
					Array.Copy(prefix, 0, buffer, offset, prefix.Length);
					offset += prefix.Length;
				}
			}
			Array.Copy(chars, 0, buffer, offset, chars.Length);
			offset += chars.Length;
			if (negativeResult != null)
			{
				int count = negativeResult.aehn();
				for (int j = 0; j < count; j++)
				{
					// The negative section's entries continue after the positive section's slots
					// and are shifted by the offset where the suffix starts.
					result.aehi(position, negativeResult.aehi(j) + offset);
					position++;
				}
				char[] suffix = negativeResult.aehi();
				if (suffix != null)
				{
					Array.Copy(suffix, 0, buffer, offset, suffix.Length);
					offset += suffix.Length;
				}
			}
			chars = buffer;
		}
		else if (negative)
		{
			char[] signed = new char[chars.Length + 1];
			signed[0] = '-';
			Array.Copy(chars, 0, signed, 1, chars.Length);
			chars = signed;
		}
		result.aehi(CellValueKind.String, chars);
	}

	private string FormatGeneral(FormatContext2 context, double value, int digits)
	{
		if (value == 0.0)
		{
			return RecordTableEnumerator.b("⨙", 15);
		}
		// Large values keep all integer digits or switch to scientific form, and this needs at
		// least 5 characters.
		if (value >= 9999.5)
		{
			if (digits < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(digits);
			int exponent = (int)Math.Log10(value);
			// Scientific form: 123456789 with a budget of 8 keeps 2 digits after the first.
			// 123456789 / 10^6 rounds to 123, which gives 1.23 followed by the exponent text and
			// +08.
			if (value >= RoundingThresholds[digits])
			{
				// Reserves 6 characters, or 7 for a three-digit exponent; what is left is the
				// count of mantissa digits after the first.
				digits -= ((exponent > 99) ? 7 : 6);
				if (digits > 0)
				{
					value /= Math.Pow(10.0, exponent - digits);
				}
				else
				{
					value /= Math.Pow(10.0, exponent);
				}
				builder.Append((long)(value + 0.5));
				// An extra digit means rounding carried, as with 9.99 to 10, so the exponent goes
				// up.
				if (builder.Length > ((digits > 0) ? (digits + 1) : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// Fixed form: 12345.678 with a budget of 8 and exponent 4 scales by 10^2 to 1234568,
			// then gets the separator at index 5, giving 12345.68.
			if (digits > exponent + 2)
			{
				value *= Math.Pow(10.0, digits - (exponent + 2));
			}
			builder.Append((long)(value + 0.5));
			if (builder.Length > ((digits >= exponent + 2) ? (digits - 1) : digits))
			{
				exponent++;
			}
			TrimTrailingZeros(builder, exponent);
			if (builder.Length > exponent + 1)
			{
				builder.Insert(exponent + 1, DecimalSeparator);
			}
			return builder.ToString();
		}
		if (value < 1.0)
		{
			// zeros is the decimal place of the first significant digit, so 0.0123 gives 2.
			int zeros = -(int)Math.Floor(Math.Log10(value));
			if (zeros < digits - 1)
			{
				StringBuilder builder = new StringBuilder(digits);
				// Only for budgets of at least 5 other than 6 with four or more leading zeros: the
				// value is scaled to an integer and shown either with a zero prefix or in
				// scientific form.
				if (digits >= 5 && zeros >= 4 && digits != 6)
				{
					if (zeros == 4)
					{
						string rounded = ((long)(value * Math.Pow(10.0, digits - 2) + 0.5)).ToString();
						if (rounded.Length > digits - 5)
						{
							AppendZeroPrefix(builder, 3);
							builder.Append(rounded[0]);
							return builder.ToString();
						}
					}
					if (digits > 6)
					{
						value *= Math.Pow(10.0, digits + zeros - 6);
					}
					else
					{
						value *= Math.Pow(10.0, zeros);
					}
					builder.Append((long)(value + 0.5));
					bool scientific = false;
					// More than digits-5 characters forces scientific form and moves the exponent
					// one step toward zero.
					if (builder.Length > digits - 5)
					{
						zeros--;
						scientific = true;
					}
					TrimTrailingZeros(builder, 0);
					if (scientific || builder.Length >= digits - zeros)
					{
						AppendExponent(builder, -zeros);
						return builder.ToString();
					}
					string mantissa = builder.ToString();
					builder.Length = 0;
					AppendZeroPrefix(builder, zeros);
					builder.Append(mantissa);
					return builder.ToString();
				}
				AppendZeroPrefix(builder, zeros);
				int start = builder.Length;
				// With 0.0123 and a budget of 6, the prefix "0.0" is followed by 123, giving
				// 0.0123.
				builder.Append((long)(value * Math.Pow(10.0, digits - 2) + 0.5));
				// Rounding carried into an extra digit. With 0.0999 and a budget of 5, the text
				// 0.0100 loses one zero and trims to 0.1. With 0.99996, "0." is dropped and 1000
				// trims to 1.
				if (builder.Length - start > digits - 1 - zeros)
				{
					if (zeros > 1)
					{
						builder.Remove(start - 1, 1);
						start -= 2;
					}
					else
					{
						builder.Remove(0, 2);
						start = 0;
					}
				}
				TrimTrailingZeros(builder, start);
				return builder.ToString();
			}
			// With too little room for scientific form, this returns the same string as the zero
			// case.
			if (digits < 5)
			{
				return RecordTableEnumerator.b("⨙", 15);
			}
			StringBuilder exponential = new StringBuilder(digits);
			digits -= ((zeros > 99) ? 7 : 6);
			if (digits > 0)
			{
				value *= Math.Pow(10.0, digits + zeros);
			}
			else
			{
				value *= Math.Pow(10.0, zeros);
			}
			exponential.Append((long)(value + 0.5));
			if (exponential.Length > ((digits > 0) ? (digits + 1) : 1))
			{
				zeros--;
			}
			TrimTrailingZeros(exponential, 0);
			AppendExponent(exponential, -zeros);
			return exponential.ToString();
		}
		// Values from 1 up to 9999.5 that would round past the budget give null, and FormatNumber
		// then uses context.amxo().
		if (value >= RoundingThresholds[digits])
		{
			return null;
		}
		int integerDigits;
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
		// The budget counts the integer digits, the separator and the decimals. For example,
		// 12.345 with a budget of 5 scales by 10^2, rounds to 1235 and becomes 12.35.
		if (digits > integerDigits + 2)
		{
			value *= Math.Pow(10.0, digits - integerDigits - 2);
		}
		StringBuilder text = new StringBuilder(digits);
		text.Append((long)(value + 0.5));
		// A carry such as 9.996 with a budget of 4 gives 1000, which adds an integer digit and
		// trims to 10.
		if (text.Length > ((digits >= integerDigits + 2) ? (digits - 1) : digits))
		{
			integerDigits++;
		}
		TrimTrailingZeros(text, integerDigits);
		if (text.Length > integerDigits + 1)
		{
			text.Insert(integerDigits + 1, DecimalSeparator);
		}
		return text.ToString();
	}

	private void TrimTrailingZeros(StringBuilder builder, int minIndex)
	{
		int i = builder.Length - 1;
		// Indexes up to minIndex are never removed, so at least minIndex+1 characters stay when
		// the builder had that many.
		while (i > minIndex && builder[i] == '0')
		{
			i--;
		}
		builder.Length = i + 1;
	}

	private void AppendZeroPrefix(StringBuilder builder, int count)
	{
		builder.Append('0');
		builder.Append(DecimalSeparator);
		// With count 3 this writes 0, the separator and two more zeros, so the next digit lands in
		// the third decimal place.
		for (int i = 1; i < count; i++)
		{
			builder.Append('0');
		}
	}

	private void AppendExponent(StringBuilder builder, int exponent)
	{
		// The separator is only added after the first digit when a mantissa has more than one
		// digit.
		if (builder.Length > 1)
		{
			builder.Insert(1, DecimalSeparator);
		}
		builder.Append(RecordTableEnumerator.b("刖", 12));
		if (exponent < 0)
		{
			builder.Append('-');
			exponent = -exponent;
		}
		else
		{
			builder.Append('+');
		}
		// The exponent always has a sign and at least two digits: 5 becomes +05, 123 stays 123.
		if (exponent < 10)
		{
			builder.Append('0');
		}
		builder.Append(exponent);
	}

	public override CellValueKind Kind
	{
		get
		{
			return CellValueKind.Number;
		}
	}

	private void LoadDecimalSeparator(FormatContext context)
	{
		DecimalSeparator = context.nnd().aism();
	}

	/// <summary>
	/// Reloads the separator from the given context and replaces the default one set by the
	/// constructor.
	/// </summary>
	public override void Initialize(FormatContext context)
	{
		LoadDecimalSeparator(context);
	}
}
