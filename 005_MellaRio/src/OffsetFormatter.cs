/// <summary>
/// Turns a serial date value into a signed whole number of elapsed units, zero-padded to a minimum
/// digit count. The unit code picks a factor of 24, 1440 or 86400 per day (hours, minutes,
/// seconds); any other code keeps days.
/// </summary>
internal class OffsetFormatter : FormatterBase
{
	private double unitFactor;

	private int digits;

	internal OffsetFormatter(FormatContext2 context, string source, string token, int unit, int minDigits)
		: base(context, source, token)
	{
		digits = minDigits;
		switch (unit)
		{
		case 0:
			unitFactor = 24.0;
			break;
		case 1:
			unitFactor = 1440.0;
			break;
		case 2:
			unitFactor = 86400.0;
			break;
		default:
			unitFactor = 1.0;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsRelative()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsClockTime()
	{
		return false;
	}

	protected override void AppendValue(CellContext context, System.DateTime date, double serial, System.Text.StringBuilder output)
	{
		int num;
		// Only the 86400 factor rounds the scaled value half away from zero. The other factors
		// round the serial to whole milliseconds and then truncate, so serial 0.5 with factor 24
		// gives 12.
		if (unitFactor > 72000.0)
		{
			num = ((serial < 0.0) ? ((int)(serial * unitFactor - 0.5)) : ((int)(serial * unitFactor + 0.5)));
		}
		else
		{
			num = (int)(System.Math.Round(serial * 86400000.0, 0) / 86400000.0 * unitFactor);
		}
		string text = System.Math.Abs(num).ToString();
		int length = text.Length;
		if (num < 0)
		{
			output.Append('-');
		}
		// Zeros go after the sign, so -5 with three digits prints "-005".
		for (int i = length; i < digits; i++)
		{
			output.Append('0');
		}
		output.Append(text);
	}
}
