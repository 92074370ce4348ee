/// <summary>
/// Writes an elapsed-time count for a value measured in days. The constructor sets how many units
/// make one day. AppendTo scales the value by that, rounds it to a whole number, and appends an
/// optional minus sign, zero padding up to minDigits, then the digits.
/// </summary>
internal class ElapsedTimeField : FormatSegment {
	private double unitsPerDay;
	private int minDigits;

	internal ElapsedTimeField(FormatContext context, string source, string token, int unit, int digits) : base(context, source, token)
	{
		this.minDigits = digits;
		switch (unit)
		{
		case 0:
			this.unitsPerDay = 24.0;
			return;
		case 1:
			this.unitsPerDay = 1440.0;
			return;
		case 2:
			this.unitsPerDay = 86400.0;
			return;
		default:
			this.unitsPerDay = 1.0;
			return;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsRequired()
	{
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsCompound()
	{
		return false;
	}
	protected override void AppendTo(ConvertContext context, System.DateTime date, double value, System.Text.StringBuilder builder)
	{
		int units;
		// Only the 86400-per-day case rounds half away from zero at whole units; e.g. 0.00001 days
		// gives 0.864 + 0.5, which truncates to 1.
		if (this.unitsPerDay > 72000.0)
		{
			if (value < 0.0)
			{
				units = (int)(value * this.unitsPerDay - 0.5);
			}
			else
			{
				units = (int)(value * this.unitsPerDay + 0.5);
			}
		}
		else
		{
			// Coarser units first round the value to whole milliseconds, then truncate toward
			// zero, so 1.99 days at 24 per day gives 47.76, which becomes 47.
			units = (int)(System.Math.Round(value * 86400000.0, 0) / 86400000.0 * this.unitsPerDay);
		}
		int magnitude = System.Math.Abs(units);
		string digits = magnitude.ToString();
		if (units < 0)
		{
			builder.Append('-');
		}
		// Padding counts digits only, not the sign, so -5 with two minimum digits becomes "-05".
		for (int count = digits.Length; count < this.minDigits; count++)
		{
			builder.Append('0');
		}
		builder.Append(digits);
	}
}
