/*
 * Writes the date's milliseconds as a fraction after the context culture's decimal separator,
 * truncated to the requested digit count and padded with leading zeros.
 */
using System;
using System.Text;

internal class FractionalSecondsToken : AffixNode
{
	private int digits;

	internal FractionalSecondsToken(Container container, string prefix, string suffix, int digitCount)
		: base(container, prefix, suffix)
	{
		digits = digitCount;
	}

	protected override void AppendFraction(FormatArgs args, DateTime date, double value, StringBuilder builder)
	{
		int fraction = date.Millisecond;
		// One or two digits truncate the milliseconds, so 987 gives 9 or 98; any other count keeps
		// all three. Padding then restores leading zeros: 45 ms with two digits gives 04, and with
		// three gives 045.
		switch (digits)
		{
		case 1:
			fraction = (int)((float)fraction / 100f);
			break;
		case 2:
			fraction = (int)((float)fraction / 10f);
			break;
		}
		builder.Append(class938_0.method_2().method_2().NumberFormat.NumberDecimalSeparator);
		string text = fraction.ToString();
		for (int i = text.Length; i < digits; i++)
		{
			builder.Append('0');
		}
		builder.Append(text);
	}
}
