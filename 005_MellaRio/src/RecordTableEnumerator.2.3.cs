/*
 * Evaluates a few text functions (case conversion, trimming, text-to-number) and resolves
 * structured table references to single cells or to rectangular blocks of numbers on the table's
 * sheet. Each function evaluates its first child node through Evaluate, then coerces the result,
 * passing FormulaError values through unchanged. EvaluateTableReference picks its behaviour from
 * the name of the function that encloses the reference node, looking the name up in a shared
 * static code table that is built on first use. Cell reads record a dependency through
 * AddDependency, and book-level data such as the 1904 date flag and book name come from the mrd
 * field.
 */
using System;
using System.Collections.Generic;
using FormulaParser;
using MellaRio.Core;
using MellaRio.Core.FormulaParsing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class RecordTableEnumerator
{
	/// <summary>
	/// Maps the enclosing function name to a case code used by EvaluateTableReference; it stays
	/// null until the first lookup fills it, and every later call reuses it.
	/// </summary>
	private static Dictionary<string, int> functionCodes;

	/// <summary>
	/// Evaluates the single argument and changes its case. Null becomes an empty string and errors
	/// pass through unchanged. Any other value is converted with ToString first, so the number 12.5
	/// with toUpper set gives "12.5".
	/// </summary>
	private object ConvertCase(IParseResult node, Cell cell, bool toUpper)
	{
		IParseResult argument = (IParseResult)node.GetChildren()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return "";
		}
		if (value is FormulaError)
		{
			return value;
		}
		if (!toUpper)
		{
			return value.ToString().ToLower();
		}
		return value.ToString().ToUpper();
	}

	/// <summary>
	/// Trims the argument's text. A null argument gives an empty string and an error passes through
	/// unchanged.
	/// </summary>
	private object EvaluateTrim(IParseResult node, Cell cell)
	{
		IParseResult argument = (IParseResult)node.GetChildren()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return "";
		}
		if (value is FormulaError)
		{
			return value;
		}
		// Array results are walked as an array of row arrays and trimmed in place, so the same
		// array object is returned with its non-null items replaced by trimmed strings; null rows
		// and null items are left as they are.
		if (value is Array)
		{
			Array rows = (Array)value;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				Array items = (Array)rows.GetValue(rowIndex);
				if (items == null)
				{
					continue;
				}
				for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
				{
					object item = items.GetValue(itemIndex);
					if (item != null)
					{
						items.SetValue(item.ToString().Trim(), itemIndex);
					}
				}
			}
			return rows;
		}
		// Scalars are first converted to text, and a conversion error is returned before trimming.
		value = ValueConverter.ToText(value);
		if (value is FormulaError)
		{
			return value;
		}
		return TextFunctions.Trim((string)value);
	}

	/// <summary>
	/// Converts the argument to a number. Null gives 0, a boolean gives #VALUE!, and any other
	/// non-string value, such as a double, is returned as is.
	/// </summary>
	private object EvaluateValue(IParseResult node, Cell cell)
	{
		IParseResult argument = (IParseResult)node.GetChildren()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return 0d;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return FormulaError.ValueError;
		}
		if (typeCode != TypeCode.String)
		{
			return value;
		}
		// Strips every occurrence of a fixed string from the text before parsing; text that is
		// empty after stripping is rejected.
		string text = value.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
		if (text == null || text == "")
		{
			return FormulaError.ValueError;
		}
		// If the parser hands back a string, the text could not be read as a value, so #VALUE! is
		// returned.
		value = BuiltInFunctions.ToValue(text, true);
		if (value is string)
		{
			return FormulaError.ValueError;
		}
		return value;
	}

	/// <summary>
	/// Resolves one table cell at (row, column) for a reference node. How the cell is returned
	/// depends on the enclosing function's name: a reference, a cell value, a constant, a position
	/// number, or a boolean. Most branches register the cell as a dependency of the evaluating
	/// cell.
	/// </summary>
	private object EvaluateTableReference(IParseResult node, ExcelTable table, Cell cell, int row, int column)
	{
		Cell target;
		object value;
		if (node != null && node.GetParent() != null)
		{
			string functionName = node.GetParent().GetName();
			if (functionName != null)
			{
				if (functionCodes == null)
				{
					Dictionary<string, int> codes = new Dictionary<string, int>(14);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 6);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 7);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 8);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 9);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 10);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 11);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 12);
					codes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 13);
					functionCodes = codes;
				}
				int functionCode;
				// Names missing from the table fall through to the generic lookup after the
				// switch.
				if (functionCodes.TryGetValue(functionName, out functionCode))
				{
					switch (functionCode)
					{
					case 0:
						// When the reference is the parent's second argument it is passed on as a
						// one-cell reference carrying only the sheet name; any other argument
						// position yields the cell's value, or null when the cell is blank.
						if (node.GetParent().GetChildren()[1] == node)
						{
							RangeReference reference = default(RangeReference);
							reference.Area.FirstRow = reference.Area.LastRow = row;
							reference.Area.FirstColumn = reference.Area.LastColumn = column;
							reference.SheetName = table.GetSheetName();
							return reference;
						}
						target = table.GetParentSheet().GetCell(row, column, false);
						AddDependency(cell, target);
						if (target.GetValueType() == CellValueType.Blank)
						{
							return null;
						}
						return GetCellValue(target);
					case 1:
						// Column index is zero-based, so column 2 yields 3.
						return (double)(column + 1);
					case 2:
					case 3:
						return 1d;
					case 4:
						// Unlike the other value branches, this one returns the cell value without
						// first checking for a blank cell.
						target = table.GetParentSheet().GetCell(row, column, false);
						AddDependency(cell, target);
						return GetCellValue(target);
					case 5:
					case 6:
						target = table.GetParentSheet().GetCell(row, column, false);
						AddDependency(cell, target);
						value = GetCellValue(target);
						// An empty cell counts as 0. Any non-empty value counts as 1 for one
						// specific parent name, while every other name counts 1 only for doubles.
						if (value == null)
						{
							return 0d;
						}
						if (node.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
						{
							return 1d;
						}
						if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
						{
							return 0d;
						}
						return 1d;
					case 7:
					case 8:
					{
						// This overload of GetCell is called without the false argument and may
						// return null, so a missing cell yields null before any dependency is
						// recorded.
						target = table.GetParentSheet().GetCell(row, column);
						if (target == null)
						{
							return null;
						}
						AddDependency(cell, target);
						value = GetCellValue(target);
						// For one specific parent name, every argument except the first keeps its
						// raw value. All other cases coerce the value to a boolean.
						if (node.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && node.GetParent().GetChildren()[0] != node)
						{
							return value;
						}
						if (value == null)
						{
							return false;
						}
						if (value is FormulaError)
						{
							return value;
						}
						TypeCode typeCode = Type.GetTypeCode(value.GetType());
						if (typeCode == TypeCode.Double)
						{
							double number = (double)value;
							// Since double.Epsilon is the smallest positive double, only an exact
							// zero (either sign) gives false; 0.0001 gives true.
							if (Math.Abs(number) < double.Epsilon)
							{
								return false;
							}
							return true;
						}
						if (typeCode == TypeCode.Boolean)
						{
							return (bool)value;
						}
						// Text is compared in upper case against two fixed strings for true and
						// false; anything else yields null.
						string text = value.ToString().ToUpper();
						if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
						{
							return true;
						}
						if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
						{
							return false;
						}
						return null;
					}
					case 9:
						// Row index is zero-based, so row 4 yields 5.
						return (double)(row + 1);
					case 10:
						target = table.GetParentSheet().GetCell(row, column, false);
						AddDependency(cell, target);
						if (target.GetValueType() == CellValueType.Blank)
						{
							return null;
						}
						return GetCellValue(target);
					case 11:
					case 12:
					{
						// Returns a full one-cell reference, including the book name and the
						// table, so the caller can keep working with the range.
						RangeReference reference = default(RangeReference);
						reference.Area.FirstRow = row;
						reference.Area.LastRow = row;
						reference.Area.FirstColumn = column;
						reference.Area.LastColumn = column;
						reference.BookName = mrd.GetOwner().GetBookName();
						reference.SheetName = table.GetSheetName();
						reference.Table = table;
						return reference;
					}
					case 13:
						// Same as code 0, except that the reference also carries the book name and
						// the table.
						if (node.GetParent().GetChildren()[1] == node)
						{
							RangeReference reference = default(RangeReference);
							reference.Area.FirstRow = row;
							reference.Area.LastRow = row;
							reference.Area.FirstColumn = column;
							reference.Area.LastColumn = column;
							reference.SheetName = table.GetSheetName();
							reference.BookName = mrd.GetOwner().GetBookName();
							reference.Table = table;
							return reference;
						}
						target = table.GetParentSheet().GetCell(row, column, false);
						AddDependency(cell, target);
						if (target.GetValueType() == CellValueType.Blank)
						{
							return null;
						}
						return GetCellValue(target);
					}
				}
			}
			// Generic path for named functions: a blank cell reads as null instead of its stored
			// value.
			target = table.GetParentSheet().GetCell(row, column, false);
			AddDependency(cell, target);
			if (target.GetValueType() == CellValueType.Blank)
			{
				return null;
			}
			return GetCellValue(target);
		}
		// With no parent function, the cell value is returned directly with no blank check.
		target = table.GetParentSheet().GetCell(row, column, false);
		AddDependency(cell, target);
		value = GetCellValue(target);
		return value;
	}

	/// <summary>
	/// Builds a jagged double array sized to the range; for rows 3..4 and columns 1..2 it is 2x2,
	/// and cell (4,2) lands at [1][1]. Rows absent from the sheet stay at 0. The first disallowed
	/// entry ends the call with an error object instead of the array.
	/// </summary>
	private object GetNumberArray(IParseResult node, ExcelTable table, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool skipInvalid, bool skipEmpty)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			SheetRow sheetRow = table.GetParentSheet().GetRows().GetRow(rowIndex);
			if (sheetRow == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				Cell current = sheetRow.GetCell(columnIndex);
				if (current == null)
				{
					// A missing cell and a null value are treated alike: with skipEmpty they
					// become 0, otherwise #VALUE! is returned.
					if (!skipEmpty)
					{
						return FormulaError.ValueError;
					}
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				object value = GetCellValue(current);
				if (value == null)
				{
					if (!skipEmpty)
					{
						return FormulaError.ValueError;
					}
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				if (value is FormulaError)
				{
					// A cell error is returned as is unless skipInvalid turns it into 0.
					if (!skipInvalid)
					{
						return value;
					}
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					array[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
					break;
				case TypeCode.DateTime:
					// Dates become serial numbers in the book's date system, so the 1904 flag
					// shifts the result.
					array[rowIndex - firstRow][columnIndex - firstColumn] = DateSerial.FromDateTime((DateTime)value, mrd.GetBook().IsDate1904());
					break;
				default:
					// Text, booleans and other types fail with #VALUE! unless skipInvalid turns
					// them into 0.
					if (!skipInvalid)
					{
						return FormulaError.ValueError;
					}
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					break;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Variant with fixed rules: empty cells read as 0, and the first error found is returned.
	/// </summary>
	private object GetNumberArrayOrError(IParseResult node, ExcelTable table, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			SheetRow sheetRow = table.GetParentSheet().GetRows().GetRow(rowIndex);
			if (sheetRow == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				Cell current = sheetRow.GetCell(columnIndex);
				if (current == null)
				{
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				object value = GetCellValue(current);
				if (value == null)
				{
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				if (value is FormulaError)
				{
					return value;
				}
				// Types other than double and date are not assigned, so they keep the array's
				// default of 0 without raising an error.
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					array[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
					break;
				case TypeCode.DateTime:
					array[rowIndex - firstRow][columnIndex - firstColumn] = DateSerial.FromDateTime((DateTime)value, mrd.GetBook().IsDate1904());
					break;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Copies only double values. Everything else, including dates, text and errors, reads as 0, so
	/// this variant never returns an error object.
	/// </summary>
	private object GetDoubleArray(IParseResult node, ExcelTable table, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			SheetRow sheetRow = table.GetParentSheet().GetRows().GetRow(rowIndex);
			if (sheetRow == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				Cell current = sheetRow.GetCell(columnIndex);
				if (current == null)
				{
					continue;
				}
				object value = GetCellValue(current);
				if (value is double)
				{
					array[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
				}
				else
				{
					array[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
				}
			}
		}
		return array;
	}
}
