internal partial class MathFunctions
{
	// Year(serial_number)
	// Returns the year corresponding to a date.
	private object Year(System.Collections.ArrayList args, bool flag)
	{
		object value = null;
		System.DateTime date;

		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5));
		}
		value = args[0];
		if (!(value is System.DateTime))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5));
		}
		date = (System.DateTime)value;
		return date.Year;
	}

	// Hour(serial_number)
	// Returns the hour of a time value.
	// The hour is given as an integer, ranging from 0 (12:00 A.M.) to 23 (11:00 P.M.).
	private object Hour(System.Collections.ArrayList args, bool flag)
	{
		object value = null;
		System.DateTime date;

		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 3));
		}
		value = args[0];

		if (!(value is System.DateTime))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 3));
		}
		date = (System.DateTime)value;
		return date.Hour;
	}

	// Minute(serial_number)
	// Returns the minute of a time value.
	// The minute is given as an integer, ranging from 0 to 59.
	private object Minute(System.Collections.ArrayList args, bool flag)
	{
		object value = null;
		System.DateTime date;

		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12));
		}
		value = args[0];

		if (!(value is System.DateTime))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12));
		}
		date = (System.DateTime)value;
		return date.Minute;
	}

	// Second(serial_number)
	// Returns the second of a time value.
	// The second is given as an integer in the range 0 (zero) to 59.
	private object Second(System.Collections.ArrayList args, bool flag)
	{
		object value = null;
		System.DateTime date;

		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 13));
		}
		value = args[0];
		if (!(value is System.DateTime))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 13));
		}
		date = (System.DateTime)value;
		return date.Second;
	}

	// Now()
	// Returns the current date and time.
	private object Now(System.Collections.ArrayList args, bool flag)
	{
		if (args.Count != 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
		}
		return System.DateTime.Now;
	}

	// Time(hour,minute,second)
	// Returns the given time of day on 1 January 1900.
	// Values outside the range of a time of day give a #NUM! error.
	private object Date(System.Collections.ArrayList args, bool flag)
	{
		int hour, minute, second;
		object hourValue, minuteValue, secondValue;

		if (args.Count != 3)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 17));
		}
		hourValue = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		minuteValue = FormulaValueConverter.ConvertToNumberOrError(args[1]);
		secondValue = FormulaValueConverter.ConvertToNumberOrError(args[2]);
		if (hourValue is FormulaException)
		{
			return hourValue;
		}
		if (minuteValue is FormulaException)
		{
			return minuteValue;
		}
		if (secondValue is FormulaException)
		{
			return secondValue;
		}
		hour = System.Convert.ToInt32(hourValue);
		minute = System.Convert.ToInt32(minuteValue);
		second = System.Convert.ToInt32(secondValue);
		var result = default(object);
		try
		{
			result = new System.DateTime(1900, 1, 1, hour, minute, second);
		}
		catch
		{
			result = new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 17));
		}

		return result;
	}

	// Today()
	// Returns today's date.
	private object Today(System.Collections.ArrayList args, bool flag)
	{
		System.DateTime today;

		if (args.Count != 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 6));
		}
		today = System.DateTime.Today;
		return today;
	}

	// WeekDay(serial_number,[return_type])
	// Returns a number corresponding to the day of the week.
	// Return_type:
	//  1 (or omitted, or any other value)  Numbers 1 (Sunday) through 7 (Saturday)
	//  2   Numbers 1 (Monday) through 7 (Sunday)
	//  3   Numbers 0 (Monday) through 6 (Sunday)
	private object Weekday(System.Collections.ArrayList args, bool flag)
	{
		object value = null;
		System.DateTime date = new System.DateTime();
		int offset = 0;
		object returnType;
		double type;
		int day;

		if (args.Count != 1 && args.Count != 2)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 8));
		}
		value = args[0];

		if (!(value is System.DateTime))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 8));
		}
		date = (System.DateTime)value;
		offset = 1;

		if (args.Count == 2)
		{
			returnType = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			if (returnType is FormulaException)
			{
				return returnType;
			}
			type = System.Convert.ToDouble(returnType);

			if (type == 2)
			{
				// Monday is the first day of the week, numbered 1
				offset = 0;
			}
			else if (type == 3)
			{
				// Monday is the first day of the week, numbered 0
				offset = -1;
			}
		}

		day = (int)date.DayOfWeek + offset;
		if (offset < 1 && date.DayOfWeek == System.DayOfWeek.Sunday)
		{
			day += 7;
		}
		return day;
	}

	// Max(number1,number2,...)
	// Returns the largest number among the arguments; arrays are searched element by element.
	// An argument that holds an error value is returned as the result.
	private object Max(System.Collections.ArrayList args, bool flag)
	{
		double max = 0;
		bool isFirst = true;
		double number;
		Spire.Spreadsheet.Forms.Formula.Operations.DataType dataType;

		if (args.Count == 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}

		max = 0;
		isFirst = true;

		foreach (object item in args)
		{
			if (item is System.Array)
			{
				foreach (object element in ((System.Array)item))
				{
					FormulaValueConverter.GetDataTypeAndValue(element, out dataType, out number);
					if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
					{
						if (number > max || isFirst)
						{
							max = number;
							isFirst = false;
						}
					}
					else if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
					{
						return element;
					}
				}
			}
			else
			{
				FormulaValueConverter.GetDataTypeAndValue(item, out dataType, out number);
				if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
				{
					if (number > max || isFirst)
					{
						max = number;
						isFirst = false;
					}
				}
				else if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
				{
					return item;
				}
			}
		}

		if (double.IsNaN(max))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}
		else if (double.IsInfinity(max))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}

		return max;
	}

	// MaxA(value1,value2,...)
	// Returns the largest value among the arguments; arrays are searched element by element.
	// Logical values count as 1 (TRUE) or 0 (FALSE).
	// An argument that holds an error value is returned as the result.
	private object MaxIncludingLogicals(System.Collections.ArrayList args, bool flag)
	{
		double max = 0;
		bool isFirst = true;
		double number;
		Spire.Spreadsheet.Forms.Formula.Operations.DataType dataType;

		if (args.Count == 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}

		max = 0;
		isFirst = true;
		foreach (object item in args)
		{
			if (item is System.Array)
			{
				foreach (object element in ((System.Array)item))
				{
					FormulaValueConverter.GetDataTypeAndValue(element, out dataType, out number);

					if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
					{
						return element;
					}
					if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Boolean)
					{
						number = (bool)element ? 1 : 0;
					}
					if (number > max || isFirst)
					{
						max = number;
						isFirst = false;
					}
				}
			}
			else
			{
				FormulaValueConverter.GetDataTypeAndValue(item, out dataType, out number);

				if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
				{
					return item;
				}
				if (dataType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Boolean)
				{
					number = (bool)item ? 1 : 0;
				}
				if (number > max || isFirst)
				{
					max = number;
					isFirst = false;
				}
			}
		}

		if (double.IsNaN(max))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}
		else if (double.IsInfinity(max))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 1));
		}

		return max;
	}
}
