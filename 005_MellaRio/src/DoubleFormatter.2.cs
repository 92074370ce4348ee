/*
 * Formats numbers in scientific notation. ParseSection reads a format section into a ValueBuffer,
 * with mantissa digits before the first E and exponent digits after it. It also sets precision and
 * showPlusSign. LocateExponent reads showPlusSign to find the separator and exponent marks and may
 * insert a '+'. RoundSignificant reads precision to round the value before display.
 */
using System;
using System.Collections.Generic;

internal class DoubleFormatter : NumberFormatBase
{
	internal DoubleFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	protected override double RoundSignificant(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = false;
		if (value < 0.0)
		{
			negative = true;
			value = -value;
		}
		// Scaling to a mantissa in [1,10) makes precision count digits after the first significant
		// one: 12345 gives exponent 4 and mantissa 1.2345, then the result is multiplied back by
		// 10^4.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double magnitude = Math.Pow(10.0, exponent);
		value /= magnitude;
		// The small upward nudge lets a mantissa stored just under a rounding boundary still round
		// up.
		value += 5E-15;
		value = MathUtil.Round(value, this.precision);
		value *= magnitude;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	/// <summary>
	/// positions[1] gets the separator index (kinds[1]=1), or else the E index or the end
	/// (kinds[1]=0). positions[2] gets the E index. kinds[2] is 2 for an explicit or inserted sign,
	/// 1 for no sign and 0 when there is no E.
	/// </summary>
	protected override char[] LocateExponent(char[] format, int[] positions, int[] kinds)
	{
		positions[1] = -1;
		for (int i = 0; i < format.Length; i++)
		{
			if (format[i] == this.GetDecimalSeparator())
			{
				positions[1] = i;
				kinds[1] = 1;
				continue;
			}
			if (format[i] != 'e' && format[i] != 'E')
			{
				continue;
			}
			if (positions[1] < 0)
			{
				positions[1] = i;
				kinds[1] = 0;
			}
			positions[2] = i;
			if (i + 1 >= format.Length)
			{
				return format;
			}
			if (format[i + 1] == '-' || format[i + 1] == '+')
			{
				kinds[2] = 2;
			}
			else if (!this.showPlusSign)
			{
				kinds[2] = 1;
			}
			else
			{
				// With no sign written and showPlusSign on, a '+' is spliced in after E, so
				// "0.00E00" becomes "0.00E+00", and positions[3] records the new length.
				char[] array = new char[format.Length + 1];
				Array.Copy(format, 0, array, 0, i + 1);
				array[i + 1] = '+';
				Array.Copy(format, i + 1, array, i + 2, format.Length - i - 1);
				format = array;
				kinds[2] = 2;
				positions[3] = format.Length;
			}
			return format;
		}
		if (positions[1] < 0)
		{
			positions[1] = format.Length;
			kinds[1] = 0;
		}
		positions[2] = format.Length;
		kinds[2] = 0;
		return format;
	}

	protected override void ParseSection(char[] format, int index, int end, ValueBuffer buffer)
	{
		this.showPlusSign = true;
		this.precision = ParseCursor.GetDecimalCount();
		ParseCursor.SetDecimalPosition(-1);
		ParseCursor.SetExponentPosition(-1);
		while (index < end)
		{
			char c = format[index];
			if (c != 'E' && c != 'e')
			{
				index = this.ParseToken(format, index, end, buffer);
				continue;
			}
			// Only the first E starts an exponent; later ones are copied as literal text.
			if (ParseCursor.GetExponentPosition() >= 0)
			{
				buffer.GetLiteral().Append(format[index]);
				index++;
				continue;
			}
			if (ParseCursor.GetDecimalPosition() >= 0)
			{
				this.exponentIndex = ParseCursor.GetDecimalPosition();
				buffer.MarkSection(false, ParseCursor.GetDecimalPosition() + 1);
			}
			else
			{
				this.exponentIndex = buffer.GetDigits().Length;
				buffer.MarkSection(true, this.exponentIndex);
				buffer.MarkSection(true, this.exponentIndex);
			}
			ParseCursor.SetExponentPosition(buffer.GetDigits().Length);
			buffer.GetDigits().Append('E');
			// flag turns true once a '0' is seen, after which '#' is stored as '0'. flag2 lets
			// only the first sign character count, and a '-' turns the forced plus off.
			bool flag = false;
			bool flag2 = true;
			index++;
			while (index < end)
			{
				char c2 = format[index];
				if (c2 == '#')
				{
					buffer.CountDigit();
					buffer.GetDigits().Append(flag ? '0' : '#');
					index++;
					continue;
				}
				switch (c2)
				{
				case '+':
					if (flag2)
					{
						flag2 = false;
						index++;
					}
					else
					{
						index = this.ParseToken(format, index, end, buffer);
					}
					break;
				case '-':
					if (flag2)
					{
						flag2 = false;
						this.showPlusSign = false;
						index++;
					}
					else
					{
						index = this.ParseToken(format, index, end, buffer);
					}
					break;
				case '.':
					buffer.GetLiteral().Append(this.GetDecimalSeparator());
					index++;
					// After a '.' in the exponent, '#' is dropped and everything else is literal,
					// up to the end of the section.
					while (index < end)
					{
						if (format[index] == '#')
						{
							index++;
						}
						else
						{
							index = this.ParseLiteral(format, index, end, buffer.GetLiteral());
						}
					}
					break;
				case '0':
					buffer.CountDigit();
					flag = true;
					buffer.GetDigits().Append('0');
					index++;
					break;
				case '?':
					buffer.MarkSection(false);
					buffer.CountDigit();
					buffer.GetDigits().Append(flag ? '0' : '#');
					index++;
					break;
				default:
					index = this.ParseToken(format, index, end, buffer);
					break;
				}
			}
		}
		buffer.MarkSection(true, buffer.GetDigits().Length);
		// Optional '#' exponent digits are removed, and if none remain a single '0' is appended.
		for (int i = buffer.GetDigits().Length - 1; i > ParseCursor.GetExponentPosition(); i--)
		{
			if (buffer.GetDigits()[i] == '#')
			{
				buffer.GetDigits().Remove(i, 1);
			}
		}
		if (ParseCursor.GetExponentPosition() + 1 == buffer.GetDigits().Length)
		{
			buffer.GetDigits().Append('0');
		}
	}
}
