/*
 * Hosts a spreadsheet control's setup, disposal, cell-edit permission checks and keyboard
 * navigation. InitializeComponent builds the scroll bars, splitter, menu items and context menu
 * strip and hooks their events to handlers in the rest of the class. OnSheetKeyDown gives a
 * registered key handler the first chance at a key, then ends or cancels the cell edit, then moves
 * the selection. MoveSelection uses CanEditCell to decide whether to focus the formula bar. Key
 * handling shares the flags hasPendingInput, isEditing, isResizing and changePending, plus
 * selectionRange, with other members of the class.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet
    {
        /// <summary>
        /// The background thread is aborted whenever it has not stopped, even when disposing is
        /// false; the container's components are released only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (backgroundThread != null)
            {
                if (backgroundThread.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    backgroundThread.Abort();
                }
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bottom panel's right padding of 20 keeps the horizontal bar clear of the corner
        /// beside the 16-pixel vertical bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.horizontalScroll = new System.Windows.Forms.HScrollBar();
            this.splitter = new System.Windows.Forms.Splitter();
            this.verticalScroll = new System.Windows.Forms.VScrollBar();
            this.CutMenuItem = new System.Windows.Forms.MenuItem();
            this.CopyMenuItem = new System.Windows.Forms.MenuItem();
            this.PasteMenuItem = new System.Windows.Forms.MenuItem();
            this.SeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.InsertRowMenuItem = new System.Windows.Forms.MenuItem();
            this.InsertColumnMenuItem = new System.Windows.Forms.MenuItem();
            this.DeleteRowMenuItem = new System.Windows.Forms.MenuItem();
            this.DeleteColumnMenuItem = new System.Windows.Forms.MenuItem();
            this.AutoFitRowMenuItem = new System.Windows.Forms.MenuItem();
            this.AutoFitColumnMenuItem = new System.Windows.Forms.MenuItem();
            this.RowHeightMenuItem = new System.Windows.Forms.MenuItem();
            this.ColumnWidthMenuItem = new System.Windows.Forms.MenuItem();
            this.MergeMenuItem = new System.Windows.Forms.MenuItem();
            this.UnmergeMenuItem = new System.Windows.Forms.MenuItem();
            this.FormatBorderMenuItem = new System.Windows.Forms.MenuItem();
            this.FormatCellsMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearFormatMenuItem = new System.Windows.Forms.MenuItem();
            this.ExtraMenuItemTwo = new System.Windows.Forms.MenuItem();
            this.cellContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CopyStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StripSeparatorOne = new System.Windows.Forms.ToolStripSeparator();
            this.ClearStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearFormatsStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CutStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StripSeparatorTwo = new System.Windows.Forms.ToolStripSeparator();
            this.FormatStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AutoFitRowStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainPanel.SuspendLayout();
            this.cellContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.horizontalScroll);
            this.mainPanel.Controls.Add(this.splitter);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mainPanel.Location = new System.Drawing.Point(0, 320);
            this.mainPanel.Name = "panel2";
            this.mainPanel.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.mainPanel.Size = new System.Drawing.Size(528, 16);
            this.mainPanel.TabIndex = 4;
            // 
            // horizontalScroll
            // 
            this.horizontalScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.horizontalScroll.Location = new System.Drawing.Point(3, 0);
            this.horizontalScroll.Name = "hScrollBar1";
            this.horizontalScroll.Size = new System.Drawing.Size(505, 16);
            this.horizontalScroll.TabIndex = 1;
            this.horizontalScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HandleScroll);
            this.horizontalScroll.ValueChanged += new System.EventHandler(this.HandleHorizontalValueChanged);
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitter.Location = new System.Drawing.Point(0, 0);
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(3, 16);
            this.splitter.TabIndex = 0;
            this.splitter.TabStop = false;
            //
            // verticalScroll
            //
            this.verticalScroll.Dock = System.Windows.Forms.DockStyle.Right;
            this.verticalScroll.Location = new System.Drawing.Point(512, 0);
            this.verticalScroll.Name = "vScrollBar1";
            this.verticalScroll.Size = new System.Drawing.Size(16, 320);
            this.verticalScroll.TabIndex = 5;
            this.verticalScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HandleVerticalScroll);
            this.verticalScroll.ValueChanged += new System.EventHandler(this.HandleVerticalValueChanged);
            // 
            // CutMenuItem
            // 
            this.CutMenuItem.Index = 0;
            this.CutMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            this.CutMenuItem.Text = "Cut";
            this.CutMenuItem.Click += new System.EventHandler(this.HandleCutClick);
            // 
            // CopyMenuItem
            // 
            this.CopyMenuItem.Index = 1;
            this.CopyMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.CopyMenuItem.Text = "Copy";
            this.CopyMenuItem.Click += new System.EventHandler(this.HandleCopyClick);
            // 
            // PasteMenuItem
            // 
            this.PasteMenuItem.Index = 2;
            this.PasteMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.PasteMenuItem.Text = "Paste";
            this.PasteMenuItem.Click += new System.EventHandler(this.HandlePasteClick);
            // 
            // SeparatorMenuItem
            // 
            this.SeparatorMenuItem.Index = 3;
            this.SeparatorMenuItem.Text = "-";
            // 
            // InsertRowMenuItem
            // 
            this.InsertRowMenuItem.Index = 4;
            this.InsertRowMenuItem.Text = "Insert Row";
            this.InsertRowMenuItem.Click += new System.EventHandler(this.AppendRow);
            // 
            // InsertColumnMenuItem
            // 
            this.InsertColumnMenuItem.Index = 5;
            this.InsertColumnMenuItem.Text = "Insert Column";
            this.InsertColumnMenuItem.Click += new System.EventHandler(this.InsertAtSelection);
            // 
            // DeleteRowMenuItem
            // 
            this.DeleteRowMenuItem.Index = 6;
            this.DeleteRowMenuItem.Text = "Delete Row";
            this.DeleteRowMenuItem.Click += new System.EventHandler(this.InsertActiveRow);
            // 
            // DeleteColumnMenuItem
            // 
            this.DeleteColumnMenuItem.Index = 7;
            this.DeleteColumnMenuItem.Text = "Delete Column";
            this.DeleteColumnMenuItem.Click += new System.EventHandler(this.InsertActiveColumn);
            // 
            // AutoFitRowMenuItem
            // 
            this.AutoFitRowMenuItem.Index = 8;
            this.AutoFitRowMenuItem.Text = "AutoFit Row Height";
            this.AutoFitRowMenuItem.Click += new System.EventHandler(this.DeleteSelectedRowsOrColumns);
            // 
            // AutoFitColumnMenuItem
            // 
            this.AutoFitColumnMenuItem.Index = 9;
            this.AutoFitColumnMenuItem.Text = "AutoFit Column Width";
            this.AutoFitColumnMenuItem.Click += new System.EventHandler(this.DeleteActiveRow);
            // 
            // RowHeightMenuItem
            // 
            this.RowHeightMenuItem.Index = 10;
            this.RowHeightMenuItem.Text = "Change Row Height";
            this.RowHeightMenuItem.Click += new System.EventHandler(this.DeleteActiveColumn);
            // 
            // ColumnWidthMenuItem
            // 
            this.ColumnWidthMenuItem.Index = 11;
            this.ColumnWidthMenuItem.Text = "Change Column Width";
            this.ColumnWidthMenuItem.Click += new System.EventHandler(this.ClearSelectedCells);
            // 
            // MergeMenuItem
            // 
            this.MergeMenuItem.Index = 12;
            this.MergeMenuItem.Text = "Merge Cells";
            // 
            // UnmergeMenuItem
            // 
            this.UnmergeMenuItem.Index = 13;
            this.UnmergeMenuItem.Text = "Unmerge Cells";
            this.UnmergeMenuItem.Click += new System.EventHandler(this.InsertActiveComment);
            // 
            // FormatBorderMenuItem
            // 
            this.FormatBorderMenuItem.Index = 14;
            this.FormatBorderMenuItem.Text = "Format Border";
            this.FormatBorderMenuItem.Click += new System.EventHandler(this.DeleteActiveComment);
            // 
            // FormatCellsMenuItem
            // 
            this.FormatCellsMenuItem.Index = 15;
            this.FormatCellsMenuItem.Text = "Format Cells";
            // 
            // ClearMenuItem
            // 
            this.ClearMenuItem.Index = 16;
            this.ClearMenuItem.Text = "Clear";
            this.ClearMenuItem.Click += new System.EventHandler(this.HandleFormatClick);
            // 
            // ClearFormatMenuItem
            // 
            this.ClearFormatMenuItem.Index = 17;
            this.ClearFormatMenuItem.Text = "Clear Format";
            this.ClearFormatMenuItem.Click += new System.EventHandler(this.AutoFitSelectedRows);
            // 
            // ExtraMenuItemTwo
            // 
            this.ExtraMenuItemTwo.Index = 18;
            this.ExtraMenuItemTwo.Text = "Cut";
            this.ExtraMenuItemTwo.Click += new System.EventHandler(this.HandleFormatCellsClick);
            // 
            // cellContextMenu
            // 
            this.cellContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CutStripItem,
            this.CopyStripItem,
            this.PasteStripItem,
            this.StripSeparatorOne,
            this.ClearStripItem,
            this.ClearFormatsStripItem,
            this.StripSeparatorTwo,
            this.AutoFitRowStripItem,
            this.FormatStripItem});
            this.cellContextMenu.Name = "";
            this.cellContextMenu.Size = new System.Drawing.Size(174, 120);
            // 
            // CopyStripItem
            // 
            this.CopyStripItem.Image = ImageResources.BitmapResource6;
            this.CopyStripItem.Name = "copyToolStripMenuItem";
            this.CopyStripItem.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
            this.CopyStripItem.Size = new System.Drawing.Size(173, 22);
            this.CopyStripItem.Text = "&Copy";
            this.CopyStripItem.Click += new System.EventHandler(this.HandleCopyClick);
            // 
            // PasteStripItem
            // 
            this.PasteStripItem.Image = ImageResources.BitmapResource5;
            this.PasteStripItem.Name = "pasteToolStripMenuItem";
            this.PasteStripItem.ShortcutKeys = System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control;
            this.PasteStripItem.Size = new System.Drawing.Size(173, 22);
            this.PasteStripItem.Text = "&Paste";
            this.PasteStripItem.Click += new System.EventHandler(this.HandlePasteClick);
            // 
            // StripSeparatorOne
            // 
            this.StripSeparatorOne.Name = "toolStripMenuItem2";
            this.StripSeparatorOne.Size = new System.Drawing.Size(170, 6);
            // 
            // ClearStripItem
            // 
            this.ClearStripItem.Name = "clearToolStripMenuItem";
            this.ClearStripItem.Size = new System.Drawing.Size(173, 22);
            this.ClearStripItem.Text = "Clea&r";
            this.ClearStripItem.Click += new System.EventHandler(this.DeleteActiveComment);
            // 
            // ClearFormatsStripItem
            // 
            this.ClearFormatsStripItem.Image = ImageResources.BitmapResource15Alt;
            this.ClearFormatsStripItem.Name = "clearFormatsToolStripMenuItem";
            this.ClearFormatsStripItem.Size = new System.Drawing.Size(173, 22);
            this.ClearFormatsStripItem.Text = "Formats Cle&ar";
            this.ClearFormatsStripItem.Click += new System.EventHandler(this.HandleFormatClick);
            // 
            // CutStripItem
            // 
            this.CutStripItem.Image = ImageResources.BitmapResource15;
            this.CutStripItem.Name = "cutToolStripMenuItem";
            this.CutStripItem.ShortcutKeys = System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control;
            this.CutStripItem.Size = new System.Drawing.Size(173, 22);
            this.CutStripItem.Text = "Cu&t";
            this.CutStripItem.Click += new System.EventHandler(this.HandleCutClick);
            // 
            // StripSeparatorTwo
            // 
            this.StripSeparatorTwo.Name = "toolStripMenuItem1";
            this.StripSeparatorTwo.Size = new System.Drawing.Size(170, 6);
            // 
            // AutoFitRowStripItem
            // 
            this.AutoFitRowStripItem.Name = "menuItem7";
            this.AutoFitRowStripItem.Size = new System.Drawing.Size(173, 22);
            this.AutoFitRowStripItem.Text = "A&utoFit Row Height…";
            this.AutoFitRowStripItem.Click += new System.EventHandler(this.AutoFitSelectedRows);
            // 
            // FormatStripItem
            // 
            this.FormatStripItem.Name = "menuItem1";
            this.FormatStripItem.Size = new System.Drawing.Size(173, 22);
            this.FormatStripItem.Text = "Format Cel&ls...";
            this.FormatStripItem.Click += new System.EventHandler(this.HandleFormatCellsClick);

            this.ContextMenuStrip = this.cellContextMenu;
            this.Controls.Add(this.verticalScroll);
            this.Controls.Add(this.mainPanel);
            this.Name = "";
            this.Size = new System.Drawing.Size(528, 336);
            this.Leave += new System.EventHandler(this.HideEditorsOnFocus);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.HandleMouseWheel);
            this.mainPanel.ResumeLayout(false);
            this.cellContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Convenience overload that also scrolls the cell into view when it is editable.
        /// </summary>
        private bool CanEditCell(Worksheet2 worksheet, int row, int column)
        {
            return CanEditCell(worksheet, row, column, true);
        }

        private bool CanEditCell(Worksheet2 worksheet, int row, int column, bool scrollIntoView)
        {
            // Checks run from cheapest to costliest, and any failure returns false before the
            // scroll.
            if (worksheet.GetSheetView().IsCellReadOnly(row, column))
                return false;

            CellStyle style = worksheet.GetCellStyle(row, column);
            // A read-only style only blocks editing while the worksheet is protected.
            if (worksheet.IsProtected() && style.Readonly)
                return false;

            EmbeddedControlBase control = worksheet.GetCellControls()[row, column] as EmbeddedControlBase;
            // A button cell stays editable; any other embedded control blocks editing unless it is
            // a combo box whose GetDropDown returns true.
            if (control != null && !(control is ButtonCell))
            {
                ComboBoxCell comboBox = control as ComboBoxCell;
                if (comboBox == null || !comboBox.GetDropDown())
                    return false;
            }

            if (scrollIntoView)
            {
                // A row height or column width under 1 counts as hidden, so the cell is refused
                // instead of scrolled to.
                if (sheet.GetRowHeight(row) < 1 || sheet.GetColumnWidth(column) < 1)
                    return false;

                ScrollToCell(row, column);
            }
            return true;
        }

        /// <summary>
        /// Applies the same view and protection checks as CanEditCell, without the control or
        /// visibility checks and without scrolling.
        /// </summary>
        private bool IsCellLocked(Worksheet2 worksheet, int row, int column)
        {
            if (worksheet.GetSheetView().IsCellReadOnly(row, column))
                return true;

            CellStyle style = worksheet.GetCellStyle(row, column);
            if (worksheet.IsProtected())
                return style.Readonly;

            return false;
        }

        private void OnSheetKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Cleared on every key and set again only when the custom handler takes the key.
            hasPendingInput = false;

            if (cellKeyHandler != null)
            {
                bool handled = false;
                Spire.Spreadsheet.Forms.CellAdressInfo activeCell =
                   sheet.GetActiveCellAddress();

                // The custom handler sees the key before any built-in handling; if it sets
                // handled, the key is consumed and nothing below runs.
                cellKeyHandler(this, new CellAdressInfo(activeCell.Row, activeCell.Column), e.KeyData, out handled);

                if (handled)
                {
                    e.Handled = true;
                    hasPendingInput = true;
                    return;
                }
            }

            isEditing = true;

            if (e.KeyCode == Keys.Return && !e.Control)
            {
                isResizing = true;
                // If the edit cannot be ended, the key stops here and the caret stays in the cell.
                if (!TryEndCellEdit())
                    return;
            }

            // Escape does not return, so an arrow or Tab processing below still runs after the
            // editor is hidden.
            if (e.KeyCode == Keys.Escape)
            {
                isEditing = false;
                cellEditor.Visible = false;
                cellEditor.Text = "";
            }

            // While a formula is being typed, arrows belong to the formula and only Tab still
            // navigates.
            if (!isEditingFormula || e.KeyCode == Keys.Tab)
            {
                switch (e.KeyCode)
                {
                    case Keys.Tab:
                    case Keys.Right:
                        MoveSelection(e, true);
                        break;
                    // Return shares the Down path, so committing an edit moves the active cell
                    // down.
                    case Keys.Return:
                    case Keys.Down:
                        HandleDownNavigation(e, true);
                        break;
                    case Keys.Left:
                        HandleHorizontalNavigation(e, true);
                        break;
                    case Keys.Up:
                        HandleUpNavigation(e, true);
                        break;
                }
            }

            if (!e.Handled)
            {
                changePending = true;
            }
        }

        /// <summary>
        /// With docancel set, the move only happens if the edit ended, so a failed commit keeps the
        /// active cell in place.
        /// </summary>
        private void MoveSelection(System.Windows.Forms.KeyEventArgs e, bool docancel)
        {
            bool editEnded = false;
            if (docancel)
            {
                editEnded = TryEndCellEdit();
            }

            if (e.Shift)
            {
                // Shift extends the range right and scrolls to whichever edge is not the active
                // column, so shrinking and growing both stay in view.
                CellRangeInfo extended = sheet.ExtendRight();
                if (extended != null)
                {
                    CellAdressInfo activeCell = sheet.GetActiveCellAddress();
                    if (extended.Right != activeCell.Column)
                        ScrollToColumn(extended.Right);
                    else
                        ScrollToColumn(extended.Left);
                }
            }
            else
            {
                sheet.ClearSelection();
                CellAdressInfo custTopLeft = sheet.GetActiveCellAddress();

                if (IsMergedCell(custTopLeft))
                {
                    // From a merged block, the next cell is on the block's top row in the column
                    // GetNextColumn reports right of its right edge.
                    CellRangeInfo merged = GetMergedRange(custTopLeft);
                    if (!docancel || editEnded)
                    {
                        sheet.SetActiveCell(merged.Top, sheet.GetNextColumn(SelectionType.Right, merged.Right));
                        custTopLeft = sheet.GetActiveCellAddress();
                    }
                }
                else
                {
                    if (!docancel || editEnded)
                    {
                        sheet.MoveActiveCellRight();
                    }

                    custTopLeft = sheet.GetActiveCellAddress();
                    // Landing inside a merged block snaps the active cell to the block's top-left.
                    if (IsMergedCell(custTopLeft))
                    {
                        CellRangeInfo merged = GetMergedRange(custTopLeft);
                        sheet.SetActiveCell(merged.Top, merged.Left);
                    }
                    else if (CanEditCell(sheet, custTopLeft.Row, custTopLeft.Column) && cellEditor != null)
                    {
                        formulaBar.Focus();
                    }
                }

                // Without Shift the selection always collapses to a single cell.
                selectionRange = new CellRangeInfo(
                    custTopLeft.Row, custTopLeft.Column,
                    custTopLeft.Row, custTopLeft.Column);

                sheet.SelectRange(selectionRange);
                ScrollToCell(sheet.GetActiveCellAddress());
            }

            if (docancel)
            {
                e.Handled = true;
            }
            this.Invalidate();
        }
    }
}
