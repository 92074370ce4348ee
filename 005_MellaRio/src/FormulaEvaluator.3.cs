/*
 * Reads worksheet cells for formula evaluation, either as single values or as two-dimensional
 * grids. EvaluateReferenceFunction turns one cell reference into a value, a boolean, a count or a
 * ViewState2 reference, depending on the name of the function that encloses the reference node.
 * The BuildNumericGrid variants and the two range readers size a jagged array from the inclusive
 * row and column bounds and fill it through GetCellValue. InvokeCustomFunction evaluates its
 * argument nodes and passes them to a host reached through the Bounds of a reference argument.
 */
using System;
using System.Linq;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Resolves the single cell at (row, column) according to the parent node's function name. Most
	/// branches call CopyCellFrom with the formula cell before reading the target.
	/// </summary>
	private object EvaluateReferenceFunction(FormulaNode node, Worksheet4 sheet, Cell cell, int row, int column)
	{
	    if(node != null && node.GetParent() != null) {
	        string text;
	        switch((text = node.GetParent().GetName())) {
	            // One cell always spans one row and one column.
	            case "COLUMNS":
		            {
			            return 1.0;
		            }
	            case "ROWS":
		            {
			            return 1.0;
		            }
	            // Row and column are zero-based here and are returned one-based, so row 4 gives
	            // 5.0.
	            case "ROW":
		            {
			            return (double)(row + 1);
		            }
	            case "COLUMN":
		            {
			            return (double)(column + 1);
		            }
	            // FindCell is used instead of GetCell, so a cell with no record makes the result
	            // null.
	            case "OR":
	            case "IF":
		            {
			            Cell target = sheet.GetCellRecords().FindCell(row, column);
			            if(target == null) {
				            return null;
			            }
			            this.CopyCellFrom(cell, target);
			            object result = this.GetCellValue(target);
			            // For IF, only the condition (argument 0) is coerced to a boolean; the
			            // branch arguments get the raw cell value.
			            if(node.GetParent().GetName() == "IF" && node.GetParent().GetArguments()[0] != node) {
				            return result;
			            }
			            // A blank condition counts as false.
			            if(result == null) {
				            return false;
			            }
			            if(result is FormulaError) {
				            return result;
			            }
			            // Only zero reads as false, because no nonzero magnitude is below
			            // double.Epsilon: 0.0 gives false, and 2.5 or -1.0 gives true.
			            if(System.Type.GetTypeCode(result.GetType()) == System.TypeCode.Double) {
				            if(Math.Abs((double)result) < double.Epsilon) {
					            return false;
				            }
				            return true;
			            }
			            else {
				            // Text is matched case-insensitively through ToUpper, so "true" gives
				            // true. Any other text gives null rather than an error.
				            if(System.Type.GetTypeCode(result.GetType()) != System.TypeCode.Boolean) {
					            string key;
					            switch(key = result.ToString().ToUpper()) {
							        case "TRUE":
									    return true;
							        case "FALSE":
									    return false;
					            }
					            return null;
				            }
				            return (bool)result;
			            }
		            }
	            case "CELL":
		            {
			            // When the reference is CELL's second argument, the reference itself is
			            // returned instead of the cell's value.
			            if(node.GetParent().GetArguments()[1] == node) {
				            ViewState2 reference = default(ViewState2);
				            reference.Area.StartRow = row;
				            reference.Area.EndRow = row;
				            reference.Area.StartColumn = column;
				            reference.Area.EndColumn = column;
				            reference.Y = sheet.GetIndex();
				            return reference;
			            }
			            Cell target = sheet.GetCellRecords().GetCell(row, column, false);
			            this.CopyCellFrom(cell, target);
			            // Blank cells give null here rather than whatever GetCellValue would
			            // return for them.
			            if(target.GetValueKindInternal() == CellKind.Blank) {
				            return null;
			            }
			            object result = this.GetCellValue(target);
			            return result;
		            }
	            case "ISBLANK":
		            {
			            Cell target = sheet.GetCellRecords().GetCell(row, column, false);
			            this.CopyCellFrom(cell, target);
			            if(target.GetValueKindInternal() == CellKind.Blank) {
				            return null;
			            }
			            object result = this.GetCellValue(target);
			            return result;
		            }
	            case "COUNT":
	            case "COUNTA":
		            {
			            // GetCell is called with false, the same as most branches in this method.
			            Cell target = sheet.GetCellRecords().GetCell(row, column, false);
			            this.CopyCellFrom(cell, target);
			            object result = this.GetCellValue(target);
			            // A blank cell counts 0. Under COUNTA any other value counts 1. Under
			            // COUNT only a double counts, so text or a boolean gives 0.0.
			            if(result == null) {
				            return 0.0;
			            }
			            if(node.GetParent().GetName() == "COUNTA") {
				            return 1.0;
			            }
			            if(System.Type.GetTypeCode(result.GetType()) == System.TypeCode.Double) {
				            return 1.0;
			            }
			            return 0.0;
		            }
	            case ":":
	            case "OFFSET":
		            {
			            // The range operator and OFFSET need a reference, not a value. X is set
			            // from the book index, Y from the sheet index, and Bounds holds the sheet.
			            ViewState2 reference = default(ViewState2);
			            reference.Area.StartRow = row;
			            reference.Area.EndRow = row;
			            reference.Area.StartColumn = column;
			            reference.Area.EndColumn = column;
			            reference.X = this.Context.Sheets().GetBookIndex();
			            reference.Y = sheet.GetIndex();
			            reference.Bounds = sheet;
			            return reference;
		            }
	            case "GETPIVOTDATA":
		            {
			            // As with CELL, only the second argument is returned as a reference.
			            if(node.GetParent().GetArguments()[1] == node) {
				            ViewState2 reference = default(ViewState2);
				            reference.Area.StartRow = row;
				            reference.Area.EndRow = row;
				            reference.Area.StartColumn = column;
				            reference.Area.EndColumn = column;
				            reference.Y = sheet.GetIndex();
				            reference.X = this.Context.Sheets().GetBookIndex();
				            reference.Bounds = sheet;
				            return reference;
			            }
			            Cell target = sheet.GetCellRecords().GetCell(row, column, false);
			            this.CopyCellFrom(cell, target);
			            if(target.GetValueKindInternal() == CellKind.Blank) {
				            return null;
			            }
			            object result = this.GetCellValue(target);
			            return result;
		            }
	            case "CONCATENATE":
		            {
			            // Unlike the neighbouring branches, there is no Blank check, so a blank
			            // cell yields whatever GetCellValue returns.
			            Cell target = sheet.GetCellRecords().GetCell(row, column, false);
			            this.CopyCellFrom(cell, target);
			            object result = this.GetCellValue(target);
			            return result;
		            }
	        }
	        // Any other enclosing function gets the value, with null for a blank cell.
	        Cell other = sheet.GetCellRecords().GetCell(row, column, false);
	        this.CopyCellFrom(cell, other);
	        if(other.GetValueKindInternal() == CellKind.Blank) {
		        return null;
	        }
	        object otherResult = this.GetCellValue(other);
	        return otherResult;
	    }
        // A node with no parent reads the cell without the Blank check.
        Cell plain = sheet.GetCellRecords().GetCell(row, column, false);
        this.CopyCellFrom(cell, plain);
        object plainResult = this.GetCellValue(plain);
        return plainResult;
	}
	/// <summary>
	/// Produces a grid of (lastRow - firstRow + 1) by (lastColumn - firstColumn + 1) doubles; rows
	/// 2..4 with columns 0..1 give 3x2. Rows with no stored record are skipped and stay 0 even when
	/// allowBlanks is false.
	/// </summary>
	private object BuildNumericGridChecked(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreInvalid, bool allowBlanks)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for(int i = 0; i <= lastRow - firstRow; i++) {
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for(int j = firstRow; j <= lastRow; j++) {
			Row2 rowData = sheet.GetCellRecords().GetRows().FindRow(j);
			if(rowData != null) {
				for(int k = firstColumn; k <= lastColumn; k++) {
					Cell current = rowData.GetCell(k);
					if(current == null) {
						// With allowBlanks false, the first missing or null cell aborts the whole
						// grid with #VALUE.
						if(!allowBlanks) {
							return FormulaError.Value;
						}
						array[j - firstRow][k - firstColumn] = 0.0;
					}
					else {
						object obj = this.GetCellValue(current);
						if(obj == null) {
							if(!allowBlanks) {
								return FormulaError.Value;
							}
							array[j - firstRow][k - firstColumn] = 0.0;
						}
						else if(obj is FormulaError) {
							// With ignoreInvalid false, the first cell error is returned as the
							// result. Otherwise the cell counts as 0.
							if(!ignoreInvalid) {
								return obj;
							}
							array[j - firstRow][k - firstColumn] = 0.0;
						}
						else {
							switch(System.Type.GetTypeCode(obj.GetType()))
							{
							case System.TypeCode.DateTime:
								// Dates become serial numbers, and the workbook option picks
								// between the 1900 and 1904 date systems.
								array[j - firstRow][k - firstColumn] = DateConverter.ToSerial((DateTime)obj, this.Context.Options().UseDate1904());
								break;
							case System.TypeCode.Double:
								array[j - firstRow][k - firstColumn] = (double)obj;
								break;
							default:
								// Text and booleans fail the grid unless ignoreInvalid is set, in
								// which case the slot keeps its default 0.
								if(!ignoreInvalid) {
									return FormulaError.Value;
								}
								break;
							}
						}
					}
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Blanks and non-numeric values become 0, and the first cell error is returned in place of the
	/// grid.
	/// </summary>
	private object BuildNumericGridSkipping(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for(int i = 0; i <= lastRow - firstRow; i++) {
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for(int j = firstRow; j <= lastRow; j++) {
			Row2 rowData = sheet.GetCellRecords().GetRows().FindRow(j);
			if(rowData != null) {
				for(int k = firstColumn; k <= lastColumn; k++) {
					Cell current = rowData.GetCell(k);
					if(current == null) {
						array[j - firstRow][k - firstColumn] = 0.0;
					}
					else {
						object obj = this.GetCellValue(current);
						if(obj == null) {
							array[j - firstRow][k - firstColumn] = 0.0;
						}
						else if(obj is FormulaError) {
							return obj;
						}
						else {
							switch(System.Type.GetTypeCode(obj.GetType()))
							{
							case System.TypeCode.DateTime:
								array[j - firstRow][k - firstColumn] = DateConverter.ToSerial((DateTime)obj, this.Context.Options().UseDate1904());
								break;
							case System.TypeCode.Double:
								array[j - firstRow][k - firstColumn] = (double)obj;
								break;
							}
						}
					}
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Only double values are kept. Dates, text, booleans and errors all become 0, so this variant
	/// never returns an error.
	/// </summary>
	private object BuildNumericGrid(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for(int i = 0; i <= lastRow - firstRow; i++) {
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for(int j = firstRow; j <= lastRow; j++) {
			Row2 rowData = sheet.GetCellRecords().GetRows().FindRow(j);
			if(rowData != null) {
				for(int k = firstColumn; k <= lastColumn; k++) {
					Cell current = rowData.GetCell(k);
					if(current != null) {
						object obj = this.GetCellValue(current);
						if(!(obj is double)) {
							array[j - firstRow][k - firstColumn] = 0.0;
						}
						else {
							array[j - firstRow][k - firstColumn] = (double)obj;
						}
					}
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Returns either a jagged object array of raw cell values, with null where no cell exists, or
	/// one value taken by implicit intersection.
	/// </summary>
	internal object GetRangeValues(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// Intersection applies only under TYPE, for a multi-row range, when the formula cell is
		// known and is not a shared-formula master.
		bool flag = node.GetParent() != null && cell != null && !cell.IsSharedFormulaMaster() && node.GetParent().GetName() == "TYPE" && firstRow != lastRow;
		object result;
		if(flag) {
			// A range wider than one column cannot be intersected.
			if(firstColumn != lastColumn) {
				result = FormulaError.Value;
				return result;
			}
			// The formula cell's own row picks the cell. For range rows 3..7, a formula on row 5
			// reads (5, firstColumn); a formula on row 9 gets #VALUE.
			if(cell.GetRow() >= firstRow && cell.GetRow() <= lastRow) {
				result = this.EvaluateReferenceFunction(node, sheet, cell, cell.GetRow(), firstColumn);
				return result;
			}
			result = FormulaError.Value;
		}
		else {
			object[][] array = new object[lastRow - firstRow + 1][];
			for(int i = 0; i <= lastRow - firstRow; i++) {
				array[i] = new object[lastColumn - firstColumn + 1];
			}
			RowCollection rows = sheet.GetCellRecords().GetRows();
			// The loop walks stored rows by position from the first one inside the range. A -1
			// start skips the loop. It stops at the collection's end or at the first row past
			// lastRow, so it relies on rows being kept in ascending RowIndex order.
			for(int num = rows.FindRowInRange(firstRow, lastRow); num != -1; num++) {
				if(num >= rows.Count) {
					break;
				}
				Row2 rowData = rows.GetRowAt(num);
				int rowIndex = rowData.RowIndex;
				if(rowIndex > lastRow) {
					break;
				}
				for(int j = firstColumn; j <= lastColumn; j++) {
					Cell current = rowData.GetCell(j);
					if(current != null) {
						object obj = this.GetCellValue(current);
						array[rowIndex - firstRow][j - firstColumn] = obj;
					}
				}
			}
			result = array;
		}
		return result;
	}
	/// <summary>
	/// Clamps the range to the sheet's last used row before reading it. For example, rows
	/// 0..1048575 on a sheet whose last used row is 9 give a 10-row array.
	/// </summary>
	private object GetUsedRangeValues(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		int num = sheet.GetCellRecords().GetLastRowIndex();
		// On an empty sheet, -1 collapses the range to the single row lastRow.
		if(num == -1) {
			firstRow = lastRow;
		}
		else if(lastRow > num) {
			lastRow = num;
			// A range that starts below the last used row keeps one row instead of turning
			// negative in size.
			if(firstRow > lastRow) {
				lastRow = firstRow;
			}
		}
		object[][] array = new object[lastRow - firstRow + 1][];
		for(int i = 0; i <= lastRow - firstRow; i++) {
			array[i] = new object[lastColumn - firstColumn + 1];
		}
		for(int j = firstRow; j <= lastRow; j++) {
			Row2 rowData = sheet.GetCellRecords().GetRows().FindRow(j);
			if(rowData != null) {
				for(int k = firstColumn; k <= lastColumn; k++) {
					Cell current = rowData.GetCell(k);
					if(current != null) {
						object obj = this.GetCellValue(current);
						array[j - firstRow][k - firstColumn] = obj;
					}
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Argument 0 gives the function name through ToString, and argument 1 must evaluate to a
	/// ViewState2 reference. The remaining arguments are passed as an array of Count - 2 values;
	/// five arguments give three values.
	/// </summary>
	private object InvokeCustomFunction(FormulaNode node, Cell cell)
	{
		object obj = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if(obj == null) {
			return FormulaError.Value;
		}
		object obj2 = this.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if(!(obj2 is ViewState2)) {
			return FormulaError.Value;
		}
		object[] array = new object[node.GetArguments().Count - 2];
		for(int i = 2; i < node.GetArguments().Count; i++)
		{
			object obj3 = this.Evaluate((FormulaNode)node.GetArguments()[i], cell);
			// A null argument gives #VALUE, and the first error argument is returned unchanged
			// without calling the host.
			if(obj3 == null) {
				return FormulaError.Value;
			}
			if(obj3 is FormulaError) {
				return obj3;
			}
			array[i - 2] = obj3;
		}
		ViewState2 reference = (ViewState2)obj2;
		// The host is reached through the reference's Bounds and receives the top-left row and
		// column of its area.
		return reference.Bounds.GetFunctionHost().Invoke(reference.Area.StartRow, reference.Area.StartColumn, obj.ToString(), array);
	}
	/// <summary>
	/// Forwards to EvaluateFunction, always passing false as the final argument.
	/// </summary>
	private object EvaluateWithFlag(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag) {
		return this.EvaluateFunction(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
	}
}
