/*
 * Methods of a formula evaluator that turn a node's argument, or a block of sheet cells, into a
 * value. FormatText, TrimArrayValues and ConvertOrDefault evaluate the node's first child through
 * EvaluateNode. Each passes an ErrorValue result on unchanged and maps a null result to a default.
 * ReadCellValue reads one cell for a reference node and picks its behaviour by the parent node's
 * name, using the shared table LookupTables2.FunctionIndex, which it builds on first use. The
 * three Build*Matrix methods copy a rectangle of cells into a jagged double array and differ in
 * how they treat errors, non-numbers and empty cells.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// A_2 picks the case: true upper-cases the text form of the evaluated value and false
	/// lower-cases it, so 12.5 becomes "12.5" either way. Both use the current culture. A null
	/// result becomes empty text.
	/// </summary>
	private object FormatText(FormulaNode A_0, CellValue8 A_1, bool A_2)
	{
		FormulaNode node = (FormulaNode)A_0.GetChildren()[0];
		object obj = EvaluateNode(node, A_1);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (A_2)
		{
			return obj.ToString().ToUpper();
		}
		return obj.ToString().ToLower();
	}

	/// <summary>
	/// A scalar is converted to text and trimmed. An array is read as an array of row arrays, and
	/// every non-null element is replaced in place by its trimmed string, so a number 3 becomes
	/// "3". The same array is returned.
	/// </summary>
	private object TrimArrayValues(FormulaNode A_0, CellValue8 A_1)
	{
		FormulaNode node = (FormulaNode)A_0.GetChildren()[0];
		object obj = EvaluateNode(node, A_1);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is System.Array))
		{
			obj = ValueConverter.ToText(obj);
			if (obj is ErrorValue)
			{
				return obj;
			}
			return StringConverter.TrimText((string)obj);
		}
		System.Array array = (System.Array)obj;
		for (int i = 0; i < array.Length; i++)
		{
			// Each outer element must itself be an array or be null; any other element makes this
			// cast throw InvalidCastException.
			System.Array array2 = (System.Array)array.GetValue(i);
			if (array2 == null)
			{
				continue;
			}
			for (int num = 0; num < array2.Length; num++)
			{
				object value = array2.GetValue(num);
				if (value != null)
				{
					array2.SetValue(value.ToString().Trim(), num);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Null becomes 0.0, a boolean becomes an error, text is cleaned and parsed, and any other
	/// value, such as a double, is returned unchanged.
	/// </summary>
	private object ConvertOrDefault(FormulaNode A_0, CellValue8 A_1)
	{
		FormulaNode node = (FormulaNode)A_0.GetChildren()[0];
		object obj = EvaluateNode(node, A_1);
		if (obj == null)
		{
			return 0.0;
		}
		System.TypeCode typeCode = System.Convert.GetTypeCode(obj);
		if (typeCode == System.TypeCode.Boolean)
		{
			return ErrorValue.Value;
		}
		if (typeCode == System.TypeCode.String)
		{
			// Replace with null as the new value removes every occurrence of the fixed substring
			// before parsing.
			string text = obj.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null);
			if (text == null)
			{
				return ErrorValue.Value;
			}
			if (text == "")
			{
				return ErrorValue.Value;
			}
			// ParseValue handing back a string means the text could not be converted to another
			// type, and that is reported as an error.
			object obj2 = NameValidator2.ParseValue(text, true);
			if (obj2 is string)
			{
				return ErrorValue.Value;
			}
			return obj2;
		}
		return obj;
	}

	/// <summary>
	/// A_3 is a zero-based row and A_4 a zero-based column; cases 1 and 9 add 1 to turn them into
	/// row and column numbers. A node with no parent gets a plain cell read, and that path returns
	/// ResolveValue even for a blank cell.
	/// </summary>
	private object ReadCellValue(FormulaNode A_0, WorkbookContext A_1, CellValue8 A_2, int A_3, int A_4)
	{
		int num = 3;
		CellValue8 cell;
		object obj;
		if (A_0 == null || A_0.GetParent() == null)
		{
			cell = A_1.GetCells().GetCell(A_3, A_4, false);
			Dispatch(A_2, cell);
			return ResolveValue(cell);
		}
		string text = A_0.GetParent().GetName();
		int value;
		if (text != null)
		{
			// The table is built once and kept in a static field, so later calls reuse it. It maps
			// fourteen keys to the values 0 through 13. Dictionary.Add throws if two keys are
			// equal.
			if (LookupTables2.FunctionIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 7);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 9);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 10);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 11);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 12);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 13);
				LookupTables2.FunctionIndex = dictionary;
			}
			if (LookupTables2.FunctionIndex.TryGetValue(text, out value))
			{
				switch (value)
				{
				// When this node is the parent's second child, a one-cell reference is returned
				// instead of the cell's value. Otherwise a blank cell gives null.
				case 0:
					if (A_0.GetParent().GetChildren()[1] == A_0)
					{
						RangeReference reference = default(RangeReference);
						reference.Range.FirstRow = A_3;
						reference.Range.LastRow = A_3;
						reference.Range.FirstColumn = A_4;
						reference.Range.LastColumn = A_4;
						reference.SheetIndex = A_1.GetSheetIndex();
						return reference;
					}
					cell = A_1.GetCells().GetCell(A_3, A_4, false);
					Dispatch(A_2, cell);
					if (cell.GetValueKind2() == CellKind4.Blank)
					{
						return null;
					}
					return ResolveValue(cell);
				// Gives the one-based column number without reading the cell: A_4 = 2 returns 3.0.
				case 1:
					return (double)(A_4 + 1);
				case 2:
				// Returns 1.0 without reading the cell or calling Dispatch.
				case 3:
					return 1.0;
				case 4:
					cell = A_1.GetCells().GetCell(A_3, A_4, false);
					Dispatch(A_2, cell);
					return ResolveValue(cell);
				// Null gives 0.0. For one particular parent name, any other value gives 1.0. For
				// the rest, 1.0 is returned only when the value is a double.
				case 5:
				case 6:
					cell = A_1.GetCells().GetCell(A_3, A_4, false);
					Dispatch(A_2, cell);
					obj = ResolveValue(cell);
					if (obj == null)
					{
						return 0.0;
					}
					if (A_0.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
					{
						return 1.0;
					}
					if (Type.GetTypeCode(obj.GetType()) != TypeCode.Double)
					{
						return 0.0;
					}
					return 1.0;
				// FindCell returning null ends the call with null before Dispatch runs. For one
				// parent name, any argument other than the first gets the raw value. Every other
				// case coerces the value to a boolean, or to null for text that matches neither
				// fixed string.
				case 7:
				case 8:
				{
					cell = A_1.GetCells().FindCell(A_3, A_4);
					if (cell == null)
					{
						return null;
					}
					Dispatch(A_2, cell);
					obj = ResolveValue(cell);
					if (A_0.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) && A_0.GetParent().GetChildren()[0] != A_0)
					{
						return obj;
					}
					if (obj == null)
					{
						return false;
					}
					if (obj is ErrorValue)
					{
						return obj;
					}
					TypeCode typeCode = Type.GetTypeCode(obj.GetType());
					if (typeCode == TypeCode.Double)
					{
						// double.Epsilon is the smallest positive double, so only 0 and -0 count
						// as false here; for example, 1e-300 gives true.
						if (Math.Abs((double)obj) < double.Epsilon)
						{
							return false;
						}
						return true;
					}
					if (typeCode == TypeCode.Boolean)
					{
						return (bool)obj;
					}
					// Text is compared upper-cased, so the match ignores letter case.
					string upper = obj.ToString().ToUpper();
					if (upper == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
					{
						return true;
					}
					if (upper == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
					{
						return false;
					}
					return null;
				}
				// Gives the one-based row number: A_3 = 0 returns 1.0.
				case 9:
					return (double)(A_3 + 1);
				case 10:
					cell = A_1.GetCells().GetCell(A_3, A_4, false);
					Dispatch(A_2, cell);
					if (cell.GetValueKind2() == CellKind4.Blank)
					{
						return null;
					}
					return ResolveValue(cell);
				// Returns a one-cell reference that carries the workbook source and the sheet,
				// without reading the cell or calling Dispatch.
				case 11:
				case 12:
				{
					RangeReference reference = default(RangeReference);
					reference.Range.FirstRow = A_3;
					reference.Range.LastRow = A_3;
					reference.Range.FirstColumn = A_4;
					reference.Range.LastColumn = A_4;
					reference.Source = Context.GetWorkbook().GetSource();
					reference.SheetIndex = A_1.GetSheetIndex();
					reference.Sheet = A_1;
					return reference;
				}
				// This is the reverse of case 0: any argument other than the second is read as a
				// value, and the second gets a reference that also carries the source and the
				// sheet.
				case 13:
				{
					if (A_0.GetParent().GetChildren()[1] != A_0)
					{
						cell = A_1.GetCells().GetCell(A_3, A_4, false);
						Dispatch(A_2, cell);
						if (cell.GetValueKind2() == CellKind4.Blank)
						{
							return null;
						}
						return ResolveValue(cell);
					}
					RangeReference reference = default(RangeReference);
					reference.Range.FirstRow = A_3;
					reference.Range.LastRow = A_3;
					reference.Range.FirstColumn = A_4;
					reference.Range.LastColumn = A_4;
					reference.SheetIndex = A_1.GetSheetIndex();
					reference.Source = Context.GetWorkbook().GetSource();
					reference.Sheet = A_1;
					return reference;
				}
				}
			}
		}
		// Names not in the table, and a parent with a null name, end here, where a blank cell
		// gives null.
		cell = A_1.GetCells().GetCell(A_3, A_4, false);
		Dispatch(A_2, cell);
		if (cell.GetValueKind2() == CellKind4.Blank)
		{
			return null;
		}
		return ResolveValue(cell);
	}

	/// <summary>
	/// A_3..A_4 and A_5..A_6 are inclusive row and column bounds, so rows 2..4 and columns 1..2
	/// give a 3x2 matrix. A_7 lets errors and non-numeric values become 0 instead of ending the
	/// call, and A_8 does the same for empty cells. The result is either double[][] or an error
	/// value.
	/// </summary>
	private object BuildValueMatrix(FormulaNode A_0, WorkbookContext A_1, CellValue8 A_2, int A_3, int A_4, int A_5, int A_6, bool A_7, bool A_8)
	{
		double[][] array = new double[A_4 - A_3 + 1][];
		for (int k = 0; k <= A_4 - A_3; k++)
		{
			array[k] = new double[A_6 - A_5 + 1];
		}
		for (int i = A_3; i <= A_4; i++)
		{
			CellInfo4 row = A_1.GetCells().GetRows().GetRow(i);
			// A missing row is skipped, so its entries stay 0 whatever A_8 is.
			if (row == null)
			{
				continue;
			}
			for (int j = A_5; j <= A_6; j++)
			{
				CellValue8 cell = row.GetCell(j);
				object obj = ((cell != null) ? ResolveValue(cell) : null);
				if (obj != null)
				{
					if (obj is ErrorValue)
					{
						if (!A_7)
						{
							return obj;
						}
						array[i - A_3][j - A_5] = 0.0;
						continue;
					}
					switch (System.Convert.GetTypeCode(obj))
					{
					case System.TypeCode.Double:
						array[i - A_3][j - A_5] = (double)obj;
						break;
					case System.TypeCode.DateTime:
						// Dates are stored as serial numbers under the workbook's 1904 date
						// setting.
						array[i - A_3][j - A_5] = DateConverter.ToSerialDate((System.DateTime)obj, Context.GetSettings().IsDate1904());
						break;
					// Decimal shares the default branch, so decimals, text and booleans are either
					// rejected or set to 0, depending on A_7.
					case System.TypeCode.Decimal:
					default:
						if (!A_7)
						{
							return ErrorValue.Value;
						}
						array[i - A_3][j - A_5] = 0.0;
						break;
					}
				}
				else
				{
					if (!A_8)
					{
						return ErrorValue.Value;
					}
					array[i - A_3][j - A_5] = 0.0;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// The first error value found ends the call. Doubles and dates are copied, and all other
	/// values and empty cells leave 0.
	/// </summary>
	private object BuildDoubleMatrix(FormulaNode A_0, WorkbookContext A_1, CellValue8 A_2, int A_3, int A_4, int A_5, int A_6)
	{
		double[][] array = new double[A_4 - A_3 + 1][];
		for (int k = 0; k <= A_4 - A_3; k++)
		{
			array[k] = new double[A_6 - A_5 + 1];
		}
		for (int i = A_3; i <= A_4; i++)
		{
			CellInfo4 row = A_1.GetCells().GetRows().GetRow(i);
			if (row == null)
			{
				continue;
			}
			for (int j = A_5; j <= A_6; j++)
			{
				CellValue8 cell = row.GetCell(j);
				object obj = ((cell != null) ? ResolveValue(cell) : null);
				if (obj != null)
				{
					if (obj is ErrorValue)
					{
						return obj;
					}
					switch (System.Convert.GetTypeCode(obj))
					{
					case System.TypeCode.Double:
						array[i - A_3][j - A_5] = (double)obj;
						break;
					case System.TypeCode.DateTime:
						array[i - A_3][j - A_5] = DateConverter.ToSerialDate((System.DateTime)obj, Context.GetSettings().IsDate1904());
						break;
					case System.TypeCode.Decimal:
						break;
					}
				}
				else
				{
					array[i - A_3][j - A_5] = 0.0;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Only doubles are copied. Every other value, including errors and dates, becomes 0, so this
	/// method never returns an error.
	/// </summary>
	private object BuildRowMatrix(FormulaNode A_0, WorkbookContext A_1, CellValue8 A_2, int A_3, int A_4, int A_5, int A_6)
	{
		double[][] array = new double[A_4 - A_3 + 1][];
		for (int k = 0; k <= A_4 - A_3; k++)
		{
			array[k] = new double[A_6 - A_5 + 1];
		}
		for (int i = A_3; i <= A_4; i++)
		{
			CellInfo4 row = A_1.GetCells().GetRows().GetRow(i);
			if (row == null)
			{
				continue;
			}
			for (int j = A_5; j <= A_6; j++)
			{
				CellValue8 cell = row.GetCell(j);
				object obj = ((cell != null) ? ResolveValue(cell) : null);
				if (obj is double)
				{
					array[i - A_3][j - A_5] = (double)obj;
				}
				else
				{
					array[i - A_3][j - A_5] = 0.0;
				}
			}
		}
		return array;
	}
}
