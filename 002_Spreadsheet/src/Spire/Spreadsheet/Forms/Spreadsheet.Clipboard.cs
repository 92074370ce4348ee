/*
 * Puts the current selection on the clipboard for copy and cut, and gives the pixel edges of the
 * cell area. CopySelection fills one DataObject with two formats: a list of UnsetIndices records
 * under the control's own clipboard format, naming the source sheet and the rows and columns
 * taken, and tab-separated text with one line per row. Several ranges are accepted only when
 * copying, and only if every range is a row selection or every range is a column selection as
 * GetSelectModel classifies them. A single range or the active cell works for both copy and cut.
 * The visual-edge properties take the scroll bars and sheet tab bar off the control's size.
 */
#region Using directives

using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

#endregion

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : UserControl
	{
		#region Private members
		#region Clipboard
		/// <summary>
		/// When copy is false the call is a cut. Any refusal returns before the clipboard is
		/// touched, so the old clipboard contents stay.
		/// </summary>
		private void CopySelection( bool copy )
		{
			ArrayList cells = new ArrayList();
			StringBuilder text = new StringBuilder();
			includeHeaders = copy;
			// The sheet's position in Worksheets goes into every record's StartRow field.
			int index = Worksheets.FindIndexByName(sheet.GetName());

			if (sheet.GetSelectionList().Count > 1)
			{
				// Cutting several ranges at once is refused with a warning.
				if (!copy)
				{
					MessageBox.Show(this, Spire.Spreadsheet.Forms.Resources.strSelection, Spire.Spreadsheet.Forms.Resources.strSLExcel,
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				bool byRows;
				// The primary range fixes the orientation, and every range in the list must match
				// it or the copy is abandoned.
				SelectModel selectType = GetSelectModel(sheet.GetSelectedRange());
				switch (selectType)
				{
					case SelectModel.ROW:
					case SelectModel.ROWFLOW:
						byRows = true;
						break;
					case SelectModel.COLUMN:
					case SelectModel.COLUMNFLOW:
						byRows = false;
						break;
					default:
						MessageBox.Show(this, Spire.Spreadsheet.Forms.Resources.strSelection, Spire.Spreadsheet.Forms.Resources.strSLExcel,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
				}

				// Collects distinct row or column numbers over all ranges. Min and Max let
				// reversed ranges count, and sorting lets runs be found below.
				ArrayList indices = new ArrayList();
				foreach (CellRangeInfo range in sheet.GetSelectionList())
				{
					selectType = GetSelectModel(range);
					if (byRows)
					{
						if (selectType != SelectModel.ROW && selectType != SelectModel.ROWFLOW)
						{
							MessageBox.Show(this, Spire.Spreadsheet.Forms.Resources.strSelection, Spire.Spreadsheet.Forms.Resources.strSLExcel,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}
						for (int k = Math.Min(range.Top, range.Bottom); k <= Math.Max(range.Top, range.Bottom); k++)
						{
							if (!indices.Contains(k))
							{
								indices.Add(k);
							}
						}
					}
					else
					{
						if (selectType != SelectModel.COLUMN && selectType != SelectModel.COLUMNFLOW)
						{
							MessageBox.Show(this, Spire.Spreadsheet.Forms.Resources.strSelection, Spire.Spreadsheet.Forms.Resources.strSLExcel,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}
						for (int j = Math.Min(range.Left, range.Right); j <= Math.Max(range.Left, range.Right); j++)
						{
							if (!indices.Contains(j))
							{
								indices.Add(j);
							}
						}
					}
				}
				indices.Sort();

				if (byRows)
				{
					UnsetIndices rowRange = null;
					// Starting at -2 makes the first index open a run even when it is 0, since
					// -2+1 = -1 < 0. For rows 2, 3, 4, 7 this yields two records, rows 2 to 4 and
					// row 7. In each record StartColumn holds the top row, EndRow the bottom row,
					// EndColumn the left column and Slot the right column, here the last column.
					int lastRow = -2;
					foreach (int row in indices)
					{
						if (lastRow + 1 < row)
						{
							rowRange = new UnsetIndices();
							rowRange.StartRow = index;
							rowRange.StartColumn = row;
							rowRange.EndRow = row;
							rowRange.EndColumn = 0;
							rowRange.Slot = sheet.GetColumnCount() - 1;
							cells.Add(rowRange);
						}
						lastRow = row;
						if (rowRange != null)
						{
							// Each later row of the same run moves the bottom edge down.
							rowRange.EndRow = row;
						}
					}

					foreach (int row in indices)
					{
						// Writes every column of the row, with a tab between cells but none after
						// the last. Empty cells still get their tab, so columns line up.
						for (int j = 0; j <= sheet.GetColumnCount() - 1; j++)
						{
							SheetCell cell = sheet.CellAt(row, j);
							if (cell != null)
							{
								text.Append(cell.GetText());
							}
							if (j < sheet.GetColumnCount() - 1)
							{
								text.Append('\t');
							}
						}
						text.Append(Environment.NewLine);
					}
				}
				else
				{
					UnsetIndices columnRange = null;
					// Same run detection over columns. Each record spans row 0 to the last row,
					// and Slot grows to the run's last column.
					int lastColumn = -2;
					foreach (int column in indices)
					{
						if (lastColumn + 1 < column)
						{
							columnRange = new UnsetIndices();
							columnRange.StartRow = index;
							columnRange.StartColumn = 0;
							columnRange.EndRow = sheet.GetRowCount() - 1;
							columnRange.EndColumn = column;
							columnRange.Slot = column;
							cells.Add(columnRange);
						}
						lastColumn = column;
						if (columnRange != null)
						{
							columnRange.Slot = column;
						}
					}

					// Walks every row of the sheet and adds a tab after each selected column,
					// including the last one.
					for (int k = 0; k <= sheet.GetRowCount() - 1; k++)
					{
						foreach (int column in indices)
						{
							SheetCell cell = sheet.CellAt(k, column);
							if (cell != null)
							{
								text.Append(cell.GetText());
							}
							text.Append('\t');
						}
						text.Append(Environment.NewLine);
					}
				}

				DataObject dataObject = new DataObject();
				dataObject.SetData(clipboardFormat.Name, cells);
				dataObject.SetData(DataFormats.Text, text.ToString());
				Clipboard.SetDataObject(dataObject);
			}
			else
			{
				// One record covers the single range or active cell, with the same field layout as
				// above.
				UnsetIndices rangeInfo = new UnsetIndices();

				rangeInfo.StartRow = index;

				CellRangeInfo rangeSel = sheet.GetSelectedRange();
				ArrayList srcList = new ArrayList();
				if (rangeSel != null)
				{
					rangeInfo.StartColumn = rangeSel.Top;
					rangeInfo.EndRow = rangeSel.Bottom;
					rangeInfo.EndColumn = rangeSel.Left;
					rangeInfo.Slot = rangeSel.Right;
					for ( int j = rangeSel.Top; j <= rangeSel.Bottom; j++ )
					{
						for ( int k = rangeSel.Left; k <= rangeSel.Right; k++ )
						{
							SheetCell cell = sheet.CellAt( j, k );
							if (cell != null)
							{
								text.Append(cell.GetText());
								if (!copy)
								{
									// During a cut, each non-empty cell must pass CanClearCell.
									// The first cell that fails becomes active, and the method
									// returns without setting the clipboard.
									if (!CanClearCell(sheet, null, cell.GetRow(), cell.GetColumn()))
									{
										sheet.SetActiveCell(cell.GetRow(), cell.GetColumn());
										this.Invalidate();
										return;
									}
									srcList.Add( cell );
								}
							}
							if (k < rangeSel.Right)
							{
								text.Append('\t');
							}
						}
						text.Append(Environment.NewLine);
					}
				}
				else
				{
					CellAdressInfo address = sheet.GetActiveCellAddress();
					// An active cell past the sheet's row or column count copies nothing.
					if (address.Row > sheet.GetRowCount() - 1 || address.Column > sheet.GetColumnCount() - 1)
					{
						return;
					}
					rangeInfo.StartColumn = address.Row;
					rangeInfo.EndRow = address.Row;
					rangeInfo.EndColumn = address.Column;
					rangeInfo.Slot = address.Column;
					SheetCell cellac = sheet.GetActiveSheetCell();
					if (cellac != null)
					{
						text.Append(cellac.GetText());
						if (!copy)
						{
							if (!CanClearCell(sheet, null, cellac.GetRow(), cellac.GetColumn()))
							{
								sheet.SetActiveCell(cellac.GetRow(), cellac.GetColumn());
								this.Invalidate();
								return;
							}
							srcList.Add( cellac );
						}
					}
				}

				if (!copy)
				{
					// The collected cells reach CalculateFormulaList only after every cell passed
					// its check.
					CalculateFormulaList(srcList);
					this.Invalidate();
				}
				cells.Add( rangeInfo );

				DataObject dataObject = new DataObject();
				dataObject.SetData(clipboardFormat.Name, cells);
				dataObject.SetData(DataFormats.Text, text.ToString());
				Clipboard.SetDataObject(dataObject);
			}
		}

        /// <summary>
        /// Sum of sheet.firstVisibleRow2 and leftOffset.
        /// </summary>
        private int VisualCellLeft {
            get {
                return sheet.firstVisibleRow2 + leftOffset;
            }
        }
        /// <summary>
        /// Control width, minus the vertical scroll bar's width while it is shown.
        /// </summary>
        private int VisualCellRight {
            get {

                int width = this.Width;
                if (verticalScroll.Visible) {
                    width = width - verticalScroll.Width;
                }
                return width;

            }
        }
        /// <summary>
        /// Control height, minus the taller of the sheet tabs and the horizontal scroll bar when
        /// either is shown.
        /// </summary>
        private int VisualCellBottom {
            get {
                int height = this.Height;
                if (this.SheetsBarVisible || horizontalScroll.Visible) {
                    height -= Math.Max(this.SheetTabs.Height, horizontalScroll.Height);
                }
                return height;
            }
        }

        /// <summary>
        /// Event handler that puts back the default cursor; sender and arguments are not used.
        /// </summary>
        void ResetCursor(object sender, EventArgs e) {
			this.Cursor = Cursors.Default;
		}
		#endregion

		#endregion
	}
}
