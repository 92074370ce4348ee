/*
 * Evaluates spreadsheet date and rounding functions for one formula node and the cell being
 * computed. Each method evaluates its argument child nodes through xgw and converts the results
 * with ValueConverter helpers. Most methods return an ErrorValue from an argument unchanged, then
 * either compute the result here or pass it to DateFunctions. Date serials become DateTime through
 * DateConverter.avgo, using the value from Context.afok().zqz(). A wrong argument count throws
 * FormulaException.
 */
using System;
using System.Text;
using System.Globalization;

///<summary>
///Implementation of some Excel build-in functions.
///</summary>
internal partial class FormulaEvaluator4
{
	#region Methods

	/// <summary>
	/// Returns the week day number of a certain date.
	/// WEEKDAY( value [ , flag ] )
	/// </summary>
	private object EvaluateWeekday(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 2)
			throw new FormulaException(ErrorCode3.errWrongFunctionOrRange, "WEEKNUM" +
				cell.uay().agqk().loo() + "\t" + cell.FormatPosition());

		object value = xgw((RecordNode)node.Children[0], cell);
		value = ValueConverter.amjs(Context, value, true);
		if (value is ErrorValue)
			return value;

		// DayOfWeek numbers Sunday as 0 through Saturday as 6, and every flag below remaps that
		// range.
		DateTime date = DateConverter.avgo((double)value, Context.afok().zqz());
		int day = (int)date.DayOfWeek;
		int flag = 1;

		if (node.Children.Count > 1)
		{
			value = xgw((RecordNode)node.Children[1], cell);
			value = ValueConverter.amjs(Context, value, true);
			if (value is ErrorValue)
				return value;
			flag = (int)ValueConverter3.ToDouble(value);
		}

