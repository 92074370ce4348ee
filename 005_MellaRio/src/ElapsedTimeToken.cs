/*
 * Writes a day-based value as a whole count of elapsed hours, minutes or seconds. The count is
 * left-padded with zeros to a minimum digit count, with a leading minus for negatives.
 */
using System;
using System.Text;

internal partial class ElapsedTimeToken : AffixNode
{
	internal ElapsedTimeToken(Container container, string prefix, string suffix, int unit, int minDigits)
		: base(container, prefix, suffix)
	{
		int_0 = minDigits;
		// Unit 0, 1 and 2 multiply days by 24, 1440 and 86400; any other unit leaves the value in
		// days.
		switch (unit)
		{
		default:
			double_1 = 1.0;
			break;
		case 0:
			double_1 = 24.0;
			break;
		case 1:
			double_1 = 1440.0;
			break;
		case 2:
			double_1 = 86400.0;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsNumber()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsText()
	{
		return false;
	}

	protected override void AppendElapsed(FormatArgs args, DateTime date, double value, StringBuilder builder)
	{
		int elapsed;
		// Only the seconds factor exceeds 72000, and it rounds half away from zero directly, so
		// 0.5 days gives 43200. Smaller units round value times double_0 to a whole number, divide
		// back and scale, and the int cast then truncates toward zero.
		if (double_1 > 72000.0)
		{
			elapsed = ((!(value < 0.0)) ? ((int)(value * double_1 + 0.5)) : ((int)(value * double_1 - 0.5)));
		}
		else
		{
			double rounded = Math.Round(value * double_0, 0);
			elapsed = (int)(rounded / double_0 * double_1);
		}
		string text = Math.Abs(elapsed).ToString();
		if (elapsed < 0)
		{
			builder.Append('-');
		}
		// Padding counts digits only, not the minus sign, so -5 with two digits becomes -05.
		for (int i = text.Length; i < int_0; i++)
		{
			builder.Append('0');
		}
		builder.Append(text);
	}
}
