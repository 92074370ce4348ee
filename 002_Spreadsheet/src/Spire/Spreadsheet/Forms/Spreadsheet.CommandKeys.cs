/*
 * Routes keyboard commands for the spreadsheet control before normal key dispatch, working on the
 * active cell and selection held by `sheet`. Keys pass through several gates in order: while a
 * cell is being edited only Tab is handled, a visible suggestion list or second editor sends every
 * key to the base class, and a registered `cellKeyHandler` may claim the key. Keys left over are
 * navigation, paging, Home/End, edit, menu and Delete keys, then Ctrl shortcuts, and last
 * printable keys, which start an edit. Moves that change the active cell or the selection end with
 * ScrollToRow or ScrollToColumn and a repaint.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    [DefaultEvent("ActiveSheetChanged")]
    [ToolboxBitmap("Spreadsheet.bmp")]
    public partial class Spreadsheet
        : UserControl
    {
		/// <summary>
		/// Returning true marks the key as handled and stops further WinForms processing. Returning
		/// false lets the message go on to normal key dispatch. The order of the checks below
		/// decides which handler wins, so a new key case must go after the editing and handler
		/// gates.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			sheet.GetSelectedCellAdress();
			KeyEventArgs e = new KeyEventArgs(keyData);
			// During editing, every key except Tab returns false so it reaches the editor. Tab is
			// forwarded to OnSheetKeyDown with the editor as sender.
			if (isEditing)
			{
				if (e.KeyCode == Keys.Tab)
				{
					OnSheetKeyDown(cellEditor, e);
					return true;
				}
				return false;
			}

			// With the suggestion list showing, none of the sheet's own key handling runs.
			if (suggestionList != null && suggestionList.Visible)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

			if (cellEditor2 != null && cellEditor2.Visible)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

			bool b = false;
			// The handler gets a fresh copy of the active address and the raw key data. If it sets
			// the out flag, the key counts as handled and no built-in behaviour runs.
			if (cellKeyHandler != null)
			{
				CellAdressInfo cellAdressInfo = sheet.GetSelectedCellAdress();
				cellKeyHandler.Invoke(this, new CellAdressInfo(cellAdressInfo.Row, cellAdressInfo.Column), keyData, out b);
			}
			if (b)
			{
				return true;
			}

			switch (e.KeyCode)
			{
				// Tab behaves like Right, and Return like Down. Escape falls through to a plain
				// return true, so it is swallowed with no action.
				case Keys.Tab:
				case Keys.Right:
					MoveSelection(e, false);
					return true;
				case Keys.Return:
				case Keys.Down:
					HandleDownNavigation(e, false);
					return true;
				case Keys.Left:
					HandleHorizontalNavigation(e, false);
					return true;
				case Keys.Up:
					HandleUpNavigation(e, false);
					return true;
				case Keys.Escape:
					return true;
				// PageUp moves one scrollbar page up, clamped to GetMinRow. With minRow 0 and
				// LargeChange 20, row 30 goes to 10 and row 15 goes to 0. A hidden scrollbar
				// always jumps to minRow.
				case Keys.PageUp:
				{
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					int row = cellAdressInfo2.Row;
					int i2 = cellAdressInfo2.Column;
					int j = row;
					int minRow = sheet.GetMinRow();
					// Shift extends the selection instead of moving the active cell. With no
					// range, a new one runs from the paged-to row up to the active row in the
					// active column.
					if (e.Shift)
					{
						CellRangeInfo cellRangeInfo3 = sheet.GetSelectedRange();
						if (cellRangeInfo3 == null)
						{
							if (verticalScroll.Visible && j - verticalScroll.LargeChange > minRow)
							{
								j -= verticalScroll.LargeChange;
							}
							else
							{
								j = minRow;
							}
							cellRangeInfo3 = new CellRangeInfo(j, i2, row, i2);
							sheet.SelectRange(cellRangeInfo3);
						}
						else
						{
						// The moving edge is the end of the range away from the active row: Bottom
						// when the active row is at or above Top, otherwise Top.
						j = (cellRangeInfo3.Top >= row) ? cellRangeInfo3.Bottom : cellRangeInfo3.Top;
						if (verticalScroll.Visible && j - verticalScroll.LargeChange > minRow)
						{
							j -= verticalScroll.LargeChange;
						}
						else
						{
							j = minRow;
						}
						// Puts the range back in order so that Top is not greater than Bottom and
						// the active row stays one of its ends.
						if (j >= row)
						{
							cellRangeInfo3.Top = row;
							cellRangeInfo3.Bottom = j;
						}
						else
						{
							cellRangeInfo3.Top = j;
							cellRangeInfo3.Bottom = row;
						}
						}
						// Bottom is snapped to a visible row, and `row` becomes the moving edge so
						// that the scroll follows the edge rather than the active cell.
						cellRangeInfo3.Bottom = sheet.GetVisibleIndex(SelectionType.Prior, cellRangeInfo3.Bottom);
						row = j;
					}
					else
					{
						if (verticalScroll.Visible && row - verticalScroll.LargeChange > minRow)
						{
							row -= verticalScroll.LargeChange;
						}
						else
						{
							row = minRow;
						}
						// Snapping to a visible row skips rows that cannot be shown. A target
						// inside a merged block is then replaced by that block's top-left cell.
						row = sheet.GetVisibleIndex(SelectionType.Prior, row);
						sheet.ClearSelection();
						sheet.SetActiveCell(row, i2);
						cellAdressInfo2 = sheet.GetSelectedCellAdress();
						if (IsMergedCell(cellAdressInfo2))
						{
							CellRangeInfo cellRangeInfo2 = GetMergedRange(cellAdressInfo2);
							sheet.SetActiveCell(cellRangeInfo2.Top, cellRangeInfo2.Left);
						}
						else
						{
							sheet.SetActiveCell(row, i2);
						}
					}
					ScrollToRow(row);
					Invalidate();
					return true;
				}
				// PageDown mirrors PageUp, with the last row index GetMaxRow() - 1 as the limit.
				// With 100 rows and LargeChange 20, row 90 goes to 99.
				case Keys.PageDown:
				{
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					int row = cellAdressInfo2.Row;
					int column = cellAdressInfo2.Column;
					int edgeRow = row;
					if (e.Shift)
					{
						CellRangeInfo cellRangeInfo3 = sheet.GetSelectedRange();
						if (cellRangeInfo3 == null)
						{
							if (verticalScroll.Visible && edgeRow + verticalScroll.LargeChange < sheet.GetMaxRow())
							{
								edgeRow += verticalScroll.LargeChange;
							}
							else
							{
								edgeRow = sheet.GetMaxRow() - 1;
							}
							cellRangeInfo3 = new CellRangeInfo(row, column, edgeRow, column);
							cellRangeInfo3.Bottom = sheet.GetVisibleIndex(SelectionType.Next, cellRangeInfo3.Bottom);
							sheet.SelectRange(cellRangeInfo3);
						}
						else
						{
							edgeRow = (cellRangeInfo3.Top >= row) ? cellRangeInfo3.Bottom : cellRangeInfo3.Top;
							if (verticalScroll.Visible && edgeRow + verticalScroll.LargeChange < sheet.GetMaxRow())
							{
								edgeRow += verticalScroll.LargeChange;
							}
							else
							{
								edgeRow = sheet.GetMaxRow() - 1;
							}
							if (edgeRow >= row)
							{
								cellRangeInfo3.Top = row;
								cellRangeInfo3.Bottom = edgeRow;
							}
							else
							{
								cellRangeInfo3.Top = edgeRow;
								cellRangeInfo3.Bottom = row;
							}
						}
						row = edgeRow;
						cellRangeInfo3.Bottom = sheet.GetVisibleIndex(SelectionType.Next, cellRangeInfo3.Bottom);
					}
					else
					{
						if (verticalScroll.Visible && row + verticalScroll.LargeChange < sheet.GetMaxRow())
						{
							row += verticalScroll.LargeChange;
						}
						else
						{
							// In the clamped case, the last visible row is found first and then
							// passed through the Next lookup below.
							row = sheet.GetVisibleIndex(SelectionType.Prior, sheet.GetMaxRow() - 1);
						}
						row = sheet.GetVisibleIndex(SelectionType.Next, row);
						sheet.ClearSelection();
						sheet.SetActiveCell(row, column);
						cellAdressInfo2 = sheet.GetSelectedCellAdress();
						if (IsMergedCell(cellAdressInfo2))
						{
							CellRangeInfo cellRangeInfo2 = GetMergedRange(cellAdressInfo2);
							sheet.SetActiveCell(cellRangeInfo2.Top, cellRangeInfo2.Left);
						}
						else
						{
							sheet.SetActiveCell(row, column);
						}
					}
					ScrollToRow(row);
					Invalidate();
					return true;
				}
				// End targets the last visible column in the active row. With Shift, an existing
				// range keeps its rows and spans from the active column to that column.
				case Keys.End:
				{
					CellAdressInfo cellAdressInfo2 = new CellAdressInfo(sheet.GetSelectedCellAdress().Row, sheet.GetVisibleIndex(SelectionType.End, sheet.GetMaxColumn() - 1));
					CellAdressInfo cellAdressInfo = sheet.GetSelectedCellAdress();
					if (e.Shift)
					{
						CellRangeInfo selectedRange = sheet.GetSelectedRange();
						if (selectedRange != null)
						{
							selectedRange.Right = cellAdressInfo2.Column;
							selectedRange.Left = cellAdressInfo.Column;
						}
						else
						{
							selectedRange = new CellRangeInfo(cellAdressInfo.Row, cellAdressInfo.Column, cellAdressInfo2.Row, cellAdressInfo2.Column);
							sheet.SelectRange(selectedRange);
						}
					}
					else
					{
						sheet.ClearSelection();
						if (IsMergedCell(cellAdressInfo2))
						{
							CellRangeInfo cellRangeInfo2 = GetMergedRange(cellAdressInfo2);
							sheet.SetActiveCell(cellRangeInfo2.Top, cellRangeInfo2.Left);
						}
						else
						{
							sheet.SetActiveCell(cellAdressInfo2);
						}
					}
					ScrollToColumn(cellAdressInfo2.Column);
					Invalidate();
					return true;
				}
				// Home mirrors End, using the first visible column found from index 0.
				case Keys.Home:
				{
					CellAdressInfo cellAdressInfo = new CellAdressInfo(sheet.GetSelectedCellAdress().Row, sheet.GetVisibleIndex(SelectionType.Home, 0));
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					if (e.Shift)
					{
						CellRangeInfo selectedRange = sheet.GetSelectedRange();
						if (selectedRange != null)
						{
							selectedRange.Left = cellAdressInfo.Column;
							selectedRange.Right = cellAdressInfo2.Column;
						}
						else
						{
							selectedRange = new CellRangeInfo(cellAdressInfo.Row, cellAdressInfo.Column, cellAdressInfo2.Row, cellAdressInfo2.Column);
							sheet.SelectRange(selectedRange);
						}
					}
					else
					{
						sheet.ClearSelection();
						if (IsMergedCell(cellAdressInfo))
						{
							CellRangeInfo cellRangeInfo2 = GetMergedRange(cellAdressInfo);
							sheet.SetActiveCell(cellRangeInfo2.Top, cellRangeInfo2.Left);
						}
						else
						{
							sheet.SetActiveCell(cellAdressInfo);
						}
					}
					ScrollToColumn(cellAdressInfo.Column);
					Invalidate();
					return true;
				}
				case Keys.Insert:
				case Keys.F2:
				{
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					// An active cell outside the sheet's row or column count, a cell that cannot
					// be edited, or a missing editor consumes the key and does nothing else.
					if (cellAdressInfo2.Row > sheet.GetMaxRow() - 1 || cellAdressInfo2.Column > sheet.GetMaxColumn() - 1)
					{
						return true;
					}
					if (!CanEditCell(sheet, cellAdressInfo2.Row, cellAdressInfo2.Column) || cellEditor == null)
					{
						return true;
					}
					cellEditor.Visible = true;
					cellEditor.Focus();
					return true;
				}
				// The IME process key opens the editor like F2, but returns false so the key
				// continues through normal processing.
				case Keys.ProcessKey:
				{
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					if (cellAdressInfo2.Row > sheet.GetMaxRow() - 1 || cellAdressInfo2.Column > sheet.GetMaxColumn() - 1)
					{
						return true;
					}
					if (!CanEditCell(sheet, cellAdressInfo2.Row, cellAdressInfo2.Column) || cellEditor == null)
					{
						return true;
					}
					cellEditor.Visible = true;
					cellEditor.Focus();
					return false;
				}
				// The menu key shows the default menu on a locked cell and the updated context
				// menu otherwise.
				case Keys.Apps:
				{
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					if (IsCellLocked(sheet, cellAdressInfo2.Row, cellAdressInfo2.Column))
					{
						ShowDefaultMenu();
					}
					else
					{
						UpdateContextMenu();
					}
					return true;
				}
				case Keys.Delete:
				{
					ArrayList arrayList = new ArrayList();
					CellAdressInfo cellAdressInfo2 = sheet.GetSelectedCellAdress();
					// When the active cell lies inside the selection, every non-null cell of every
					// selected range is collected. Otherwise only the active cell is collected.
					if (sheet.CheckInSelection(cellAdressInfo2))
					{
						foreach (CellRangeInfo item in sheet.GetSelectedRecords())
						{
							for (int l = item.Top; l <= item.Bottom; l++)
							{
								for (int m = item.Left; m <= item.Right; m++)
								{
									SheetCell cell = sheet.CellAt(l, m);
									if (cell == null)
									{
										continue;
									}
									object value = cell.GetValue();
									// The first cell that refuses a null value becomes the active
									// cell, and the method returns without calling
									// CalculateFormulaList.
									if (!CanSetCellValue(sheet, null, l, m))
									{
										sheet.SetActiveCell(l, m);
										Invalidate();
										return true;
									}
									// Each undo entry records the cell's old value and null as its
									// new value. Entries are pushed before the collected cells are
									// handed on.
									if (EnableUndo)
									{
										UndoManager.Push(CellEditCommand.Create(value, null, cell));
									}
									arrayList.Add(cell);
								}
							}
						}
					}
					else
					{
						SheetCell cell = sheet.GetActiveSheetCell();
						if (cell != null)
						{
							object value = cell.GetValue();
							if (!CanSetCellValue(sheet, null, cell.GetRow(), cell.GetColumn()))
							{
								sheet.SetActiveCell(cell.GetAddress());
								Invalidate();
								return true;
							}
							if (EnableUndo)
							{
								UndoManager.Push(CellEditCommand.Create(value, null, cell));
							}
							arrayList.Add(cell);
						}
					}
					CalculateFormulaList(arrayList);
					Invalidate();
					return true;
				}
			}

			if (e.Control || e.Alt)
			{
				// Alt without Control gets only the base handling.
				if (!e.Control)
				{
					return base.ProcessCmdKey(ref msg, keyData);
				}
				switch (e.KeyCode)
				{
					case Keys.A:
					{
						sheet.ClearSelection();
						// Ctrl+A selects from the first to the last visible row and column,
						// searching inward from just outside the sheet's bounds. The range is kept
						// in `selectionRange`. The key still goes to the base class afterwards.
						if (sheet.GetMaxRow() > 0 && sheet.GetMaxColumn() > 0)
						{
							int top = sheet.GetVisibleIndex(SelectionType.Down, -1);
							int left = sheet.GetVisibleIndex(SelectionType.Right, -1);
							int bottom = sheet.GetVisibleIndex(SelectionType.Up, sheet.GetMaxRow());
							int right = sheet.GetVisibleIndex(SelectionType.Left, sheet.GetMaxColumn());
							selectionRange = new CellRangeInfo(top, left, bottom, right);
							sheet.SetSelectedRange(selectionRange);
							Invalidate();
						}
						return base.ProcessCmdKey(ref msg, keyData);
					}
					case Keys.C:
						Copy();
						return true;
					case Keys.F:
						OpenFindDialog(true);
						return true;
					case Keys.H:
						OpenFindDialog(false);
						return true;
					case Keys.V:
						Paste();
						return true;
					case Keys.X:
						Cut();
						return true;
				}
				return base.ProcessCmdKey(ref msg, keyData);
			}

			int keyValue = e.KeyValue;
			// Keys.KeyCode values count as input: 32–90 (space, digits, letters), 96–111 (numeric
			// keypad) and anything above 127 except NumLock (144) and Scroll Lock (145).
			bool isInputKey = (keyValue >= 32 && keyValue < 91) || (keyValue >= 96 && keyValue <= 111) || (keyValue > 127 && keyValue != 144 && keyValue != 145);
			if (!isInputKey)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

			CellAdressInfo selectedCell = sheet.GetSelectedCellAdress();
			if (selectedCell.Row > sheet.GetMaxRow() - 1 || selectedCell.Column > sheet.GetMaxColumn() - 1)
			{
				return true;
			}
			if (!CanEditCell(sheet, selectedCell.Row, selectedCell.Column) || cellEditor == null)
			{
				return true;
			}
			// A printable key on an editable cell raises both flags and returns false, so the
			// character carries on through normal dispatch.
			changePending = true;
			isInitializing = true;
			return false;
		}
    }
}
