/*
 * Evaluates a formula node that refers to a rectangular cell range, and decides from the enclosing
 * function what that range becomes: a single cell's value, an aggregate computed here (MIN, MAX,
 * SUM, COUNT, AND, OR and others), a ViewState2 range descriptor handed back to the parent
 * function, or the values collected by GetRangeValues. EvaluateFunction first handles the
 * non-array single-cell case, records dependencies when enum712_0 holds its default value, and
 * puts the bounds in ascending order. It then switches on the parent node's name. CopyCellFrom
 * registers a dependency under the same enum712_0 condition. EvaluateNamedReference resolves a
 * defined name whose text parses as one cell address, shifting it for cells with shared
 * references, and then passes it to EvaluateReferenceFunction.
 */
using System;

internal partial class FormulaEvaluator
{
  /// <summary>
  /// Row and column bounds are zero-based, as ROW and COLUMN show by adding one. Each case either
  /// computes a result from the cells or chooses between returning a ViewState2 descriptor and
  /// calling GetRangeValues, depending on which argument of the parent this node is.
  /// </summary>
  private object EvaluateFunction(FormulaNode node, Worksheet4 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArrayFormula, bool checkIntersection)
  {
    // A shared-formula master cell is handled like an array formula, so its range is never reduced
    // to one cell and ROW returns a column of numbers.
    if (!isArrayFormula)
      isArrayFormula = cell != null && cell.IsSharedFormulaMaster();
    // When EvalHelper.smethod_0 accepts the node, the range is reduced to a single cell instead of
    // being evaluated whole.
    if (!isArrayFormula && EvalHelper.smethod_0(node, checkIntersection))
    {
      // With skipEvaluation set, the range's top-left corner is used directly and smethod_1 is not
      // consulted.
      if (this.skipEvaluation)
        return this.EvaluateReferenceFunction(node, sheet, cell, firstRow, firstColumn);
      // smethod_1 returns a row and column pair, or null; null makes the result the const_8 error.
      int[] intersection = EvalHelper.smethod_1(cell, firstRow, firstColumn, lastRow, lastColumn);
      if (intersection != null)
        return this.EvaluateReferenceFunction(node, sheet, cell, intersection[0], intersection[1]);
      return FormulaError.const_8;
    }
    Row2 row = null;
    bool isEmpty = true;
    double value = 0.0;
    // The bounds as written are kept before the swaps and clamps below, because LOOKUP's third
    // argument reports them unchanged.
    int originalLastRow = lastRow;
    int originalLastColumn = lastColumn;
    // Dependencies are registered with the bounds as written, before they are reordered.
    if (this.enum712_0 == default(ToggleState5))
      sheet.method_8().calcDependencies.method_4(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
    // Reversed bounds are swapped so the forward loops run at all; rows 9..3 become 3..9, and
    // without the swap every loop would run zero times.
    if (firstRow > lastRow)
    {
      int swap = firstRow;
      firstRow = lastRow;
      lastRow = swap;
    }
    if (firstColumn > lastColumn)
    {
      int swap = firstColumn;
      firstColumn = lastColumn;
      lastColumn = swap;
    }
    // A node with no parent function simply becomes its values.
    if (node.method_6() == null)
      return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
    string name = node.method_6().method_4();
    switch (name)
    {
      case "MIN":
      case "MAX":
        // Scanning stops at the row given by method_141(0), so a reference that extends far below
        // the data does not walk every empty row.
        for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
        {
          if (rowIndex > sheet.method_10().method_141(0))
            break;
          for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
          {
            Cell current = sheet.method_10().method_17((ushort) rowIndex, columnIndex);
            if (current != null)
            {
              object cellValue = this.method_214(current);
              if (cellValue != null)
              {
                // The first error met in row-major order is returned at once.
                if (cellValue is FormulaError)
                  return cellValue;
                // Dates are converted to numbers first; text and booleans are skipped. For cells
                // 3, "x" and 7, MAX gives 7 and MIN gives 3.
                if (cellValue is DateTime)
                  cellValue = ValueConverter.smethod_31(cellValue, this.Context.Options().method_1());
                if (cellValue is double)
                {
                  if (node.method_6().method_4() == "MAX")
                  {
                    if (isEmpty)
                    {
                      value = (double) cellValue;
                      isEmpty = false;
                    }
                    else if ((double) cellValue > value)
                      value = (double) cellValue;
                  }
                  else if (isEmpty)
                  {
                    value = (double) cellValue;
                    isEmpty = false;
                  }
                  else if ((double) cellValue < value)
                    value = (double) cellValue;
                }
              }
            }
          }
        }
        // With no numeric cell the result is null rather than 0.
        if (isEmpty)
          return null;
        return value;
      case "MINA":
      case "MAXA":
        for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
        {
          if (rowIndex > sheet.method_10().method_141(0))
            break;
          for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
          {
            Cell current = sheet.method_10().method_17((ushort) rowIndex, columnIndex);
            object cellValue;
            // MINA and MAXA convert every value through smethod_32, and a missing cell counts as
            // 0.0. For a missing cell and a cell holding 5, MINA gives 0 and MAXA gives 5.
            if (current != null)
            {
              cellValue = this.method_214(current);
              cellValue = ValueConverter.smethod_32(cellValue, this.Context.Options().method_1());
              if (cellValue is FormulaError)
                return cellValue;
            }
            else
              cellValue = 0.0;
            if (isEmpty)
            {
              value = (double) cellValue;
              isEmpty = false;
            }
            else if (node.method_6().method_4() == "MAXA")
            {
              if ((double) cellValue > value)
                value = (double) cellValue;
            }
            else if ((double) cellValue < value)
              value = (double) cellValue;
          }
        }
        // isEmpty stays true only when no cell position was visited, for example when firstRow
        // lies past method_141(0).
        if (isEmpty)
          return null;
        return value;
      case "FREQUENCY":
      case "LOGEST":
      case "RSQ":
      case "MCORRELS":
      case "REGRESSN":
      case "PEARSON":
        // These functions receive the range as a numeric grid built by BuildNumericGrid.
        return this.BuildNumericGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      // For the reference operators space, comma and colon, the range is passed on as a descriptor
      // so the operator can combine the bounds.
      case " ":
      case ",":
      case ":":
      {
        // Layout used by every descriptor below: int_0 first row, int_1 last row, int_2 first
        // column, int_3 last column, and Y set from sheet.method_127().
        ViewState2 range = default(ViewState2);
        range.struct80_0.int_0 = firstRow;
        range.struct80_0.int_1 = lastRow;
        range.struct80_0.int_2 = firstColumn;
        range.struct80_0.int_3 = lastColumn;
        range.Y = sheet.method_127();
        return range;
      }
      case "LINEST":
        return this.BuildNumericGridChecked(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
      case "ROWS":
        // The count is inclusive and uses the reordered bounds, so rows 2..6 and rows 6..2 both
        // give 5.
        return (double) (lastRow - firstRow + 1);
      case "COLUMNS":
        return (double) (lastColumn - firstColumn + 1);
      case "COLUMN":
        // Converts to one-based: column index 2 gives 3.
        return (double) (firstColumn + 1);
      case "SUMPRODUCT":
        return this.BuildNumericGridSkipping(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "IF":
        if (!isArrayFormula && !cell.IsSharedFormulaMaster())
        {
          // Outside array context, IF returns the values unless the first character of the
          // parent's method_10() text is 'B'.
          if (node.method_6().method_10()[0] != 'B')
            return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
          if (node.method_6().method_10()[0] == '"' && node.method_6().method_6() != null)
          {
            FormulaNode parent = node.method_6().method_6();
            if (parent.method_4() == "SUMIF")
            {
              if (parent.method_8()[1] != (object) node)
              {
                lastRow = sheet.method_10().method_141(0) < lastRow ? sheet.method_10().method_141(0) : lastRow;
                ViewState2 range = default(ViewState2);
                range.struct80_0.int_0 = firstRow;
                range.struct80_0.int_1 = lastRow;
                range.struct80_0.int_2 = firstColumn;
                range.struct80_0.int_3 = lastColumn;
                range.Y = sheet.method_127();
                return range;
              }
              return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
          }
          return FormulaError.const_8;
        }
        // In array context, or for a shared-formula master, IF always receives the values.
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "SUBTOTAL":
        // When this node is any argument of SUBTOTAL other than the first, it is passed as a
        // descriptor; the first argument is passed as values.
        if (node.method_6().method_8()[0] != (object) node)
        {
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_1 = lastRow;
          range.struct80_0.int_3 = lastColumn;
          range.Y = sheet.method_127();
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      // OR returns true at the first nonzero number or true value. A zero or false clears isEmpty,
      // and text is ignored. Cells 0 and "a" give false, while "a" alone gives null.
      case "OR":
        for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
        {
          for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
          {
            Cell current = sheet.method_10().method_17(rowIndex, columnIndex);
            if (current != null)
            {
              object cellValue = this.method_214(current);
              if (cellValue != null)
              {
                if (Type.GetTypeCode(cellValue.GetType()) == TypeCode.Double)
                {
                  value = (double) cellValue;
                  // double.Epsilon is the smallest positive double, so any value other than
                  // exactly zero counts as true.
                  if (Math.Abs(value) >= double.Epsilon)
                    return true;
                  isEmpty = false;
                }
                if (Type.GetTypeCode(cellValue.GetType()) == TypeCode.Boolean)
                {
                  if ((bool) cellValue)
                    return true;
                  isEmpty = false;
                }
              }
            }
          }
        }
        if (!isEmpty)
          return false;
        return null;
      // AND mirrors OR: the first zero or false returns false, and with no number or boolean in
      // the range the result is null.
      case "AND":
        for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
        {
          for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
          {
            Cell current = sheet.method_10().method_17(rowIndex, columnIndex);
            if (current != null)
            {
              object cellValue = this.method_214(current);
              if (cellValue != null)
              {
                if (Type.GetTypeCode(cellValue.GetType()) == TypeCode.Double)
                {
                  value = (double) cellValue;
                  if (Math.Abs(value) < double.Epsilon)
                    return false;
                  isEmpty = false;
                }
                if (Type.GetTypeCode(cellValue.GetType()) == TypeCode.Boolean)
                {
                  if (!(bool) cellValue)
                    return false;
                  isEmpty = false;
                }
              }
            }
          }
        }
        if (!isEmpty)
          return true;
        return null;
      case "GETPIVOTDATA":
        // As GETPIVOTDATA's second argument, the descriptor also carries the sheet in Bounds.
        if (node.method_6().method_8()[1] == (object) node)
        {
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_1 = lastRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_3 = lastColumn;
          range.Y = sheet.method_127();
          range.Bounds = sheet;
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "ROW":
        // A shared-formula master gets one row number per row as a one-column jagged array; rows
        // 2..4 give {{3},{4},{5}}.
        if (cell != null && cell.IsSharedFormulaMaster())
        {
          object[][] rowNumbers = new object[lastRow - firstRow + 1][];
          for (int index = 0; index < rowNumbers.Length; ++index)
            rowNumbers[index] = new object[1]
            {
              (double) (firstRow + index + 1)
            };
          return rowNumbers;
        }
        return (double) (firstRow + 1);
      case "SMALL":
        // lastRow is limited to method_141(0) before SMALL's values are collected.
        if (lastRow > sheet.method_10().method_141(0))
          lastRow = (ushort) sheet.method_10().method_141(0);
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "MATCH":
      case "VLOOKUP":
      case "HLOOKUP":
        // As the second argument of MATCH, VLOOKUP or HLOOKUP, the range is passed as a
        // descriptor; any other argument is passed as values.
        if (node.method_6().method_8()[1] == (object) node)
        {
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_1 = lastRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_3 = lastColumn;
          range.Y = sheet.method_127();
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "COUNTIF":
      case "SUMIF":
      case "AVERAGEIF":
        // Every argument except the second is clamped and passed as a descriptor. With lastRow
        // 1048575 and method_141(0) equal to 120, the descriptor ends at row 120.
        if (node.method_6().method_8()[1] != (object) node)
        {
          lastRow = sheet.method_10().method_141(0) < lastRow ? sheet.method_10().method_141(0) : lastRow;
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_1 = lastRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_3 = lastColumn;
          range.Y = sheet.method_127();
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "LOOKUP":
        // The Count check guards the index, because LOOKUP may have only two arguments. The
        // descriptor uses the last row and column as written, not the swapped values.
        if (node.method_6().method_8().Count > 2 && node.method_6().method_8()[2] == (object) node)
        {
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_1 = originalLastRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_3 = originalLastColumn;
          range.Y = sheet.method_127();
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "COUNTIFS":
      case "_xlfn.SUMIFS":
      case "_xlfn.COUNTIFS":
      case "SUMIFS":
      {
        // Every argument of these functions, under both the plain and the _xlfn-prefixed names,
        // becomes a clamped descriptor.
        lastRow = sheet.method_10().method_141(0) < lastRow ? sheet.method_10().method_141(0) : lastRow;
        ViewState2 range = default(ViewState2);
        range.struct80_0.int_0 = firstRow;
        range.struct80_0.int_1 = lastRow;
        range.struct80_0.int_2 = firstColumn;
        range.struct80_0.int_3 = lastColumn;
        range.Y = sheet.method_127();
        return range;
      }
      case "SUM":
      case "AVERAGE":
      {
        double sum = 0.0;
        int count = 0;
        RowCollection rows = sheet.method_10().method_7();
        // Only stored rows are walked: FindRowInRange gives the collection position of the first
        // row within the range, or -1, and the loop below continues through later positions until
        // a row's int_1 passes lastRow.
        int rowIndex = rows.FindRowInRange(firstRow, lastRow);
        if (rowIndex != -1)
        {
          for (; rowIndex < rows.Count; ++rowIndex)
          {
            row = rows.GetRowAt(rowIndex);
            if (row.int_1 > lastRow)
              break;
            for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
            {
              Cell current = row.method_18(columnIndex);
              if (current != null)
              {
                object cellValue = this.method_214(current);
                if (cellValue != null)
                {
                  if (cellValue is FormulaError)
                    return cellValue;
                  // Numbers and dates are added; a date is first converted by
                  // DateConverter.smethod_15. Other types are ignored.
                  switch (Type.GetTypeCode(cellValue.GetType()))
                  {
                    case TypeCode.Double:
                      sum += (double) cellValue;
                      // Only AVERAGE counts values; for SUM, isEmpty stays true and is not
                      // checked.
                      if (node.method_6().method_4() == "AVERAGE")
                      {
                        ++count;
                        isEmpty = false;
                      }
                      break;
                    case TypeCode.DateTime:
                      value = DateConverter.smethod_15((DateTime) cellValue, this.Context.Options().method_1());
                      sum += value;
                      if (node.method_6().method_4() == "AVERAGE")
                      {
                        ++count;
                        isEmpty = false;
                      }
                      break;
                  }
                }
              }
            }
          }
        }
        // AVERAGE still returns the sum, and stores count - 1 in cursor. For 2, 4 and 6 it returns
        // 12 and sets cursor to 2. With no numeric cell it returns null.
        if (node.method_6().method_4() == "AVERAGE")
        {
          if (isEmpty)
            return null;
          this.cursor = count - 1;
        }
        return sum;
      }
      case "INDEX":
        // Only INDEX's first argument becomes a descriptor.
        if (node.method_6().method_8()[0] == (object) node)
        {
          ViewState2 range = default(ViewState2);
          range.struct80_0.int_0 = firstRow;
          range.struct80_0.int_1 = lastRow;
          range.struct80_0.int_2 = firstColumn;
          range.struct80_0.int_3 = lastColumn;
          range.Y = sheet.method_127();
          return range;
        }
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
      case "OFFSET":
      {
        // The OFFSET descriptor also carries X from Sheets().method_52().
        ViewState2 range = default(ViewState2);
        range.struct80_0.int_0 = firstRow;
        range.struct80_0.int_1 = lastRow;
        range.struct80_0.int_2 = firstColumn;
        range.struct80_0.int_3 = lastColumn;
        range.Y = sheet.method_127();
        range.X = this.Context.Sheets().method_52();
        return range;
      }
      // A range argument to DATE or CONCATENATE yields the const_8 error.
      case "DATE":
        return FormulaError.const_8;
      case "CONCATENATE":
        return FormulaError.const_8;
      case "COUNT":
      case "COUNTA":
      {
        double count = 0.0;
        // COUNT and COUNTA clamp to method_140() rather than method_141(0).
        if (lastRow > sheet.method_10().method_140())
          lastRow = (ushort) sheet.method_10().method_140();
        for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
        {
          // FindRow returns null for rows that are not stored, and those rows are skipped.
          row = sheet.method_10().method_7().FindRow(rowIndex);
          if (row != null)
          {
            for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
            {
              Cell current = row.method_18(columnIndex);
              if (current != null)
              {
                object cellValue = this.method_214(current);
                if (cellValue != null)
                {
                  // COUNT counts only doubles, while COUNTA counts every non-null value, errors
                  // included. For 4, "a" and true, COUNT gives 1 and COUNTA gives 3.
                  if (node.method_6().method_4() == "COUNT")
                  {
                    if (Type.GetTypeCode(cellValue.GetType()) == TypeCode.Double)
                      ++count;
                  }
                  else
                    ++count;
                }
              }
            }
          }
        }
        return count;
      }
      default:
        return this.GetRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
    }
  }

  /// <summary>
  /// When enum712_0 holds its default value, the target cell is registered as depending on the
  /// source; the same condition as dependency recording in EvaluateFunction.
  /// </summary>
  internal void CopyCellFrom(Cell source, Cell target)
  {
    if (this.enum712_0 != default(ToggleState5))
      return;
    target.AddDependent(source);
  }

  /// <summary>
  /// Succeeds only under automatic calculation, when the name's text with '$' removed parses
  /// through smethod_37 into a row and column, and when the sheet index from method_16 lies in
  /// 0..Count-1; otherwise const_3 is returned.
  /// </summary>
  private object EvaluateNamedReference(CellFormula2 formula, FormulaNode node, Cell cell, int nameIndex)
  {
    if (this.Context.IsAutoCalc() && ValueConverter.smethod_37(formula.method_19().Replace("$", ""), out int row, out int column))
    {
      this.Context.Sheets().method_45().method_15(nameIndex);
      int sheetIndex = this.Context.Sheets().method_45().method_16(nameIndex);
      if (sheetIndex < this.Context.Sheets().Count && sheetIndex >= 0)
      {
        if (cell.HasSharedReferences())
        {
          // For cells with shared references, the master row is read as a UInt16 from formula
          // bytes 3 and 4, and the master column from byte 5.
          byte[] formulaBytes = cell.GetFormulaBytes();
          int masterRow = BitConverter.ToUInt16(formulaBytes, 3);
          int masterColumn = formulaBytes[5];
          // The row moves by the cell's offset from the master unless the text starts with '$'.
          // The column moves unless the last '$' is at position 0. For the text "B3" in a cell two
          // rows below its master, row becomes 2 + 2 = 4.
          if (formula.method_19().IndexOf('$') != 0)
            row += cell.GetRow() - masterRow;
          if (formula.method_19().LastIndexOf('$') != 0)
            column += cell.GetColumn() - masterColumn;
        }
        // The adjusted single cell is evaluated on the sheet that the name points to.
        return this.EvaluateReferenceFunction(node, this.Context.Sheets().method_35(sheetIndex), cell, row, column);
      }
    }
    return FormulaError.const_3;
  }
}
