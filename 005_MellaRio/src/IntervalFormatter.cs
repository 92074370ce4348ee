/*
 * Writes a day-fraction value as a signed whole count of hours, minutes, seconds or days. The
 * count is zero-padded to a minimum digit count. The unit code passed to the constructor fixes the
 * multiplier used at render time.
 */
using System;
using System.Text;

internal class IntervalFormatter : DateFormatterBase
{
	/// <summary>
	/// Units in one day: 24 for code 0, 1440 for code 1, 86400 for code 2, and 1 (whole days) for
	/// any other code.
	/// </summary>
	private double _unitsPerDay;

	private int _minDigits;

	internal IntervalFormatter(FormatContext2 context, string format, string pattern, int unit, int minDigits) : base(context, format, pattern)
	{
		_minDigits = minDigits;
		switch (unit)
		{
			case 0:
				_unitsPerDay = 24.0;
				break;
			case 1:
				_unitsPerDay = 1440.0;
				break;
			case 2:
				_unitsPerDay = 86400.0;
				break;
			default:
				_unitsPerDay = 1.0;
				break;
		}
	}

	public override bool HasSign()
	{
		return true;
	}

	public override bool __n5feceb66ffc86f38d952786c()
	{
		return false;
	}

	protected override void __n5feceb66ffc86f38d952786c(ConvertContext context, DateTime date, double value, StringBuilder builder)
	{
		int amount;
		// Only the seconds multiplier exceeds 72000, so seconds round half away from zero: 1.5
		// days gives 129600.
		if (_unitsPerDay > 72000.0)
		{
			if (value < 0.0)
			{
				amount = (int)(value * _unitsPerDay - 0.5);
			}
			else
			{
				amount = (int)(value * _unitsPerDay + 0.5);
			}
		}
		else
		{
			// Other units first round the value to whole milliseconds and then truncate toward
			// zero, so 0.9999999999 days becomes exactly 24 hours instead of 23.
			amount = (int)(Math.Round(value * 86400000.0, 0) / 86400000.0 * _unitsPerDay);
		}
		string digits = Math.Abs(amount).ToString();
		if (amount < 0)
		{
			builder.Append('-');
		}
		// Padding counts only the digits, so -5 with _minDigits 2 is written as "-05".
		for (int length = digits.Length; length < _minDigits; length++)
		{
			builder.Append('0');
		}
		builder.Append(digits);
	}
}
