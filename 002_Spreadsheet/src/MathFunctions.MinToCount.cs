/*
 * Spreadsheet aggregate functions that take an argument list whose entries may be single values or
 * arrays, flatten one level of arrays, classify each value with
 * FormulaValueConverter.GetDataTypeAndValue and fold the numbers into a minimum, a median or a
 * count. A value typed Other is handed back unchanged as soon as it is met, so it replaces any
 * result. Evaluate picks one aggregate by a numeric code in its first argument and passes the
 * remaining arguments on. An empty argument list yields a CellValue FormulaException.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions {
	private object Min(ArrayList args, bool flag) {
		if (args.Count == 0) {
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 14));
		}
		double min = 0d;
		// The first flag lets the first number seen replace the 0 seed whatever its sign; if no
		// argument is a number, 0 is returned.
		bool first = true;
		foreach (object item in args) {
			if (item is Array) {
				foreach (object element in (Array)item) {
					DataType elementType;
					double elementValue;
					FormulaValueConverter.GetDataTypeAndValue(element, out elementType, out elementValue);
					if (elementType == DataType.Other) {
						return element;
					}
					if (elementType == DataType.Number && (min > elementValue || first)) {
						min = elementValue;
						first = false;
					}
				}
			} else {
				DataType itemType;
				double itemValue;
				FormulaValueConverter.GetDataTypeAndValue(item, out itemType, out itemValue);
				if (itemType == DataType.Other) {
					return item;
				}
				if (itemType == DataType.Number && (min > itemValue || first)) {
					min = itemValue;
					first = false;
				}
			}
		}
		// A NaN or infinite input can end up in min through the comparisons, so it is reported as
		// ErrNum instead of being returned.
		if (double.IsNaN(min) || double.IsInfinity(min)) {
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 14));
		}
		return min;
	}

	private object MinA(ArrayList args, bool flag) {
		if (args.Count == 0) {
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 1));
		}
		double min = 0d;
		bool first = true;
		foreach (object item in args) {
			if (item is Array) {
				foreach (object element in (Array)item) {
					DataType elementType;
					double elementValue;
					FormulaValueConverter.GetDataTypeAndValue(element, out elementType, out elementValue);
					if (elementType == DataType.Other) {
						return element;
					}
					// Booleans count as 1 or 0, and unlike Min every type but Other takes part,
					// using the value the converter supplied.
					if (elementType == DataType.Boolean) {
						elementValue = (bool)element ? 1 : 0;
					}
					if (min > elementValue || first) {
						min = elementValue;
						first = false;
					}
				}
			} else {
				DataType itemType;
				double itemValue;
				FormulaValueConverter.GetDataTypeAndValue(item, out itemType, out itemValue);
				if (itemType == DataType.Other) {
					return item;
				}
				if (itemType == DataType.Boolean) {
					itemValue = (bool)item ? 1 : 0;
				}
				if (min > itemValue || first) {
					min = itemValue;
					first = false;
				}
			}
		}
		if (double.IsNaN(min) || double.IsInfinity(min)) {
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 1));
		}
		return min;
	}

	private object Median(ArrayList args, bool flag) {
		if (args.Count == 0) {
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 5));
		}
		// Holds boxed doubles so that ArrayList.Sort compares them numerically.
		ArrayList numbers = new ArrayList();
		foreach (object item in args) {
			if (item is Array) {
				foreach (object element in (Array)item) {
					DataType elementType;
					double elementValue;
					FormulaValueConverter.GetDataTypeAndValue(element, out elementType, out elementValue);
					if (elementType == DataType.Other) {
						return element;
					}
					if (elementType == DataType.Number) {
						numbers.Add(elementValue);
					}
				}
			} else {
				DataType itemType;
				double itemValue;
				FormulaValueConverter.GetDataTypeAndValue(item, out itemType, out itemValue);
				if (itemType == DataType.Other) {
					return item;
				}
				if (itemType == DataType.Number) {
					numbers.Add(itemValue);
				}
			}
		}
		int count = numbers.Count;
		// Unlike Min, finding no numbers is an ErrNum error rather than 0.
		if (count == 0) {
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 5));
		}
		// Example: sorted 1, 3, 5, 7 has an even count of 4, so indexes 1 and 2 give (3 + 5) / 2 =
		// 4; for three values, index 1 is returned directly.
		numbers.Sort();
		if (count % 2 != 0) {
			return numbers[count / 2];
		}
		double lower = (double)numbers[count / 2 - 1];
		double upper = (double)numbers[count / 2];
		return (lower + upper) / 2d;
	}

	private object Evaluate(ArrayList args, bool flag) {
		if (args.Count < 2) {
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 11));
		}
		object function = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (function is FormulaException) {
			return function;
		}
		// If the code is a double, Convert.ToInt32 rounds to the nearest integer with ties to
		// even, so 4.5 selects 4 (Max) and 5.5 selects 6 (Product).
		int functionNumber = Convert.ToInt32(function);
		ArrayList values = new ArrayList();
		// Copies every argument after the code, so the chosen aggregate sees them as its whole
		// list; with exactly two arguments it receives one.
		values.AddRange((ICollection)args.GetRange(1, args.Count - 1));
		switch (functionNumber) {
		case 1:
			return Average(values, flag);
		case 2:
			return Count(values, flag);
		case 3:
			return CountNonEmptyText(values, flag);
		case 4:
			return Max(values, flag);
		case 5:
			return Min(values, flag);
		case 6:
			return Product(values, flag);
		case 9:
			return Sum(values, flag);
		// Codes 7 and 8, and any code outside 1 to 6 and 9, fall through to this CellValue error.
		default:
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 11));
		}
	}

	/// <summary>
	/// Counts only Number-typed values, giving 0 rather than an error when none are found, while
	/// still stopping at the first Other value.
	/// </summary>
	private object Count(ArrayList args, bool flag) {
		if (args.Count == 0) {
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 12));
		}
		int count = 0;
		foreach (object item in args) {
			if (item is Array) {
				foreach (object element in (Array)item) {
					DataType elementType;
					double elementValue;
					FormulaValueConverter.GetDataTypeAndValue(element, out elementType, out elementValue);
					if (elementType == DataType.Other) {
						return element;
					}
					if (elementType == DataType.Number) {
						count++;
					}
				}
			} else {
				DataType itemType;
				double itemValue;
				FormulaValueConverter.GetDataTypeAndValue(item, out itemType, out itemValue);
				if (itemType == DataType.Other) {
					return item;
				}
				if (itemType == DataType.Number) {
					count++;
				}
			}
		}
		return count;
	}
}
