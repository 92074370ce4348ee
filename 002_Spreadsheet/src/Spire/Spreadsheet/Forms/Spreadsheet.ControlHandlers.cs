/*
 * Handlers that connect the spreadsheet control's scroll bars, sheet tabs, focus changes,
 * drop-down list and context menu to the active worksheet held in the sheet field. Most handlers
 * first try to end the current cell edit and stop if it cannot be ended. Large drop-down lists are
 * filled in chunks by a loader: it holds loadMutex for the whole load and marshals each chunk to
 * the list's thread, while StopLoadThread sets a flag and waits on the same mutex until the loader
 * has exited.
 */
namespace Spire.Spreadsheet.Forms
{
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

	public partial class Spreadsheet : global::System.Windows.Forms.UserControl
	{
		private void HandleVerticalScroll(object sender, ScrollEventArgs e)
		{
			// The flag makes a scroll event raised while the edit is being ended return at once,
			// so only the outer event moves the sheet.
			if (isColumnSelected)
			{
				isColumnSelected = false;
				return;
			}
			isColumnSelected = true;
			if (!TryEndCellEdit())
			{
				isColumnSelected = false;
				// When the edit cannot end, the thumb is pinned to its current value, so the
				// SetTopRow call below leaves the view unchanged.
				e.NewValue = verticalScroll.Value;
				return;
			}
			isColumnSelected = false;
			if (cellEditor2 != null && cellEditor2.Visible)
			{
				cellEditor2.HideEditor();
				cellEditor2.Visible = false;
			}
			// A page down advances the scroll value by one for each row that fits fully below the
			// frozen rows in the grid height minus 3. Rows with zero height add nothing. For
			// example, with a usable height of 100, frozen rows of 20 and rows of 30, the total
			// runs 50, 80, then 110, so the value moves by 2.
			if (e.Type == ScrollEventType.LargeIncrement)
			{
				Rectangle area = GetClientGridArea();
				int firstRow = sheet.ComputeRowAtOffset();
				int frozenHeight = 0;
				for (int row = 0; row < sheet.GetFrozenRowCount(); row++)
				{
					frozenHeight += sheet.GetRowHeight(row);
				}
				int usedHeight = frozenHeight;
				int newValue = verticalScroll.Value;
				bool reachedEnd = true;
				for (int row = firstRow; row < sheet.GetRowCount(); row++)
				{
					int height = sheet.GetRowHeight(row);
					if (height <= 0)
					{
						continue;
					}
					usedHeight += height;
					if (usedHeight <= area.Height - 3)
					{
						newValue++;
						continue;
					}
					// A first row taller than the whole area still moves the value by one, so a
					// page step never stalls on it.
					if (height > area.Height - 3 && row == firstRow)
					{
						newValue++;
					}
					reachedEnd = false;
					break;
				}
				// When every remaining row fits, the value proposed by the scroll bar is kept.
				if (!reachedEnd)
				{
					e.NewValue = newValue;
				}
			}
			else if (e.Type == ScrollEventType.LargeDecrement)
			{
				Rectangle area = GetClientGridArea();
				int firstRow = sheet.ComputeRowAtOffset();
				int usedHeight = 0;
				for (int row = 0; row < sheet.GetFrozenRowCount(); row++)
				{
					usedHeight += sheet.GetRowHeight(row);
				}
				int newValue = verticalScroll.Value;
				bool reachedStart = true;
				// This mirrors the page-down case, walking back from the row above the top one
				// without going into the frozen rows.
				for (int row = firstRow - 1; row >= sheet.GetFrozenRowCount(); row--)
				{
					int height = sheet.GetRowHeight(row);
					if (height <= 0)
					{
						continue;
					}
					usedHeight += height;
					if (usedHeight <= area.Height - 3)
					{
						newValue--;
						continue;
					}
					if (height > area.Height - 3 && row == firstRow - 1)
					{
						newValue--;
					}
					reachedStart = false;
					break;
				}
				if (!reachedStart)
				{
					e.NewValue = newValue;
				}
			}
			sheet.SetTopRow(e.NewValue);
			this.Invalidate();
		}
		private void HandleHorizontalValueChanged(object sender, global::System.EventArgs e)
		{
		}
		private void HandleVerticalValueChanged(object sender, global::System.EventArgs e)
		{
		}
		internal void SwitchActiveSheet()
		{
			if (!TryEndCellEdit())
			{
				return;
			}
			int index = SheetTabs.GetSelectedIndex();
			// This clamps a selected index that lies past the last tab.
			if (index >= SheetTabs.GetTabCount())
			{
				index = SheetTabs.GetTabCount() - 1;
			}
			if (SheetTabs.GetWorksheets()[index] != null)
			{
				sheet = SheetTabs.GetWorksheets()[index] as Worksheet2;
				UpdateSuggestionScroll();
				Worksheet2 worksheet = SheetTabs.GetWorksheets()[index] as Worksheet2;
				// Each worksheet restores its own scroll position when it becomes active.
				SetHorizontalPosition(worksheet.ComputeColumnAtOffset());
				this.SetVerticalPosition(worksheet.ComputeRowAtOffset());
				this.Invalidate();
				SheetTabs.Invalidate();
			}
			if (cellEditor2 != null && cellEditor2.Visible)
			{
				cellEditor2.HideEditor();
				cellEditor2.Visible = false;
			}
			if (activeSheetChanged != null)
			{
				activeSheetChanged.Invoke(this, new System.EventArgs());
			}
		}
		private void HideEditorsOnFocus(object sender, global::System.EventArgs e)
		{
			// If the edit cannot be ended, focus is pulled back to the grid, but the editor and
			// list are still hidden.
			if (!TryEndCellEdit())
			{
				this.Focus();
			}
			if (cellEditor2 != null && cellEditor2.Visible)
			{
				cellEditor2.HideEditor();
				cellEditor2.Visible = false;
			}
			if (suggestionList != null && suggestionList.Visible)
			{
				suggestionList.Visible = false;
			}
		}
		private void FillListItems()
		{
			int count;
			object[] items;

			// Each call moves at most 10000 items from bufferOffset. lastRow counts the items left
			// and may go below zero, which ends the loader loop. For 25000 items, the chunks are
			// 10000, 10000 and 5000.
			if (lastRow < 10000)
			{
				count = lastRow;
			}
			else
			{
				count = 10000;
			}
			items = new object[count];
			Array.Copy(clipboardItems, bufferOffset, items, 0, count);
			suggestionList.Items.AddRange(items);
			// While isDropDownOpen is true, HandleListSelectionChanged ignores the selection set
			// here. bufferFull makes the initial selection happen once, in the first chunk that
			// reaches clickCount.
			isDropDownOpen = true;
			if (!bufferFull && suggestionList.Items.Count > clickCount)
			{
				suggestionList.SelectedIndex = clickCount;
				bufferFull = true;
			}
			isDropDownOpen = false;
			lastRow -= 10000;
			bufferOffset += 10000;
		}
		private void RunLoadThread()
		{
			System.IAsyncResult result;
			loadMutex.WaitOne();
			// clickCount is the index to preselect, or -1 for none.
			clickCount = -1;
			if (!itemSource.IsActive)
			{
				clickCount = itemSource.GetSelectedIndex();
			}
			else
			{
				clickCount = itemSource.IndexOf(sheet.GetCellValue(cellRow, cellColumn));
			}
			// EndInvoke waits for each chunk to be added before the next one starts. The sleep
			// gives the UI thread time to handle other messages.
			while (lastRow > 0 && !isWorkerRunning)
			{
				result = suggestionList.BeginInvoke(new FillListCallback(FillListItems));
				suggestionList.EndInvoke(result);
				System.Threading.Thread.Sleep(10);
			}
			loadMutex.ReleaseMutex();
		}
		private void StopLoadThread()
		{
			if (backgroundThread == null)
			{
				return;
			}
			if (backgroundThread.ThreadState == System.Threading.ThreadState.Stopped)
			{
				return;
			}
			// Setting the flag makes the loader loop exit. Taking the mutex then blocks until the
			// loader has released it.
			isWorkerRunning = true;
			loadMutex.WaitOne();
			loadMutex.ReleaseMutex();
		}
		private void HandleListSelectionChanged(object sender, global::System.EventArgs e)
		{
			CellAdressInfo address;
			object selected;
			ComboBoxCell comboBox;
			int index;
			object value;
			int stringKey = 8;
			if (isDropDownOpen)
			{
				return;
			}
			// The first selection change after the list is shown only arms the handler and is not
			// applied.
			if (!listVisible)
			{
				listVisible = true;
				return;
			}
			address = sheet.GetActiveCellAddress();
			if (address == null)
			{
				return;
			}
			if (filterValues != null)
			{
				// In filter mode, item 0 clears the column filter by setting order -1. Other items
				// set the order stored for them in filterValues or a fixed negative code.
				if (suggestionList.SelectedIndex > 0)
				{
					selected = suggestionList.SelectedItem;
					(sheet.GetColumns()[address.Column] as SpreadColumn).tagValue = selected;
					if (filterValues.Contains(selected))
					{
						(sheet.GetColumns()[address.Column] as SpreadColumn).SetDrawingOrder((int)filterValues[suggestionList.SelectedItem]);
					}
					else if (HeaderClickEventHandler.b("", stringKey).Equals(selected))
					{
						(sheet.GetColumns()[address.Column] as SpreadColumn).SetDrawingOrder(-2);
					}
					else if (HeaderClickEventHandler.b("", stringKey).Equals(selected))
					{
						(sheet.GetColumns()[address.Column] as SpreadColumn).SetDrawingOrder(-3);
					}
				}
				else
				{
					(sheet.GetColumns()[address.Column] as SpreadColumn).tagValue = null;
					(sheet.GetColumns()[address.Column] as SpreadColumn).SetDrawingOrder(-1);
				}
				suggestionList.Visible = false;
				// The filter is applied and refreshed after the column's order changes, so the
				// hidden rows match the new choice.
				sheet.GetRowFilter().Apply();
				sheet.GetRowFilter().Refresh();
				return;
			}
			if (sheet.GetEmbeddedControls()[address.Row, address.Column] == null)
			{
				return;
			}
			if (!(sheet.GetEmbeddedControls()[address.Row, address.Column] is ComboBoxCell))
			{
				return;
			}
			if (isDropDownOpen)
			{
				return;
			}
			comboBox = (ComboBoxCell)(sheet.GetEmbeddedControls()[address.Row, address.Column]);
			if (comboBox.IsActive)
			{
				value = sheet.GetCellValue(address.Row, address.Column);
				index = comboBox.IndexOf(value);
				// The cell's item is changed only when the list selection differs from the cell's
				// current value.
				if (index != suggestionList.SelectedIndex)
				{
					comboBox.GetItemByValue(suggestionList.SelectedIndex);
					comboBox.Row = -1;
				}
			}
			else if (comboBox.GetSelectedIndex() != suggestionList.SelectedIndex)
			{
				comboBox.GetItemByValue(suggestionList.SelectedIndex);
			}
			suggestionList.Visible = false;
			this.Invalidate();
		}
		private void HandleCutClick(object sender, System.EventArgs e)
		{
			Cut();
		}
		private void HandleCopyClick(object sender, System.EventArgs e)
		{
			Copy();
		}
		private void HandlePasteClick(object sender, System.EventArgs e)
		{
			Paste();
		}
		private void HandleFormatClick(object sender, System.EventArgs e)
		{
			ShowCellFormatDialog();
		}
		private void InsertAtSelection(object sender, System.EventArgs e)
		{
			CellRangeInfo range = sheet.GetSelectedRange();
			SelectModel model = GetSelectModel(range);
			// A whole-row selection inserts before its top row, and a whole-column selection
			// inserts before its left column. Any other selection does nothing.
			if (model == SelectModel.ROW)
			{
				sheet.InsertRowCore(range.Top, true);
			}
			else if (model == SelectModel.COLUMN)
			{
				sheet.InsertColumnCore(range.Left, true);
			}
		}
	}
}
