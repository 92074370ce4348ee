/*
 * Evaluates date and number-formatting worksheet functions: a year fraction under five day-count
 * bases, weekday and week numbers, single date parts, month or working-day shifts, working-day
 * counts, and fixed-decimal text. Each method takes a parsed call node and the cell holding the
 * formula, evaluates children through EvaluateOperand, and coerces them with ValueConverter using
 * settings from ApplicationContext. It returns either a result or the first ErrorValue it meets. A
 * wrong argument count throws FormulaException instead of returning an error value.
 * EvaluateDateArgument and EvaluateNumberArgument are helpers shared by the shift and working-day
 * methods; they turn a blank into the serial-zero date or 0.0.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Takes two or three arguments: start, end and an optional basis that defaults to 0. Any
	/// non-double after coercion, typically an error, is returned unchanged.
	/// </summary>
	private object EvaluateYearFrac(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 2 || node.Children.Count > 3)
		{
			throw new FormulaException(ErrorCode3.abx, RecordTableEnumerator.b("", 16) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 16) + cell.FormatPosition());
		}
		RecordNode argument = (RecordNode)node.Children[0];
		object startValue = ValueConverter.amju(this.EvaluateOperand(argument, cell), this.ApplicationContext.afok().zqz(), this.ApplicationContext.afok().zsg());
		if (!(startValue is double))
		{
			return startValue;
		}
		// Flooring drops any time of day, so 45000.75 becomes 45000 before any day count.
		double start = Math.Floor((double)startValue);
		argument = (RecordNode)node.Children[1];
		object endValue = ValueConverter.amju(this.EvaluateOperand(argument, cell), this.ApplicationContext.afok().zqz(), this.ApplicationContext.afok().zsg());
		if (!(endValue is double))
		{
			return endValue;
		}
		double end = Math.Floor((double)endValue);
		int basis = 0;
		if (node.Children.Count == 3)
		{
			argument = (RecordNode)node.Children[2];
			object basisValue = ValueConverter.amjs(this.EvaluateOperand(argument, cell), this.ApplicationContext.afok().zqz());
			if (!(basisValue is double))
			{
				return basisValue;
			}
			// The basis is truncated, so 1.9 selects case 1.
			basis = (int)ValueConverter3.ToDouble(basisValue);
		}
		// In the date-ordered bases, a start after the end is handled by swapping the pair, so the
		// result is never negative. Equal dates give 0.0.
		switch (basis)
		{
		case 0:
			if (start < end)
			{
				// Bases 0 and 4 share Basis30360Fraction and differ only in the boolean flag; the
				// day count it returns is divided by 360.
				return DayCountFraction.Basis30360Fraction(start, end, false, this.ApplicationContext.afok().zqz()) / 360.0;
			}
			if (start > end)
			{
				return DayCountFraction.Basis30360Fraction(end, start, false, this.ApplicationContext.afok().zqz()) / 360.0;
			}
			return 0.0;
		case 1:
			if (start < end)
			{
				// The actual day difference is divided by whatever ActualActualFraction returns
				// for the ordered pair, which serves as the year length.
				return (end - start) / DayCountFraction.ActualActualFraction(start, end, this.ApplicationContext.afok().zqz());
			}
			if (start > end)
			{
				return (start - end) / DayCountFraction.ActualActualFraction(end, start, this.ApplicationContext.afok().zqz());
			}
			return 0.0;
		case 2:
			// Bases 2 and 3 divide the absolute day difference by a fixed year; 180 days gives 0.5
			// under basis 2.
			return Math.Abs(start - end) / 360.0;
		case 3:
			return Math.Abs(start - end) / 365.0;
		case 4:
			if (start < end)
			{
				return DayCountFraction.Basis30360Fraction(start, end, true, this.ApplicationContext.afok().zqz()) / 360.0;
			}
			if (start > end)
			{
				return DayCountFraction.Basis30360Fraction(end, start, true, this.ApplicationContext.afok().zqz()) / 360.0;
			}
			return 0.0;
		default:
			// Any basis outside 0 to 4, including a negative one, yields the Num error.
			return ErrorValue.Num;
		}
	}

	/// <summary>
	/// The optional return type, which defaults to 1, is evaluated before the date argument, so an
	/// error there wins.
	/// </summary>
	private object EvaluateWeekday(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 2)
		{
			throw new FormulaException(ErrorCode3.abx, RecordTableEnumerator.b("", 14) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 14) + cell.FormatPosition());
		}
		int returnType = 1;
		if (node.Children.Count > 1)
		{
			object typeValue = this.EvaluateOperand((RecordNode)node.Children[1], cell);
			typeValue = ValueConverter.amjs(this.ApplicationContext, typeValue, true);
			if (typeValue is ErrorValue)
			{
				return typeValue;
			}
			returnType = (int)ValueConverter3.ToDouble(typeValue);
		}
		object value = this.EvaluateOperand((RecordNode)node.Children[0], cell);
		// For an array operand, every element is converted and the method returns a jagged result
		// of the same shape.
		if (value != null && value is Array)
		{
			Array rows = (Array)value;
			object[][] results = new object[rows.Length][];
			// The column count comes from the first row only, so shorter later rows leave trailing
			// null entries.
			Array row = (Array)rows.GetValue(0);
			int columnCount = row.Length;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				results[rowIndex] = new object[columnCount];
				row = (Array)rows.GetValue(rowIndex);
				if (row == null)
				{
					continue;
				}
				for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
				{
					object item = row.GetValue(columnIndex);
					item = ValueConverter.amjs(this.ApplicationContext, item, true);
					// One bad element aborts the whole array with that error.
					if (item is ErrorValue)
					{
						return item;
					}
					// Array elements are converted directly, without the below-60 adjustment
					// applied to a single value.
					DateTime date = DateConverter.avgo((double)item, this.ApplicationContext.afok().zqz());
					results[rowIndex][columnIndex] = DateFunctions.GetWeekdayOffset(returnType, date);
				}
			}
			return results;
		}
		value = ValueConverter.amjs(this.ApplicationContext, value, true);
		if (value is ErrorValue)
		{
			return value;
		}
		double serial = (double)value;
		// A single serial below 60 is shifted back by one day before conversion: 59 is treated as
		// 58, while 60 is left as is.
		if (serial < 60.0)
		{
			serial -= 1.0;
		}
		DateTime dateTime = DateConverter.avgo(serial, this.ApplicationContext.afok().zqz());
		return DateFunctions.GetWeekdayOffset(returnType, dateTime);
	}

	private object EvaluateDateArgument(RecordNode node, Cell4 cell)
	{
		object value = this.EvaluateOperand(node, cell);
		// A blank operand maps to the date for serial 0 rather than to an error.
		if (value == null)
		{
			return DateConverter.avgo(0.0, this.ApplicationContext.afok().zqz());
		}
		if (value is ErrorValue)
		{
			return value;
		}
		value = ValueConverter.amjs(this.ApplicationContext, value, false);
		if (value is ErrorValue)
		{
			return value;
		}
		return DateConverter.avgo((double)value, this.ApplicationContext.afok().zqz());
	}

	private object EvaluateNumberArgument(RecordNode node, Cell4 cell)
	{
		object value = this.EvaluateOperand(node, cell);
		// A blank becomes 0.0, so a missing count adds nothing.
		if (value == null)
		{
			return 0.0;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		return ValueConverter.amjs(this.ApplicationContext, value, false);
	}

	/// <summary>
	/// Chooses its behavior from functionName, not from node.Name. Every branch needs at least two
	/// children; a third child is read only in the holiday branch.
	/// </summary>
	private object EvaluateDateShift(RecordNode node, Cell4 cell, string functionName)
	{
		object startValue = this.EvaluateDateArgument((RecordNode)node.Children[0], cell);
		if (startValue is ErrorValue)
		{
			return startValue;
		}
		DateTime startDate = (DateTime)startValue;
		object value = null;
		string name = functionName;
		// An unrecognized or null name returns null instead of an error.
		if (name == null)
		{
			return null;
		}
		if (name == RecordTableEnumerator.b("", 0))
		{
			int months = 0;
			value = this.EvaluateNumberArgument((RecordNode)node.Children[1], cell);
			if (value is ErrorValue)
			{
				return value;
			}
			// Truncation moves fractional months toward zero (2.7 becomes 2, -1.5 becomes -1).
			// AddMonths clamps the day to the end of the target month.
			months = (int)ValueConverter3.ToDouble(value);
			return startDate.AddMonths(months);
		}
		if (name == RecordTableEnumerator.b("", 0))
		{
			int days = 0;
			value = this.EvaluateNumberArgument((RecordNode)node.Children[1], cell);
			if (value is ErrorValue)
			{
				return value;
			}
			days = (int)ValueConverter3.ToDouble(value);
			DateTime[] holidays = null;
			// Holidays are optional. When absent, null is passed to WorkdayWithHolidays.
			if (node.Children.Count >= 3)
			{
				value = this.EvaluateOperand((RecordNode)node.Children[2], cell);
				value = ValueConverter.amju(value, cell, this.ApplicationContext.afok().zqz());
				if (value is ErrorValue)
				{
					return value;
				}
				// The converted holiday operand is cast straight to a DateTime array.
				holidays = (DateTime[])value;
			}
			return DateFunctions.WorkdayWithHolidays(startDate, days, holidays);
		}
		return null;
	}

	/// <summary>
	/// Both dates are evaluated, and their errors returned, before the node name is checked.
	/// </summary>
	private object EvaluateNetworkDays(RecordNode node, Cell4 cell)
	{
		object startValue = this.EvaluateDateArgument((RecordNode)node.Children[0], cell);
		if (startValue is ErrorValue)
		{
			return startValue;
		}
		object endValue = this.EvaluateDateArgument((RecordNode)node.Children[1], cell);
		if (endValue is ErrorValue)
		{
			return endValue;
		}
		DateTime startDate = (DateTime)startValue;
		DateTime endDate = (DateTime)endValue;
		object holidayValue = null;
		string name = node.Name;
		if (name == null)
		{
			return null;
		}
		// Any other node name returns null.
		if (!(name == RecordTableEnumerator.b("", 4)))
		{
			return null;
		}
		DateTime[] holidays = null;
		if (node.Children.Count >= 3)
		{
			holidayValue = this.EvaluateOperand((RecordNode)node.Children[2], cell);
			holidayValue = ValueConverter.amju(holidayValue, cell, this.ApplicationContext.afok().zqz());
			if (holidayValue is ErrorValue)
			{
				return holidayValue;
			}
			holidays = (DateTime[])holidayValue;
		}
		// The holiday list stays null when no third argument is given.
		return DateFunctions.NetworkDays(startDate, endDate, holidays, this.ApplicationContext.afok().zqz());
	}

	/// <summary>
	/// Unlike EvaluateWeekday, this converts the date before reading the return type, so a date
	/// error is reported first.
	/// </summary>
	private object EvaluateWeekNum(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 2)
		{
			throw new FormulaException(ErrorCode3.abx, RecordTableEnumerator.b("", 1) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 1) + cell.FormatPosition());
		}
		object value = this.EvaluateOperand((RecordNode)node.Children[0], cell);
		value = ValueConverter.amjs(this.ApplicationContext, value, true);
		if (value is ErrorValue)
		{
			return value;
		}
		DateTime date = DateConverter.avgo((double)value, this.ApplicationContext.afok().zqz());
		int returnType = 1;
		if (node.Children.Count > 1)
		{
			value = this.EvaluateOperand((RecordNode)node.Children[1], cell);
			value = ValueConverter.amjs(this.ApplicationContext, value, true);
			if (value is ErrorValue)
			{
				return value;
			}
			returnType = (int)ValueConverter3.ToDouble(value);
		}
		return DateFunctions.WeekNumber(date, returnType);
	}

	/// <summary>
	/// The part argument selects which component ParseDateValue extracts. The method accepts
	/// exactly one argument.
	/// </summary>
	private object EvaluateDatePart(RecordNode node, Cell4 cell, int part)
	{
		if (node.Children == null || node.Children.Count != 1)
		{
			throw new FormulaException(ErrorCode3.abx, RecordTableEnumerator.b("", 1) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 1) + cell.FormatPosition());
		}
		RecordNode argument = (RecordNode)node.Children[0];
		object value = this.EvaluateOperand(argument, cell);
		// A scalar or blank goes straight to ParseDateValue.
		if (value == null || !(value is Array))
		{
			return DateFunctions.ParseDateValue(part, value, this.ApplicationContext.afok());
		}
		Array rows = (Array)value;
		object row = rows.GetValue(0);
		object[][] results = new object[rows.Length][];
		// If the first row is a scalar rather than an array, the result has one column, and each
		// scalar row fills column 0.
		int columnCount = 1;
		if (row is Array)
		{
			Array firstRow = (Array)row;
			columnCount = firstRow.Length;
		}
		for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
		{
			results[rowIndex] = new object[columnCount];
			row = rows.GetValue(rowIndex);
			// Null rows keep an all-null result row.
			if (row == null)
			{
				continue;
			}
			if (row is Array)
			{
				Array cells = (Array)row;
				for (int columnIndex = 0; columnIndex < cells.Length; columnIndex++)
				{
					results[rowIndex][columnIndex] = DateFunctions.ParseDateValue(part, cells.GetValue(columnIndex), this.ApplicationContext.afok());
				}
			}
			else
			{
				results[rowIndex][0] = DateFunctions.ParseDateValue(part, row, this.ApplicationContext.afok());
			}
		}
		return results;
	}

	/// <summary>
	/// Formats a number as text after rounding it to a given number of decimals, which defaults to
	/// 2 when missing or blank. Grouping is on unless a third boolean argument is true.
	/// </summary>
	private object EvaluateFixed(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count < 1 || node.Children.Count > 3)
		{
			throw new FormulaException(ErrorCode3.abx, RecordTableEnumerator.b("", 11) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 11) + cell.FormatPosition());
		}
		RecordNode argument = (RecordNode)node.Children[0];
		object numberValue = this.EvaluateOperand(argument, cell);
		numberValue = ValueConverter.amjs(numberValue, this.ApplicationContext.afok().zqz());
		if (numberValue is ErrorValue)
		{
			return numberValue;
		}
		object decimalsValue;
		if (node.Children.Count > 1)
		{
			argument = (RecordNode)node.Children[1];
			decimalsValue = this.EvaluateOperand(argument, cell);
			if (decimalsValue != null)
			{
				decimalsValue = ValueConverter.amjs(decimalsValue, this.ApplicationContext.afok().zqz());
				if (decimalsValue is ErrorValue)
				{
					return decimalsValue;
				}
			}
			else
			{
				decimalsValue = 2.0;
			}
		}
		else
		{
			decimalsValue = 2.0;
		}
		int decimals = (int)ValueConverter3.ToDouble(decimalsValue);
		// A negative decimals value gives a factor below 1 and rounds to tens or hundreds. With
		// -2, 1234 becomes 12.34, then 12.84 after adding 0.5, is truncated to 12, and divided by
		// 0.01 gives 1200.
		double factor = Math.Pow(10.0, (double)decimals);
		double number = (double)numberValue;
		double rounded;
		// Rounding is half away from zero. For 2.345 with 2 decimals, 234.5 plus 0.5 truncates to
		// 235, giving 2.35. For -1.25 with 1 decimal, -12.5 minus 0.5 gives -13, so -1.3. Zero
		// takes the else branch and truncates back to 0.
		if (number > 0.0)
		{
			rounded = Math.Truncate(number * factor + 0.5) / factor;
		}
		else
		{
			rounded = Math.Truncate(number * factor - 0.5) / factor;
		}
		bool noCommas = false;
		if (node.Children.Count == 3)
		{
			argument = (RecordNode)node.Children[2];
			object flagValue = this.EvaluateOperand(argument, cell);
			// A blank third argument makes the whole call return null. A non-boolean value leaves
			// grouping on.
			if (flagValue == null)
			{
				return null;
			}
			if (flagValue is bool)
			{
				noCommas = (bool)flagValue;
			}
		}
		if (noCommas)
		{
			StringBuilder plainFormat = new StringBuilder(RecordTableEnumerator.b("", 11));
			// Decimal places are added to the format only for positive decimals, so rounding to
			// tens still prints no fraction.
			if (decimals > 0)
			{
				plainFormat.Append(".");
				for (int i = 0; i < decimals; i++)
				{
					plainFormat.Append(RecordTableEnumerator.b("", 11));
				}
			}
			return rounded.ToString(plainFormat.ToString());
		}
		// The grouped pattern puts a comma between the two pieces, so the result shows thousands
		// separators.
		StringBuilder groupedFormat = new StringBuilder(RecordTableEnumerator.b("", 11) + "," + RecordTableEnumerator.b("", 11));
		if (decimals > 0)
		{
			groupedFormat.Append(".");
			for (int i = 0; i < decimals; i++)
			{
				groupedFormat.Append(RecordTableEnumerator.b("", 11));
			}
		}
		return rounded.ToString(groupedFormat.ToString());
	}
}