		switch (flag)
		{
			// Flag 2 gives Monday 1 through Sunday 7, so Sunday (0) becomes 7.
			case 2:
				if (day != 0)
					return (double)day;
				return 7d;
			// Flag 3 gives Monday 0 through Sunday 6. The value is returned as an int, not a
			// double.
			case 3:
				day--;
				if (day >= 0)
					return day;
				return 6;
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				// Flag % 10 - 1 is the shift, and results that reach zero or below wrap by 7. For
				// flag 13 the shift is 2, so Wednesday (3) gives 1, and Tuesday (2) gives 0, which
				// becomes 7.
				day -= flag % 10 - 1;
				if (day > 0)
					return day;
				day += 7;
				return day;
			// Any other flag, including the default of 1, gives Sunday 1 through Saturday 7.
			default:
				return (double)(day + 1);
		}
	}

	/// <summary>
	/// An empty argument (null) is treated as serial 0. Otherwise the converted number becomes a
	/// DateTime, so callers cast the result to DateTime once it is not an ErrorValue.
	/// </summary>
	private object EvaluateSingleNumber(RecordNode node, Cell4 cell)
	{
		object value = xgw(node, cell);
		if (value == null)
			return DateConverter.avgo(0d, Context.afok().zqz());
		if (value is ErrorValue)
			return value;

		value = ValueConverter.amjs(Context, value, false);
		if (value is ErrorValue)
			return value;

		return DateConverter.avgo((double)value, Context.afok().zqz());
	}

	/// <summary>
	/// An empty argument counts as 0 instead of an error.
	/// </summary>
	private object EvaluateOptionalNumber(RecordNode node, Cell4 cell)
	{
		object value = xgw(node, cell);
		if (value == null)
			return 0d;
		if (value is ErrorValue)
			return value;
		return ValueConverter.amjs(Context, value, false);
	}

	/// <summary>
	/// Needs at least two children for both names, because Children[1] is read without a count
	/// check. Any name other than the two handled returns null.
	/// </summary>
	private object EvaluateEdate(RecordNode node, Cell4 cell, string name)
	{
		object start = EvaluateSingleNumber((RecordNode)node.Children[0], cell);
		if (start is ErrorValue)
			return start;

		DateTime date = (DateTime)start;
		if (name == null)
			return null;

		if (name == "edate")
		{
			object months = EvaluateOptionalNumber((RecordNode)node.Children[1], cell);
			if (months is ErrorValue)
				return months;
			// The month count is cut to an int, so 2.9 adds 2 months.
			return date.AddMonths((int)ValueConverter3.ToDouble(months));
		}

		if (name == "eomonth")
		{
			object days = EvaluateOptionalNumber((RecordNode)node.Children[1], cell);
			if (days is ErrorValue)
				return days;

			int count = (int)ValueConverter3.ToDouble(days);
			DateTime[] holidays = null;
			// The third argument is optional. When it is given, amju must turn it into a DateTime
			// array, or into an ErrorValue that is returned as is.
			if (node.Children.Count >= 3)
			{
				object value = xgw((RecordNode)node.Children[2], cell);
				value = ValueConverter.amju(value, cell, Context.afok().zqz());
				if (value is ErrorValue)
					return value;
				holidays = (DateTime[])value;
			}
			return DateFunctions.WorkdayWithHolidays(date, count, holidays);
		}

		return null;
	}

	/// <summary>
	/// Both dates are evaluated before the name check, so an error in either one is returned even
	/// when the name does not match.
	/// </summary>
	private object EvaluateWorkday(RecordNode node, Cell4 cell)
	{
		object start = EvaluateSingleNumber((RecordNode)node.Children[0], cell);
		if (start is ErrorValue)
			return start;

		object end = EvaluateSingleNumber((RecordNode)node.Children[1], cell);
		if (end is ErrorValue)
			return end;

		DateTime startDate = (DateTime)start;
		DateTime endDate = (DateTime)end;

		// Only "workday.intl" goes on to the calculation, and any other name gives null.
		string name = node.Name;
		if (name == null || name != "workday.intl")
			return null;

		DateTime[] holidays = null;
		if (node.Children.Count >= 3)
		{
			object value = xgw((RecordNode)node.Children[2], cell);
			value = ValueConverter.amju(value, cell, Context.afok().zqz());
			if (value is ErrorValue)
				return value;
			holidays = (DateTime[])value;
		}

		return DateFunctions.NetworkDays(startDate, endDate, holidays, Context.afok().zqz());
	}

	/// <summary>
	/// The return type defaults to 1. Its meaning belongs to DateFunctions.WeekNumber.
	/// </summary>
	private object EvaluateWeekNumber(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 2)
			throw new FormulaException(ErrorCode3.errWrongFunctionOrRange, "" +
				cell.uay().agqk().loo() + "" + cell.FormatPosition());

		object value = xgw((RecordNode)node.Children[0], cell);
		value = ValueConverter.amjs(Context, value, true);
		if (value is ErrorValue)
			return value;

		DateTime date = DateConverter.avgo((double)value, Context.afok().zqz());
		int returnType = 1;

		if (node.Children.Count > 1)
		{
			value = xgw((RecordNode)node.Children[1], cell);
			value = ValueConverter.amjs(Context, value, true);
			if (value is ErrorValue)
				return value;
			returnType = (int)ValueConverter3.ToDouble(value);
		}

		return DateFunctions.WeekNumber(date, returnType);
	}

	/// <summary>
	/// Applies ParseDateValue with the given mode to a single value, or to each element of an array
	/// result.
	/// </summary>
	private object EvaluateArrayArguments(RecordNode node, Cell4 cell, int mode)
	{
		if (node.Children == null || node.Children.Count != 1)
			throw new FormulaException(ErrorCode3.errWrongFunctionOrRange, "" +
				cell.uay().agqk().loo() + "" + cell.FormatPosition());

		RecordNode argument = (RecordNode)node.Children[0];
		object value = xgw(argument, cell);
		if (!(value is Array))
			return DateFunctions.ParseDateValue(mode, value, Context.afok());

		Array rows = (Array)value;
		object row = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		// The width of every result row comes from the first row. A row that is not an array
		// counts as one column.
		int columns = 1;
		if (row is Array)
			columns = ((Array)row).Length;

		for (int i = 0; i < rows.Length; i++)
		{
			result[i] = new object[columns];
			row = rows.GetValue(i);
			// A null row stays as a row of nulls.
			if (row == null)
				continue;

			if (row is Array)
			{
				Array items = (Array)row;
				for (int j = 0; j < items.Length; j++)
					result[i][j] = DateFunctions.ParseDateValue(mode, items.GetValue(j), Context.afok());
			}
			else
			{
				result[i][0] = DateFunctions.ParseDateValue(mode, row, Context.afok());
			}
		}

		return result;
	}

	/// <summary>
	/// Rounds a number to a number of digits, 2 by default, and formats it as text.
	/// </summary>
	private object EvaluateRoundText(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 3)
			throw new FormulaException(ErrorCode3.errWrongFunctionOrRange, "" +
				cell.uay().agqk().loo() + "" + cell.FormatPosition());

		object number = xgw((RecordNode)node.Children[0], cell);
		number = ValueConverter.amjs(number, Context.afok().zqz());
		if (number is ErrorValue)
			return number;

		object decimals;
		// A missing or empty second argument both mean 2 digits.
		if (node.Children.Count <= 1)
		{
			decimals = 2d;
		}
		else
		{
			decimals = xgw((RecordNode)node.Children[1], cell);
			if (decimals == null)
			{
				decimals = 2d;
			}
			else
			{
				decimals = ValueConverter.amjs(decimals, Context.afok().zqz());
				if (decimals is ErrorValue)
					return decimals;
			}
		}

		int digits = (int)ValueConverter3.ToDouble(decimals);
		double factor = Math.Pow(10d, (double)digits);
		double value = (double)number;
		double rounded;
		// Rounds half away from zero by adding or subtracting 0.5 before truncating. With 1 digit,
		// 1.25 gives 12.5 + 0.5 = 13, so 1.3, and -1.25 gives -1.3. A negative digit count also
		// works: with -1 digits, 125 becomes 130.
		if (value > 0d)
			rounded = Math.Truncate(value * factor + 0.5) / factor;
		else
			rounded = Math.Truncate(value * factor - 0.5) / factor;

		bool noCommas = false;
		if (node.Children.Count == 3)
		{
			// An empty third argument makes the whole result null. A value that is not a bool
			// leaves the default grouping in place.
			object flag = xgw((RecordNode)node.Children[2], cell);
			if (flag == null)
				return null;
			if (flag is bool)
				noCommas = (bool)flag;
		}

		if (noCommas)
		{
			StringBuilder format = new StringBuilder("");
			// Both format strings are built by appending once for each digit, and double.ToString
			// uses them under the current culture.
			if (digits > 0)
			{
				format.Append(".");
				for (int i = 0; i < digits; i++)
					format.Append("");
			}
			return rounded.ToString(format.ToString());
		}

		StringBuilder pattern = new StringBuilder("");
		if (digits > 0)
		{
			pattern.Append("");
			for (int i = 0; i < digits; i++)
				pattern.Append("");
		}
		return rounded.ToString(pattern.ToString());
	}

	/// <summary>
	/// Needs exactly two children. An empty number gives 0, and a zero number is returned as it is.
	/// </summary>
	private object EvaluateMultipleRounding(RecordNode node, Cell4 cell)
	{
		if (node.Children.Count != 2)
			throw new FormulaException(ErrorCode3.errWrongFunctionOrRange, "" +
				cell.uay().agqk().loo() + "" + cell.FormatPosition());

		object number = xgw((RecordNode)node.Children[0], cell);
		if (number == null)
			return 0d;

		number = ValueConverter.amjs(number, Context.afok().zqz());
		if (number is ErrorValue)
			return number;
		if ((double)number == 0d)
			return number;

		object significance = xgw((RecordNode)node.Children[1], cell);
		if (significance == null)
			return ErrorValue.Divide;

		significance = ValueConverter.amjs(significance, Context.afok().zqz());
		if (significance is ErrorValue)
			return significance;

		double value = (double)number;
		double step = (double)significance;

		if (step == 0d)
			return ErrorValue.Divide;
		// A positive number with a negative step is an error, but a negative number may use either
		// sign of step.
		if (value > 0d && step < 0d)
			return ErrorValue.Num;

		// Lower and upper are the multiples on either side of the value. When both have the same
		// sign the result is the one nearer zero, so 7 with a step of 3 gives 6, and -7 with a
		// step of -3 gives -6. When the signs differ the result is the one farther from zero, so
		// -7 with a step of 3 gives -9.
		double quotient = value / step;
		double lower = Math.Floor(quotient) * step;
		double upper = Math.Ceiling(quotient) * step;

		if (value * step > 0d)
			return Math.Abs(lower) < Math.Abs(upper) ? lower : upper;
		return Math.Abs(lower) < Math.Abs(upper) ? upper : lower;
	}

	#endregion
}
