/*
 * Turns a mouse press on the spreadsheet control into selection changes, filter drop-downs,
 * auto-fit requests and context-menu setup. The handler first commits any open cell edit and hides
 * the secondary editor, then reads the modifier keys and hit-tests the pointer into a row and
 * column, where -1 marks a header. Non-negative indices go to the cell branch, which selects,
 * extends or jumps to a merged cell and may open the row-filter list. Header hits select whole
 * columns, rows or the sheet. Both paths end by choosing the context menu and repainting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using Spire.License;
using System.Collections.Generic;


namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // If the current edit cannot be committed, the whole press is ignored, so the
            // selection never moves away from a cell whose value failed to save.
            if (!TryEndCellEdit())
            {
                return;
            }
            if (cellEditor2 != null && cellEditor2.Visible)
            {
                cellEditor2.HideEditor();
                cellEditor2.Visible = false;
            }

            // A modifier counts as held only when KeyState returns -127 or -128; any other value,
            // including 0 or 1, counts as released.
            short shiftKey = KeyState(0x10);
            bool shiftState = shiftKey == -127 || shiftKey == -128;
            short ctrlKey = KeyState(0x11);
            bool ctrlState = ctrlKey == -127 || ctrlKey == -128;

            Point pointOfValidArea = Point.Empty;
            // HitTest also fills pointOfValidArea, which the filter code below uses as the
            // bottom-right corner of the hit cell.
            CellAdressInfo cellAdressInfo = HitTest(e.X, e.Y, ref pointOfValidArea);
            int colIndex = cellAdressInfo.Column;
            int rowIndex = cellAdressInfo.Row;

            // A right-click inside the existing selection keeps that selection and only prepares
            // the menu, judged by the active cell's lock state rather than the clicked cell's.
            if (e.Button == MouseButtons.Right && sheet.CheckInSelection(cellAdressInfo))
            {
                if (isSelectionEnabled && rowIndex >= -1 && colIndex >= -1)
                    this.ContextMenuStrip = cellContextMenu;
                else
                    this.ContextMenuStrip = null;

                CellAdressInfo active = sheet.GetActiveCellAddress();
                if (IsCellLocked(sheet, active.Row, active.Column))
                    ShowDefaultMenu();
                else
                    UpdateContextMenu();
                return;
            }

            bool cellLocked = false;
            // Without Ctrl or Shift the old selection is dropped, so a plain click leaves one
            // range, while Ctrl adds to the existing ranges.
            if (colIndex >= 0 && rowIndex >= 0)
            {
                // on the cell area
                if (!ctrlState && !shiftState)
                {
                    sheet.ClearSelection();
                }
                cellLocked = IsCellLocked(sheet, rowIndex, colIndex);
                // selectionRange is reset to the single clicked cell even on the Shift path; only
                // the later SetSelectedRange call decides what is actually selected.
                selectionRange = new CellRangeInfo(rowIndex, colIndex, rowIndex, colIndex);
                if (shiftState)
                {
                    // Shift extends from the active cell to the clicked cell by ordering the
                    // corners, e.g. active (5,2) and click (1,4) give rows 1 to 5 and columns 2 to
                    // 4.
                    CellAdressInfo begin = sheet.GetActiveCellAddress();

                    int row = Math.Min(begin.Row, cellAdressInfo.Row);
                    int col = Math.Min(begin.Column, cellAdressInfo.Column);
                    int row1 = Math.Max(begin.Row, cellAdressInfo.Row);
                    int col1 = Math.Max(begin.Column, cellAdressInfo.Column);

                    CellRangeInfo cell = new CellRangeInfo(row, col, row1, col1);
                    sheet.SetSelectedRange(cell);
                }
                else if (IsMergedCell(cellAdressInfo))
                {
                    CellRangeInfo cri = GetMergedRange(cellAdressInfo);
                    sheet.MoveActiveCell(cri.Top, cri.Left);
                }
                else
                {
                    sheet.SelectCell(cellAdressInfo);
                    // Focus goes to the formula bar only for cells CanEditCell allows and only
                    // when a cell editor exists.
                    if (CanEditCell(sheet, cellAdressInfo.Row, cellAdressInfo.Column) && cellEditor != null)
                    {
                        formulaBar.Focus();
                    }
                }

                // A left double-click on a cell sets isResizeDragging.
                if (e.Clicks == 2 && e.Button == MouseButtons.Left)
                {
                    isResizeDragging = true;
                }

                // The filter button is checked only on the filter's header row while the filter is
                // active.
                if (e.Button == MouseButtons.Left && sheet.GetRowFilter() != null
                    && sheet.GetRowFilter().IsActive() && sheet.GetRowFilter().GetHeaderRow() == rowIndex)
                {
                    int width = sheet.GetColumnWidth(colIndex);
                    int height = sheet.GetRowHeight(rowIndex);
                    // The cell rectangle comes from subtracting the column width and row height
                    // from the bottom-right corner found by HitTest.
                    Rectangle cellRect = new Rectangle(pointOfValidArea.X - width, pointOfValidArea.Y - height, width, height);
                    // The button is right-aligned and vertically centred in the cell, shifted and
                    // shrunk by 2 pixels, then clipped to the cell so a narrow column cannot push
                    // it outside.
                    Rectangle buttonRect = new Rectangle(
                        cellRect.Left + cellRect.Width - ComboBoxCell.DefaultButtonWidth + 2,
                        cellRect.Top + (cellRect.Height - ComboBoxCell.DefaultButtonHeight) / 2 + 2,
                        ComboBoxCell.DefaultButtonWidth - 2,
                        ComboBoxCell.DefaultButtonHeight - 2);
                    buttonRect.Intersect(cellRect);

                    if (e.X >= buttonRect.Left && e.X <= buttonRect.Right && e.Y >= buttonRect.Top && e.Y <= buttonRect.Bottom)
                    {
                        // The list is emptied and any loading thread stopped before it is
                        // refilled, so stale items never mix with the new filter values.
                        this.suggestionList.Visible = false;
                        StopLoadThread();
                        this.suggestionList.Items.Clear();
                        filterValues = sheet.GetRowFilter().GetFilterValues(colIndex);
                        ArrayList values = new ArrayList(filterValues.Keys);
                        bool hasBlank = false;
                        if (values.Contains(string.Empty))
                        {
                            values.Remove(string.Empty);
                            hasBlank = true;
                        }
                        // The list holds an empty first item, then the distinct filter values with
                        // the empty string taken out, and two more empty items at the end only
                        // when blanks exist.
                        this.suggestionList.Items.Add("");
                        this.suggestionList.Items.AddRange(values.ToArray());
                        if (hasBlank)
                        {
                            this.suggestionList.Items.Add("");
                            this.suggestionList.Items.Add("");
                        }

                        // The column's stored tagValue is preselected if it is in the list,
                        // otherwise the first item; isDropDownOpen is true only while that
                        // selection is assigned.
                        object value = (sheet.GetColumns()[colIndex] as SpreadColumn).tagValue;
                        isDropDownOpen = true;
                        if (value != null && this.suggestionList.Items.Contains(value))
                            this.suggestionList.SelectedItem = value;
                        else
                            this.suggestionList.SelectedIndex = 0;
                        isDropDownOpen = false;
                        LayoutSuggestionList(cellRect);
                        // Returning here skips the context-menu update and the repaint below.
                        return;
                    }
                }
            }
            else
            {
                // Double-clicking while the cursor shows a splitter auto-fits the column or row at
                // that index, if it lies inside the sheet's bounds.
                if (Cursor.Equals(Cursors.VSplit) && e.Clicks == 2 && e.Button == MouseButtons.Left
                    && colIndex >= 0 && colIndex < sheet.GetMaxColumn())
                {
                    sheet.AutoFitColumn(colIndex);
                }
                else if (Cursor.Equals(Cursors.HSplit) && e.Clicks == 2 && e.Button == MouseButtons.Left
                    && rowIndex >= 0 && rowIndex < sheet.GetMaxRow())
                {
                    sheet.AutoFitRow(rowIndex);
                }

                // A column header counts only with the default cursor and a Y position between
                // HeaderWidth and HeaderWidth plus HeaderHeight2.
                if (rowIndex == -1 && Cursor.Equals(Cursors.Default) && colIndex >= 0 && colIndex < sheet.GetMaxColumn()
                    && e.Y >= sheet.HeaderWidth && e.Y <= sheet.HeaderWidth + HeaderHeight2)
                {
                    if (!ctrlState && !shiftState)
                    {
                        sheet.ClearSelection();
                    }
                    SelectModel columnModel = GetSelectModel(sheet.GetSelectedRange());
                    // Shift extends across columns only when the current selection is already
                    // column-based; otherwise a full column from row 0 to the last row is added.
                    if ((columnModel == SelectModel.COLUMN || columnModel == SelectModel.COLUMNFLOW) && shiftState)
                    {
                        CellAdressInfo begin = sheet.GetActiveCellAddress();
                        int col = Math.Min(begin.Column, cellAdressInfo.Column);
                        int col1 = Math.Max(begin.Column, cellAdressInfo.Column);
                        CellRangeInfo cell = new CellRangeInfo(0, col, sheet.GetMaxRow() - 1, col1);
                        sheet.SetSelectedRange(cell);
                    }
                    else
                    {
                        selectionRange = new CellRangeInfo(0, colIndex, sheet.GetMaxRow() - 1, colIndex);
                        sheet.AddSelectedRange(selectionRange);
                    }

                    // A single click raises columnHeaderClick and a double click raises
                    // columnAutoFitRequested, each with the column index.
                    if (e.Clicks == 1 && columnHeaderClick != null)
                    {
                        columnHeaderClick(this, colIndex);
                    }
                    if (e.Clicks == 2 && columnAutoFitRequested != null)
                    {
                        columnAutoFitRequested(this, colIndex);
                    }
                }

                // A row header counts only with the default cursor and an X position between
                // firstVisibleRow2 and firstVisibleRow2 plus leftOffset.
                if (colIndex == -1 && Cursor.Equals(Cursors.Default) && rowIndex >= 0 && rowIndex < sheet.GetMaxRow()
                    && e.X >= sheet.firstVisibleRow2 && e.X <= sheet.firstVisibleRow2 + leftOffset)
                {
                    if (!ctrlState && !shiftState)
                    {
                        sheet.ClearSelection();
                    }
                    SelectModel rowModel = GetSelectModel(sheet.GetSelectedRange());
                    if ((rowModel == SelectModel.ROW || rowModel == SelectModel.ROWFLOW) && shiftState)
                    {
                        CellAdressInfo begin = sheet.GetActiveCellAddress();
                        int row = Math.Min(begin.Row, cellAdressInfo.Row);
                        int row1 = Math.Max(begin.Row, cellAdressInfo.Row);
                        CellRangeInfo cell = new CellRangeInfo(row, 0, row1, sheet.GetMaxColumn() - 1);
                        sheet.SetSelectedRange(cell);
                    }
                    else
                    {
                        selectionRange = new CellRangeInfo(rowIndex, 0, rowIndex, sheet.GetMaxColumn() - 1);
                        sheet.AddSelectedRange(selectionRange);
                    }

                    // A single click raises columnHeaderClickHandler and a double click raises
                    // rowHeaderClickHandler, each with the row index.
                    if (e.Clicks == 1 && columnHeaderClickHandler != null)
                    {
                        columnHeaderClickHandler(this, rowIndex);
                    }
                    if (e.Clicks == 2 && rowHeaderClickHandler != null)
                    {
                        rowHeaderClickHandler(this, rowIndex);
                    }
                }

                // The corner where both header bands meet selects the whole sheet; an empty sheet
                // is left with no selection at all.
                if (rowIndex == -1 && colIndex == -1
                    && e.Y >= sheet.HeaderWidth && e.Y <= sheet.HeaderWidth + HeaderHeight2
                    && e.X >= sheet.firstVisibleRow2 && e.X <= sheet.firstVisibleRow2 + leftOffset)
                {
                    // select all
                    sheet.ClearSelection();
                    if (sheet.GetMaxRow() > 0 && sheet.GetMaxColumn() > 0)
                    {
                        selectionRange = new CellRangeInfo(0, 0, sheet.GetMaxRow() - 1, sheet.GetMaxColumn() - 1);
                        sheet.AddSelectedRange(selectionRange);
                    }
                }
            }

            // Indices below -1 from HitTest get no context menu, and cellLocked stays false for
            // header clicks, so those always call UpdateContextMenu.
            if (isSelectionEnabled && rowIndex >= -1 && colIndex >= -1)
                this.ContextMenuStrip = cellContextMenu;
            else
                this.ContextMenuStrip = null;

            if (cellLocked)
                ShowDefaultMenu();
            else
                UpdateContextMenu();

            // Repainting shows the new selection and headers.
            this.Invalidate();
        }
    }
}
