/*
 * Writes the millisecond part of a date as a fraction: the current culture's decimal separator,
 * then the milliseconds cut to fractionDigits digits and left-padded with zeros.
 */
using System;
using System.Text;

internal class FractionalSecondsFormatter : AffixedFormatBase
{
	private int fractionDigits;

	internal FractionalSecondsFormatter(FormatContext context, string prefix, string suffix, int digits)
		: base(context, prefix, suffix)
	{
		fractionDigits = digits;
	}

	protected override void __n5feceb66ffc86f38d952786c(ValueContext context, DateTime date, double value, StringBuilder result)
	{
		int millisecond = date.Millisecond;
		// One digit divides by 100 and two digits divide by 10, truncating, so 987 ms gives 9 or
		// 98. Any other digit count keeps all of the milliseconds.
		switch (fractionDigits)
		{
		case 1:
			millisecond = (int)((float)millisecond / 100f);
			break;
		case 2:
			millisecond = (int)((float)millisecond / 10f);
			break;
		}
		result.Append(GlobalState.afvy().ohb().NumberFormat.NumberDecimalSeparator);
		string text = millisecond.ToString();
		// Pads up to fractionDigits: three digits with 5 ms gives 005, and two digits with 45 ms
		// gives 04.
		for (int length = text.Length; length < fractionDigits; length++)
		{
			result.Append('0');
		}
		result.Append(text);
	}
}
