/*
 * Keeps the spreadsheet control's scroll bars, suggestion drop-down and in-cell editor in step
 * with the sheet. UpdateScrollBars sizes each visible bar from how many default-sized columns or
 * rows fit in the grid area, clamps the bar's value and passes it to the sheet as first column or
 * top row, then repaints. UpdateSuggestionScroll does the same sizing but leaves values and the
 * sheet alone. Both clear the isRecalcPending flag that MarkRecalcPending sets. TrackSelectionDrag
 * runs its own message loop during a drag, auto-scrolling while the cursor is outside the given
 * bounds and stretching selectionRange from the active cell. The wheel handler, the
 * suggestion-list placement and TryEndCellEdit, which writes the editor text back to the active
 * cell and recalculates it, share the same bars, list and sheet.
 */
#region

using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        /// <summary>
        /// Runs until PeekMessage yields a message whose Flags equals endMessage. bounds is in
        /// client coordinates, since it is compared with the PointToClient result. Each pass pumps
        /// at most one message, moves each bar at most one step, and then updates the selection.
        /// </summary>
        private void TrackSelectionDrag(int endMessage, Rectangle bounds)
        {
            // The loop pumps Win32 messages; where user32 is missing (Mono on Linux) the drag does not scroll.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            // IsReadOnly stays true for the whole loop and is set back to false only after the
            // loop exits. Capturing the mouse keeps mouse input coming to this window while the
            // cursor is outside it.
            IsReadOnly = true;
            SetCapture(Handle);
            NativeMessage msg = new NativeMessage();
            // Flags starts at 0 so the loop is entered; an endMessage of 0 skips the loop
            // entirely.
            msg.Flags = 0;
            while (msg.Flags != endMessage)
            {
                bool flag = false;
                // The sleep paces auto-scroll, so each bar moves by one step per pass rather than
                // as fast as the loop can spin.
                Thread.Sleep(10);
                // The final argument 1 is PM_REMOVE, so the peeked message is taken off the queue
                // before it is dispatched.
                if (PeekMessage(ref msg, Handle, 0, 0, 1))
                {
                    TranslateMessage(ref msg);
                    DispatchMessage(ref msg);
                }
                NativePoint cursor = new NativePoint();
                GetCursorPos(cursor);
                Point point2 = PointToClient(new Point(cursor.X, cursor.Y));
                // Left of the bounds scrolls one column back. The Value > 0 test leaves the bar
                // alone at 0, and the inner test stops it from going below Minimum.
                if (point2.X < bounds.Left)
                {
                    if (horizontalScroll.Value > 0)
                    {
                        if (horizontalScroll.Value - 1 >= horizontalScroll.Minimum)
                        {
                            horizontalScroll.Value -= 1;
                        }
                        else
                        {
                            horizontalScroll.Value = horizontalScroll.Minimum;
                        }
                    }
                    flag = true;
                }
                if (point2.Y < bounds.Top)
                {
                    if (verticalScroll.Value > 0)
                    {
                        if (verticalScroll.Value - 1 >= verticalScroll.Minimum)
                        {
                            verticalScroll.Value -= 1;
                        }
                        else
                        {
                            verticalScroll.Value = verticalScroll.Minimum;
                        }
                    }
                    flag = true;
                }
                if (point2.X > bounds.Right)
                {
                    // Value is held at Maximum - LargeChange + 1, the highest value a user can
                    // reach. With Maximum 109 and LargeChange 11, a value of 98 is over the limit
                    // of 97 and is set to 99, while a value of 97 steps to 98.
                    if (horizontalScroll.Value > (horizontalScroll.Maximum - horizontalScroll.LargeChange - 1))
                    {
                        horizontalScroll.Value = horizontalScroll.Maximum - horizontalScroll.LargeChange + 1;
                    }
                    else
                    {
                        horizontalScroll.Value += 1;
                    }
                    flag = true;
                }
                if (point2.Y > bounds.Bottom)
                {
                    if (verticalScroll.Value > verticalScroll.Maximum - verticalScroll.LargeChange - 1)
                    {
                        verticalScroll.Value = verticalScroll.Maximum - verticalScroll.LargeChange + 1;
                    }
                    else
                    {
                        verticalScroll.Value += 1;
                    }
                    flag = true;
                }
                // The selection is rebuilt only on passes that crossed an edge. Min and Max order
                // the corners, so an active cell at (5,2) and a hit cell at (3,7) give Top 3,
                // Bottom 5, Left 2, Right 7, whichever way the drag runs.
                if (flag && selectionRange != null)
                {
                    Point point3 = Point.Empty;
                    CellAdressInfo cell1 = HitTest(point2.X, point2.Y, ref point3);
                    CellAdressInfo cellAdressInfo2 = sheet.GetActiveCellAddress();
                    selectionRange.Top = Math.Min(cell1.Row, cellAdressInfo2.Row);
                    selectionRange.Bottom = Math.Max(cell1.Row, cellAdressInfo2.Row);
                    selectionRange.Left = Math.Min(cell1.Column, cellAdressInfo2.Column);
                    selectionRange.Right = Math.Max(cell1.Column, cellAdressInfo2.Column);
                    // The new bar values are handed to the sheet before Invalidate, so the repaint
                    // uses the scrolled origin.
                    sheet.SetTopRow(verticalScroll.Value);
                    sheet.FindFirstVisibleColumn(horizontalScroll.Value);

                    this.Invalidate();
                }
            }
            ReleaseCapture();
            IsReadOnly = false;
        }

        /// <summary>
        /// Only sets the flag; UpdateScrollBars and UpdateSuggestionScroll are what clear it.
        /// </summary>
        internal void MarkRecalcPending()
        {
            isRecalcPending = true;
        }

        /// <summary>
        /// Does nothing without a sheet. Each bar is resized only while it is visible, and a hidden
        /// bar has its value reset to 0 instead.
        /// </summary>
        internal void UpdateScrollBars()
        {
            if (sheet == null)
            {
                return;
            }
            isRecalcPending = false;
            Rectangle clientRect = GetClientGridArea();
            if (horizontalScroll.Visible)
            {
                int visibleColumns = sheet.VisibleColumnCount();
                // At least 1 keeps Maximum from going below 0 and LargeChange from being 0 on an
                // empty sheet.
                if (visibleColumns <= 0)
                {
                    visibleColumns = 1;
                }
                horizontalScroll.Minimum = 0;
                // Three pixels are taken off the grid width before dividing by the default column
                // width, and then PreviousVisibleColumnCount is subtracted. A width of 803 with
                // 80-pixel columns and a previous count of 0 gives 800/80 - 0 = 10.
                int fittingColumns = (clientRect.Width - 3)/sheet.DefaultColumnWidth() - sheet.PreviousVisibleColumnCount();
                if (fittingColumns < 1)
                {
                    fittingColumns = 1;
                }
                // The bar scrolls only when fewer columns fit than the sheet has. With 100 columns
                // and 10 fitting, the result is LargeChange 11
                // and Maximum 109.
                if (fittingColumns < visibleColumns)
                {
                    horizontalScroll.LargeChange = fittingColumns + 1;
                    horizontalScroll.Maximum = visibleColumns - 1 + fittingColumns;
                }
                else
                {
                    // When every column fits, Maximum - LargeChange + 1 is 0, so the thumb fills
                    // the track and the user can only reach 0.
                    horizontalScroll.LargeChange = visibleColumns;
                    horizontalScroll.Maximum = visibleColumns - 1;
                }
                horizontalScroll.Visible = true;
                // A value past the last column index is pulled back. If the sheet shrinks from 50
                // to 20 columns while Value is 30, column and Value become 19.
                int column = horizontalScroll.Value;
                if (horizontalScroll.Value > visibleColumns - 1)
                {
                    column = visibleColumns - 1;
                    if (column < 0)
                    {
                        column = 0;
                    }
                    horizontalScroll.Value = column;
                }
                // The sheet's first drawn column follows the (possibly clamped) bar value.
                sheet.FindFirstVisibleColumn(column);
                this.Invalidate();
            }
            else
            {
                // The sheet is not told about this reset here.
                horizontalScroll.Value = 0;
            }
            if (!verticalScroll.Visible)
            {
                verticalScroll.Value = 0;
                return;
            }
            // The rows repeat the column logic with row counts and heights, and the result goes to
            // SetTopRow.
            int visibleRows = sheet.VisibleRowCount();
            if (visibleRows <= 0)
            {
                visibleRows = 1;
            }
            verticalScroll.Minimum = 0;
            int fittingRows = (clientRect.Height - 3)/sheet.DefaultRowHeight() - sheet.PreviousVisibleRowCount();
            if (fittingRows < 1)
            {
                fittingRows = 1;
            }
            if (fittingRows < visibleRows)
            {
                verticalScroll.LargeChange = fittingRows + 1;
                verticalScroll.Maximum = visibleRows - 1 + fittingRows;
            }
            else
            {
                verticalScroll.LargeChange = visibleRows;
                verticalScroll.Maximum = visibleRows - 1;
            }
            verticalScroll.Visible = true;
            int row = verticalScroll.Value;
            if (verticalScroll.Value > visibleRows - 1)
            {
                row = visibleRows - 1;
                if (row < 0)
                {
                    row = 0;
                }
                verticalScroll.Value = row;
            }
            sheet.SetTopRow(row);
            this.Invalidate();
        }

        /// <summary>
        /// Uses the same sizing arithmetic as UpdateScrollBars. It does not clamp Value, call the
        /// sheet or repaint, so the view stays where it is.
        /// </summary>
        internal void UpdateSuggestionScroll()
        {
            if (sheet == null)
            {
                return;
            }
            isRecalcPending = false;
            Rectangle clientRect = GetClientGridArea();
            if (horizontalScroll.Visible)
            {
                int visibleColumns = sheet.VisibleColumnCount();
                if (visibleColumns <= 0)
                {
                    visibleColumns = 1;
                }
                horizontalScroll.Minimum = 0;
                int fittingColumns = (clientRect.Width - 3)/sheet.DefaultColumnWidth() - sheet.PreviousVisibleColumnCount();
                if (fittingColumns < 1)
                {
                    fittingColumns = 1;
                }
                if (fittingColumns < visibleColumns)
                {
                    horizontalScroll.LargeChange = fittingColumns + 1;
                    horizontalScroll.Maximum = visibleColumns - 1 + fittingColumns;
                }
                else
                {
                    horizontalScroll.LargeChange = visibleColumns;
                    horizontalScroll.Maximum = visibleColumns - 1;
                }
                horizontalScroll.Visible = true;
            }
            else
            {
                horizontalScroll.Value = 0;
            }
            if (!verticalScroll.Visible)
            {
                verticalScroll.Value = 0;
                return;
            }
            int visibleRows = sheet.VisibleRowCount();
            if (visibleRows <= 0)
            {
                visibleRows = 1;
            }
            verticalScroll.Minimum = 0;
            int fittingRows = (clientRect.Height - 3)/sheet.DefaultRowHeight() - sheet.PreviousVisibleRowCount();
            if (fittingRows < 1)
            {
                fittingRows = 1;
            }
            if (fittingRows < visibleRows)
            {
                verticalScroll.LargeChange = fittingRows + 1;
                verticalScroll.Maximum = visibleRows - 1 + fittingRows;
            }
            else
            {
                verticalScroll.LargeChange = visibleRows;
                verticalScroll.Maximum = visibleRows - 1;
            }
            verticalScroll.Visible = true;
        }

        /// <summary>
        /// Does nothing unless the vertical bar is visible, and closes an open suggestion list
        /// first. Each event moves SystemInformation.MouseWheelScrollLines rows, and only the sign
        /// of Delta is used.
        /// </summary>
        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            if (!verticalScroll.Visible)
            {
                return;
            }
            if (suggestionList != null && suggestionList.Visible)
            {
                suggestionList.Visible = false;
            }
            int lines = SystemInformation.MouseWheelScrollLines;
            if (e.Delta > 0)
            {
                if (verticalScroll.Value > 0)
                {
                    if (verticalScroll.Value - lines >= verticalScroll.Minimum)
                    {
                        verticalScroll.Value -= lines;
                    }
                    else
                    {
                        verticalScroll.Value = verticalScroll.Minimum;
                    }
                }
            }
            else
            {
                // Same ceiling as the drag code, with lines as the step. With 3 lines, Maximum 109
                // and LargeChange 11, a value of 96 exceeds 95 and jumps to 99, while 95 becomes
                // 98.
                if (verticalScroll.Value > verticalScroll.Maximum - verticalScroll.LargeChange - lines)
                {
                    this.verticalScroll.Value = this.verticalScroll.Maximum - this.verticalScroll.LargeChange + 1;
                }
                else
                {
                    this.verticalScroll.Value += lines;
                }
            }

            // The top row is set whichever direction was taken, even when the value did not
            // change.
            sheet.SetTopRow(verticalScroll.Value);
            this.Invalidate();
        }

        /// <summary>
        /// e's coordinates are compared with the list's size using inclusive edges. The list is
        /// hidden when it is already hidden or when the point falls outside 0..Width by 0..Height.
        /// </summary>
        private void HideListOnOutsideMouse(object sender, MouseEventArgs e)
        {
            if (suggestionList == null)
            {
                return;
            }
            if (!suggestionList.Visible || e.X < 0 || e.X > suggestionList.Width || e.Y < 0 ||
                e.Y > suggestionList.Height)
            {
                this.suggestionList.Visible = false;
            }
        }

        /// <summary>
        /// The usable area is the control minus a bottom strip, whose height is the taller of the
        /// sheet tabs and the horizontal bar, and minus the vertical bar's width on the right. The
        /// list is right-aligned to the cell, pushed in from the left edge, and narrowed if it
        /// still runs past the right edge.
        /// </summary>
        private void LayoutSuggestionList(Rectangle cellBounds)
        {
            Rectangle rectangle = new Rectangle(0, 0, Width, Height);
            if (SheetsBarVisible || horizontalScroll.Visible)
            {
                rectangle.Height -= Math.Max(SheetTabs.Height, horizontalScroll.Height);
            }
            if (verticalScroll.Visible)
            {
                rectangle.Width -= verticalScroll.Width;
            }

            suggestionList.Left = cellBounds.Right - suggestionList.Width;
            if (suggestionList.Left < rectangle.Left)
            {
                suggestionList.Left = rectangle.Left;
            }
            if (suggestionList.Right > rectangle.Right)
            {
                suggestionList.Width -= suggestionList.Right - rectangle.Right;
            }
            // The list goes below the cell if it fits there, otherwise above it. If it fits on
            // neither side, it goes on the side with more room (below on a tie) and is shrunk to
            // that space. With area bottom 400, cell 280..300 and height 150, the 100 pixels below
            // are too few, so Top becomes 280 - 150 = 130.
            if (suggestionList.Height <= rectangle.Bottom - cellBounds.Bottom)
            {
                suggestionList.Top = cellBounds.Top + cellBounds.Height;
            }
            else if (suggestionList.Height <= cellBounds.Top - rectangle.Top)
            {
                suggestionList.Top = cellBounds.Top - suggestionList.Height;
            }
            else if ((cellBounds.Top - rectangle.Top) <= (rectangle.Bottom - cellBounds.Bottom))
            {
                suggestionList.Top = cellBounds.Top + cellBounds.Height;
                suggestionList.Height = rectangle.Bottom - cellBounds.Bottom;
            }
            else
            {
                suggestionList.Height = cellBounds.Top - rectangle.Top;
                suggestionList.Top = cellBounds.Top - suggestionList.Height;
            }
            // Final trims keep the list inside the usable area when the earlier placement still
            // overruns it.
            if (suggestionList.Top < rectangle.Top)
            {
                suggestionList.Height -= rectangle.Top - suggestionList.Top;
            }
            if (suggestionList.Bottom > rectangle.Bottom)
            {
                suggestionList.Height -= suggestionList.Bottom - rectangle.Bottom;
            }
            suggestionList.Visible = true;
            // Focus moves to the list as soon as it is shown.
            suggestionList.Focus();
        }

        /// <summary>
        /// Returns true when there is nothing to commit or the commit worked. It returns false as
        /// soon as SetCellValue refuses, leaving the editor visible and isEditing unchanged.
        /// </summary>
        internal bool TryEndCellEdit()
        {
            if (suggestionList != null)
            {
                suggestionList.Visible = false;
            }
            if (cellEditor == null || !cellEditor.Visible)
            {
                return true;
            }
            object equalValue = null;
            SheetCell activeRange = sheet.GetActiveSheetCell();
            CellAdressInfo activeCell = sheet.GetActiveCellAddress();
            // An active address beyond the sheet's maximum row or column returns true at once,
            // without hiding the editor or resetting the editing flags.
            if (activeCell.Row > sheet.MaxRowCount() - 1 || activeCell.Column > sheet.MaxColumnCount() - 1)
            {
                return true;
            }
            // In a merged area the value is read from, and written to, its top-left cell.
            CellRangeInfo areaCell = sheet.GetMergedRange(activeCell);
            if (areaCell != null)
            {
                activeRange = sheet.CellAt(areaCell.Top, areaCell.Left);
                activeCell = new CellAdressInfo(areaCell.Top, areaCell.Left);
            }
            if (activeRange != null)
            {
                // For formula cells the editor text is compared with the formula text, and for
                // other cells with the value's ToString.
                if (activeRange.IsFormula())
                {
                    equalValue = activeRange.GetFormula();
                }
                else
                {
                    equalValue = activeRange.GetValue();
                }
            }
            // Clearing the editor over a non-empty cell writes null. Empty text over an empty
            // cell, or text equal to the current value, writes nothing.
            if (equalValue != null && cellEditor.Text.Length == 0)
            {
                if (!SetCellValue(null, activeCell.Row, activeCell.Column, true))
                {
                    return false;
                }
            }
            else if (cellEditor.Text.Length > 0 &&
                     (equalValue == null || !equalValue.ToString().Equals(cellEditor.Text)))
            {
                string formula;
                if (activeRange != null)
                {
                    // The cell's number format steers how ResolveInput turns the text into a
                    // value; a cell with no entry uses an empty format.
                    formula = activeRange.GetStyleCopy().GetNumberFormat();
                }
                else
                {
                    formula = "";
                }
                object newValue = CellValueFormatter.ResolveInput(cellEditor.Text, formula);
                if (!SetCellValue(newValue, activeCell.Row, activeCell.Column, true))
                {
                    return false;
                }
            }
            // The cell is looked up again after the write instead of reusing activeRange, which
            // was null if the cell had no entry before. The recalculation runs even when nothing
            // was written.
            activeRange = sheet.CellAt(activeCell.Row, activeCell.Column);
            if (activeRange != null && EnableAutoCalculate)
            {
                ArrayList serieses = new ArrayList();
                serieses.Add(activeRange);
                CalculateFormulaList(serieses);
            }
            // The editor is cleared only after a successful commit, so the next edit starts with
            // empty text.
            isEditing = false;
            cellEditor.Visible = false;
            cellEditor.Text = "";
            isEditingFormula = false;
            return true;
        }
    }
}
