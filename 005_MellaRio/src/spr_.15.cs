/*
 * Each method takes a wn node and an abl context, reads the node's argument list from node.ᜃ(),
 * gets each argument's value through ឫ and converts it with a bbc method before working on it.
 * Wrong argument counts throw xf, and any converted value that turns out to be a bfh is returned
 * at once instead of a result. The results are fractions of a year between two day numbers,
 * DateTime values shifted by months, values built by bjb from dates or from every cell of a jagged
 * array, and numbers rounded and formatted as text. ឋ and ដ are shared helpers that turn a null
 * argument into the zero day or 0.0.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class sprᮧ
{
	/// <summary>
	/// Needs two or three arguments: start, end and an optional basis, which defaults to 0 and
	/// selects the divisor rule.
	/// </summary>
	private object ឍ(wn node, abl context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count < 2 || node.ᜃ().Count > 3)
		{
			throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("埨䩪婬䱮", 10) + context.ᝀ());
		}
		// Each non-double conversion result is handed back as is, so later arguments are not read
		// once one fails.
		object startValue = bbc.ᜀ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd(), mpu.ᜧ().ᜤ());
		if (!(startValue is double))
		{
			return startValue;
		}
		// Fractions are dropped from both ends, so 10.7 counts as day 10.
		double start = Math.Floor((double)startValue);
		object endValue = bbc.ᜀ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd(), mpu.ᜧ().ᜤ());
		if (!(endValue is double))
		{
			return endValue;
		}
		double end = Math.Floor((double)endValue);
		int basis = 0;
		if (node.ᜃ().Count == 3)
		{
			object basisValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[2], context), mpu.ᜧ().mdd());
			if (!(basisValue is double))
			{
				return basisValue;
			}
			basis = (int)hp.ᜃ(basisValue);
		}
		switch (basis)
		{
			// Bases 0 and 4 differ only in the bool passed to cu.ᜀ, and both divide by 360. The
			// smaller day is always passed first, so the result does not depend on argument order,
			// and equal days give 0.0.
			case 0:
				if (start < end)
				{
					return cu.ᜀ(start, end, false, mpu.ᜧ().mdd()) / 360.0;
				}
				if (start > end)
				{
					return cu.ᜀ(end, start, false, mpu.ᜧ().mdd()) / 360.0;
				}
				return 0.0;
			case 1:
				// The day gap is divided by the cu.ᜀ value for the ordered pair rather than by a
				// fixed count.
				if (start < end)
				{
					return (end - start) / cu.ᜀ(start, end, mpu.ᜧ().mdd());
				}
				if (start > end)
				{
					return (start - end) / cu.ᜀ(end, start, mpu.ᜧ().mdd());
				}
				return 0.0;
			case 2:
				// Fixed divisors: with basis 2, days 0 and 180 give 0.5, and with basis 3, a
				// 365-day gap gives 1.0.
				return Math.Abs(start - end) / 360.0;
			case 3:
				return Math.Abs(start - end) / 365.0;
			case 4:
				if (start < end)
				{
					return cu.ᜀ(start, end, true, mpu.ᜧ().mdd()) / 360.0;
				}
				if (start > end)
				{
					return cu.ᜀ(end, start, true, mpu.ᜧ().mdd()) / 360.0;
				}
				return 0.0;
			default:
				// Any basis outside 0 to 4 returns bfh.ᜅ instead of throwing.
				return bfh.ᜅ;
		}
	}

	/// <summary>
	/// Takes one value and an optional return type (default 1). Both go through bjb.ᜀ after the
	/// value becomes a DateTime through bpk.ᜀ.
	/// </summary>
	private object ឌ(wn node, abl context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 2)
		{
			throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Էԩָ", 4) + context.ᝀ());
		}
		int returnType = 1;
		if (node.ᜃ().Count > 1)
		{
			object typeValue = ឫ((wn)node.ᜃ()[1], context);
			typeValue = bbc.ᜁ(mpu, typeValue, true);
			if (typeValue is bfh)
			{
				return typeValue;
			}
			returnType = (int)hp.ᜃ(typeValue);
		}
		object value = ឫ((wn)node.ᜃ()[0], context);
		// The array path keeps the shape of its input. Each row gets as many slots as the first
		// row has cells, and null rows stay as empty slot arrays.
		if (value is Array)
		{
			Array rows = (Array)value;
			object[][] result = new object[rows.Length][];
			Array row = (Array)rows.GetValue(0);
			int columnCount = row.Length;
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = new object[columnCount];
				row = (Array)rows.GetValue(i);
				if (row == null)
				{
					continue;
				}
				for (int j = 0; j < row.Length; j++)
				{
					object cell = bbc.ᜁ(mpu, row.GetValue(j), true);
					// One bad cell ends the whole call with that cell's bfh, and the partly filled
					// result is discarded.
					if (cell is bfh)
					{
						return cell;
					}
					DateTime date = bpk.ᜀ((double)cell, mpu.ᜧ().mdd());
					result[i][j] = bjb.ᜀ(returnType, date);
				}
			}
			return result;
		}
		value = bbc.ᜁ(mpu, value, true);
		if (value is bfh)
		{
			return value;
		}
		double serial = (double)value;
		// Only on the single-value path, serials below 60 are lowered by one before conversion, so
		// 59 becomes 58 while 60 and above are used unchanged.
		if (serial < 60.0)
		{
			serial--;
		}
		return bjb.ᜀ(returnType, bpk.ᜀ(serial, mpu.ᜧ().mdd()));
	}

	/// <summary>
	/// Converts one argument node to a DateTime. A null value becomes the same date as serial 0.0,
	/// so an empty argument acts as day zero.
	/// </summary>
	private object ឋ(wn node, abl context)
	{
		object value = ឫ(node, context);
		if (value == null)
		{
			return bpk.ᜀ(0.0, mpu.ᜧ().mdd());
		}
		if (value is bfh)
		{
			return value;
		}
		value = bbc.ᜁ(mpu, value, false);
		if (value is bfh)
		{
			return value;
		}
		return bpk.ᜀ((double)value, mpu.ᜧ().mdd());
	}

	/// <summary>
	/// Converts one argument node to a number, with null read as 0.0. A bfh from either step is
	/// returned unchanged.
	/// </summary>
	private object ដ(wn node, abl context)
	{
		object value = ឫ(node, context);
		if (value == null)
		{
			return 0.0;
		}
		if (value is bfh)
		{
			return value;
		}
		return bbc.ᜁ(mpu, value, false);
	}

	/// <summary>
	/// The first argument is always read as a date, even when functionName is null or matches no
	/// branch, and both of those cases return null.
	/// </summary>
	private object ᜀ(wn node, abl context, string functionName)
	{
		object startValue = ឋ((wn)node.ᜃ()[0], context);
		if (startValue is bfh)
		{
			return startValue;
		}
		DateTime startDate = (DateTime)startValue;
		if (functionName == null)
		{
			return null;
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䦂䨄婆", 9))
		{
			object monthsValue = ដ((wn)node.ᜃ()[1], context);
			if (monthsValue is bfh)
			{
				return monthsValue;
			}
			int months = (int)hp.ᜃ(monthsValue);
			// DateTime.AddMonths keeps the day number but clamps it to the end of a shorter month,
			// so January 31 plus one month lands on the last day of February.
			return startDate.AddMonths(months);
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䦂䨄婆", 9))
		{
			object daysValue = ដ((wn)node.ᜃ()[1], context);
			if (daysValue is bfh)
			{
				return daysValue;
			}
			int days = (int)hp.ᜃ(daysValue);
			DateTime[] holidays = null;
			if (node.ᜃ().Count >= 3)
			{
				object holidaysValue = ឫ((wn)node.ᜃ()[2], context);
				holidaysValue = bbc.ᜀ(holidaysValue, context, mpu.ᜧ().mdd());
				if (holidaysValue is bfh)
				{
					return holidaysValue;
				}
				holidays = (DateTime[])holidaysValue;
			}
			return bjb.ᜀ(startDate, days, holidays);
		}
		return null;
	}

	private object ញ(wn node, abl context)
	{
		// Both dates are converted before the name is checked, so a bfh from either argument is
		// returned even when the name does not match.
		object startValue = ឋ((wn)node.ᜃ()[0], context);
		if (startValue is bfh)
		{
			return startValue;
		}
		object endValue = ឋ((wn)node.ᜃ()[1], context);
		if (endValue is bfh)
		{
			return endValue;
		}
		DateTime startDate = (DateTime)startValue;
		DateTime endDate = (DateTime)endValue;
		string functionName = node.ᜀ();
		if (functionName == null || !(functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
		{
			return null;
		}
		// Holidays are optional. Without a third argument, bjb.ᜀ receives null instead of an
		// array.
		DateTime[] holidays = null;
		if (node.ᜃ().Count >= 3)
		{
			object holidaysValue = ឫ((wn)node.ᜃ()[2], context);
			holidaysValue = bbc.ᜀ(holidaysValue, context, mpu.ᜧ().mdd());
			if (holidaysValue is bfh)
			{
				return holidaysValue;
			}
			holidays = (DateTime[])holidaysValue;
		}
		return bjb.ᜀ(startDate, endDate, holidays, mpu.ᜧ().mdd());
	}

	private object ឈ(wn node, abl context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 2)
		{
			throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ܠܢܤܦ", 18) + context.ᝀ());
		}
		object value = ឫ((wn)node.ᜃ()[0], context);
		value = bbc.ᜁ(mpu, value, true);
		if (value is bfh)
		{
			return value;
		}
		DateTime date = bpk.ᜀ((double)value, mpu.ᜧ().mdd());
		// Mode defaults to 1 and is read only when a second argument is present.
		int mode = 1;
		if (node.ᜃ().Count > 1)
		{
			object modeValue = ឫ((wn)node.ᜃ()[1], context);
			modeValue = bbc.ᜁ(mpu, modeValue, true);
			if (modeValue is bfh)
			{
				return modeValue;
			}
			mode = (int)hp.ᜃ(modeValue);
		}
		return bjb.ᜂ(date, mode);
	}

	/// <summary>
	/// Scalars, including null, go straight to bjb.ᜀ with the given kind. Arrays are mapped cell by
	/// cell into a jagged result, and a row that is not an array fills only column 0.
	/// </summary>
	private object ᜄ(wn node, abl context, int kind)
	{
		if (node.ᜃ() == null || node.ᜃ().Count != 1)
		{
			throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ܠܢܤܦ", 18) + context.ᝀ());
		}
		object value = ឫ((wn)node.ᜃ()[0], context);
		if (value == null || !(value is Array))
		{
			return bjb.ᜀ(kind, value, mpu.ᜧ());
		}
		Array rows = (Array)value;
		object row = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		int columnCount = 1;
		if (row is Array)
		{
			columnCount = ((Array)row).Length;
		}
		for (int i = 0; i < rows.Length; i++)
		{
			result[i] = new object[columnCount];
			row = rows.GetValue(i);
			if (row == null)
			{
				continue;
			}
			if (row is Array)
			{
				Array cells = (Array)row;
				for (int j = 0; j < cells.Length; j++)
				{
					result[i][j] = bjb.ᜀ(kind, cells.GetValue(j), mpu.ᜧ());
				}
			}
			else
			{
				result[i][0] = bjb.ᜀ(kind, row, mpu.ᜧ());
			}
		}
		return result;
	}

	/// <summary>
	/// Rounds the first argument half away from zero to the given number of places (default 2, also
	/// used when the second argument is null), then returns the result as text.
	/// </summary>
	private object ជ(wn node, abl context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 3)
		{
			throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("氺", 8) + context.ᝀ());
		}
		object numberValue = ឫ((wn)node.ᜃ()[0], context);
		numberValue = bbc.ᜁ(numberValue, mpu.ᜧ().mdd());
		if (numberValue is bfh)
		{
			return numberValue;
		}
		object decimalsValue;
		if (node.ᜃ().Count <= 1)
		{
			decimalsValue = 2.0;
		}
		else
		{
			decimalsValue = ឫ((wn)node.ᜃ()[1], context);
			if (decimalsValue == null)
			{
				decimalsValue = 2.0;
			}
			else
			{
				decimalsValue = bbc.ᜁ(decimalsValue, mpu.ᜧ().mdd());
				if (decimalsValue is bfh)
				{
					return decimalsValue;
				}
			}
		}
		int decimals = (int)hp.ᜃ(decimalsValue);
		double factor = Math.Pow(10.0, (double)decimals);
		double number = (double)numberValue;
		double rounded;
		if (number > 0.0)
		{
			// Adding or subtracting 0.5 before truncating rounds halves away from zero: at 2
			// places, 2.345 becomes 235/100 = 2.35 and -2.345 becomes -2.35. Negative places round
			// to the left, so at -1 places 1234 becomes 123/0.1 = 1230.
			rounded = Math.Truncate(number * factor + 0.5) / factor;
		}
		else
		{
			rounded = Math.Truncate(number * factor - 0.5) / factor;
		}
		bool noGrouping = false;
		if (node.ᜃ().Count == 3)
		{
			object groupingValue = ឫ((wn)node.ᜃ()[2], context);
			// A null third argument returns null after the rounding has already been done. A third
			// argument that is not a bool leaves noGrouping false.
			if (groupingValue == null)
			{
				return null;
			}
			if (groupingValue is bool)
			{
				noGrouping = (bool)groupingValue;
			}
		}
		if (noGrouping)
		{
			// For each decimal place, one more copy of the digit string is added after the point,
			// so 2 places add two copies.
			StringBuilder plainFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("氺", 8));
			if (decimals > 0)
			{
				plainFormat.Append(".");
				for (int i = 0; i < decimals; i++)
				{
					plainFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 8));
				}
			}
			return rounded.ToString(plainFormat.ToString());
		}
		StringBuilder groupedFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("氺", 8) + "," + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("氺", 8));
		if (decimals > 0)
		{
			groupedFormat.Append(".");
			for (int i = 0; i < decimals; i++)
			{
				groupedFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("0", 8));
			}
		}
		// ToString with only a format string uses the current culture's separators.
		return rounded.ToString(groupedFormat.ToString());
	}
}
