/*
 * Turns range text such as "Sheet!A1:B3" or a named range into a row-by-column array of cell
 * values for formula evaluation, and keeps the maps that tie each formula cell to the cells and
 * areas it reads. EvaluateReference splits off the sheet name, finds the bounds of each end of the
 * range, merges them, records the range as a precedent of the cell being evaluated, then serves
 * the array from a small cache or builds and caches it. ProcessingStack is shared state:
 * RegisterDependency and RegisterRange record something only when a SheetCell is on its top.
 * CellComments maps a dependent cell to what it reads, while CellValues and CellFormats map a read
 * cell or RangeArea back to its dependents. The control overrides set the window border styles and
 * refresh the view after a resize.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula;
using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms.Formula.Operations;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        #region Reference parser

        /// <summary>
        /// Enter the range reference expression as a string, return the cell values the string represents.
        /// </summary>
        internal object[,] EvaluateReference(string s, Worksheet2 w)
        {
            string sheetName = null, refStr = s, refStr1, refStr2;
            int sheetNameEndIndex;
            string[] refs;
            QuadValues startRange, endRange;
            int sRow, eRow, sCol, eCol, temp;

            // Empty or null input gives null. Parse failures give a 2x1 array whose [0,0] holds a
            // FormulaException and whose [1,0] stays null.
            if (s == null || s.Length == 0)
                return null;

            if (s[0] == '\'')
            {
                sheetNameEndIndex = s.IndexOf('\'', 1);
                // A quoted name needs a closing quote, then '!', then at least one character. For
                // "'Data'!A1:B2" the quote ends at index 5 and index 6 holds '!', so sheetName
                // becomes "Data" and refStr becomes "A1:B2".
                if (sheetNameEndIndex < 0 || s.Length < sheetNameEndIndex + 3 || s[sheetNameEndIndex + 1] != '!')
                {
                    object[,] errResult = new object[2, 1];
                    errResult[0, 0] = new FormulaException(FormulaErrorType.Name, Label.EMPTY);
                    return errResult;
                }

                sheetName = s.Substring(1, sheetNameEndIndex - 1); //Remove single quote mark.
                refStr = s.Substring(sheetNameEndIndex + 2);
            }
            else
            {
                // When the upper-cased text starts with Label.EMPTY, the result is an ErrRef
                // error, not a Name error.
                if (s.ToUpper().StartsWith(Label.EMPTY))
                {
                    object[,] errResult = new object[2, 1];
                    errResult[0, 0] = new FormulaException(FormulaErrorType.ErrRef, Label.EMPTY);
                    return errResult;
                }

                // "Data!A1:B2" splits at the first '!'. Text with no '!' is used whole, and the
                // cells are then read from the worksheet passed in.
                sheetNameEndIndex = s.IndexOf('!');
                if (sheetNameEndIndex >= 0)
                {
                    sheetName = s.Substring(0, sheetNameEndIndex);
                    refStr = s.Substring(sheetNameEndIndex + 1);
                }
            }

            // Exactly one ':' is accepted. "A1" gives one part and "A1:B2:C3" gives three, and
            // both return a Name error.
            refs = refStr.Split(':');
            if (refs.Length != 2)
            {
                object[,] errResult = new object[2, 1];
                errResult[0, 0] = new FormulaException(FormulaErrorType.Name, Label.EMPTY);
                return errResult;
            }

            refStr1 = refs[0];
            refStr2 = refs[1];

            startRange = new QuadValues();
            endRange = new QuadValues();

            CellReferenceConverter.ParseCellReference(refStr1, out sRow, out sCol);
            CellReferenceConverter.ParseCellReference(refStr2, out eRow, out eCol);

            startRange.SetFirstValue(sRow);
            startRange.SetThirdValue(sRow);
            startRange.SetFourthValue(sCol);
            startRange.SetSecondValue(sCol);

            endRange.SetFirstValue(eRow);
            endRange.SetThirdValue(eRow);
            endRange.SetFourthValue(eCol);
            endRange.SetSecondValue(eCol);

            // Parts that are not cell addresses are looked up as named ranges.
            if (sCol < 0 || sRow < 0)
                startRange = ResolveNamedRange(refStr1, out sheetName);

            // Each named-range lookup overwrites sheetName, so the sheet of the last resolved name
            // replaces any prefix given in the text.
            if (eCol < 0 || eRow < 0)
                endRange = ResolveNamedRange(refStr2, out sheetName);

            // The two ends are merged into a bounding box. Start row and start column take the
            // smaller first and third values, and end row and end column take the larger second
            // and fourth values. Named ranges (1,3,0,2) and (2,5,1,4) give rows 1 to 5 and columns
            // 0 to 4.
            sRow = startRange.GetFirstValue() > endRange.GetFirstValue() ? endRange.GetFirstValue() : startRange.GetFirstValue();
            eRow = startRange.GetSecondValue() > endRange.GetSecondValue() ? startRange.GetSecondValue() : endRange.GetSecondValue();
            sCol = startRange.GetThirdValue() > endRange.GetThirdValue() ? endRange.GetThirdValue() : startRange.GetThirdValue();
            eCol = startRange.GetFourthValue() > endRange.GetFourthValue() ? startRange.GetFourthValue() : endRange.GetFourthValue();

            // A missing sheet gives a Name error. Without a sheet name, the w passed in is kept.
            if (sheetName != null)
            {
                w = Worksheets[sheetName] as Worksheet2;
                if (w == null)
                {
                    object[,] errResult = new object[2, 1];
                    errResult[0, 0] = new FormulaException(FormulaErrorType.Name, Label.EMPTY);
                    return errResult;
                }
            }

            // The range is recorded as a precedent before the cache check, so a cache hit still
            // registers the dependency.
            RegisterRange(w, sRow, eRow, sCol, eCol);
            CellRangeKey rangeKey = new CellRangeKey(w, sRow, eRow, sCol, eCol);
            // The cache key uses the bounds before -1 is expanded. An entry equal to the key
            // returns its stored array, so later edits to those cells are not re-read here.
            foreach (CellRangeKey cached in CalculationQueue)
            {
                if (cached.Equals(rangeKey))
                    return cached.Cells;
            }

            // A column bound of -1 stands for every column, 0 to GetColumnCount()-1. The row check
            // below does the same for rows.
            if (sCol == -1 || eCol == -1)
            {
                sCol = 0;
                eCol = w.GetColumnCount() - 1;
            }

            if (sRow == -1 || eRow == -1)
            {
                sRow = 0;
                eRow = w.GetRowCount() - 1;
            }

            // Start is swapped with end where needed, so the array sizes below are positive.
            if (sCol > eCol)
            {
                temp = sCol;
                sCol = eCol;
                eCol = temp;
            }
            if (sRow > eRow)
            {
                temp = sRow;
                sRow = eRow;
                eRow = temp;
            }

            // The first index is always applied to row, the second index is always applied to column.
            object[,] bendResult = new object[eRow - sRow + 1, eCol - sCol + 1];

            // While the array sits on top of ProcessingStack, the per-cell lookups find no
            // SheetCell there, so RegisterDependency and RegisterRange record nothing for the
            // single cells. The range itself was already recorded.
            ProcessingStack.Push(bendResult);

            for (int row = sRow; row <= eRow; row++)
                for (int col = sCol; col <= eCol; col++)
                    bendResult[row - sRow, col - sCol] = ParseCellReferenceString(row, col, w);

            ProcessingStack.Pop();
            rangeKey.Cells = bendResult;
            CalculationQueue.Add(rangeKey);
            // The cache holds at most 10 ranges. The oldest entry, at index 0, is dropped first.
            if (CalculationQueue.Count > 10)
                CalculationQueue.RemoveAt(0);

            return bendResult;
        }

        /// <summary>
        /// Gets the bounds of the named range; returns null when any bound is negative.
        /// </summary>
        private QuadValues ResolveNamedRange(string s, out string sheetName)
        {
            int sRow, sCol, eRow, eCol;
            // The out bounds are packed as (startRow, endRow, startColumn, endColumn), the order
            // that EvaluateReference merges.
            INamedRange namedRange = NamedRangeStore[s];

            (namedRange as NamedRange).GetRangReferenceRang(out sheetName, out sRow,
                out sCol, out eRow, out eCol);

            if (sRow < 0 || sCol < 0 || eRow < 0 || eCol < 0)
                return null;

            return new QuadValues(sRow, eRow, sCol, eCol);
        }

        #endregion

        /// <summary>
        /// Records that the cell being evaluated depends on the given cell.
        /// </summary>
        internal void RegisterDependency(SheetCell cell)
        {
            // The top of the stack is the cell whose formula is being evaluated. Anything else,
            // such as a range array, means no dependency is recorded.
            object top = ProcessingStack.Peek();
            if (!(top is SheetCell))
                return;

            SheetCell dependent = (SheetCell)top;

            // Forward map: the dependent cell points to the list of cells and RangeAreas it reads.
            // The Contains checks keep each entry in each list once.
            ArrayList cellsList = (ArrayList)CellComments[dependent];
            if (cellsList == null)
            {
                cellsList = new ArrayList();
                CellComments.Add(dependent, cellsList);
            }
            if (!cellsList.Contains(cell))
                cellsList.Add(cell);

            // Reverse map for single cells: the read cell points to the cells that depend on it.
            ArrayList dependentsList = (ArrayList)CellValues[cell];
            if (dependentsList == null)
            {
                dependentsList = new ArrayList();
                CellValues.Add(cell, dependentsList);
            }
            if (!dependentsList.Contains(dependent))
                dependentsList.Add(dependent);
        }

        /// <summary>
        /// Removes every dependency recorded for the given cell.
        /// </summary>
        internal void UnregisterDependency(SheetCell cell)
        {
            if (cell == null)
                return;

            // Only this cell's role as a dependent is removed. Cells that read this cell stay
            // listed under it in CellValues.
            ArrayList precedents = (ArrayList)CellComments[cell];
            if (precedents != null)
            {
                foreach (object precedent in precedents)
                {
                    // A precedent can be a cell, listed in CellValues, or a RangeArea, listed in
                    // CellFormats. Both maps are checked, and lists left empty are removed with
                    // their key.
                    ArrayList dependentsList = (ArrayList)CellValues[precedent];
                    if (dependentsList != null)
                    {
                        dependentsList.Remove(cell);
                        if (dependentsList.Count == 0)
                            CellValues.Remove(precedent);
                    }

                    dependentsList = (ArrayList)CellFormats[precedent];
                    if (dependentsList != null)
                    {
                        dependentsList.Remove(cell);
                        if (dependentsList.Count == 0)
                            CellFormats.Remove(precedent);
                    }
                }
            }

            CellComments.Remove(cell);
        }

        /// <summary>
        /// Records that the cell being evaluated depends on the given range.
        /// </summary>
        internal void RegisterRange(Worksheet2 w, int startRow, int endRow, int startColumn, int endColumn)
        {
            object top = ProcessingStack.Peek();
            if (!(top is SheetCell))
                return;

            SheetCell dependent = (SheetCell)top;
            RangeArea area = null;
            bool found = false;

            // Range precedents share the dependent's list in CellComments with single-cell
            // precedents. Only RangeArea items are compared below.
            ArrayList areas = (ArrayList)CellComments[dependent];
            if (areas == null)
            {
                areas = new ArrayList();
                CellComments.Add(dependent, areas);
            }

            foreach (object item in areas)
            {
                if (item is RangeArea)
                {
                    area = (RangeArea)item;
                    if (RangeArea.IsSameArea(area, startRow, endRow, startColumn, endColumn))
                    {
                        found = true;
                        break;
                    }
                }
            }

            // An area with equal bounds is reused, so the same instance stays the key in
            // CellFormats. Otherwise a new one is added.
            if (!found)
            {
                area = new RangeArea(w, startRow, endRow, startColumn, endColumn);
                areas.Add(area);
            }

            // Reverse map for ranges: the area points to the cells whose formulas read it.
            ArrayList dependentsList = (ArrayList)CellFormats[area];
            if (dependentsList == null)
            {
                dependentsList = new ArrayList();
                CellFormats.Add(area, dependentsList);
            }
            if (!dependentsList.Contains(dependent))
                dependentsList.Add(dependent);
        }

        #region Overrides

        /// <summary>See <see cref="Control.CreateParams"/>.</summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                // Both border styles are cleared first, so at most one of them is set again by
                // frameBorderStyle.
                cp.ExStyle |= 0x10000;     // WS_EX_CONTROLPARENT
                cp.ExStyle &= ~0x200;      // WS_EX_CLIENTEDGE
                cp.Style &= ~0x800000;     // WS_BORDER

                // FixedSingle sets WS_BORDER, Fixed3D sets WS_EX_CLIENTEDGE, and any other value
                // leaves the window without a border.
                switch (frameBorderStyle)
                {
                    case System.Windows.Forms.BorderStyle.FixedSingle:
                        cp.Style |= 0x800000;
                        break;
                    case System.Windows.Forms.BorderStyle.Fixed3D:
                        cp.ExStyle |= 0x200;
                        break;
                }

                return cp;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Before a sheet exists, only the base resize handling runs.
            if (sheet == null)
            {
                return;
            }
            if (suggestionList != null)
            {
                suggestionList.Visible = false;
            }
            // After the suggestion list is hidden, a recalculation is flagged and a repaint is
            // queued.
            MarkRecalcPending();
            this.Invalidate();
        }

        #endregion
    }
}
