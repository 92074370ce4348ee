/*
 * Converts a day-based value into a signed whole count of hours, minutes, seconds or days, picked
 * by the unit code, and left-pads the digits with zeros up to a minimum count.
 */
using System.Text;

internal class TimeOffsetFormatter : AffixedFormatBase
{
	private int minDigits;

	private double unitsPerDay;

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n5feceb66ffc86f38d952786c()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsFixedWidth()
	{
		return false;
	}

	internal TimeOffsetFormatter(FormatContext context, string prefix, string suffix, int unit, int digits)
		: base(context, prefix, suffix)
	{
		minDigits = digits;
		switch (unit)
		{
		case 0:
			unitsPerDay = 24.0;
			break;
		case 1:
			unitsPerDay = 24.0 * 60.0;
			break;
		case 2:
			unitsPerDay = 24.0 * 60.0 * 60.0;
			break;
		default:
			unitsPerDay = 1.0;
			break;
		}
	}

	protected override void __n5feceb66ffc86f38d952786c(ValueContext context, System.DateTime date, double value, StringBuilder output)
	{
		int units;
		// Only seconds (86400 per day) passes this test; they round half away from zero, so -0.5
		// days gives -43200. Coarser units are rounded to whole milliseconds and then truncated,
		// so 1.5 days in hours gives 36.
		if (unitsPerDay > 72000.0)
		{
			if (value < 0.0)
			{
				units = (int)(value * unitsPerDay - 0.5);
			}
			else
			{
				units = (int)(value * unitsPerDay + 0.5);
			}
		}
		else
		{
			units = (int)(System.Math.Round(value * 86400000.0, 0) / 86400000.0 * unitsPerDay);
		}
		string text = System.Math.Abs(units).ToString();
		if (units < 0)
		{
			output.Append('-');
		}
		// Zeros go after the minus sign, so -5 with two digits gives -05.
		for (int i = text.Length; i < minDigits; i++)
		{
			output.Append('0');
		}
		output.Append(text);
	}
}
