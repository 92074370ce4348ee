/*
 * Menu and command handlers for the spreadsheet control, all working through the sheet field: they
 * read the active cell or the selection list, call the sheet's core editing methods, and most then
 * repaint with Invalidate. Some handlers act on whole selected rows or columns, others on cells or
 * on the active cell's comment. Two helpers move the scroll bars so a given row or column is in
 * view.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Spire.Spreadsheet;
using Spire.License;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The main selected range decides between row and column deletion, and every range in the
		/// selection list must use that same mode. Otherwise a warning is shown and nothing is
		/// deleted.
		/// </summary>
		private void DeleteSelectedRowsOrColumns(object sender, System.EventArgs e){
			bool byRows;
			SelectModel eToSelect = this.GetSelectModel(sheet.GetSelectedRange());
			switch(eToSelect)
			{
				case SelectModel.ROW:
				case SelectModel.ROWFLOW:
					byRows=true;
					break;
				case SelectModel.COLUMN:
				case SelectModel.COLUMNFLOW:
					byRows=false;
					break;
				// Any other selection model, such as a plain cell block, leaves the handler
				// without doing anything.
				default:
					return;
			}
			ArrayList tmpArr = new ArrayList();
			foreach(CellRangeInfo info in sheet.GetSelectionList())
			{
				eToSelect = this.GetSelectModel(info);
				if(byRows)
				{
					switch(eToSelect)
					{
						case SelectModel.ROW:
						case SelectModel.ROWFLOW:
							// Min and Max are used because Top can be greater than Bottom when a
							// range was dragged upward.
							for(int i=System.Math.Min(info.Top,info.Bottom);i<=System.Math.Max(info.Top,info.Bottom);i++)
								tmpArr.Add(i);
							break;
						default:
							MessageBox.Show(this,ResourceServer.GetString("SelectionModelConflict"),ResourceServer.GetString("Attention"),MessageBoxButtons.OK,MessageBoxIcon.Warning );
							return;
					}
				}
				else
				{
					switch(eToSelect)
					{
						case SelectModel.COLUMN:
						case SelectModel.COLUMNFLOW:
							for(int i=System.Math.Min(info.Left,info.Right);i<=System.Math.Max(info.Left,info.Right);i++)
								tmpArr.Add(i);
							break;
						default:
							MessageBox.Show(this,ResourceServer.GetString("SelectionModelConflict"),ResourceServer.GetString("Attention"),MessageBoxButtons.OK,MessageBoxIcon.Warning );
							return;
					}
				}
			}
			// Indices are removed from highest to lowest, because removing a lower row first would
			// shift the ones above it. For example, with rows 2 and 5 selected, row 5 is removed
			// and then row 2.
			tmpArr.Sort();
			tmpArr.Reverse();
            foreach (int i in tmpArr)
					if(byRows)
						sheet.RemoveRowCore(i,true);
					else
						sheet.RemoveColumnCore(i,true);
		}

		/// <summary>
		/// Existing cells that are removed are collected so that formulas depending on them can be
		/// recalculated at the end.
		/// </summary>
		private void ClearSelectedCells(object sender, System.EventArgs e){
			ArrayList cells = new ArrayList();
			foreach(CellRangeInfo info in sheet.GetSelectionList())
			{
				for(int i=info.Top;i<=info.Bottom;i++)
	            {
	                for (int j = info.Left; j <= info.Right; j++)
	                {
	                    SheetCell cell = this.sheet.CellAt(i, j);
	                    if (cell != null)
	                    {
	                        // If a cell may not be cleared, that cell becomes active and the walk
	                        // stops. Cells cleared earlier stay cleared, and CalculateFormulaList
	                        // is not reached.
	                        if (!this.CanClearCell(sheet, null, i, j))
	                        {
	                            sheet.SetActiveCell(i, j);
	                            this.Invalidate();
	                            return;
	                        }
	                        cells.Add(cell);
	                    }
	                    // RemoveCellAt is called even where CellAt found no cell.
	                    sheet.RemoveCellAt(i, j);
	                }
	            }
			}
			this.CalculateFormulaList(cells);
			this.Invalidate();
		}

		/// <summary>
		/// The control repaints even when the active cell had no comment.
		/// </summary>
		private void DeleteActiveComment(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null)
			{
				if(sheet.GetCommentCollection()[cai.Row,cai.Column] != null)
					sheet.GetCommentCollection().RemoveComment(cai.Row,cai.Column,true);
				this.Invalidate();
			}
		}

		private void InsertActiveComment(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null){
				// A comment is only created when none exists, so existing text is kept.
				if(sheet.GetCommentCollection()[cai.Row,cai.Column]==null){
					sheet.GetCommentCollection().GetOrCreateComment(cai.Row,cai.Column,"",true);
				}
				this.Invalidate();
			}

		}

		private void RemoveActiveComment(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null)
            {
                if (sheet.GetCommentCollection()[cai.Row, cai.Column] != null)
                {
                    // Unlike DeleteActiveComment, this uses RemoveAt and repaints only when a
                    // comment was actually removed.
                    sheet.GetCommentCollection().RemoveAt(cai.Row, cai.Column);
                    this.Invalidate();
                }
			}
		}

		private void InsertActiveRow(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null){
				sheet.InsertRowCore(cai.Row,true);
			}
		}

		private void DeleteActiveRow(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null){
				sheet.RemoveRowCore(cai.Row,true);
			}
		}

		private void InsertActiveColumn(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null){
				sheet.InsertColumnCore(cai.Column,true);
			}
		}

		private void DeleteActiveColumn(object sender, System.EventArgs e){
			CellAdressInfo cai = this.sheet.GetActiveCellAddress();
			if(cai != null){
				sheet.RemoveColumnCore(cai.Column,true);
			}
		}

		private void AppendRow(object sender, System.EventArgs e){
			sheet.AppendRows(1);
		}

		/// <summary>
		/// Counts only the columns of nonzero width between the scroll start column and the target,
		/// so hidden columns take no scroll step. For example, with a start of 0, a target of 4 and
		/// column 2 of zero width, the position is 3. The value is then clamped to the scroll bar's
		/// range.
		/// </summary>
		internal void SetHorizontalPosition(int column){
			int position=0;
			for(int i=sheet.GetScrollStartColumn();i<column;i++)
				if(sheet.GetColumnWidth(i)>0)
					++position;
            if (position > horizontalScroll.Maximum)
                position = horizontalScroll.Maximum;
            if (position < horizontalScroll.Minimum)
                position = horizontalScroll.Minimum;
            horizontalScroll.Value = position;
            this.Invalidate();
		}

		/// <summary>
		/// Works like SetHorizontalPosition, using row heights and the vertical scroll bar.
		/// </summary>
		internal void SetVerticalPosition(int row){
			int position=0;
			for(int i=sheet.GetScrollStartRow();i<row;i++)
				if(sheet.GetRowHeight(i)>0)
					++position;
            if (position > verticalScroll.Maximum)
                position = verticalScroll.Maximum;
            if (position < verticalScroll.Minimum)
                position = verticalScroll.Minimum;
            verticalScroll.Value = position;
            this.Invalidate();
		}

		/// <summary>
		/// Returns the graphics field held by the control.
		/// </summary>
		internal Graphics GetDrawingGraphics() {
            return graphics;
        }
	}
}
