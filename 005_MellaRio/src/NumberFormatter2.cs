/*
 * Formats a numeric cell value as text in a general layout, optionally wrapped between a prefix
 * section and a suffix section. The constructor records both sections, flags those that are date
 * nodes, and joins their position arrays. The public override lets the base resolve the value
 * first. Only unresolved Int32, Double and DateTime values reach FormatNumber, which strips the
 * sign, renders each section, asks the context for a digit budget and builds the digits through
 * FormatDigits. FormatDigits picks fixed or exponent layout by magnitude, using RoundingLimits and
 * the separator that Configure loads.
 */
using System;
using System.Text;

internal class NumberFormatter2 : BufferHelper
{
	internal NumberFormatter2(FormatContext2 context, BufferHelper prefix, BufferHelper suffix) : base(context, "")
	{
		__n5feceb66ffc86f38d952786c(EngineHost.aevp());
		prefixSection = prefix;
		suffixSection = suffix;
		hasSections = false;
		prefixIsDate = false;
		suffixIsDate = false;
		if (prefix != null)
		{
			hasSections = true;
			// A section counts as a date only when it reports SlotKind2.Date and its parameterless
			// check also returns true; FormatNumber uses these flags to refuse negative values.
			if (prefix.__nf5ca38f748a1d6eaf726b8a4() == SlotKind2.Date && ((DateNode)(object)prefix).__n5feceb66ffc86f38d952786c())
			{
				prefixIsDate = true;
			}
			if (prefix.Positions != null)
			{
				// The prefix array is held by reference, so the prefix and this formatter share it
				// until a suffix merge replaces it.
				positions = prefix.Positions;
			}
		}
		if (suffix != null)
		{
			hasSections = true;
			if (suffix.__nf5ca38f748a1d6eaf726b8a4() == SlotKind2.Date && ((DateNode)(object)suffix).__n5feceb66ffc86f38d952786c())
			{
				suffixIsDate = true;
			}
			if (suffix.Positions != null)
			{
				if (positions == null)
				{
					positions = new int[suffix.Positions.Length];
					Array.Copy(suffix.Positions, positions, positions.Length);
				}
				else
				{
					// Prefix positions come first, then suffix positions; for example, 2 prefix
					// and 3 suffix entries give a 5-entry array.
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
		get { return positions; }
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
	{
	}

	public override CellWriter __n5feceb66ffc86f38d952786c(CellContext context, TypeCode typeCode, object value)
	{
		CellWriter result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		// A result the base already resolved is returned unchanged, so the code below only handles
		// values the base left unresolved.
		if (result.aeva() != SlotKind2.Unresolved)
		{
			return result;
		}
		switch (typeCode)
		{
		case TypeCode.Int32:
			FormatNumber(context, (double)(int)value, result);
			break;
		case TypeCode.Double:
			FormatNumber(context, (double)value, result);
			break;
		case TypeCode.DateTime:
			// DateTime values are turned into a double by the single-argument overload before
			// formatting.
			FormatNumber(context, __n5feceb66ffc86f38d952786c((DateTime)value), result);
			break;
		default:
			base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
			break;
		}
		return result;
	}

	private void FormatNumber(CellContext context, double value, CellWriter writer)
	{
		bool negative;
		// The sign is removed so that the sections and FormatDigits see only the magnitude; the
		// minus sign is put back in front of the text at the end.
		if (value < 0.0)
		{
			negative = true;
			value = -value;
		}
		else
		{
			negative = false;
		}
		CellWriter prefixResult = null;
		CellWriter suffixResult = null;
		if (hasSections)
		{
			// A negative value cannot be shown with a date section, so the writer gets the same
			// context.anme() fallback used by every early exit in this method.
			if (negative && (prefixIsDate || suffixIsDate))
			{
				writer.aeuy(context.anme());
				return;
			}
			if (prefixSection != null)
			{
				// Each section is rendered with the absolute value as a Double; if that section's
				// aeuy() check is true, the whole cell falls back.
				prefixResult = prefixSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (prefixResult.aeuy())
				{
					writer.aeuy(context.anme());
					return;
				}
			}
			if (suffixSection != null)
			{
				suffixResult = suffixSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
				if (suffixResult.aeuy())
				{
					writer.aeuy(context.anme());
					return;
				}
			}
		}
		int digits;
		// Without context.anmd() the host supplies the digit budget; otherwise the budget depends
		// on the joined section texts and the sign.
		if (context.anmd() == null)
		{
			digits = EngineHost.aevp().nyt();
		}
		else
		{
			StringBuilder sectionText = null;
			if (hasSections)
			{
				sectionText = new StringBuilder();
				if (prefixResult != null)
				{
					sectionText.Append(prefixResult.aeuy(0, false));
				}
				if (suffixResult != null)
				{
					sectionText.Append(suffixResult.aeuy(0, false));
				}
			}
			digits = context.anmd().__n5feceb66ffc86f38d952786c(sectionText == null ? null : sectionText.ToString(), negative);
		}
		if (digits < 1)
		{
			writer.aeuy(context.anme());
			return;
		}
		string text;
		// Zero skips FormatDigits entirely.
		if (value == 0.0)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		}
		else
		{
			text = FormatDigits(context, value, digits);
			// A null text means the magnitude cannot fit the budget.
			if (text == null)
			{
				writer.aeuy(context.anme());
				return;
			}
		}
		char[] chars = text.ToCharArray();
		if (hasSections)
		{
			int signLength = negative ? 1 : 0;
			// Length is sign plus prefix text plus digits plus suffix text; for example, a
			// negative value, a 2-char prefix, "12.5" and a 1-char suffix need 8 chars.
			char[] combined = new char[signLength
				+ ((prefixResult == null || prefixResult.aevb() == null) ? 0 : prefixResult.aevb().Length)
				+ chars.Length
				+ ((suffixResult == null || suffixResult.aevb() == null) ? 0 : suffixResult.aevb().Length)];
			if (positions != null)
			{
				writer.aeuy(positions);
			}
			int offset = 0;
			if (negative)
			{
				combined[0] = '-';
				offset = 1;
			}
			int index = 0;
			if (prefixResult != null)
			{
				if (prefixResult.aeve() != null)
				{
					index = prefixResult.aeve().Length;
					// A leading minus pushes every prefix position right by one.
					if (offset > 0)
					{
						for (int i = 0; i < index; i++)
						{
							writer.aeuy(i, prefixResult.aeux(i) + offset);
						}
					}
					else if (index != positions.Length)
					{
						Array.Copy(prefixResult.aeve(), positions, index);
					}
				}
				char[] prefixChars = prefixResult.aevb();
				if (prefixChars != null)
				{
					Array.Copy(prefixChars, 0, combined, offset, prefixChars.Length);
					offset += prefixChars.Length;
				}
			}
			Array.Copy(chars, 0, combined, offset, chars.Length);
			offset += chars.Length;
			if (suffixResult != null)
			{
				// Suffix positions are shifted to where the suffix text starts and are stored
				// after the prefix positions, because index continues from the prefix count.
				int count = suffixResult.aevg();
				for (int i = 0; i < count; i++)
				{
					writer.aeuy(index, suffixResult.aeux(i) + offset);
					index++;
				}
				char[] suffixChars = suffixResult.aevb();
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
			// Without sections the only change is a leading minus.
			char[] signed = new char[chars.Length + 1];
			signed[0] = '-';
			Array.Copy(chars, 0, signed, 1, chars.Length);
			chars = signed;
		}
		writer.aeuy(SlotKind2.Number, chars);
	}

	private string FormatDigits(CellContext context, double value, int precision)
	{
		if (value == 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		// Values that round to five or more integer digits; a budget under 5 cannot hold them.
		if (value >= 9999.5)
		{
			if (precision < 5)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(precision);
			int exponent = (int)Math.Log10(value);
			// The value would need more characters than the budget, so exponent layout is used,
			// and 6 or 7 characters are reserved for the separator and exponent. Example:
			// 123456789 with precision 8 gives exponent 8, precision 2 and a scaled value of
			// 123.456789, which rounds to 123 and becomes "1.23" with a "+08" exponent.
			if (value >= RoundingLimits[precision])
			{
				precision -= exponent > 99 ? 7 : 6;
				if (precision <= 0)
				{
					value /= Math.Pow(10.0, exponent);
				}
				else
				{
					value /= Math.Pow(10.0, exponent - precision);
				}
				builder.Append((long)(value + 0.5));
				// Rounding can carry into an extra digit (9.99… to 10), which raises the exponent.
				if (builder.Length > (precision > 0 ? precision + 1 : 1))
				{
					exponent++;
				}
				TrimTrailingZeros(builder, 0);
				AppendExponent(builder, exponent);
				return builder.ToString();
			}
			// Scales the value so that it has precision-1 digits, leaving one char for the
			// separator. Example: 12345.678 with precision 8 scales to 1234568 and ends as
			// "12345.68".
			if (precision > exponent + 2)
			{
				value *= Math.Pow(10.0, precision - (exponent + 2));
			}
			builder.Append((long)(value + 0.5));
			if (builder.Length > (precision >= exponent + 2 ? precision - 1 : precision))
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
			// zeros is the position of the first significant digit after the separator; for
			// example, 0.05 gives 2.
			int zeros = -(int)Math.Floor(Math.Log10(value));
			if (zeros < precision - 1)
			{
				StringBuilder builder = new StringBuilder(precision);
				if (precision < 5 || zeros < 4 || precision == 6)
				{
					AppendZeroPrefix(builder, zeros);
					int start = builder.Length;
					// Example: 0.05 with precision 6 writes "0.0", then 500, and the trim leaves
					// "0.05".
					builder.Append((long)(value * Math.Pow(10.0, precision - 2) + 0.5));
					if (builder.Length - start > precision - 1 - zeros)
					{
						// A rounding carry adds a digit, so one leading zero is dropped. When
						// zeros is 1 the carry reaches 1, so "0." is removed; for example, 0.996
						// with precision 3 becomes "1".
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
				if (zeros == 4)
				{
					string rounded = ((long)(value * Math.Pow(10.0, precision - 2) + 0.5)).ToString();
					// If the rounded digits are longer than precision-5, only their first digit is
					// kept, after three zeros.
					if (rounded.Length > precision - 5)
					{
						AppendZeroPrefix(builder, 3);
						builder.Append(rounded[0]);
						return builder.ToString();
					}
				}
				if (precision > 6)
				{
					value *= Math.Pow(10.0, precision + zeros - 6);
				}
				else
				{
					value *= Math.Pow(10.0, zeros);
				}
				builder.Append((long)(value + 0.5));
				bool shifted = false;
				if (builder.Length > precision - 5)
				{
					zeros--;
					shifted = true;
				}
				TrimTrailingZeros(builder, 0);
				// If there was no carry and the digits fit, a fixed layout with the zero prefix is
				// used instead of an exponent.
				if (!shifted && builder.Length < precision - zeros)
				{
					string digitsText = builder.ToString();
					builder.Length = 0;
					AppendZeroPrefix(builder, zeros);
					builder.Append(digitsText);
					return builder.ToString();
				}
				AppendExponent(builder, -zeros);
				return builder.ToString();
			}
			if (precision < 5)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			StringBuilder scientific = new StringBuilder(precision);
			// For values too small for a fixed layout, the same 6 or 7 characters are reserved for
			// the exponent as in the large-value branch.
			precision -= zeros > 99 ? 7 : 6;
			if (precision > 0)
			{
				value *= Math.Pow(10.0, precision + zeros);
			}
			else
			{
				value *= Math.Pow(10.0, zeros);
			}
			scientific.Append((long)(value + 0.5));
			if (scientific.Length > (precision > 0 ? precision + 1 : 1))
			{
				zeros--;
			}
			TrimTrailingZeros(scientific, 0);
			AppendExponent(scientific, -zeros);
			return scientific.ToString();
		}
		if (value >= RoundingLimits[precision])
		{
			return null;
		}
		int lastIntegerIndex;
		// lastIntegerIndex is the index of the last integer digit, which decides where the
		// separator goes.
		if (value >= 1000.0)
		{
			lastIntegerIndex = 3;
		}
		else if (value >= 100.0)
		{
			lastIntegerIndex = 2;
		}
		else if (value >= 10.0)
		{
			lastIntegerIndex = 1;
		}
		else
		{
			lastIntegerIndex = 0;
		}
		if (precision > lastIntegerIndex + 2)
		{
			value *= Math.Pow(10.0, precision - lastIntegerIndex - 2);
		}
		StringBuilder result = new StringBuilder(precision);
		result.Append((long)(value + 0.5));
		// Carry example: 9.99 with precision 3 scales to 100, which moves the index to 1, and the
		// trim leaves "10".
		if (result.Length > (precision >= lastIntegerIndex + 2 ? precision - 1 : precision))
		{
			lastIntegerIndex++;
		}
		TrimTrailingZeros(result, lastIntegerIndex);
		if (result.Length > lastIntegerIndex + 1)
		{
			result.Insert(lastIntegerIndex + 1, decimalSeparator);
		}
		return result.ToString();
	}

	/// <summary>
	/// Drops trailing '0' chars but never removes the char at minIndex or before it, so the integer
	/// digits survive.
	/// </summary>
	private void TrimTrailingZeros(StringBuilder builder, int minIndex)
	{
		int i = builder.Length - 1;
		while (i > minIndex && builder[i] == '0')
		{
			i--;
		}
		builder.Length = i + 1;
	}

	/// <summary>
	/// Writes "0", the separator, then zeros-1 more zeros, so the next digit lands at decimal
	/// position zeros.
	/// </summary>
	private void AppendZeroPrefix(StringBuilder builder, int zeros)
	{
		builder.Append('0');
		builder.Append(decimalSeparator);
		for (int i = 1; i < zeros; i++)
		{
			builder.Append('0');
		}
	}

	private void AppendExponent(StringBuilder builder, int exponent)
	{
		// The separator goes after the first digit only when more digits follow; the exponent is
		// then written with an explicit sign and at least two digits.
		if (builder.Length > 1)
		{
			builder.Insert(1, decimalSeparator);
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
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

	public override SlotKind2 __n5feceb66ffc86f38d952786c()
	{
		return SlotKind2.General;
	}

	private void LoadDecimalSeparator(IVisitor visitor)
	{
		decimalSeparator = visitor.nyn().ajgo();
	}

	/// <summary>
	/// Loads the decimal separator from the visitor; every separator insert in FormatDigits uses
	/// this value.
	/// </summary>
	public override void Configure(IVisitor visitor)
	{
		LoadDecimalSeparator(visitor);
	}

	private BufferHelper prefixSection;

	private BufferHelper suffixSection;

	private bool hasSections;

	private int[] positions;

	private bool prefixIsDate;

	private bool suffixIsDate;

	private string decimalSeparator;

	/// <summary>
	/// Indexed by precision; for n from 1 to 15, entry n is 10^n minus 0.5, the smallest value that
	/// rounds to n+1 integer digits.
	/// </summary>
	internal static double[] RoundingLimits = new double[]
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
