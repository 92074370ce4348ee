/*
 * Implements a group of worksheet functions, mostly type and error tests plus a few financial and
 * series calculations. Each method takes the parsed call node, whose List() holds the argument
 * nodes, and evaluates the arguments it needs through help for the cell being calculated.
 * Arguments are normalised by FunctionArgumentConverter using the workbook's date mode, so dates
 * become serial numbers. An error value from an argument is usually returned unchanged, which ends
 * evaluation of any later arguments.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Functions
{
	internal partial class CallBackAction
	{
		/// <summary>
		/// Evaluates only the first argument and reduces it to a single value; further arguments
		/// are ignored.
		/// </summary>
		private object ToValue(ParsedThing p, CalcCell cell)
		{
			ParsedThing argument = (ParsedThing)p.List()[0];
			object value = help(argument, cell);
			return FunctionArgumentConverter.ToSingleValue(value, mpu.Workbook().DateMode());
		}

		/// <summary>
		/// Any argument that does not convert to a double is returned as the result, so an argument
		/// error passes through. Start and end are checked before the fourth argument is evaluated,
		/// so a bad range gives ErrorNum even when a later argument holds an error.
		/// </summary>
		private object PeriodFunction(ParsedThing p, CalcCell cell)
		{
			int count = p.List().Count;
			object value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[0], cell), mpu.Workbook().DateMode());
			if (!(value is double))
			{
				return value;
			}
			double first = (double)value;
			value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[1], cell), mpu.Workbook().DateMode());
			if (!(value is double))
			{
				return value;
			}
			double start = (double)value;
			value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[2], cell), mpu.Workbook().DateMode());
			if (!(value is double))
			{
				return value;
			}
			double end = (double)value;
			// Start must be at least 1 and no greater than end: start 3 with end 2 gives ErrorNum,
			// while start 1 with end 1 passes.
			if (start < 1d || start > end)
			{
				return ErrorValues.ErrorNum;
			}
			value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[3], cell), mpu.Workbook().DateMode());
			if (!(value is double))
			{
				return value;
			}
			double fourth = (double)value;
			double fifth = 0d;
			double type = 0d;
			// The nesting means a sixth argument is read only when a fifth exists; with four
			// arguments both fifth and type stay 0.
			if (count > 4)
			{
				value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[4], cell), mpu.Workbook().DateMode());
				if (!(value is double))
				{
					return value;
				}
				fifth = (double)value;
				if (count > 5)
				{
					value = FunctionArgumentConverter.ToCellValue(help((ParsedThing)p.List()[5], cell), mpu.Workbook().DateMode());
					if (!(value is double))
					{
						return value;
					}
					type = (double)value;
				}
			}
			// Only a negative type is rejected here, so a value such as 0.5 reaches Cumulative.
			if (type < 0d)
			{
				return ErrorValues.ErrorNum;
			}
			return FinancialFunctions.Cumulative(first, start, end, fourth, fifth, type);
		}

		/// <summary>
		/// When the first argument is an array of rows, its first element is the target and the
		/// remaining values form the series. A scalar first argument never produces a computed
		/// result, only an error.
		/// </summary>
		private object SeriesFunction(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			if (value is Array)
			{
				Array rows = (Array)value;
				object item = rows.GetValue(0);
				if (!(item is Array))
				{
					return ErrorValues.ErrorNum;
				}
				object first = FunctionArgumentConverter.ToCellValue(((Array)item).GetValue(0), mpu.Workbook().DateMode());
				if (!(first is double))
				{
					return first;
				}
				double target = (double)first;
				ArrayList numbers = new ArrayList();
				// With a single row, the series is the rest of that row and any non-number ends
				// the call. Example: {{5, 1, 2, 3}} gives target 5 and series 1, 2, 3.
				if (rows.Length <= 1)
				{
					Array row = (Array)rows.GetValue(0);
					for (int i = 1; i < row.Length; i++)
					{
						object cellValue = row.GetValue(i);
						if (cellValue == null)
						{
							continue;
						}
						cellValue = FunctionArgumentConverter.ToCellValue(cellValue, mpu.Workbook().DateMode());
						if (!(cellValue is double))
						{
							return cellValue;
						}
						numbers.Add(cellValue);
					}
				}
				else
				{
					// With several rows, the series is the first column of every row after the
					// first; strings and booleans are skipped and only errors end the call.
					for (int i = 1; i < rows.Length; i++)
					{
						Array row = rows.GetValue(i) as Array;
						if (row == null)
						{
							continue;
						}
						object cellValue = row.GetValue(0);
						if (cellValue == null)
						{
							continue;
						}
						if (cellValue is ErrorValues)
						{
							return cellValue;
						}
						switch (Type.GetTypeCode(cellValue.GetType()))
						{
							case TypeCode.Double:
								numbers.Add(cellValue);
								break;
							case TypeCode.DateTime:
								// Dates become serial numbers under the workbook's date mode, so
								// they can mix with plain doubles.
								numbers.Add((object)DateBase1904Convertor.ToOADate((DateTime)cellValue, mpu.Workbook().DateMode()));
								break;
						}
					}
				}
				if (numbers.Count < 1)
				{
					return ErrorValues.ErrorNum;
				}
				// The list holds only boxed doubles, which lets ToArray build a double[].
				double[] series = (double[])numbers.ToArray(typeof(double));
				// The default tolerance is 0.1. A second argument replaces it only when it
				// evaluates to a double; an error there is ignored.
				double tolerance = 0.1;
				if (p.List().Count > 1)
				{
					value = help((ParsedThing)p.List()[1], cell);
					if (value is double)
					{
						tolerance = (double)value;
					}
				}
				return new SeriesCalculator().Compute(target, series, tolerance);
			}
			if (value is ErrorValues)
			{
				return value;
			}
			if (!(value is double))
			{
				return ErrorValues.ErrorValue;
			}
			if (p.List().Count <= 1)
			{
				return ErrorValues.ErrorNum;
			}
			value = help((ParsedThing)p.List()[1], cell);
			if (!(value is double))
			{
				return value is ErrorValues ? value : ErrorValues.ErrorValue;
			}
			return (double)value + 1d <= double.Epsilon ? ErrorValues.ErrorValue : ErrorValues.ErrorNum;
		}

		/// <summary>
		/// An error value or a jagged array is passed to ErrorTests; any other value, such as a
		/// number or a string, gives false.
		/// </summary>
		private object ISERROR(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			if (value is ErrorValues)
			{
				return ErrorTests.IsError((ErrorValues)value);
			}
			if (value is object[][])
			{
				return ErrorTests.IsError((object[][])value);
			}
			return false;
		}

		/// <summary>
		/// The second argument is evaluated only when the first yields one of the listed errors.
		/// Any other value, including an array, is returned unchanged.
		/// </summary>
		private object IFERROR(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			if (value is ErrorValues)
			{
				switch ((ErrorValues)value)
				{
					case ErrorValues.ErrorNull:
					case ErrorValues.ErrorNA:
					case ErrorValues.ErrorDiv0:
					case ErrorValues.ErrorRef:
					case ErrorValues.ErrorNum:
					case ErrorValues.ErrorName:
					case ErrorValues.ErrorValue:
						return help((ParsedThing)p.List()[1], cell);
				}
			}
			return value;
		}

		private object ISERR(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			if (value is Array)
			{
				return true;
			}
			if (value is ErrorValues)
			{
				switch ((ErrorValues)value)
				{
					case ErrorValues.ErrorNull:
					case ErrorValues.ErrorDiv0:
					case ErrorValues.ErrorRef:
					case ErrorValues.ErrorNum:
					case ErrorValues.ErrorName:
					case ErrorValues.ErrorValue:
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only for ErrorNA; every other error and every non-error value give false.
		/// </summary>
		private object ISNA(ParsedThing p, CalcCell cell)
		{
			ParsedThing parsedThing = (ParsedThing)p.List()[0];
			object value = help(parsedThing, cell);
			if (value is ErrorValues)
			{
				return (ErrorValues)value == ErrorValues.ErrorNA;
			}
			return false;
		}

		/// <summary>
		/// Arrays are handled by ArrayFunctions.IsNumber. A scalar date counts as a number, but a
		/// string of digits does not.
		/// </summary>
		private object ISNUMBER(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			if (value == null)
			{
				return false;
			}
			if (value is Array)
			{
				return ArrayFunctions.IsNumber(value);
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Double:
				case TypeCode.DateTime:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Decides from the first token byte of the argument rather than its value. One token
		/// evaluates the argument, another returns the count of its sub-nodes as an int, and all
		/// others give 1.
		/// </summary>
		private object AREAS(ParsedThing p, CalcCell cell)
		{
			ParsedThing argument = (ParsedThing)p.List()[0];
			byte token = argument.Bytes()[0];
			if (token == 17)
			{
				return help(argument, cell);
			}
			if (token == 21)
			{
				return argument.List().Count;
			}
			return 1d;
		}

		/// <summary>
		/// The test is chosen by the name stored in the call node; an unrecognised name yields
		/// null.
		/// </summary>
		private object IsOfType(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			switch (p.Value())
			{
				// Errors pass through, an empty value is false, and only a bool is true.
				case "binary":
					if (value is ErrorValues)
					{
						return value;
					}
					if (value == null)
					{
						return false;
					}
					return value is bool;
				case "boolean":
					return TypeTests.CheckBoolean(value);
				case "error":
					return TypeTests.CheckError(value);
				case "eval":
					return TypeTests.CheckBoolean(value, mpu.Workbook().DateMode());
				case "int":
					return TypeTests.CheckError(value, mpu.Workbook().DateMode());
				case "number":
					return TypeTests.CheckNumber(value);
				case "string":
					return TypeTests.CheckNumber(value, mpu.Workbook().DateMode());
				case "undef":
					return TypeTests.CheckUndefined(value);
				default:
					return null;
			}
		}

		/// <summary>
		/// Without token bytes, the result follows the evaluated value: null is false and a
		/// RangeReference is true. Other values compare the argument's text with a fixed string.
		/// With tokens, the first byte picks a fixed answer, a name lookup or an evaluation.
		/// </summary>
		private object ISREF(ParsedThing p, CalcCell cell)
		{
			ParsedThing argument = (ParsedThing)p.List()[0];
			byte[] tokens = argument.Bytes();
			if (tokens == null || tokens.Length == 0)
			{
				object value = help(argument, cell);
				if (value == null)
				{
					return false;
				}
				if (value is string)
				{
					return argument.Value() == RecordTableEnumerator.b("", 1);
				}
				if (value is RangeReference)
				{
					return true;
				}
				return argument.Value() == RecordTableEnumerator.b("", 1);
			}
			switch (tokens[0])
			{
				case 36:
				case 37:
				case 44:
				case 45:
				case 58:
				case 59:
				case 68:
				case 69:
				case 76:
				case 77:
				case 90:
				case 91:
				case 100:
				case 101:
				case 108:
				case 109:
				case 122:
				case 123:
					return true;
				case 22:
				case 23:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 64:
				case 96:
					return false;
				case 35:
				case 67:
				case 99:
					{
						// The names count is checked first, so a workbook with no names gives
						// false without reading the index.
						if (mpu.Book().Names().Count == 0)
						{
							return false;
						}
						// The two bytes after the token are a 1-based name index, so stored 3
						// reads the name at position 2.
						ushort index = BitConverter.ToUInt16(tokens, 1);
						NameRecord name = mpu.Book().Names().GetName(index - 1);
						return name.GetRange(0, 0, false) != null;
					}
				default:
					{
						// Only a RangeReference result counts as a reference.
						object result = help(argument, cell);
						return result is RangeReference;
					}
			}
		}

		private object ISBLANK(ParsedThing p, CalcCell cell)
		{
			ParsedThing parsedThing = (ParsedThing)p.List()[0];
			object value = help(parsedThing, cell);
			// Only a null evaluation counts as blank; an empty string is not null and gives false.
			return value == null;
		}

		private object DATEVALUE(ParsedThing p, CalcCell cell)
		{
			object value = help((ParsedThing)p.List()[0], cell);
			// An empty argument gives 0 rather than an error, while a non-string value gives
			// ErrorValue.
			if (value == null)
			{
				return 0d;
			}
			if (value is ErrorValues)
			{
				return value;
			}
			if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
			{
				return ErrorValues.ErrorValue;
			}
			string text = (string)value;
			object result;
			try
			{
				// DateTime.Parse follows the current culture's date formats.
				DateTime date = DateTime.Parse(text);
				// Flooring drops the time of day: a date at noon with serial N.5 becomes N. A
				// serial at or below 0 gives ErrorValue.
				double serial = Math.Floor(DateBase1904Convertor.ToOADate(date, mpu.Workbook().DateMode()));
				if (serial <= 0d)
				{
					result = ErrorValues.ErrorValue;
				}
				else
				{
					result = serial;
				}
			}
			catch
			{
				result = ErrorValues.ErrorValue;
			}
			return result;
		}
	}
}
