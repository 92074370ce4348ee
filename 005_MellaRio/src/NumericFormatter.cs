/*
 * Turns an Int32, Double or DateTime value into display text that fits a digit budget. Other
 * values, and any value the base type has already settled, go to the base type. Before the number
 * is written, optional leading and trailing nodes are formatted with its absolute value. The digit
 * budget comes from the context, or from the culture default when the context offers none.
 * FormatDigits writes either plain decimal or exponent form, and FormatNumber puts the sign, the
 * leading text, the digits and the trailing text together with their code positions. The decimal
 * separator is read from the settings in the constructor and again by Configure.
 */
using System.Text;
using System;

internal partial class NumericFormatter : CharScanner
{
	/// <summary>
	/// Returns the code positions gathered from the leading and trailing nodes in the constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] __nd4735e3a265e16eee03f5971() { return codes; }

/// <summary>
/// Fills the 17-entry table that FormatDigits indexes by precision, so a precision above 16 would
/// fall outside it.
/// </summary>
static NumericFormatter() {
            roundingLimits = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999995.0, 99999995.0, 999999995.0, 9999999995.0, 99999999995.0, 9.999999999995E+11, 9.9999999999995E+12, 9.99999999999995E+13, 9.999999999999995E+14, 1E+16 };
        }
internal NumericFormatter(FormatContext context, CharScanner leading, CharScanner trailing) : base(context, "")
		{
			// Culture defaults are applied first, so the separator is set even if Configure is
			// never called.
			ApplySettings(CultureProvider.afwo());
			leadingNode = leading;
			trailingNode = trailing;
			isSpecialCase = false;
			hasLeadingSign = false;
			hasTrailingSign = false;
			if (leading != null) {
				isSpecialCase = true;
				if (leading.__n81b8a03f97e8787c53fe1a86() == ValueKind3.Literal && ((CellReference)leading).gfx()) {
					hasLeadingSign = true;
				}
				// The leading node's codes become the starting set, and the trailing node's codes
				// are added after them below.
				if (leading.__nd4735e3a265e16eee03f5971() != null) {
					codes = leading.__nd4735e3a265e16eee03f5971();
				}
			}
			if (trailing != null) {
				isSpecialCase = true;
				if (trailing.__n81b8a03f97e8787c53fe1a86() == ValueKind3.Literal && ((CellReference)trailing).gfx()) {
					hasTrailingSign = true;
				}
				if (trailing.__nd4735e3a265e16eee03f5971() != null) {
					// When the leading node gave no codes, the trailing codes are copied alone,
					// and nothing else in the constructor is left to run.
					if (codes == null) {
						codes = new int[trailing.__nd4735e3a265e16eee03f5971().Length];
						Array.Copy(trailing.__nd4735e3a265e16eee03f5971(), codes, codes.Length);
						return;
					}
					// Both sets are joined with the leading codes first, so a trailing code's
					// index is shifted by the number of leading codes.
					int[] array = new int[codes.Length + trailing.__nd4735e3a265e16eee03f5971().Length];
					Array.Copy(codes, array, codes.Length);
					Array.Copy(trailing.__nd4735e3a265e16eee03f5971(), 0, array, codes.Length, trailing.__nd4735e3a265e16eee03f5971().Length);
					codes = array;
				}
			}
		}
		protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
		{
		}
		public override FormatResult2 __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode typeCode, object value)
		{
			// The base call decides first, and any kind other than Pending means the result is
			// already final.
			FormatResult2 result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
			if (result.afwb() != ValueKind3.Pending) {
				return result;
			}
			switch (typeCode) {
			case TypeCode.Int32:
				FormatNumber(context, (double)((int)value), result);
				return result;
			case TypeCode.Double:
				FormatNumber(context, (double)value, result);
				return result;
			case TypeCode.DateTime:
				// A DateTime is first turned into a double by the single-argument overload and is
				// then formatted like any other number.
				FormatNumber(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), result);
				return result;
			default:
				base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
				return result;
			}
		}
		private void FormatNumber(FormatContext2 context, double number, FormatResult2 result)
		{
			bool negative = false;
			if (number < 0.0) {
				negative = true;
				number = -number;
			}
			FormatResult2 leadingResult = null;
			FormatResult2 trailingResult = null;
			if (isSpecialCase) {
				// With a sign literal in a leading or trailing node, a negative number cannot be
				// shown, so the result is set to the context's error value.
				if (negative && (hasLeadingSign || hasTrailingSign)) {
					result.afvy(context.aose());
					return;
				}
				if (leadingNode != null) {
					// Each node gets the absolute value, and its result is checked with afwa()
					// before it is used.
					leadingResult = leadingNode.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, number);
					if (leadingResult.afwa()) {
						result.afvy(context.aose());
						return;
					}
				}
				if (trailingNode != null) {
					trailingResult = trailingNode.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, number);
					if (trailingResult.afwa()) {
						result.afvy(context.aose());
						return;
					}
				}
			}
			int digits;
			if (context.aosd() != null) {
				StringBuilder stringBuilder = null;
				if (isSpecialCase) {
					stringBuilder = new StringBuilder();
					if (leadingResult != null) {
						stringBuilder.Append(leadingResult.afwd(0, false));
					}
					if (trailingResult != null) {
						stringBuilder.Append(trailingResult.afwd(0, false));
					}
				}
				// The context is given the text of the leading and trailing results (or null) and
				// the negative flag, and returns how many characters the digits may take.
				digits = context.aosd().__n5feceb66ffc86f38d952786c((stringBuilder == null) ? null : stringBuilder.ToString(), negative);
			} else {
				digits = CultureProvider.afwo().oib();
			}
			// A budget below one leaves no room for any digit, so the result is set to the error
			// value.
			if (digits < 1) {
				result.afvy(context.aose());
				return;
			}
			string text;
			// Zero produces empty digit text here, so the "0" branch in FormatDigits is never
			// reached from this call.
			if (number == 0.0) {
				text = "";
			} else {
				text = FormatDigits(context, number, digits);
				if (text == null) {
					result.afvy(context.aose());
					return;
				}
			}
			char[] array = text.ToCharArray();
			if (isSpecialCase) {
				// The combined buffer holds the optional '-', the leading characters, the digits
				// and the trailing characters, in that order.
				int signLength = negative ? 1 : 0;
				char[] combined = new char[signLength
					+ ((leadingResult == null || leadingResult.afvy() == null) ? 0 : leadingResult.afvy().Length)
					+ array.Length
					+ ((trailingResult == null || trailingResult.afvy() == null) ? 0 : trailingResult.afvy().Length)];
				if (codes != null) {
					result.afvy(codes);
				}
				int offset = 0;
				if (negative) {
					combined[0] = '-';
					offset = 1;
				}
				int codeIndex = 0;
				if (leadingResult != null) {
					if (leadingResult.afwf() != null) {
						codeIndex = leadingResult.afwf().Length;
						// The leading node's code positions move right by one when a '-' is placed
						// before them.
						if (offset > 0) {
							for (int i = 0; i < codeIndex; i++) {
								result.afvy(i, leadingResult.afvy(i) + offset);
							}
						} else if (codeIndex != codes.Length) {
							Array.Copy(leadingResult.afwf(), codes, codeIndex);
						}
					}
					char[] leadingChars = leadingResult.afvy();
					if (leadingChars != null) {
						Array.Copy(leadingChars, 0, combined, offset, leadingChars.Length);
						offset += leadingChars.Length;
					}
				}
				Array.Copy(array, 0, combined, offset, array.Length);
				offset += array.Length;
				if (trailingResult != null) {
					// The trailing node's positions are stored after the leading ones, each
					// shifted by the characters written before the trailing text.
					int count = trailingResult.afwd();
					for (int j = 0; j < count; j++) {
						result.afvy(codeIndex, trailingResult.afvy(j) + offset);
						codeIndex++;
					}
					char[] trailingChars = trailingResult.afvy();
					if (trailingChars != null) {
						Array.Copy(trailingChars, 0, combined, offset, trailingChars.Length);
						offset += trailingChars.Length;
					}
				}
				array = combined;
			} else if (negative) {
				char[] signed = new char[array.Length + 1];
				signed[0] = '-';
				Array.Copy(array, 0, signed, 1, array.Length);
				array = signed;
			}
			result.afvy(ValueKind3.Number, array);
		}
		private string FormatDigits(FormatContext2 context, double number, int precision)
		{
			if (number == 0.0) {
				return "0";
			}
			// The digit budget counts one position for the separator, so the scaled integer aims
			// at precision-1 digits.
			if (number >= 9999.5) {
				if (precision < 5) {
					return null;
				}
				StringBuilder stringBuilder = new StringBuilder(precision);
				// The int cast of Log10 gives the power of ten of the leading digit, for example 4
				// for 12345.
				int exponent = (int)Math.Log10(number);
				if (number >= roundingLimits[precision]) {
					// Six positions, or seven for a three-digit exponent, are set aside for the
					// exponent part. With 1.5E12 and precision 11, precision becomes 5, the number
					// is divided by 10^7, and "15" is written with exponent 12.
					precision -= (exponent > 99) ? 7 : 6;
					if (precision <= 0) {
						number /= Math.Pow(10.0, (double)exponent);
					} else {
						number /= Math.Pow(10.0, (double)(exponent - precision));
					}
					stringBuilder.Append((long)(number + 0.5));
					// An extra digit means rounding carried, as 9.99 becomes 10, so the exponent
					// goes up by one and the trailing zero is trimmed away.
					if (stringBuilder.Length > ((precision > 0) ? (precision + 1) : 1)) {
						exponent++;
					}
					TrimTrailingZeros(stringBuilder, 0);
					AppendExponent(stringBuilder, exponent);
					return stringBuilder.ToString();
				}
				if (precision > exponent + 2) {
					number *= Math.Pow(10.0, (double)(precision - (exponent + 2)));
				}
				stringBuilder.Append((long)(number + 0.5));
				// A carry makes the integer part one digit longer. With 99999.99 and precision 7
				// the integer 1000000 has 7 digits, more than 6, so the exponent becomes 5 and the
				// text is "100000".
				if (stringBuilder.Length > ((precision >= exponent + 2) ? (precision - 1) : precision)) {
					exponent++;
				}
				TrimTrailingZeros(stringBuilder, exponent);
				// The separator is added only when fraction digits are left after trimming.
				if (stringBuilder.Length > exponent + 1) {
					stringBuilder.Insert(exponent + 1, this.decimalSeparator);
				}
				return stringBuilder.ToString();
			}
			if (number < 1.0) {
				// This is the position of the first significant digit after the separator, for
				// example 3 for 0.00123.
				int zeros = -(int)Math.Floor(Math.Log10(number));
				if (zeros < precision - 1) {
					StringBuilder stringBuilder2 = new StringBuilder(precision);
					// For 0.00123 with precision 11 the text starts as "0.00", then 1230000 is
					// added and trimmed to "0.00123".
					if (precision < 5 || zeros < 4 || precision == 6) {
						AppendLeadingZeros(stringBuilder2, zeros);
						int start = stringBuilder2.Length;
						stringBuilder2.Append((long)(number * Math.Pow(10.0, (double)(precision - 2)) + 0.5));
						if (stringBuilder2.Length - start > precision - 1 - zeros) {
							// With 0.99999999999 and precision 11, rounding gives 1000000000,
							// which is too long, so the "0." prefix is removed and trimming leaves
							// "1".
							if (zeros <= 1) {
								stringBuilder2.Remove(0, 2);
								start = 0;
							} else {
								stringBuilder2.Remove(start - 1, 1);
								start -= 2;
							}
						}
						TrimTrailingZeros(stringBuilder2, start);
						return stringBuilder2.ToString();
					}
					// When zeros is 4 and the scaled integer is longer than precision-5 digits,
					// the result is "0.00" followed by its first digit.
					if (zeros == 4) {
						string scaled = ((long)(number * Math.Pow(10.0, (double)(precision - 2)) + 0.5)).ToString();
						if (scaled.Length > precision - 5) {
							AppendLeadingZeros(stringBuilder2, 3);
							stringBuilder2.Append(scaled[0]);
							return stringBuilder2.ToString();
						}
					}
					if (precision > 6) {
						number *= Math.Pow(10.0, (double)(precision + zeros - 6));
					} else {
						number *= Math.Pow(10.0, (double)zeros);
					}
					stringBuilder2.Append((long)(number + 0.5));
					bool carried = false;
					// A result longer than precision-5 digits means rounding carried, so zeros is
					// reduced and exponent form is forced.
					if (stringBuilder2.Length > precision - 5) {
						zeros--;
						carried = true;
					}
					TrimTrailingZeros(stringBuilder2, 0);
					// Plain form with leading zeros is used only if the digits fit in the budget
					// that is left.
					if (!carried && stringBuilder2.Length < precision - zeros) {
						string digitText = stringBuilder2.ToString();
						stringBuilder2.Length = 0;
						AppendLeadingZeros(stringBuilder2, zeros);
						stringBuilder2.Append(digitText);
					} else {
						AppendExponent(stringBuilder2, -zeros);
					}
					return stringBuilder2.ToString();
				}
				// With no room for an exponent part, a number that is too small is shown as "0".
				if (precision < 5) {
					return "0";
				}
				StringBuilder stringBuilder3 = new StringBuilder(precision);
				precision -= (zeros > 99) ? 7 : 6;
				if (precision <= 0) {
					number *= Math.Pow(10.0, (double)zeros);
				} else {
					number *= Math.Pow(10.0, (double)(precision + zeros));
				}
				stringBuilder3.Append((long)(number + 0.5));
				if (stringBuilder3.Length > ((precision > 0) ? (precision + 1) : 1)) {
					zeros--;
				}
				TrimTrailingZeros(stringBuilder3, 0);
				AppendExponent(stringBuilder3, -zeros);
				return stringBuilder3.ToString();
			}
			// A number from 1 up to 9999.5 that would round past the budget yields null, which the
			// caller turns into the error value.
			if (number >= roundingLimits[precision]) {
				return null;
			}
			int integerDigits;
			// integerDigits is one less than the number of integer digits, matching exponent in
			// the large-number branch. For 1234.5 with precision 11 it is 3, the integer
			// 1234500000 is trimmed to "12345", and the result is "1234.5".
			if (number >= 1000.0) {
				integerDigits = 3;
			} else if (number >= 100.0) {
				integerDigits = 2;
			} else if (number >= 10.0) {
				integerDigits = 1;
			} else {
				integerDigits = 0;
			}
			if (precision > integerDigits + 2) {
				number *= Math.Pow(10.0, (double)(precision - integerDigits - 2));
			}
			StringBuilder stringBuilder4 = new StringBuilder(precision);
			stringBuilder4.Append((long)(number + 0.5));
			if (stringBuilder4.Length > ((precision >= integerDigits + 2) ? (precision - 1) : precision)) {
				integerDigits++;
			}
			TrimTrailingZeros(stringBuilder4, integerDigits);
			if (stringBuilder4.Length > integerDigits + 1) {
				stringBuilder4.Insert(integerDigits + 1, this.decimalSeparator);
			}
			return stringBuilder4.ToString();
		}
		private void TrimTrailingZeros(StringBuilder builder, int start)
		{
			// Zeros at or before start are kept, so the integer part and any fixed prefix stay
			// intact.
			int index = builder.Length - 1;
			while (index > start && builder[index] == '0') {
				index--;
			}
			builder.Length = index + 1;
		}
		private void AppendLeadingZeros(StringBuilder builder, int count)
		{
			// A count of 3 writes "0", the separator and two zeros, that is "0.00".
			builder.Append('0');
			builder.Append(this.decimalSeparator);
			for (int num = 1; num < count; num++) {
				builder.Append('0');
			}
		}
		private void AppendExponent(StringBuilder builder, int exponent)
		{
			// The separator goes after the first digit only when more digits follow it.
			if (builder.Length > 1) {
				builder.Insert(1, this.decimalSeparator);
			}
			// Next come the literal "0", then the sign, then the exponent padded to at least two
			// digits.
			builder.Append("0");
			if (exponent < 0) {
				builder.Append('-');
				exponent = -exponent;
			} else {
				builder.Append('+');
			}
			if (exponent < 10) {
				builder.Append('0');
			}
			builder.Append(exponent);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override ValueKind3 __n5feceb66ffc86f38d952786c() { return ValueKind3.General; }
		private void ApplySettings(FormatSettings settings)
		{
			// Only the decimal separator is taken from the settings.
			this.decimalSeparator = settings.ohv().akjv();
		}
		public override void Configure(FormatSettings settings)
		{
			this.ApplySettings(settings);
		}

		private static double[] roundingLimits;
}
