/*
 * Turns an Int32, a double, or a DateTime converted to a double into text that fits a character
 * width, choosing between plain decimal and exponent notation. The constructor takes two optional
 * section formatters and merges their digit arrays. The public conversion method sends numbers to
 * FormatDouble. FormatDouble takes the sign off, runs both sections, gets the width and calls
 * FormatNumber for the digit text. It then joins the sign, the first section's characters, the
 * digits and the second section's characters. FormatNumber uses the three StringBuilder helpers
 * and a decimal separator that is read at construction and read again by Configure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class GeneralNumberFormat : CharComparer
{
	/// <summary>
	/// From entry 1 on, entry w is about 10^w minus 0.5, the smallest value that no longer fits in
	/// w digits after rounding half up; for example, 999.5 rounds to 1000. The 17 entries allow
	/// widths up to 16.
	/// </summary>
	private static readonly double[] roundingThresholds = new double[]
	{
		0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07, 9.999999995e+08,
		9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11, 9.9999999999995e+12, 9.99999999999995e+13, 9.999999999999995e+14, 1e+16
	};

	/// <summary>
	/// Formatted with the absolute value; its characters go in front of the digits.
	/// </summary>
	private CharComparer positiveSection;

	/// <summary>
	/// Formatted with the absolute value; its characters go after the digits.
	/// </summary>
	private CharComparer negativeSection;

	private string decimalSeparator;

	/// <summary>
	/// The first section's digits followed by the second's; null when neither section supplies any.
	/// </summary>
	private int[] digits;

	/// <summary>
	/// Set when the first section is a DateFormatPart whose predicate is true; FormatDouble then
	/// refuses negative values.
	/// </summary>
	private bool padZeros;

	private bool hasLiteral;

	/// <summary>
	/// True when at least one section was given, which turns on section handling in FormatDouble.
	/// </summary>
	private bool useSections;

	internal GeneralNumberFormat(FormatContext2 A_0, CharComparer A_1, CharComparer A_2)
		: base(A_0, "")
	{
		ReadDecimalSeparator(ApplicationHost.aeuq());
		positiveSection = A_1;
		negativeSection = A_2;
		useSections = false;
		padZeros = false;
		hasLiteral = false;
		if (A_1 != null)
		{
			useSections = true;
			if (A_1.__nf5ca38f748a1d6eaf726b8a4() == ConverterKind.Date && ((DateFormatPart)(object)A_1).__n5feceb66ffc86f38d952786c())
			{
				padZeros = true;
			}
			if (A_1.Digits() != null)
			{
				digits = A_1.Digits();
			}
		}
		if (A_2 != null)
		{
			useSections = true;
			if (A_2.__nf5ca38f748a1d6eaf726b8a4() == ConverterKind.Date && ((DateFormatPart)(object)A_2).__n5feceb66ffc86f38d952786c())
			{
				hasLiteral = true;
			}
			if (A_2.Digits() != null)
			{
				if (digits != null)
				{
					int[] combined = new int[digits.Length + A_2.Digits().Length];
					Array.Copy(digits, combined, digits.Length);
					Array.Copy(A_2.Digits(), 0, combined, digits.Length, A_2.Digits().Length);
					digits = combined;
				}
				else
				{
					digits = new int[A_2.Digits().Length];
					Array.Copy(A_2.Digits(), digits, digits.Length);
				}
			}
		}
	}

	[SpecialName]
	internal override int[] Digits()
	{
		return digits;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
	{
	}

	public override ConversionResult __n5feceb66ffc86f38d952786c(ConversionContext A_0, TypeCode A_1, object A_2)
	{
		// The base conversion runs first, and any outcome other than Pending is returned
		// unchanged.
		ConversionResult result = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
		if (result.aeub() != ConverterKind.Pending)
		{
			return result;
		}
		switch (A_1)
		{
		case TypeCode.Int32:
		{
			int value = (int)A_2;
			FormatDouble(A_0, value, result);
			return result;
		}
		case TypeCode.Double:
			FormatDouble(A_0, (double)A_2, result);
			return result;
		case TypeCode.DateTime:
			// A DateTime is turned into a double by the base overload and then formatted like any
			// other number.
			FormatDouble(A_0, __n5feceb66ffc86f38d952786c((DateTime)A_2), result);
			return result;
		}
		// Type codes not handled above go to the base overload, which fills in the same result.
		base.__n5feceb66ffc86f38d952786c(A_2, A_1, result);
		return result;
	}

	private void FormatDouble(ConversionContext A_0, double A_1, ConversionResult A_2)
	{
		bool negative;
		if (A_1 < 0.0)
		{
			negative = true;
			// Only the absolute value is formatted; the sign comes back later as a leading '-'.
			A_1 = 0.0 - A_1;
		}
		else
		{
			negative = false;
		}
		ConversionResult positiveResult = null;
		ConversionResult negativeResult = null;
		if (useSections)
		{
			// A negative value with a date section ends here with A_0.anlg(). The same exit is
			// used when a section reports failure, when the width is below 1 and when FormatNumber
			// returns null.
			if (negative && (padZeros || hasLiteral))
			{
				A_2.aetz(A_0.anlg());
				return;
			}
			if (positiveSection != null)
			{
				positiveResult = positiveSection.__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1);
				if (positiveResult.aetz())
				{
					A_2.aetz(A_0.anlg());
					return;
				}
			}
			if (negativeSection != null)
			{
				negativeResult = negativeSection.__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1);
				if (negativeResult.aetz())
				{
					A_2.aetz(A_0.anlg());
					return;
				}
			}
		}
		int width;
		if (A_0.anlf() == null)
		{
			width = ApplicationHost.aeuq().nxw();
		}
		else
		{
			StringBuilder affixes = null;
			if (useSections)
			{
				affixes = new StringBuilder();
				if (positiveResult != null)
				{
					affixes.Append(positiveResult.aetz(0, false));
				}
				if (negativeResult != null)
				{
					affixes.Append(negativeResult.aetz(0, false));
				}
			}
			// The texts of both sections are passed in so that the width can allow for them.
			width = A_0.anlf().__n5feceb66ffc86f38d952786c(affixes?.ToString(), negative);
		}
		if (width < 1)
		{
			A_2.aetz(A_0.anlg());
			return;
		}
		string text;
		if (A_1 != 0.0)
		{
			text = FormatNumber(A_0, A_1, width);
			if (text == null)
			{
				A_2.aetz(A_0.anlg());
				return;
			}
		}
		else
		{
			// Zero skips FormatNumber and takes a fixed text.
			text = RecordTableEnumerator.b("", 9);
		}
		char[] chars = text.ToCharArray();
		if (useSections)
		{
			// The buffer holds the optional sign, the first section's characters, the digits and
			// the second section's characters, in that order.
			char[] combined = new char[(negative ? 1 : 0) + (positiveResult?.aeuc()?.Length ?? 0) + chars.Length + (negativeResult?.aeuc()?.Length ?? 0)];
			if (digits != null)
			{
				A_2.aetz(digits);
			}
			int position = 0;
			if (negative)
			{
				combined[0] = '-';
				position = 1;
			}
			int index = 0;
			if (positiveResult != null)
			{
				if (positiveResult.aeuf() != null)
				{
					index = positiveResult.aeuf().Length;
					// When a '-' was written first, each value read through aety is moved right by
					// position so that it still lines up with its character.
					if (position > 0)
					{
						for (int i = 0; i < index; i++)
						{
							A_2.aetz(i, positiveResult.aety(i) + position);
						}
					}
					else if (index != digits.Length)
					{
						Array.Copy(positiveResult.aeuf(), digits, index);
					}
				}
				char[] prefixChars = positiveResult.aeuc();
				if (prefixChars != null)
				{
					Array.Copy(prefixChars, 0, combined, position, prefixChars.Length);
					position += prefixChars.Length;
				}
			}
			Array.Copy(chars, 0, combined, position, chars.Length);
			position += chars.Length;
			if (negativeResult != null)
			{
				// The second section's entries are stored after the first section's, starting at
				// index, and are offset by position, which now points past the leading text and
				// the digits.
				int count = negativeResult.aeuh();
				for (int j = 0; j < count; j++)
				{
					A_2.aetz(index, negativeResult.aety(j) + position);
					index++;
				}
				char[] suffixChars = negativeResult.aeuc();
				if (suffixChars != null)
				{
					Array.Copy(suffixChars, 0, combined, position, suffixChars.Length);
					position += suffixChars.Length;
				}
			}
			chars = combined;
		}
		else if (negative)
		{
			char[] signed = new char[chars.Length + 1];
			signed[0] = '-';
			Array.Copy(chars, 0, signed, 1, chars.Length);
			chars = signed;
		}
		A_2.aetz(ConverterKind.Number, chars);
	}

	/// <summary>
	/// A_2 is the most characters allowed. Returns null when a value of at least 1 cannot fit.
	/// </summary>
	private string FormatNumber(ConversionContext A_0, double A_1, int A_2)
	{
		if (A_1 == 0.0)
		{
			return RecordTableEnumerator.b("", 13);
		}
		if (A_1 >= 9999.5)
		{
			// Fewer than five characters cannot hold a value this large, even in exponent form.
			if (A_2 < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(A_2);
			int exponent = (int)Math.Log10(A_1);
			// Too large for plain digits. Six characters are reserved (seven for a three-digit
			// exponent), and A_2 plus one significant digits remain. With width 10 and
			// 1.23456789012e11, A_2 becomes 4 and the value is divided by 10^7, giving the
			// mantissa 12346 and exponent 11.
			if (A_1 >= roundingThresholds[A_2])
			{
				A_2 -= (exponent > 99) ? 7 : 6;
				if (A_2 > 0)
				{
					A_1 /= Math.Pow(10.0, exponent - A_2);
				}
				else
				{
					A_1 /= Math.Pow(10.0, exponent);
				}
				builder.Append((long)(A_1 + 0.5));
				// A rounding carry adds a digit, as 99999.9 becomes 100000, so the exponent goes
				// up; trimming then reduces the mantissa to 1.
				if (builder.Length > ((A_2 > 0) ? (A_2 + 1) : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// The value fits in plain digits. It is scaled so that A_2 minus one digits remain,
			// leaving one place for the separator. With 12345.678 and width 8, the value becomes
			// 1234568 and then 12345.68.
			if (A_2 > exponent + 2)
			{
				A_1 *= Math.Pow(10.0, A_2 - (exponent + 2));
			}
			builder.Append((long)(A_1 + 0.5));
			if (builder.Length > ((A_2 >= exponent + 2) ? (A_2 - 1) : A_2))
			{
				exponent++;
			}
			// Zeros are trimmed only after the integer digits, so 100000 keeps all of its integer
			// places.
			TrimTrailingZeros(builder, exponent);
			if (builder.Length > exponent + 1)
			{
				builder.Insert(exponent + 1, decimalSeparator);
			}
			return builder.ToString();
		}
		if (A_1 < 1.0)
		{
			// The decimal place of the first significant digit; for 0.05, floor(log10) is -2, so
			// zeros is 2.
			int zeros = -(int)Math.Floor(Math.Log10(A_1));
			if (zeros < A_2 - 1)
			{
				StringBuilder builder = new StringBuilder(A_2);
				// Plain notation. Scaling by 10^(A_2-2) fills the width. With 0.05 and width 6,
				// "0.0" plus 500 is trimmed to 0.05.
				if (A_2 < 5 || zeros < 4 || A_2 == 6)
				{
					AppendLeadingZeros(builder, zeros);
					int start = builder.Length;
					builder.Append((long)(A_1 * Math.Pow(10.0, A_2 - 2) + 0.5));
					// The rounding carried one digit further. With zeros of 1, the "0." prefix is
					// dropped, so 0.99999 in width 4 becomes 1. Otherwise one leading zero is
					// removed.
					if (builder.Length - start > A_2 - 1 - zeros)
					{
						if (zeros <= 1)
						{
							builder.Remove(0, 2);
							start = 0;
						}
						else
						{
							builder.Remove(start - 1, 1);
							start -= 2;
						}
					}
					TrimTrailingZeros(builder, start);
					return builder.ToString();
				}
				if (zeros == 4)
				{
					// With four zeros, a carry such as 0.00099999 becoming 100 in width 7 is
					// written as 0.001.
					string rounded = ((long)(A_1 * Math.Pow(10.0, A_2 - 2) + 0.5)).ToString();
					if (rounded.Length > A_2 - 5)
					{
						AppendLeadingZeros(builder, 3);
						builder.Append(rounded[0]);
						return builder.ToString();
					}
				}
				// Exponent form, keeping A_2 minus five significant digits, or a single digit when
				// the width is at most 6.
				if (A_2 > 6)
				{
					A_1 *= Math.Pow(10.0, A_2 + zeros - 6);
				}
				else
				{
					A_1 *= Math.Pow(10.0, zeros);
				}
				builder.Append((long)(A_1 + 0.5));
				bool shifted = false;
				if (builder.Length > A_2 - 5)
				{
					zeros--;
					shifted = true;
				}
				TrimTrailingZeros(builder, 0);
				// If the trimmed digits still fit with their leading zeros, plain notation is
				// used. With 1e-5 in width 8, the digits trim to 1 and the result is 0.00001.
				if (!shifted && builder.Length < A_2 - zeros)
				{
					string mantissa = builder.ToString();
					builder.Length = 0;
					AppendLeadingZeros(builder, zeros);
					builder.Append(mantissa);
					return builder.ToString();
				}
				AppendExponent(builder, -zeros);
				return builder.ToString();
			}
			// No significant digit fits, and too few characters remain for exponent form.
			if (A_2 < 5)
			{
				return RecordTableEnumerator.b("", 13);
			}
			StringBuilder scientific = new StringBuilder(A_2);
			// The same reserve of characters as for large values, here with a negative exponent.
			A_2 -= (zeros > 99) ? 7 : 6;
			if (A_2 > 0)
			{
				A_1 *= Math.Pow(10.0, A_2 + zeros);
			}
			else
			{
				A_1 *= Math.Pow(10.0, zeros);
			}
			scientific.Append((long)(A_1 + 0.5));
			if (scientific.Length > ((A_2 > 0) ? (A_2 + 1) : 1))
			{
				zeros--;
			}
			TrimTrailingZeros(scientific, 0);
			AppendExponent(scientific, -zeros);
			return scientific.ToString();
		}
		// For example, 123 in width 2 is at least 99.5 and cannot be shown.
		if (A_1 >= roundingThresholds[A_2])
		{
			return null;
		}
		int magnitude;
		// magnitude is the number of integer digits minus one; it sets where the separator goes.
		// With 3.14159 and width 5, the value is scaled to 3142 and written as 3.142.
		if (A_1 >= 1000.0)
		{
			magnitude = 3;
		}
		else if (A_1 >= 100.0)
		{
			magnitude = 2;
		}
		else if (A_1 >= 10.0)
		{
			magnitude = 1;
		}
		else
		{
			magnitude = 0;
		}
		if (A_2 > magnitude + 2)
		{
			A_1 *= Math.Pow(10.0, A_2 - magnitude - 2);
		}
		StringBuilder result = new StringBuilder(A_2);
		result.Append((long)(A_1 + 0.5));
		if (result.Length > ((A_2 >= magnitude + 2) ? (A_2 - 1) : A_2))
		{
			magnitude++;
		}
		TrimTrailingZeros(result, magnitude);
		if (result.Length > magnitude + 1)
		{
			result.Insert(magnitude + 1, decimalSeparator);
		}
		return result.ToString();
	}

	/// <summary>
	/// Removes trailing '0' characters but never at or before index A_1, so at least A_1 plus one
	/// characters are kept.
	/// </summary>
	private void TrimTrailingZeros(StringBuilder A_0, int A_1)
	{
		int i;
		for (i = A_0.Length - 1; i > A_1; i--)
		{
			if (A_0[i] != '0')
			{
				break;
			}
		}
		A_0.Length = i + 1;
	}

	/// <summary>
	/// Writes "0", the separator and A_1 minus one zeros, so the next digit appended sits at
	/// decimal place A_1; for example, 3 gives "0.00".
	/// </summary>
	private void AppendLeadingZeros(StringBuilder A_0, int A_1)
	{
		A_0.Append('0');
		A_0.Append(decimalSeparator);
		for (int i = 1; i < A_1; i++)
		{
			A_0.Append('0');
		}
	}

	/// <summary>
	/// Puts the separator after the first digit, then writes the marker, the sign and the exponent
	/// padded to two digits. For example, -5 gives -05 and 123 gives +123, which is why three-digit
	/// exponents reserve one more character.
	/// </summary>
	private void AppendExponent(StringBuilder A_0, int A_1)
	{
		if (A_0.Length > 1)
		{
			A_0.Insert(1, decimalSeparator);
		}
		A_0.Append(RecordTableEnumerator.b("", 0));
		if (A_1 >= 0)
		{
			A_0.Append('+');
		}
		else
		{
			A_0.Append('-');
			A_1 = 0 - A_1;
		}
		if (A_1 < 10)
		{
			A_0.Append('0');
		}
		A_0.Append(A_1);
	}

	[SpecialName]
	public override ConverterKind __n5feceb66ffc86f38d952786c()
	{
		return ConverterKind.General;
	}

	private void ReadDecimalSeparator(ConverterVisitor A_0)
	{
		decimalSeparator = A_0.nxq().ajfq();
	}

	/// <summary>
	/// Replaces the separator read at construction with the one from A_0.
	/// </summary>
	public override void Configure(ConverterVisitor A_0)
	{
		ReadDecimalSeparator(A_0);
	}
}
