/*
 * Formats numbers in scientific notation using a culture's format provider and decimal separator.
 * While the pattern is parsed, the per-character override records in integerDigits how many
 * characters precede the decimal point or exponent. Formatting uses that count to choose
 * compactFormat for small exponents and to place a decimal separator when gfs.ᜂ() is above -1.
 */
using System;
using System.Text;

internal class ScientificNumberFormat : sprឺ
{
	private int integerDigits;

	private char decimalSeparator;

	private string compactFormat;

	private string numberFormat;

	private IFormatProvider formatProvider;

	internal ScientificNumberFormat(sprᢖ chart, string valueFormat)
		: base(chart, valueFormat)
	{
		ApplyCulture(etn.ᜁ());
	}

	protected override void ᜀ(char[] format, int start, int end)
	{
		integerDigits = -1;
		StringBuilder stringBuilder = new StringBuilder(end - start + 1);
		ᜄ(format, start, end, stringBuilder);
		numberFormat = stringBuilder.ToString();
		if (integerDigits <= 1)
		{
			return;
		}
		if (gfs.ᜂ() > -1)
		{
			compactFormat = "0." + numberFormat.Substring(numberFormat.IndexOf('.'));
		}
		else
		{
			compactFormat = "0." + numberFormat.Substring(numberFormat.IndexOf('E'));
		}
	}

	protected override int ᜀ(char[] format, int index, int end, StringBuilder builder)
	{
		char c = format[index];
		switch (c)
		{
		case '.':
			if (integerDigits == -1)
			{
				// Stores the point's position as a negative of magnitude two or more: with "00"
				// built so far it becomes -4, which the 'E' case decodes back to 2.
				integerDigits = -builder.Length - 2;
			}
			index = base.ᜀ(format, index, end, builder);
			break;
		case 'E':
		case 'e':
			// A non-negative count means an exponent was already seen, so a later 'E' goes to the
			// base unchanged.
			if (integerDigits >= 0)
			{
				index = base.ᜀ(format, index, end, builder);
			}
			else
			{
				if (integerDigits == -1)
				{
					integerDigits = builder.Length;
				}
				else
				{
					integerDigits = -integerDigits - 2;
				}
				builder.Append('E');
				index++;
			}
			break;
		default:
			index = base.ᜀ(format, index, end, builder);
			break;
		}
		return index;
	}

	protected override double ᜀ(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		return sprᵑ.ᜀ(value, gfs.ᜆ());
	}

	internal override void ᜀ(ber cell, double value, asn result)
	{
		int exponent = default(int);
		string text = null;
		if (integerDigits > 1 && value != 0.0)
		{
			// The truncated log10 is the exponent: 12345 gives 4, so compactFormat applies only
			// when integerDigits is at least 4.
			exponent = (int)Math.Log10(Math.Abs(value));
			if (Math.Abs(exponent) <= integerDigits)
			{
				text = value.ToString(compactFormat, formatProvider);
			}
		}
		if (text == null)
		{
			text = value.ToString(numberFormat, formatProvider);
		}
		if (gfs.ᜂ() > -1 && text.IndexOf(decimalSeparator) < 0)
		{
			if (integerDigits <= -1)
			{
				text += decimalSeparator;
			}
			else
			{
				int num = text.IndexOf('E');
				// Inserts the separator before the exponent, so "12E+3" becomes "12.E+3" with a
				// '.' separator.
				text = text.Substring(0, num) + decimalSeparator + text.Substring(num);
			}
		}
		result.ᜀ(bwl.ᜂ, text);
	}

	private void ApplyCulture(ru culture)
	{
		formatProvider = culture.ᜃ();
		decimalSeparator = culture.ᜊ().ᜈ();
	}

	/// <summary>
	/// Re-reading the provider and separator makes later formatting follow the new culture.
	/// </summary>
	public override void ᜎ(ru culture)
	{
		ApplyCulture(culture);
	}
}
