/*
 * Writes the fractional-seconds part of a DateTime: the decimal separator taken from CharSource,
 * then the milliseconds scaled down to amhj digits and left-padded with zeros.
 */
using System;
using System.Text;

internal partial class FractionalSecondsFormatter : FormatSection
{
	internal FractionalSecondsFormatter(ExportOptions options, string input, string secondsToken, int numPlaces) : base(options, input, secondsToken)
	{
		this.amhj = numPlaces;
	}

	protected override void WriteToOutput(EvalContext context, DateTime dt, double d, StringBuilder result)
	{
		int millisecond = dt.Millisecond;
		// One place divides by 100 and two places by 10, both truncating; for example, 57 ms with
		// two places becomes 5, which the padding turns into "05".
		switch (this.amhj)
		{
			case 1:
				millisecond = (int)(((float)millisecond) / 100f);
				break;
			case 2:
				millisecond = (int)(((float)millisecond) / 10f);
				break;
		}
		result.Append(CharSource.afxj().oil().NumberFormat.NumberDecimalSeparator);
		string str2 = millisecond.ToString();
		int index = str2.Length;
		while (index < this.amhj)
		{
			result.Append('0');
			index++;
		}
		result.Append(str2);
	}
}
