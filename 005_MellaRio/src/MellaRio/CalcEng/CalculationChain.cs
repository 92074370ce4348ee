/*
 * Evaluates parsed formula node trees against workbook cells and keeps a small cache of cell
 * ranges that formulas read. Evaluate dispatches on node type to operand, operator and function
 * evaluators, and EvaluateOperator dispatches again on the first token byte; the reference
 * operators (union, range, intersection) call Evaluate on their children and hand the combined
 * area to EvaluateRange. The GetPrecedent overloads look up or create A2007Range entries in
 * cachedRanges and fill their Values from the sheet's row records. GetWorksheetLastRow keeps
 * per-sheet last rows in sheetLastRows, and Clear empties the range caches, resets cacheIndex and
 * drops the shared formula and the stored last rows.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;

namespace MellaRio.CalcEng
{
    internal partial class CalculationChain
    {
        internal CalculationChainElementCollection elements;
        internal bool isRunning;
        private bool makeCache;
        /// <summary>
        /// Ranges created by GetPrecedent, in insertion order; it never holds more than ten
        /// entries.
        /// </summary>
        private ArrayList cachedRanges;
        private Hashtable nodeTable;
        /// <summary>
        /// Per-sheet last row indexes filled by GetWorksheetLastRow; null until first use and set
        /// back to null by Clear.
        /// </summary>
        private int[] sheetLastRows;
        private SharedFormula sharedFormula;
        private int cacheIndex;
        internal Workbook workbook;
        private bool initialized;
        private System.Collections.Hashtable rangeTable;

        private int arrayDimensionSize;
        private System.Collections.ArrayList precedents = new System.Collections.ArrayList();
        #region methods

        #region internal

        internal CalculationChain(Workbook book)
        {
            this.workbook = book;

            this.cachedRanges = new ArrayList();
            this.nodeTable = new Hashtable();

            // Taken from the workbook's version once, when the chain is constructed.
            this.arrayDimensionSize = book.Version.GetTokenArrayDimensionSize();
        }

        /// <summary>
        /// Start building cache
        /// </summary>
        /// <param name="makeCache"></param>
        /// <param name="shrFormula"></param>
        internal void MakeCache(bool makeCache, SharedFormula shrFormula)
        {
            this.makeCache = makeCache;
            this.sharedFormula = shrFormula;
        }

        /// <summary>
        /// Clears the cached data.
        /// </summary>
        internal void Clear()
        {
            // rangeTable is not created by the constructor, so it can still be null here.
            if (this.rangeTable != null)
                this.rangeTable.Clear();
            cachedRanges.Clear();
            nodeTable.Clear();
            // makeCache is not reset here; only the cached data is discarded.
            this.sharedFormula = null;
            this.cacheIndex = 0;
            this.sheetLastRows = null;
        }

        /// <summary>
        /// Returns the cached last row of a worksheet.
        /// </summary>
        /// <param name="iSheet"></param>
        /// <returns></returns>
        internal int GetWorksheetLastRow(int iSheet)
        {
            int sheetCount = this.workbook.Worksheets.Count;
            // The table is rebuilt when it was never built, was cleared, or the worksheet count no
            // longer matches, so adding or removing a sheet refreshes every entry.
            if (this.sheetLastRows == null || this.sheetLastRows.Length != sheetCount)
            {
                this.sheetLastRows = new int[sheetCount];
                for (int i = 0; i < sheetCount; i++)
                {
                    this.sheetLastRows[i] = this.workbook.Worksheets[i].CellRecords.GetLastRow();
                    // A negative last row from GetLastRow is stored as 0, so callers always get a
                    // row index of zero or more.
                    if (this.sheetLastRows[i] < 0)
                        this.sheetLastRows[i] = 0;
                }
            }

            return this.sheetLastRows[iSheet];
        }

        /// <summary>
        /// Normalizes the row order of a reference, clips its end row to the sheet's last used row,
        /// then defers to the coordinate overload.
        /// </summary>
        internal A2007Range GetPrecedent(RangeInfo currentRange, bool cacheCall, bool loadValues,
                                      bool useCachedLastRow)
        {
            int sheetIndex = currentRange.WorksheetId;
            int rowFrom = currentRange.Area.FirstRow;
            int colFrom = currentRange.Area.FirstColumn;
            int rowEnd = currentRange.Area.LastRow;
            int colEnd = currentRange.Area.LastColumn;

            // Only the rows are swapped here; the columns are passed on in the order given.
            if (rowFrom > rowEnd)
            {
                int temp = rowFrom;
                rowFrom = rowEnd;
                rowEnd = temp;
            }

            int lastRow;
            // The cached value is computed once per sheet count, while the other branch asks the
            // row records again on every call.
            if (useCachedLastRow)
                lastRow = GetWorksheetLastRow(sheetIndex);
            else
                lastRow = workbook.Worksheets[sheetIndex].CellRecords.GetLastRow(0);

            // Clipping only happens when the last row lies inside the range: rows 0 to 1048575 on
            // a sheet whose last row is 49 become rows 0 to 49, but rows 100 to 200 on that sheet
            // are left unchanged because 49 is not above 100.
            if (rowEnd > lastRow && lastRow > rowFrom)
                rowEnd = lastRow;

            return GetPrecedent(sheetIndex, rowFrom, colFrom, rowEnd, colEnd, cacheCall, loadValues);
        }

        /// <summary>
        /// Returns the cached range for the given area, creating it when requested,
        /// and loads the cell values of the area.
        /// </summary>
        internal A2007Range GetPrecedent(int sheetId,
            int rowFrom,
            int colFrom,
            int rowEnd,
            int colEnd,
            bool cacheCall,
            bool loadValues)
        {
            A2007Range child = null;
            bool found = false;

            // Linear search for an entry with exactly the same sheet and bounds; a hit forces
            // loadValues to true, so a cached range always gets its values loaded.
            for (int i = 0; i < cachedRanges.Count; i++)
            {
                child = (A2007Range)cachedRanges[i];
                if (child.Sheet == sheetId &&
                    child.Column == colFrom &&
                    child.Row == rowFrom &&
                    child.EndRow == rowEnd &&
                    child.EndColumn == colEnd)
                {
                    found = true;
                    loadValues = true;
                    break;
                }
            }

            if (!found)
            {
                child = null;
                if (cacheCall)
                {
                    child = new A2007Range();
                    child.Sheet = sheetId;
                    child.Row = rowFrom;
                    child.Column = colFrom;
                    child.EndRow = rowEnd;
                    child.EndColumn = colEnd;

                    // When ten ranges are held, the oldest insertion is dropped; hits do not move
                    // an entry, so eviction follows insertion order, not use.
                    if (cachedRanges.Count >= 10)
                        cachedRanges.RemoveAt(0); //remove first item

                    cachedRanges.Add(child);
                }
            }

            // Values are loaded only once per range object, so after loading, a cached range keeps
            // returning the same values until Clear empties the cache.
            if (!loadValues || child.Values != null)
                return child;

            int rowCount = rowEnd - rowFrom + 1;
            int colCount = colEnd - colFrom + 1;
            // One inner array per row of the area; the first row is always allocated, and rows
            // with no row record stay null.
            object[][] values = new object[rowCount][];
            values[0] = new object[colCount];
            child.Values = values;

            RowCollection rows = workbook.Worksheets[sheetId].CellRecords.GetRows();
            // With no row record inside the area, the range keeps only the empty first row.
            int index = rows.FindFirstIndex(rowFrom, rowEnd);
            if (index == -1)
                return child;

            // The loop stops at the first row record past rowEnd, which assumes row records are
            // ordered by ascending row index.
            for (; index < rows.Count; index++)
            {
                RowRecord row = rows.GetRow(index);
                int rowIndex = row.GetRowIndex();
                if (rowIndex > rowEnd)
                    break;

                // Offset of the row within the area: with rowFrom 10, the record for row 12 goes
                // to values[2].
                int r = rowIndex - rowFrom;
                values[r] = new object[colCount];
                for (int c = 0; c < colCount; c++)
                {
                    CellRecord cell = row.GetCell(colFrom + c);
                    if (cell == null)
                        continue;

                    // Plain cells and formula cells in calculation state 2 give their value; any
                    // other formula cell is stored as the CellRecord itself.
                    if (!cell.HasFormula() || cell.GetCalculationState() == 2)
                        values[r][c] = cell.GetValue();
                    else
                        values[r][c] = cell;
                }
            }
            return child;
        }

        /// <summary>
        /// Evaluates a formula node in the context of a cell.
        /// </summary>
        internal object Evaluate(FormulaNode node, CellRecord cell)
        {
            object result = null;
            // For a shared formula the master cell is evaluated first when it is another cell, and
            // this cell's value is then read back.
            bool isShared = cell != null && cell.IsSharedFormula();

            if (isShared)
            {
                byte[] data = cell.GetData();
                // Reads the master row from bytes 3 and 4 as a UInt16 in machine byte order, and
                // the master column from byte 5 of the record data.
                ushort masterRow = BitConverter.ToUInt16(data, 3);
                byte masterColumn = data[5];

                // Skipped when this cell is the master itself, whose own node is evaluated below.
                if (masterRow != cell.GetRow() || masterColumn != cell.GetColumn())
                {
                    CellRecord master = cell.GetCells().GetCell(masterRow, masterColumn, false);
                    // State 0 evaluates the master, stores its result on the master and returns
                    // this cell's value; state 1 returns #N/A; state 2 returns this cell's value.
                    // Any other state, or state 0 without a master node, falls through to
                    // evaluating the given node.
                    switch (master.GetCalculationState())
                    {
                        case 0:
                            FormulaNode masterNode = workbook.Worksheets.GetFormulaNodes().GetNode(master);
                            if (masterNode != null)
                            {
                                result = Evaluate(masterNode, master);
                                FormulaUtil.SetCalculatedValue(result, master);
                                return cell.GetValue();
                            }
                            break;
                        case 1:
                            return Errors.NA;
                        case 2:
                            return cell.GetValue();
                    }
                }
            }

            // A null node is checked only after the shared formula handling, which can still
            // return a value for it.
            if (node == null)
                return null;

            // Node types other than the three handled here leave result null.
            switch (node.GetNodeType())
            {
                case FormulaNodeType.Operand:
                    result = EvaluateOperand(node, cell);
                    break;
                case FormulaNodeType.Operator:
                    result = EvaluateOperator(node, cell);
                    break;
                case FormulaNodeType.Function:
                case FormulaNodeType.VarFunction:
                    result = EvaluateFunction(node, cell);
                    break;
            }
            return result;
        }
        #endregion//internal

        #region private

        private object EvaluateOperator(FormulaNode node, CellRecord cell)
        {
            // The first byte of the token data selects the operator.
            byte token = node.GetTokenData()[0];
            switch (token)
            {
                case 3:  // addition
                case 18: // unary plus
                    return EvaluateAddition(node, cell);
                case 4:  // subtraction
                case 19: // unary minus
                    return EvaluateSubtraction(node, cell);
                case 5:
                    return EvaluateMultiplication(node, cell);
                case 6:
                    return EvaluateDivision(node, cell);
                case 7:
                    return EvaluatePower(node, cell);
                case 8:
                    return EvaluateConcatenation(node, cell);
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    // These six comparison tokens share one evaluator.
                    return EvaluateComparison(node, cell);
                case 15:
                    return EvaluateIntersection(node, cell);
                case 16:
                    return EvaluateUnion(node, cell);
                case 17:
                    return EvaluateRangeOperator(node, cell);
                case 20:
                    return EvaluatePercent(node, cell);
                case 21: // parentheses
                    // Parentheses add no operation; the single child is evaluated in their place.
                    FormulaNode inner = (FormulaNode)node.GetChildren()[0];
                    return Evaluate(inner, cell);
                // These three tokens are evaluated as operands although the node reached the
                // operator branch.
                case 36:
                case 68:
                case 100:
                    return EvaluateOperand(node, cell);
                // Unknown operator tokens evaluate to null.
                default:
                    return null;
            }
        }

        private object EvaluatePercent(FormulaNode node, CellRecord cell)
        {
            FormulaNode operand = (FormulaNode)node.GetChildren()[0];
            object value;

            // The operand is dispatched here by node type; a VarFunction operand falls to the
            // default case and yields null.
            switch (operand.GetNodeType())
            {
                case FormulaNodeType.Operand:
                    value = EvaluateOperand(operand, cell);
                    break;
                case FormulaNodeType.Operator:
                    value = EvaluateOperator(operand, cell);
                    break;
                case FormulaNodeType.Function:
                    value = EvaluateFunction(operand, cell);
                    break;
                default:
                    value = null;
                    break;
            }

            value = ValueConverter.ToNumber(value, workbook.Version.GetConversionOptions());
            // A value that converts to null counts as 0 and returns 0.
            if (value == null)
                return 0d;

            // A double is divided by 100, so 50 becomes 0.5; any other converted type returns
            // #VALUE!.
            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                return (double)value / 100d;

            return Errors.Value;
        }

        private object EvaluateUnion(FormulaNode node, CellRecord cell)
        {
            FormulaNode first = (FormulaNode)node.GetChildren()[0];
            FormulaNode second = (FormulaNode)node.GetChildren()[1];

            // An error in the first operand is returned at once and the second operand is not
            // evaluated.
            object firstValue = Evaluate(first, cell);
            if (firstValue is Errors)
                return firstValue;

            object secondValue = Evaluate(second, cell);
            if (secondValue is Errors)
                return secondValue;

            // Both operands are flattened into a single-row array, the first operand's items
            // before the second's, in the order AddValues appends them.
            ArrayList list = new ArrayList();
            ValueConverter.AddValues(list, firstValue);
            ValueConverter.AddValues(list, secondValue);

            object[][] values = new object[1][];
            values[0] = new object[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                values[0][i] = list[i];
            }
            return values;
        }

        private object EvaluateRangeOperator(FormulaNode node, CellRecord cell)
        {
            FormulaNode first = (FormulaNode)node.GetChildren()[0];
            FormulaNode second = (FormulaNode)node.GetChildren()[1];

            object firstValue = Evaluate(first, cell);
            if (firstValue is Errors)
                return firstValue;

            object secondValue = Evaluate(second, cell);
            if (secondValue is Errors)
                return secondValue;

            // With no cell, the range is treated as coming from a shared formula.
            bool isShared = cell == null ? true : cell.IsSharedFormula();

            // String operands must both be cell addresses; otherwise the result is null.
            if (firstValue is string)
            {
                if (!(secondValue is string))
                    return null;
                if (!AddressValidator.IsCellAddress((string)firstValue))
                    return null;
                if (!AddressValidator.IsCellAddress((string)secondValue))
                    return null;

                int rowFrom, colFrom, rowEnd, colEnd;
                AddressParser.Parse((string)firstValue, out rowFrom, out colFrom);
                AddressParser.Parse((string)secondValue, out rowEnd, out colEnd);

                // Bounds are normalized so that from is not greater than end: rows 7 and 3 become
                // rowFrom 3 and rowEnd 7, and the columns are handled the same way.
                if (rowFrom > rowEnd)
                {
                    int temp = rowEnd;
                    rowEnd = rowFrom;
                    rowFrom = temp;
                }
                if (colFrom > colEnd)
                {
                    int temp = colEnd;
                    colEnd = colFrom;
                    colFrom = temp;
                }

                // The worksheet comes from the evaluating cell, not from the operands.
                return EvaluateRange(node, cell.GetCells().GetWorksheet(), cell, rowFrom, rowEnd, colFrom, colEnd, isShared);
            }

            if (!(firstValue is RangeInfo))
                return null;
            if (!(secondValue is RangeInfo))
                return null;

            RangeInfo firstRange = (RangeInfo)firstValue;
            RangeInfo secondRange = (RangeInfo)secondValue;

            if (firstRange.WorksheetId != secondRange.WorksheetId)
                return Errors.Value;

            // The result is the bounding box of both areas: rows 0 to 1 and columns 0 to 1
            // combined with rows 2 to 3 and columns 2 to 3 give rows 0 to 3 and columns 0 to 3.
            int firstRow = firstRange.Area.FirstRow < secondRange.Area.FirstRow ? firstRange.Area.FirstRow : secondRange.Area.FirstRow;
            int firstColumn = firstRange.Area.FirstColumn < secondRange.Area.FirstColumn ? firstRange.Area.FirstColumn : secondRange.Area.FirstColumn;
            int lastRow = firstRange.Area.LastRow >= secondRange.Area.LastRow ? firstRange.Area.LastRow : secondRange.Area.LastRow;
            int lastColumn = firstRange.Area.LastColumn >= secondRange.Area.LastColumn ? firstRange.Area.LastColumn : secondRange.Area.LastColumn;

            // For a node with a parent whose name equals this looked-up string, only a count-like
            // result is returned instead of range values.
            if (node.GetParent() != null &&
                node.GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18))
            {
                // An inverted box yields #NULL!; otherwise the result is 1.
                if (lastColumn < firstColumn || lastRow < firstRow)
                    return Errors.Null;
                return 1d;
            }

            // With a cell the box is evaluated into values; without one, the box itself is
            // returned as a RangeInfo.
            if (cell != null)
                return EvaluateRange(node, workbook.Worksheets[firstRange.WorksheetId], cell, firstRow, lastRow, firstColumn, lastColumn, isShared);

            RangeInfo result = default(RangeInfo);
            result.WorksheetId = firstRange.WorksheetId;
            result.Area.FirstRow = firstRow;
            result.Area.FirstColumn = firstColumn;
            result.Area.LastRow = lastRow;
            result.Area.LastColumn = lastColumn;
            return result;
        }

        private object EvaluateIntersection(FormulaNode node, CellRecord cell)
        {
            FormulaNode first = (FormulaNode)node.GetChildren()[0];
            FormulaNode second = (FormulaNode)node.GetChildren()[1];

            object firstValue = Evaluate(first, cell);
            if (firstValue is Errors)
                return firstValue;

            object secondValue = Evaluate(second, cell);
            if (secondValue is Errors)
                return secondValue;

            // Intersection only works on two references; any other operand yields null, and
            // references on different sheets yield #VALUE!.
            if (!(firstValue is RangeInfo))
                return null;
            if (!(secondValue is RangeInfo))
                return null;

            RangeInfo firstRange = (RangeInfo)firstValue;
            RangeInfo secondRange = (RangeInfo)secondValue;

            if (firstRange.WorksheetId != secondRange.WorksheetId)
                return Errors.Value;

            object intersection = AreaHelper.Intersect(firstRange.Area, secondRange.Area);
            // Areas that do not overlap yield #NULL!.
            if (intersection == null)
                return Errors.Null;

            // As in the range operator, a named child node gets 1 instead of the values of the
            // intersection.
            if (node.GetParent() != null &&
                node.GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2))
                return 1d;

            CellArea area = (CellArea)intersection;
            // The shared flag is always false here, whatever the cell is.
            return EvaluateRange(node, workbook.Worksheets[firstRange.WorksheetId], cell, area.FirstRow, area.LastRow, area.FirstColumn, area.LastColumn, false);
        }
        #endregion//private

        #endregion//methods
    }
}
