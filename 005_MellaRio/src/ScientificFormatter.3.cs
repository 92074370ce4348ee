/*
 * Formats doubles with a number pattern that may contain an exponent marker. ParsePattern builds
 * mainPattern through ParseToken, which records in exponentPosition where the decimal point or
 * exponent sits, and then derives an alternative exponentPattern. Format chooses between the two
 * patterns by the value's decimal magnitude and inserts a decimal separator when the pattern has a
 * decimal point but the output lacks one. Configure must run before Format so the provider and
 * separator come from the settings.
 */
using System;
using System.Text;

internal class ScientificFormatter : Comparable
{
	private IFormatProvider formatProvider;
	private string mainPattern;
	private string exponentPattern;
	private int exponentPosition;
	private char decimalSeparator;

	internal ScientificFormatter(FormatContext context, string format)
		: base(context, format)
	{
		ParsePattern(CultureProvider.GetPatternChars());
	}

	protected override void ParsePattern(char[] chars, int start, int end)
	{
		// -1 means neither mark seen, a value of -2 or less encodes the dot's builder position p
		// as -p-2, and after an 'E' it holds a non-negative position: the E's own if no dot came
		// first, else the dot's.
		exponentPosition = -1;
		StringBuilder builder = new StringBuilder(end - start + 1);
		ParseTokens(chars, start, end, builder);
		mainPattern = builder.ToString();
		// A position of 1 or less leaves exponentPattern unset, so Format always uses mainPattern.
		if (exponentPosition <= 1)
		{
			return;
		}
		if (numberPattern.GetDecimalPointIndex() <= -1)
		{
			exponentPattern = "0." + "0000000000000000" + mainPattern.Substring(mainPattern.IndexOf('E'));
		}
		else
		{
			exponentPattern = "0." + "0000000000000000" + mainPattern.Substring(mainPattern.IndexOf('.'));
		}
	}

	protected override int ParseToken(char[] chars, int index, int end, StringBuilder builder)
	{
		char c = chars[index];
		if (c == '.')
		{
			if (exponentPosition == -1)
			{
				exponentPosition = -builder.Length - 2;
			}
			return base.ParseToken(chars, index, end, builder);
		}
		if (c == 'E' || c == 'e')
		{
			if (exponentPosition >= 0)
			{
				return base.ParseToken(chars, index, end, builder);
			}
			if (exponentPosition == -1)
			{
				exponentPosition = builder.Length;
			}
			else
			{
				// Decodes the stored dot position: in "0.00E+0" the dot at 1 is stored as -3 and
				// becomes 1 here.
				exponentPosition = -exponentPosition - 2;
			}
			// Both letter cases are written as 'E', the character ParsePattern and Format search
			// for.
			builder.Append('E');
			index++;
			return index;
		}
		return base.ParseToken(chars, index, end, builder);
	}

	protected override double AdjustValue(double value)
	{
		if (value == 0d)
		{
			return 0d;
		}
		return FloatingMath.Round(value, numberPattern.GetDecimalPlaces());
	}

	internal override void Format(FormatContext2 context, double value, FormatResult result)
	{
		string text = null;
		if (exponentPosition > 1 && value != 0d)
		{
			// Truncated decimal magnitude, e.g. 12345 gives 4; exponentPattern applies when its
			// absolute value does not exceed exponentPosition.
			int magnitude = (int)Math.Log10(Math.Abs(value));
			if (Math.Abs(magnitude) <= exponentPosition)
			{
				text = value.ToString(exponentPattern, formatProvider);
			}
		}
		if (text == null)
		{
			text = value.ToString(mainPattern, formatProvider);
		}
		if (numberPattern.GetDecimalPointIndex() > -1 && text.IndexOf(decimalSeparator) < 0)
		{
			// A negative exponentPosition means the pattern has no 'E', so the separator goes at
			// the end; otherwise it goes before 'E', turning "1E+3" into "1.E+3".
			if (exponentPosition <= -1)
			{
				text = text + decimalSeparator;
			}
			else
			{
				int exponentIndex = text.IndexOf('E');
				text = text.Substring(0, exponentIndex) + decimalSeparator + text.Substring(exponentIndex);
			}
		}
		result.SetValue(ValueKind3.Number, text);
	}

	private void ApplySettings(FormatSettings settings)
	{
		formatProvider = settings.GetFormatProvider();
		decimalSeparator = settings.GetSymbols().GetDecimalSeparator();
	}

	public override void Configure(FormatSettings settings)
	{
		ApplySettings(settings);
	}
}
