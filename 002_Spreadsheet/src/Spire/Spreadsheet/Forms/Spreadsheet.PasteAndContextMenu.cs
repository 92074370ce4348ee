/*
 * Decides whether clipboard content can be pasted at the active cell and sets up the cell context
 * menu to match. Clipboard data comes in two shapes: a list of copied ranges in the control's own
 * clipboard format, checked against the sheet's size, and plain tab- and newline-separated text,
 * checked line by line. CanPaste makes a looser check of the same clipboard and drives whether the
 * menu's paste item is enabled. UpdateContextMenu uses GetSelectModel to classify the current
 * selection, and that class decides which extra menu items are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Collections;


namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        #region Functions
        /// <summary>
        /// Returns true when the clipboard content fits on the sheet from the active cell onward.
        /// The copied-range list is tried first, and plain text is used only when that list is
        /// missing or is not an ArrayList. Unlike CanPaste, having no text at all counts as valid
        /// here.
        /// </summary>
        private bool ValidatePasteData(SelectModel selectModel)
        {
            // With sheet tabs shown, no size check is made and the paste is always accepted.
            if (this.showSheetTabs)
                return true;

            IDataObject dataObject = Clipboard.GetDataObject() ?? new DataObject(); // Mono answers null for an empty clipboard, Windows an empty data object
            if (dataObject.GetDataPresent(this.clipboardFormat.Name))
            {
                ArrayList ranges = dataObject.GetData(this.clipboardFormat.Name) as ArrayList;
                if (ranges != null)
                {
                    if (ranges.Count == 0)
                        return false;

                    UnsetIndices first = (UnsetIndices)ranges[0];
                    // The source sheet is looked up by the first range's StartRow; if there is no
                    // such Worksheet2, the paste is refused.
                    Worksheet2 sourceSheet = this.Worksheets[first.StartRow] as Worksheet2;
                    if (sourceSheet == null)
                        return false;

                    // The first range counts as whole rows or whole columns when its bounds reach
                    // the source sheet's last column or last row.
                    bool wholeRows = first.EndColumn == 0 && first.Slot == sourceSheet.GetColumnCount() - 1;
                    bool wholeColumns = first.StartColumn == 0 && first.EndRow == sourceSheet.GetRowCount() - 1;

                    CellAdressInfo activeCell = this.sheet.GetActiveCellAddress();
                    if (activeCell.Row > this.sheet.GetRowCount() - 1)
                        return false;
                    if (activeCell.Column > this.sheet.GetColumnCount() - 1)
                        return false;

                    int targetRow = activeCell.Row;
                    int targetColumn = activeCell.Column;
                    int pastedRows = 0;
                    int pastedColumns = 0;

                    if (wholeRows)
                    {
                        // Whole rows may be pasted only onto a row selection or with the target
                        // column equal to the first range's EndColumn. The rows of every range are
                        // then summed.
                        if (selectModel != SelectModel.ROW && selectModel != SelectModel.ROWFLOW && targetColumn != first.EndColumn)
                            return false;
                        foreach (UnsetIndices range in ranges)
                            pastedRows += range.EndRow - range.StartColumn + 1;
                        // Example: with a target row of 5 and two ranges of 3 rows each, 5 + 6 =
                        // 11, which must not exceed the row count.
                        return targetRow + pastedRows <= this.sheet.GetRowCount();
                    }

                    if (wholeColumns)
                    {
                        if (selectModel != SelectModel.COLUMN && selectModel != SelectModel.COLUMNFLOW && targetRow != first.StartColumn)
                            return false;
                        foreach (UnsetIndices range in ranges)
                            pastedColumns += range.Slot - range.EndColumn + 1;
                        return targetColumn + pastedColumns <= this.sheet.GetColumnCount();
                    }

                    // A plain block is sized from the first range only, and it must fit both
                    // downward and to the right.
                    pastedRows += first.EndRow - first.StartColumn + 1;
                    pastedColumns += first.Slot - first.EndColumn + 1;
                    if (targetRow + pastedRows > this.sheet.GetRowCount())
                        return false;
                    return targetColumn + pastedColumns <= this.sheet.GetColumnCount();
                }
            }

            // With neither format present there is nothing to measure, so the paste is accepted.
            if (!dataObject.GetDataPresent(DataFormats.Text))
                return true;

            string str1 = dataObject.GetData(DataFormats.Text).ToString();
            CellAdressInfo rightCell = this.sheet.GetActiveCellAddress();
            if (rightCell.Row > this.sheet.GetRowCount() - 1)
                return false;
            if (rightCell.Column > this.sheet.GetColumnCount() - 1)
                return false;

            int startRow = rightCell.Row;
            int columnIndex = rightCell.Column;
            // Line endings are reduced to a bare newline so that each row ends with exactly one
            // newline before splitting.
            str1 = str1.Replace("\r", "");

            // Single-line text that contains a tab gets a closing newline so that it is treated as
            // one row. Multi-line text gets one if its last line lacks it.
            if (str1.IndexOf('\n') < 0)
            {
                if (str1.IndexOf('\t') >= 0)
                    str1 = str1 + '\n';
            }
            else if (str1[str1.Length - 1] != '\n')
            {
                str1 = str1 + '\n';
            }

            // Text whose only newline is the last character and which has no tab loses that
            // newline. Example: "abc\n" becomes "abc", a single cell.
            if (str1.Length > 0 && str1.IndexOf('\n') == str1.Length - 1 && str1.IndexOf('\t') < 0)
                str1 = str1.Remove(str1.Length - 1, 1);

            // The trailing newline leaves an empty last element, so the row count is lines.Length
            // - 1. Example: "a\tb\nc\td\n" splits into three parts, which is two rows.
            string[] lines = str1.Split('\n');
            if (startRow + lines.Length - 1 > this.sheet.GetRowCount())
                return false;
            // One element means a single cell with no tabs, and the active cell was already
            // checked to be in range.
            if (lines.Length <= 1)
                return true;

            // The empty last element is skipped, and each row's cell count must fit to the right
            // of the active column.
            for (int i = 0; i < lines.Length - 1; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (columnIndex + cells.Length > this.sheet.GetColumnCount())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports only whether the clipboard holds the control's range list or text, and whether
        /// the active cell lies inside the sheet. Sizes are not checked.
        /// </summary>
        public bool CanPaste()
        {
            IDataObject dataObject = Clipboard.GetDataObject() ?? new DataObject(); // Mono answers null for an empty clipboard, Windows an empty data object
            if (dataObject.GetDataPresent(this.clipboardFormat.Name))
            {
                ArrayList ranges = dataObject.GetData(this.clipboardFormat.Name) as ArrayList;
                if (ranges != null && ranges.Count > 0 && ranges[0] is UnsetIndices)
                {
                    CellAdressInfo activeCell = this.sheet.GetActiveCellAddress();
                    if (activeCell.Row > this.sheet.GetRowCount() - 1)
                        return false;
                    return activeCell.Column <= this.sheet.GetColumnCount() - 1;
                }
            }

            if (!dataObject.GetDataPresent(DataFormats.Text))
                return false;

            dataObject.GetData(DataFormats.Text).ToString();
            CellAdressInfo cell = this.sheet.GetActiveCellAddress();
            if (cell.Row > this.sheet.GetRowCount() - 1)
                return false;
            return cell.Column <= this.sheet.GetColumnCount() - 1;
        }

        /// <summary>
        /// Shows Copy as the only context menu item.
        /// </summary>
        private void ShowDefaultMenu()
        {
            this.CopyStripItem.Visible = true;
            this.CutStripItem.Visible = false;
            this.PasteStripItem.Visible = false;
            this.ClearStripItem.Visible = false;
            this.StripSeparatorTwo.Visible = false;
            this.AutoFitRowStripItem.Visible = false;
            this.FormatStripItem.Visible = false;
        }

        /// <summary>
        /// Shows Copy, Cut and Paste, with Paste enabled by CanPaste, then adds items that depend
        /// on the selection.
        /// </summary>
        private void UpdateContextMenu()
        {
            this.CopyStripItem.Visible = true;
            this.CutStripItem.Visible = true;
            this.PasteStripItem.Visible = true;
            this.ClearStripItem.Visible = false;
            this.StripSeparatorTwo.Visible = true;
            this.AutoFitRowStripItem.Visible = false;
            this.FormatStripItem.Visible = false;

            this.PasteStripItem.Enabled = this.CanPaste();

            SelectModel selectModel = this.GetSelectModel(this.sheet.GetSelectedRange());
            // For the enum's default value or a whole-sheet selection, Clear is offered only when
            // the active cell holds a value.
            if (selectModel == default(SelectModel) || selectModel == SelectModel.ALL)
            {
                CellAdressInfo activeCell = this.sheet.GetActiveCellAddress();
                if (activeCell != null && this.sheet.GetCellValues()[activeCell.Row, activeCell.Column] != null)
                    this.ClearStripItem.Visible = true;
            }
            else if (selectModel == SelectModel.ROW || selectModel == SelectModel.ROWFLOW
                || selectModel == SelectModel.COLUMN || selectModel == SelectModel.COLUMNFLOW)
            {
                this.AutoFitRowStripItem.Visible = true;
                this.FormatStripItem.Visible = true;
            }
        }

        /// <summary>
        /// Classifies a range by whether it spans the sheet's full height, full width or both.
        /// Example: with 100 rows and 26 columns, Top 0, Bottom 99, Left 2, Right 4 gives
        /// COLUMNFLOW.
        /// </summary>
        private SelectModel GetSelectModel(CellRangeInfo range)
        {
            // A missing range is treated as a plain box selection.
            if (range == null)
                return SelectModel.BOX;

            if (range.Top == 0 && range.Bottom == this.sheet.GetRowCount() - 1)
            {
                if (range.Left == 0 && range.Right == this.sheet.GetColumnCount() - 1)
                    return SelectModel.ALL;
                if (range.Left != range.Right)
                    return SelectModel.COLUMNFLOW;
                return SelectModel.COLUMN;
            }

            // Full width without full height is a row selection. It is ROWFLOW when more than one
            // row is covered.
            if (range.Left == 0 && range.Right == this.sheet.GetColumnCount() - 1)
            {
                if (range.Top != range.Bottom)
                    return SelectModel.ROWFLOW;
                return SelectModel.ROW;
            }

            return SelectModel.BOX;
        }

        #endregion
    }
}
