/*
 * Renders numbers in a general format sized to a width given in characters. Int32, Double and
 * DateTime values (the latter through a serial number) are made non-negative, and any prefix and
 * suffix sections are formatted first. The width comes from the options' default digit count, or
 * from the output's measurer given the affix text and sign. FormatDigits then builds plain or
 * exponent text within that width, returning null when it cannot fit, which becomes the output's
 * overflow value. Sign, prefix, digits and suffix are joined, with the affixes' marked positions
 * moved to where their text lands.
 */
using System;
using System.Text;

internal class GeneralNumberFormatter : FormatSection
{
	/// <summary>
	/// Indexed by the width. From index 1, entry d is 10^d − 0.5, the smallest value that rounds up
	/// to d+1 integer digits. Reaching it makes the large-value path switch to exponent form, and
	/// makes the 1–9999.5 path report overflow.
	/// </summary>
	private static readonly double[] RoundingLimits = new double[]
	{
		0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5,
		999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5,
		99999999999999.5, 999999999999999.5, 1e+16
	};

	private FormatSection prefixSection;
	private FormatSection suffixSection;
	private string decimalSeparator;
	/// <summary>
	/// Marked character positions of the affixes: prefix positions first, then suffix positions.
	/// </summary>
	private int[] positions;
	/// <summary>
	/// Set when an affix section writes its own sign. A negative value then cannot be shown and
	/// formats as overflow.
	/// </summary>
	private bool prefixHandlesSign;
	private bool suffixHandlesSign;
	private bool hasAffixes;

	internal GeneralNumberFormatter(FormatContext context, FormatSection prefix, FormatSection suffix)
		: base(context, "")
	{
		// Takes the decimal separator from the current runtime options. Configure can replace it
		// later.
		ApplyOptions(RuntimeContext.GetOptions());
		prefixSection = prefix;
		suffixSection = suffix;
		hasAffixes = false;
		prefixHandlesSign = false;
		suffixHandlesSign = false;
		if (prefix != null)
		{
			hasAffixes = true;
			if (prefix.GetSectionKind() == FormatKind.Extended && ((ExtendedFormat)prefix).HandlesSign())
			{
				prefixHandlesSign = true;
			}
			if (prefix.Positions != null)
			{
				// The prefix's array is used as it is, not copied.
				positions = prefix.Positions;
			}
		}
		if (suffix != null)
		{
			hasAffixes = true;
			if (suffix.GetSectionKind() == FormatKind.Extended && ((ExtendedFormat)suffix).HandlesSign())
			{
				suffixHandlesSign = true;
			}
			if (suffix.Positions != null)
			{
				if (positions == null)
				{
					// With only a suffix, a copy is kept. With both affixes, a new array holds the
					// prefix entries followed by the suffix entries.
					positions = new int[suffix.Positions.Length];
					Array.Copy(suffix.Positions, positions, positions.Length);
				}
				else
				{
					int[] merged = new int[positions.Length + suffix.Positions.Length];
					Array.Copy(positions, merged, positions.Length);
					Array.Copy(suffix.Positions, 0, merged, positions.Length, suffix.Positions.Length);
					positions = merged;
				}
			}
		}
	}

	internal override int[] Positions
	{
		get
		{
			return positions;
		}
	}

	public override FormatKind Kind
	{
		get
		{
			return FormatKind.General;
		}
	}

	/// <summary>
	/// Literal characters are ignored by this section.
	/// </summary>
	protected override void ProcessLiteral(char[] chars, int start, int length)
	{
	}

	public override FormatBuffer Format(FormatOutput output, TypeCode typeCode, object value)
	{
		FormatBuffer result = base.Format(output, typeCode, value);
		// Any kind other than Unresolved means the base class already produced the result.
		if (result.GetKind() != FormatKind.Unresolved)
		{
			return result;
		}
		switch (typeCode)
		{
			case TypeCode.Int32:
				FormatNumber(output, (double)(int)value, result);
				return result;
			case TypeCode.Double:
				FormatNumber(output, (double)value, result);
				return result;
			case TypeCode.DateTime:
				// Dates are formatted as their serial number, like any other double.
				FormatNumber(output, ToSerialNumber((DateTime)value), result);
				return result;
			default:
				base.FormatDefault(value, typeCode, result);
				return result;
		}
	}

