/*
 * Formats numbers in scientific notation from a pattern parsed once into a .NET custom format
 * string. ParsePattern drives ParseToken over the pattern characters, and ParseToken records where
 * the decimal point and exponent sit. FormatValue picks between the full format and a shorter one,
 * then inserts the separator when the text lacks one. The constructor loads the provider and
 * separator from defaults, and Configure can later replace them.
 */
using System;
using System.Text;
using MellaRio.Core;

internal class ScientificFormatter : FormatSection
{
	private IFormatProvider formatProvider;

	private string numberFormat;

	/// <summary>
	/// -1 while no '.' or 'E' has been seen; -(length)-2 after a '.', e.g. -4 for two leading
	/// characters; otherwise the builder length before 'E', so "00.0E+0" gives 2.
	/// </summary>
	private int integerDigits;

	private string separator;

	/// <summary>
	/// Only set when integerDigits is above 1; it keeps the pattern from '.' or 'E' onward behind a
	/// single '#', e.g. "#.0E+0".
	/// </summary>
	private string compactFormat;

	internal ScientificFormatter(FormatContext context, string format)
		: base(context, format)
	{
		ApplySettings(CharBuffers.aexv());
	}

	protected override void ParsePattern(char[] chars, int start, int end)
	{
		// Reset so ParseToken can tell a first '.' or 'E' from a later one.
		integerDigits = -1;
		StringBuilder stringBuilder = new StringBuilder(end - start + 1);
		jsm(chars, start, end, stringBuilder);
		numberFormat = stringBuilder.ToString();
		if (integerDigits <= 1)
		{
			return;
		}
		if (ParseCursor.acop() <= -1)
		{
			compactFormat = "#" + numberFormat.Substring(numberFormat.IndexOf('E'));
		}
		else
		{
			compactFormat = "#" + numberFormat.Substring(numberFormat.IndexOf('.'));
		}
	}

	protected override int ParseToken(char[] chars, int index, int end, StringBuilder builder)
	{
		char c = chars[index];
		if (c == '.')
		{
			if (integerDigits == -1)
			{
				// Stored as a negative value so it cannot be mistaken for a count made at 'E'.
				integerDigits = -builder.Length - 2;
			}
			return base.ParseToken(chars, index, end, builder);
		}
		if (c == 'E' || c == 'e')
		{
			// A second exponent marker is left to the base class.
			if (integerDigits >= 0)
			{
				return base.ParseToken(chars, index, end, builder);
			}
			if (integerDigits != -1)
			{
				// Undoes the encoding from the '.' branch: -(-2-2)-2 = 2 leading characters.
				integerDigits = -integerDigits - 2;
			}
			else
			{
				integerDigits = builder.Length;
			}
			builder.Append('E');
			index++;
			return index;
		}
		return base.ParseToken(chars, index, end, builder);
	}

	protected override double RoundValue(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		return MathUtil.zvt(value, ParseCursor.acoo());
	}

	internal override void FormatValue(ConvertContext context, double value, FormatOutput output)
	{
		string text = null;
		// Truncated log10 gives the exponent: 56.7 gives 1, which fits within 2 digits and takes
		// the compact format, while 1234.5 gives 3 and falls back to numberFormat.
		if (integerDigits > 1 && value != 0.0)
		{
			int exponent = (int)Math.Log10(Math.Abs(value));
			if (Math.Abs(exponent) <= integerDigits)
			{
				text = value.ToString(compactFormat, formatProvider);
			}
		}
		if (text == null)
		{
			text = value.ToString(numberFormat, formatProvider);
		}
		if (ParseCursor.acop() > -1 && text.IndexOf(separator) < 0)
		{
			// Without an exponent position the separator goes at the end; otherwise it goes just
			// before 'E'.
			if (integerDigits <= -1)
			{
				text += separator;
			}
			else
			{
				int position = text.IndexOf('E');
				text = text.Substring(0, position) + separator + text.Substring(position);
			}
		}
		output.aexe(TokenKind.Number, text);
	}

	private void ApplySettings(ExpressionVisitor settings)
	{
		formatProvider = settings.oan();
		separator = settings.oas().ajiw();
	}

	public override void Configure(ExpressionVisitor settings)
	{
		ApplySettings(settings);
	}
}
