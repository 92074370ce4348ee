/*
 * Enumerates the cells of a row collection that lie inside a cell range, row by row and then by
 * column. MoveNext first tries the next cell in the current row and, once that leaves the range,
 * scans later rows for one inside the row bounds that has a cell in the column window. The early
 * breaks assume rows and cells are held in ascending order. Current yields null before the first
 * move and after the end.
 */
using System;
using System.Collections;
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class RangeEnumerator : IEnumerator
	{
		private int m_iCellIndex;
		private int m_iRowIndex;
		private bool m_bFinished;
		private CellRange m_range;
		private ArrayList m_cells;
		private RowCollection m_rows;

		#region IEnumerator Implementation

		internal RangeEnumerator(CellRange2 owner, CellRange range)
		{
			this.m_range = range;
			this.m_rows = owner.GetRows();
			this.m_iRowIndex = -1;
			this.m_iCellIndex = -1;
		}

		public bool MoveNext()
		{
			if (this.m_bFinished)
			{
				return false;
			}
			if (this.m_rows.CellCount == 0)
			{
				this.m_bFinished = true;
				return false;
			}
			// A first hit already passed FirstColumn, so only LastColumn is checked for the next
			// cell.
			if (this.m_iRowIndex != -1)
			{
				this.m_iCellIndex++;
				if (this.m_iCellIndex < this.m_cells.Count)
				{
					EvaluationContext nextCell = (EvaluationContext)this.m_cells[this.m_iCellIndex];
					if (nextCell.GetColumn() <= this.m_range.LastColumn)
					{
						return true;
					}
				}
			}
			this.m_iRowIndex++;
			while (this.m_iRowIndex < this.m_rows.Count)
			{
				RecordSection recordSection = this.m_rows.GetRow(this.m_iRowIndex);
				// With FirstRow 3 and LastRow 5, rows 1 and 2 are skipped and row 6 ends the scan.
				if (recordSection.GetRowIndex() >= this.m_range.FirstRow)
				{
					if (recordSection.GetRowIndex() > this.m_range.LastRow)
					{
						break;
					}
					this.m_cells = recordSection.GetCells();
					if (this.m_cells != null && this.m_cells.Count > 0)
					{
						for (this.m_iCellIndex = 0; this.m_iCellIndex < this.m_cells.Count; this.m_iCellIndex++)
						{
							EvaluationContext cell = (EvaluationContext)this.m_cells[this.m_iCellIndex];
							if (cell.GetColumn() < this.m_range.FirstColumn)
							{
								continue;
							}
							if (cell.GetColumn() > this.m_range.LastColumn)
							{
								break;
							}
							return true;
						}
					}
				}
				this.m_iRowIndex++;
			}
			this.m_bFinished = true;
			return false;
		}
		object IEnumerator.Current
		{
			get
			{
				if (!this.m_bFinished && this.m_iCellIndex != -1 && this.m_iRowIndex != -1 && this.m_iCellIndex >= 0 && this.m_iCellIndex < this.m_cells.Count)
				{
					return (EvaluationContext)this.m_cells[this.m_iCellIndex];
				}
				return null;
			}
		}

		public void Reset()
		{
			this.m_cells = null;
			this.m_bFinished = false;
			this.m_iRowIndex = -1;
			this.m_iCellIndex = -1;
		}

		#endregion
	}
}
