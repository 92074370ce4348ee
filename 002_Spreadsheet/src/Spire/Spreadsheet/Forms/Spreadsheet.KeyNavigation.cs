/*
 * Keyboard and scroll handling for the spreadsheet control: handlers move or extend the sheet's
 * active cell down, left or up, snap it into merged cells, reset the selection to one cell, scroll
 * it into view and repaint. When driven by the keyboard, each move first tries to end an
 * in-progress cell edit and only moves the active cell if that succeeded. Key-press handlers open
 * the cell editor on the first typed character or swallow keys while flags are set, a
 * suggestion-list handler routes Return, Space and Escape, and the horizontal scroll handler ends
 * the edit, hides the second editor and turns page scrolls into whole-column steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Moves the active cell one row down, or with Shift grows the selection downward. For
        /// keyboard calls the move happens only if TryEndCellEdit returned true; otherwise the cell
        /// stays put but the key is still marked handled, so a failed edit end blocks navigation.
        /// </summary>
        private void HandleDownNavigation(System.Windows.Forms.KeyEventArgs e,bool fromKeyboard) 
        {
            CellRangeInfo extendedRange = null;
            CellAdressInfo activeCell = new CellAdressInfo(),current = new CellAdressInfo();
            bool editEnded = false;
            CellRangeInfo mergedRange;
            if(fromKeyboard)
            {
                editEnded = this.TryEndCellEdit();
            }
            if(e.Shift)
            {
                extendedRange = this.sheet.ExtendDown();
                if(extendedRange != null)
                {
                    activeCell = this.sheet.GetActiveCellAddress();
                    // The scroll goes to the edge that is not on the active cell's row: if the
                    // range's bottom is the active row, the top edge is scrolled into view, and
                    // otherwise the bottom edge is.
                    if(extendedRange.Bottom == activeCell.Row)
                    {
                        this.ScrollToRow(extendedRange.Top);
                    }
                    else
                    {
                        this.ScrollToRow(extendedRange.Bottom);
                    }
                }
            }
            else
            {
                this.sheet.ClearSelection();
                current = this.sheet.GetActiveCellAddress();
                // A merged start cell is left from its bottom edge, so for a merge covering rows 3
                // to 5 the target is the row GetNextRow returns after row 5, at the merge's left
                // column, rather than a row inside the same merge.
                if(this.IsMergedCell(current))
                {
                    mergedRange = this.GetMergedRange(current);
                    if(!fromKeyboard || editEnded)
                    {
                        this.sheet.SetActiveCell(this.sheet.GetNextRow(SelectionType.Down,mergedRange.Bottom),mergedRange.Left);
                        current = this.sheet.GetActiveCellAddress();
                    }
                }
                else
                {
                    if(!fromKeyboard || editEnded)
                    {
                        this.sheet.MoveDown();
                    }
                    current = this.sheet.GetActiveCellAddress();
                    // Landing inside a merge snaps the active cell to its top-left, so stepping
                    // from row 2 into a merge covering rows 3 to 5 and columns B to D makes the
                    // top-left cell of that merge the active one.
                    if(this.IsMergedCell(current))
                    {
                        mergedRange = this.GetMergedRange(current);
                        this.sheet.SetActiveCell(mergedRange.Top,mergedRange.Left);
                    }
                    else if(CanEditCell(this.sheet,current.Row,current.Column) && this.cellEditor != null)
                    {
                        this.formulaBar.Focus();
                    }
                }
                // This is built from the address read before any merged snap, so
                // the selection can differ from the final active cell; the scroll below reads the
                // active cell again.
                this.selectionRange = new CellRangeInfo(current.Row,current.Column,current.Row,current.Column);
                this.sheet.SelectRange(this.selectionRange);
                this.ScrollToCell(this.sheet.GetActiveCellAddress());
            }
            // Only keyboard-driven calls mark the key handled; the repaint below runs in every
            // case.
            if(fromKeyboard)
            {
                e.Handled = true;
            }
            this.Invalidate();
        }
		
		
		/// <summary>
		/// Moves the active cell one column left, or with Shift grows the selection leftward; both
		/// the plain move and the extension go left only. Keyboard calls first try to end the edit
		/// and skip the move if that fails.
		/// </summary>
		private void HandleHorizontalNavigation(System.Windows.Forms.KeyEventArgs e,bool fromKeyboard) 
        {
            CellRangeInfo extendedRange = null;
            CellAdressInfo activeCell = new CellAdressInfo(),current = new CellAdressInfo();
            bool editEnded = false;
            CellRangeInfo mergedRange;
            if(fromKeyboard)
            {
                editEnded = this.TryEndCellEdit();
            }
            if(e.Shift)
            {
                extendedRange = this.sheet.ExtendLeft();
                if(extendedRange != null)
                {
                    activeCell = this.sheet.GetActiveCellAddress();
                    // When the range's left edge is the active column, the right edge is scrolled
                    // into view, and otherwise the left edge is.
                    if(extendedRange.Left == activeCell.Column)
                    {
                        this.ScrollToColumn(extendedRange.Right);
                    }
                    else
                    {
                        this.ScrollToColumn(extendedRange.Left);
                    }
                }
            }
            else
            {
                this.sheet.ClearSelection();
                if(!fromKeyboard || editEnded)
                {
                    this.sheet.MoveLeft();
                }
                current = this.sheet.GetActiveCellAddress();
                // The one-cell selection and the scroll target below use the address read before
                // the merged snap, so after landing inside a merge the selection marks the
                // landed-on cell while the active cell becomes the merge's top-left.
                this.selectionRange = new CellRangeInfo(current.Row,current.Column,current.Row,current.Column);
                if(this.IsMergedCell(current))
                {
                    mergedRange = this.GetMergedRange(current);
                    this.sheet.SetActiveCell(mergedRange.Top,mergedRange.Left);
                }
                else if(CanEditCell(this.sheet,current.Row,current.Column) && this.cellEditor != null)
                {
                    this.formulaBar.Focus();
                }
                this.sheet.SelectRange(this.selectionRange);
                this.ScrollToCell(current);
            }
            if(fromKeyboard)
            {
                e.Handled = true;
            }
            this.Invalidate();
		}

        /// <summary>
        /// Moves the active cell one row up, or with Shift grows the selection upward, with the
        /// same steps as the left move. Unlike the down move, a merged start cell is not jumped
        /// over: MoveUp runs first and the merge check applies only to where it lands.
        /// </summary>
        private void HandleUpNavigation(System.Windows.Forms.KeyEventArgs e,bool fromKeyboard) 
        {
            CellRangeInfo extendedRange = null;
            CellAdressInfo activeCell = new CellAdressInfo(),current = new CellAdressInfo();
            bool editEnded = false;
            CellRangeInfo mergedRange;
            if(fromKeyboard)
            {
                editEnded = this.TryEndCellEdit();
            }
            if(e.Shift)
            {
                extendedRange = this.sheet.ExtendUp();
                if(extendedRange != null)
                {
                    activeCell = this.sheet.GetActiveCellAddress();
                    // When the range's top is the active row, the bottom edge is scrolled into
                    // view, and otherwise the top edge is.
                    if(extendedRange.Top == activeCell.Row)
                    {
                        this.ScrollToRow(extendedRange.Bottom);
                    }
                    else
                    {
                        this.ScrollToRow(extendedRange.Top);
                    }
                }
            }
            else
            {
                this.sheet.ClearSelection();
                if(!fromKeyboard || editEnded)
                {
                    this.sheet.MoveUp();
                }
                current = this.sheet.GetActiveCellAddress();
                this.selectionRange = new CellRangeInfo(current.Row,current.Column,current.Row,current.Column);
                if(this.IsMergedCell(current))
                {
                    mergedRange = this.GetMergedRange(current);
                    this.sheet.SetActiveCell(mergedRange.Top,mergedRange.Left);
                }
                else if(CanEditCell(this.sheet,current.Row,current.Column) && this.cellEditor != null)
                {
                    this.formulaBar.Focus();
                }
                this.sheet.SelectRange(this.selectionRange);
                this.ScrollToCell(current);
            }
            if(fromKeyboard)
            {
                e.Handled = true;
            }
            this.Invalidate();
        }

		/// <summary>
		/// Acts only while the suggestion list exists and is visible; otherwise listVisible is left
		/// unchanged.
		/// </summary>
		private void HandleSuggestionKeyDown(object sender,System.Windows.Forms.KeyEventArgs e)
        {
            if((this.suggestionList == null) || !this.suggestionList.Visible)
            {
                return;
            }
            // Return and Space accept the current list item by calling HandleListSelectionChanged
            // directly with EventArgs.Empty, and the key is marked handled.
            if(e.KeyCode == System.Windows.Forms.Keys.Return || e.KeyCode == System.Windows.Forms.Keys.Space)
            {
                this.listVisible = true;
                e.Handled = true;
                this.HandleListSelectionChanged(sender,System.EventArgs.Empty);
                return;
            }
            // Escape hides the list without applying any item.
            if(e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.listVisible = true;
                e.Handled = true;
                this.suggestionList.Visible = false;
                return;
            }
            // Any other key clears listVisible and is not marked handled, so listVisible ends up
            // true after a key the list consumed and false otherwise.
            this.listVisible = false;
        }

        /// <summary>
        /// Starts an edit from the first typed character. It runs only while isInitializing is true
        /// and clears that flag once the editor opens, so later key presses go to the focused
        /// editor instead of restarting the edit.
        /// </summary>
        private void HandleCellKeyPress(object sender,System.Windows.Forms.KeyPressEventArgs e) 
        {
            CellAdressInfo active = new CellAdressInfo();
            if(!this.isInitializing)
            {
                return;
            }
            active = this.sheet.GetActiveCellAddress();
            if(!CanEditCell(this.sheet,active.Row,active.Column))
            {
                return;
            }
            if(this.cellEditor == null)
            {
                return;
            }
            this.isInitializing = false;
            this.cellEditor.Visible = true;
            this.cellEditor.Focus();
            // The typed character replaces any earlier editor text, and Select(Length, 0) puts the
            // caret after it with nothing selected; typing 7 leaves the text "7" with the caret at
            // index 1.
            this.cellEditor.Text = e.KeyChar.ToString();
            this.cellEditor.Select(this.cellEditor.Text.Length,0);
            this.isEditing = true;
        }

        /// <summary>
        /// isResizing swallows exactly one key press and then clears itself; hasPendingInput
        /// swallows key presses for as long as it stays set, since this method never clears it.
        /// </summary>
        private void HandleEditorKeyPress(object sender,System.Windows.Forms.KeyPressEventArgs e)
        {
            if(this.isResizing)
            {
                e.Handled = true;
                this.isResizing = false;
                return;
            }
            if(this.hasPendingInput)
            {
                e.Handled = true;
            }
        }

        private void OnEditorEntered(object sender,System.EventArgs e) 
        {
            this.isEditing = true;
        }

        /// <summary>
        /// Forwards to activeSheetChanged2 only when a change is pending. The flag is cleared only
        /// after a handler actually ran, so with no subscriber the change stays pending for a later
        /// call.
        /// </summary>
        private void RaiseActiveSheetChanged(object sender,System.EventArgs e) 
        {
            if(this.changePending)
            {
                if(this.activeSheetChanged2 != null)
                {
                    this.activeSheetChanged2(sender,e);
                    this.changePending = false;
                }
            }
        }

        /// <summary>
        /// isColumnSelected is true only while TryEndCellEdit runs below, so a scroll event raised
        /// during that call returns at once and resets the flag instead of ending the edit again.
        /// </summary>
        private void HandleScroll(object sender,System.Windows.Forms.ScrollEventArgs e) 
        {
            if(this.isColumnSelected)
            {
                this.isColumnSelected = false;
                return;
            }
            this.isColumnSelected = true;
            // If the edit cannot be ended, NewValue is reset to the scroll bar's current value,
            // which cancels the scroll.
            if(!this.TryEndCellEdit())
            {
                this.isColumnSelected = false;
                e.NewValue = this.horizontalScroll.Value;
                return;
            }
            this.isColumnSelected = false;
            if(this.cellEditor2 != null)
            {
                if(this.cellEditor2.Visible)
                {
                    this.cellEditor2.HideEditor();
                    this.cellEditor2.Visible = false;
                }
            }
            // A page-right step is counted in whole columns: from the first scrolled column on,
            // each visible column that still fits into area.Width - 3 beside the frozen columns
            // adds one to the scroll value. With no frozen columns, area.Width 303, all widths 100
            // and value 5, the sums 100, 200 and 300 fit and 400 does not, so NewValue becomes 8.
            if(e.Type == System.Windows.Forms.ScrollEventType.LargeIncrement)
            {
                System.Drawing.Rectangle area = this.GetClientGridArea();
                int firstColumn = this.sheet.ComputeColumnAtOffset();
                int frozenWidth = 0;
                for(int column = 0; column < this.sheet.FrozenColumnCount(); column++)
                {
                    frozenWidth += this.sheet.GetColumnWidth(column);
                }
                int usedWidth = frozenWidth;
                int newValue = this.horizontalScroll.Value;
                bool reachedEnd = true;
                for(int column = firstColumn; column < this.sheet.ColumnCount(); column++)
                {
                    int width = this.sheet.GetColumnWidth(column);
                    // Columns of zero or negative width are skipped and add no step.
                    if(width <= 0)
                    {
                        continue;
                    }
                    usedWidth += width;
                    if(usedWidth <= (area.Width - 3))
                    {
                        newValue++;
                        continue;
                    }
                    // A first column wider than the whole area still counts as one step, so a page
                    // press moves past it instead of staying put.
                    if(width > (area.Width - 3) && column == firstColumn)
                    {
                        newValue++;
                    }
                    reachedEnd = false;
                    break;
                }
                // If every remaining column fits, the scroll bar's proposed NewValue is kept.
                if(!reachedEnd)
                {
                    e.NewValue = newValue;
                }
            }
            else if(e.Type == System.Windows.Forms.ScrollEventType.LargeDecrement)
            {
                // A page-left step walks backward from the column before the first scrolled one
                // down to the last frozen column, subtracting one per column that fits beside the
                // frozen width. A too-wide column right before the view still counts as one step,
                // and if the walk reaches the frozen columns with room left, NewValue stays as
                // proposed.
                System.Drawing.Rectangle area = this.GetClientGridArea();
                int firstColumn = this.sheet.ComputeColumnAtOffset();
                int frozenWidth = 0;
                for(int column = 0; column < this.sheet.FrozenColumnCount(); column++)
                {
                    frozenWidth += this.sheet.GetColumnWidth(column);
                }
                int usedWidth = frozenWidth;
                int newValue = this.horizontalScroll.Value;
                bool reachedEnd = true;
                for(int column = firstColumn - 1; column >= this.sheet.FrozenColumnCount(); column--)
                {
                    int width = this.sheet.GetColumnWidth(column);
                    if(width <= 0)
                    {
                        continue;
                    }
                    usedWidth += width;
                    if(usedWidth <= (area.Width - 3))
                    {
                        newValue--;
                        continue;
                    }
                    if(width > (area.Width - 3) && column == firstColumn - 1)
                    {
                        newValue--;
                    }
                    reachedEnd = false;
                    break;
                }
                if(!reachedEnd)
                {
                    e.NewValue = newValue;
                }
            }
            // Every scroll type, including those passed through unchanged above, ends by handing
            // the final NewValue to FindFirstVisibleColumn and repainting.
            this.sheet.FindFirstVisibleColumn(e.NewValue);
            this.Invalidate();
        }
	}
}
