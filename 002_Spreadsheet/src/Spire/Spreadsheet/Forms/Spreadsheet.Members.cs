using System;
using System.Collections;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
    /// <summary>
    /// Members the control's other files call and no file held.
    /// </summary>
    public partial class Spreadsheet : UserControl
    {
        /// <summary>
        /// Finishes what InitializeComponent leaves: the classic context menu gets the menu items
        /// in their Index order, and the lock the list-filling thread waits on is made.
        /// </summary>
        private void InitComponent()
        {
            contextMenu = new ContextMenu(new MenuItem[] {
                CutMenuItem, CopyMenuItem, PasteMenuItem, SeparatorMenuItem, InsertRowMenuItem,
                InsertColumnMenuItem, DeleteRowMenuItem, DeleteColumnMenuItem, AutoFitRowMenuItem,
                AutoFitColumnMenuItem, RowHeightMenuItem, ColumnWidthMenuItem, MergeMenuItem,
                UnmergeMenuItem, FormatBorderMenuItem, FormatCellsMenuItem, ClearMenuItem, ClearFormatMenuItem,
                ExtraMenuItemTwo });
            loadMutex = new System.Threading.Mutex();
        }
            /// <summary>
        /// The before-edit handlers may cancel a value before it is written.
        /// </summary>
        internal bool CanSetCellValue(Worksheet2 worksheet, object value, int row, int column)
        {
            bool cancel = false;
            RaiseBeforeCellEdit(row, column, value, ref cancel);
            return !cancel;
        }

        internal bool CanClearCell(Worksheet2 worksheet, object value, int row, int column)
        {
            return CanSetCellValue(worksheet, value, row, column);
        }

        /// <summary>
        /// Writes a value the user entered into a cell of the active sheet: the handlers may
        /// cancel it, the edit is recorded for undo when asked, and formulas are recalculated.
        /// </summary>
        internal bool SetCellValue(object value, int row, int column, bool recordUndo)
        {
            if (!CanSetCellValue(sheet, value, row, column))
            {
                return false;
            }
            SheetCell cell = sheet.GetCells()[row, column];
            cell.ApplyValue(value, recordUndo && UndoManager.IsRecording);
            if (EnableAutoCalculate)
            {
                ArrayList cells = new ArrayList();
                cells.Add(cell);
                CalculateFormulaList(cells);
            }
            return true;
        }

        /// <summary>
        /// A name a formula uses, read as a cell reference: the value of that cell of the sheet, or
        /// a name error when it is no reference.
        /// </summary>
        internal object EvaluateFormula(string reference, Worksheet2 worksheet)
        {
            int row;
            int column;
            try
            {
                CellReferenceConverter.ParseCellReference(reference, out row, out column);
            }
            catch (Exception)
            {
                return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, reference);
            }
            return worksheet.GetCellValue(row, column);
        }

        internal void CalculateCells(ArrayList cells)
        {
            CalculateFormulaList(cells);
        }

        internal StyleRegistry Styles { get { return RangeSelectionState; } }
        internal ReferenceTable Fonts { get { return CellSelectionState; } }
        internal System.Drawing.Font fs { get { return DefaultFont; } }

        /// <summary>
        /// Shows the format dialog with the active cell's style and applies what the user sets
        /// to every cell of the selected range.
        /// </summary>
        internal void ShowCellFormatDialog()
        {
            CellAdressInfo active = sheet.GetActiveCellAddress();
            CellStyle style = sheet.GetCells()[active.Row, active.Column].GetStyleCopy();
            using (CellFormatDialog dialog = new CellFormatDialog())
            {
                dialog.ApplyStyle(style);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                dialog.SaveStyle(style);
            }
            CellRangeInfo range = sheet.GetSelectedRange();
            if (range == null)
            {
                range = new CellRangeInfo(active.Row, active.Column, active.Row, active.Column);
            }
            for (int row = range.Top; row <= range.Bottom; row++)
            {
                for (int column = range.Left; column <= range.Right; column++)
                {
                    sheet.GetCells()[row, column].ApplyStyle(style);
                }
            }
            Invalidate();
        }

        private void HandleFormatCellsClick(object sender, EventArgs e)
        {
            ShowCellFormatDialog();
        }

        /// <summary>
        /// Fits the height of the selected rows to their content.
        /// </summary>
        private void AutoFitSelectedRows(object sender, EventArgs e)
        {
            CellRangeInfo range = sheet.GetSelectedRange();
            if (range != null)
            {
                sheet.AutoFitRow(range.Top, range.Bottom);
            }
        }

        /// <summary>
        /// Pastes the clipboard from the active cell on: cells copied from this control keep
        /// their formulas, plain text is split into rows by line and into cells by tab.
        /// </summary>
        public void Paste()
        {
            if (!CanPaste())
            {
                return;
            }
            IDataObject data = Clipboard.GetDataObject();
            CellAdressInfo target = sheet.GetActiveCellAddress();
            ArrayList pasted = new ArrayList();
            ArrayList ranges = data.GetDataPresent(clipboardFormat.Name) ? data.GetData(clipboardFormat.Name) as ArrayList : null;
            if (ranges != null && ranges.Count > 0 && ranges[0] is UnsetIndices)
            {
                UnsetIndices source = (UnsetIndices)ranges[0];
                Worksheet2 from = Worksheets[source.StartRow] as Worksheet2;
                for (int row = source.StartColumn; row <= source.EndRow; row++)
                {
                    for (int column = source.EndColumn; column <= source.Slot; column++)
                    {
                        SheetCell cell = from.CellAt(row, column);
                        object value = cell == null ? null : (cell.IsFormula() ? cell.GetFormulaText() : cell.GetValue());
                        PasteValue(value, target.Row + row - source.StartColumn, target.Column + column - source.EndColumn, pasted);
                    }
                }
            }
            else
            {
                string[] lines = data.GetData(DataFormats.Text).ToString().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] values = lines[i].Split('\t');
                    for (int j = 0; j < values.Length; j++)
                    {
                        PasteValue(values[j].Length == 0 ? null : values[j], target.Row + i, target.Column + j, pasted);
                    }
                }
            }
            CalculateFormulaList(pasted);
            Invalidate();
        }

        private void PasteValue(object value, int row, int column, ArrayList pasted)
        {
            if (row > sheet.GetRowCount() - 1 || column > sheet.GetColumnCount() - 1)
            {
                return;
            }
            SheetCell cell = sheet.GetCells()[row, column];
            cell.ApplyValue(value, UndoManager.IsRecording);
            pasted.Add(cell);
        }

        /// <summary>
        /// The Win32 key state (high bit: pressed; low bit: toggled) where user32 is there; where it
        /// is missing (Mono on Linux) the same bits are read from WinForms.
        /// </summary>
        private static short KeyState(int virtualKey)
        {
            try
            {
                return GetKeyState(virtualKey);
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (DllNotFoundException)
            {
            }
            switch (virtualKey)
            {
                case 0x10:
                    return (short)((Control.ModifierKeys & Keys.Shift) != 0 ? -128 : 0);
                case 0x11:
                    return (short)((Control.ModifierKeys & Keys.Control) != 0 ? -128 : 0);
                case 0x14:
                    return (short)(Control.IsKeyLocked(Keys.CapsLock) ? 1 : 0);
            }
            return 0;
        }

        /// <summary>
        /// The value a reference to one cell of a sheet reads.
        /// </summary>
        private object ParseCellReferenceString(int row, int column, Worksheet2 worksheet)
        {
            return worksheet.GetCellValue(row, column);
        }
    }

    /// <summary>
    /// The message texts of the control's dialogs, by name (see ResourceServer).
    /// </summary>
    internal static class Resources
    {
        internal static string strSelection { get { return ResourceServer.GetString("strSelection"); } }
        internal static string strSLExcel { get { return ResourceServer.GetString("strSLExcel"); } }
    }

    /// <summary>
    /// The marks formulas are read and written with: a formula starts with "=", and a reference
    /// that was deleted reads "#REF!".
    /// </summary>
    internal static class Strings
    {
        internal const string BeginFormatIndicator = "=";
    }

    internal static class Label
    {
        internal const string EMPTY = "#REF!";
    }
}