	private void FormatNumber(FormatOutput output, double value, FormatBuffer buffer)
	{
		bool negative;
		if (value < 0d)
		{
			negative = true;
			value = -value;
		}
		else
		{
			negative = false;
		}
		FormatBuffer prefixBuffer = null;
		FormatBuffer suffixBuffer = null;
		if (hasAffixes)
		{
			// An affix that writes its own sign cannot carry the '-' added here, so the value
			// overflows.
			if (negative && (prefixHandlesSign || suffixHandlesSign))
			{
				buffer.SetOverflow(output.GetOverflowValue());
				return;
			}
			if (prefixSection != null)
			{
				prefixBuffer = prefixSection.Format(output, TypeCode.Double, value);
				if (prefixBuffer.IsOverflow())
				{
					buffer.SetOverflow(output.GetOverflowValue());
					return;
				}
			}
			if (suffixSection != null)
			{
				suffixBuffer = suffixSection.Format(output, TypeCode.Double, value);
				if (suffixBuffer.IsOverflow())
				{
					buffer.SetOverflow(output.GetOverflowValue());
					return;
				}
			}
		}

		int digits;
		// With no measurer, the width is a fixed count from the options. Otherwise the measurer
		// gets the joined affix text and the sign flag, and returns how many digit characters
		// still fit.
		if (output.GetMeasurer() == null)
		{
			digits = RuntimeContext.GetOptions().GetGeneralDigitCount();
		}
		else
		{
			StringBuilder affixText = null;
			if (hasAffixes)
			{
				affixText = new StringBuilder();
				if (prefixBuffer != null)
				{
					affixText.Append(prefixBuffer.GetText(0, false));
				}
				if (suffixBuffer != null)
				{
					affixText.Append(suffixBuffer.GetText(0, false));
				}
			}
			digits = output.GetMeasurer().GetAvailableDigits(affixText == null ? null : affixText.ToString(), negative);
		}
		if (digits < 1)
		{
			buffer.SetOverflow(output.GetOverflowValue());
			return;
		}

		string text;
		// Zero gives empty digit text, so only the sign and affixes remain.
		if (value != 0d)
		{
			text = FormatDigits(output, value, digits);
			if (text == null)
			{
				buffer.SetOverflow(output.GetOverflowValue());
				return;
			}
		}
		else
		{
			text = "";
		}

		char[] chars = text.ToCharArray();
		if (hasAffixes)
		{
			char[] prefixChars = prefixBuffer == null ? null : prefixBuffer.GetChars();
			char[] suffixChars = suffixBuffer == null ? null : suffixBuffer.GetChars();
			// The buffer is sized to hold an optional '-', the prefix, the digits and the suffix,
			// in that order.
			char[] combined = new char[(negative ? 1 : 0)
				+ (prefixChars == null ? 0 : prefixChars.Length)
				+ chars.Length
				+ (suffixChars == null ? 0 : suffixChars.Length)];
			if (positions != null)
			{
				buffer.SetPositions(positions);
			}
			int offset = 0;
			if (negative)
			{
				combined[0] = '-';
				offset = 1;
			}
			int positionCount = 0;
			if (prefixBuffer != null)
			{
				int[] prefixPositions = prefixBuffer.GetPositions();
				if (prefixPositions != null)
				{
					positionCount = prefixPositions.Length;
					// A leading '-' moves every prefix position one character to the right.
					if (offset > 0)
					{
						for (int index = 0; index < positionCount; index++)
						{
							buffer.SetPosition(index, prefixBuffer.GetPosition(index) + offset);
						}
					}
					else if (positionCount != positions.Length)
					{
						// With no sign, the prefix's positions are copied into the front of the
						// shared positions array.
						Array.Copy(prefixPositions, positions, positionCount);
					}
				}
				if (prefixChars != null)
				{
					Array.Copy(prefixChars, 0, combined, offset, prefixChars.Length);
					offset += prefixChars.Length;
				}
			}
			Array.Copy(chars, 0, combined, offset, chars.Length);
			offset += chars.Length;
			if (suffixBuffer != null)
			{
				// Suffix positions are relative to the suffix. They are moved by the length
				// already written and stored after the prefix entries.
				int suffixCount = suffixBuffer.GetPositionCount();
				for (int index = 0; index < suffixCount; index++)
				{
					buffer.SetPosition(positionCount, suffixBuffer.GetPosition(index) + offset);
					positionCount++;
				}
				if (suffixChars != null)
				{
					Array.Copy(suffixChars, 0, combined, offset, suffixChars.Length);
					offset += suffixChars.Length;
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
		buffer.SetResult(FormatKind.Number, chars);
	}

	private string FormatDigits(FormatOutput output, double value, int digits)
	{
		// Example for the 1–9999.5 path at width 5: 12.345 has magnitude 1 and is scaled by 10^2
		// to 1234.5, which rounds to 1235. The separator is inserted after two digits, giving
		// "12.35", five characters.
		if (value == 0d)
		{
			return "";
		}
		if (value >= 9999.5)
		{
			if (digits < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(digits);
			// Example: 123456.7 at width 5 reaches RoundingLimits[5]. Width 5 minus 6 leaves none,
			// so the value is divided by 10^5 and rounded to 1, and that mantissa gets exponent
			// +05.
			int exponent = (int)Math.Log10(value);
			if (value >= RoundingLimits[digits])
			{
				// Room is reserved for the separator and the exponent part. One more is reserved
				// when the exponent has three digits.
				digits -= exponent > 99 ? 7 : 6;
				if (digits > 0)
				{
					value /= Math.Pow(10d, exponent - digits);
				}
				else
				{
					value /= Math.Pow(10d, exponent);
				}
				builder.Append((long)(value + 0.5));
				// An extra digit means rounding carried into a new power of ten, for example 9.6
				// becoming 10, so the exponent goes up.
				if (builder.Length > (digits > 0 ? digits + 1 : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// Example: 12345.6 at width 7 has exponent 4. It is scaled by 10 to 123456, and the
			// separator is placed after five digits, giving "12345.6".
			if (digits > exponent + 2)
			{
				value *= Math.Pow(10d, digits - (exponent + 2));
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

		if (value < 1d)
		{
			// The count is one more than the number of zeros right after the separator. For
			// example, 0.05 gives floor(−1.30) = −2, so zeros is 2.
			int zeros = -(int)Math.Floor(Math.Log10(value));
			if (zeros < digits - 1)
			{
				StringBuilder builder = new StringBuilder(digits);
				if (digits >= 5 && zeros >= 4 && digits != 6)
				{
					if (zeros == 4)
					{
						// Example at width 7: 0.000999 scales to 99.9 and rounds to 100. That is
						// longer than 2 digits, so the result is "0.0001", keeping only the first
						// digit.
						long roundedValue = (long)(value * Math.Pow(10d, digits - 2) + 0.5);
						string rounded = roundedValue.ToString();
						if (rounded.Length > digits - 5)
						{
							AppendLeadingZeros(builder, 3);
							builder.Append(rounded[0]);
							return builder.ToString();
						}
					}
					if (digits > 6)
					{
						value *= Math.Pow(10d, digits + zeros - 6);
					}
					else
					{
						value *= Math.Pow(10d, zeros);
					}
					builder.Append((long)(value + 0.5));
					bool shifted = false;
					if (builder.Length > digits - 5)
					{
						zeros--;
						shifted = true;
					}
					TrimTrailingZeros(builder, 0);
					// Example at width 7: 0.00012 becomes "12". That fits within 7 − 4 characters,
					// so plain text "0.00012" is returned instead of exponent form.
					if (!shifted && builder.Length < digits - zeros)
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
				AppendLeadingZeros(builder, zeros);
				int start = builder.Length;
				// Example at width 5: 0.0996 after "0.0" scales to 99.6 and rounds to 100. The
				// extra digit drops one leading zero, giving "0.100", which trims to "0.1". When
				// zeros is 1, the "0." is removed instead, so 0.996 at width 4 gives "1".
				builder.Append((long)(value * Math.Pow(10d, digits - 2) + 0.5));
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
			// A value too small for this width, and too narrow for exponent form, yields empty
			// digit text rather than overflow.
			if (digits < 5)
			{
				return "";
			}
			StringBuilder scientific = new StringBuilder(digits);
			digits -= zeros > 99 ? 7 : 6;
			if (digits > 0)
			{
				value *= Math.Pow(10d, digits + zeros);
			}
			else
			{
				value *= Math.Pow(10d, zeros);
			}
			scientific.Append((long)(value + 0.5));
			if (scientific.Length > (digits > 0 ? digits + 1 : 1))
			{
				zeros--;
			}
			TrimTrailingZeros(scientific, 0);
			AppendExponent(scientific, -zeros);
			return scientific.ToString();
		}

		// In the 1 to 9999.5 range, text that would round to more integer digits than the width
		// allows is overflow. For example, 9.5 at width 1 reaches RoundingLimits[1].
		if (value >= RoundingLimits[digits])
		{
			return null;
		}
		int magnitude;
		if (value >= 1000d)
		{
			magnitude = 3;
		}
		else if (value >= 100d)
		{
			magnitude = 2;
		}
		else if (value >= 10d)
		{
			magnitude = 1;
		}
		else
		{
			magnitude = 0;
		}
		if (digits > magnitude + 2)
		{
			value *= Math.Pow(10d, digits - magnitude - 2);
		}
		StringBuilder result = new StringBuilder(digits);
		result.Append((long)(value + 0.5));
		// Rounding carry example at width 4: 9.999 scales to 999.9 and rounds to 1000. Magnitude
		// becomes 1 and the trim leaves "10".
		if (result.Length > (digits >= magnitude + 2 ? digits - 1 : digits))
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
	/// Characters at or before minIndex are never removed. For example, "1200" with minIndex 1
	/// becomes "12", and "1000" with minIndex 0 becomes "1".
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
	/// Writes "0", the separator and count − 1 zeros. For example, a count of 3 gives "0.00", ready
	/// for the first significant digit.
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
	/// The separator goes after the first mantissa digit only when there are more digits. The
	/// exponent is written with a sign and at least two digits, so 5 becomes "+05".
	/// </summary>
	private void AppendExponent(StringBuilder builder, int exponent)
	{
		if (builder.Length > 1)
		{
			builder.Insert(1, decimalSeparator);
		}
		builder.Append("");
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

	private void ApplyOptions(FormatOptions options)
	{
		decimalSeparator = options.GetNumberSettings().GetDecimalSeparator();
	}

	/// <summary>
	/// Replaces the decimal separator used by all later formatting calls on this instance.
	/// </summary>
	public override void Configure(FormatOptions options)
	{
		ApplyOptions(options);
	}
}
