using System;
using System.Collections;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

namespace Spire.Spreadsheet.Forms
{
	internal class RangeSorter
	{
		private XSpreadsheet sheet;
		private int startRow;
		private int startColumn;
		private int rowCount;
		private int columnCount;
		private bool caseSensitive = false;
		private SortOrientation orientation = SortOrientation.Vertical;

		public RangeSorter(XSpreadsheet sheet, int startRow, int startColumn, int rowCount, int columnCount, SortOrientation orientation, bool caseSensitive)
		{
			this.sheet = sheet;
			this.startRow = startRow;
			this.startColumn = startColumn;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
			this.orientation = orientation;
			this.caseSensitive = caseSensitive;

			if(!this.IsValidRange())
			{
				throw new ArgumentException("#Invalid Soft — incompatible arguments passed to constructor");
			}
		}// end of constructor

		public void Sort(int key)
		{
			//'This is the primary public function for you sorting needs
			this.Sort(key, SortOrder.Ascending);
		}// end of function

		public void Sort(int key, SortOrder order)
		{
			ArrayList cells;
			int index;

			if(!this.IsValidKey(key))
			{
				throw new ArgumentOutOfRangeException("#Unknown the orientation value");
			}// end of condition

			//'Create and populate a colleciton of sort elements
			cells = new ArrayList();

			if(this.orientation.Equals(SortOrientation.Vertical))
			{
				for(index = this.startRow; index < (this.rowCount + this.startRow); ++index)
				{
					cells.Add(new CellValue(this.sheet, index, key, this.caseSensitive));
				}// end of FOR block
			}
			else if(this.orientation.Equals(SortOrientation.Horizontal))
			{
				for(index = this.startColumn; index < (this.columnCount + this.startColumn); ++index)
				{
					cells.Add(new CellValue(this.sheet, index, key, this.caseSensitive));
				}// end of FOR block
			}// end of condition

			this.SortCells(cells, key, this.startRow, this.startColumn, this.rowCount, this.columnCount, order);
		}// end of function

		public void Sort(int[] keys)
		{
			//'This is the primary public function for you sorting needs
			//'with multiple sort columns
			SortOrder[] orders = new SortOrder[keys.Length];
			int index;

			for (index = 0; index < keys.Length; index++)
			{
				//'default's to the only mode we will support
				orders[index] = SortOrder.Ascending;
			}// end of FOR block

			this.Sort(keys, orders);
		}// end of function

		public void Sort(int[] keys, SortOrder[] orders)
		{
			ArrayList cells;
			int key;
			int index;

			if(keys.Length != orders.Length)
			{
				throw new ArgumentException("#Invalid sort arguments", "#Invalid sort arguments");
			}// end of condition

			if(keys.Length <= 0)
			{
				throw new ArgumentException("#Invalid sort arguments", "#Invalid sort arguments");
			}// end of condition

			for(index = 0; index < keys.Length; index++)
			{
				if(!this.IsValidKey(keys[index]))
				{
					throw new ArgumentOutOfRangeException("#Invalid sort arguments");
				}// end of condition
			}// end of FOR block

			cells = new ArrayList();
			key = keys[0];

			if(this.orientation.Equals(SortOrientation.Vertical))
			{
				for(index = this.startRow; index < (this.rowCount + this.startRow); index++)
				{
					cells.Add(new CellValue(this.sheet, index, key, this.caseSensitive));
				}// end of FOR block
			}
			else if(this.orientation.Equals(SortOrientation.Horizontal))
			{
				for(index = this.startColumn; index < (this.columnCount + this.startColumn); index++)
				{
					cells.Add(new CellValue(this.sheet, index, key, this.caseSensitive));
				}// end of FOR block
			}// end of condition

			this.SortCells(cells, key, this.startRow, this.startColumn, this.rowCount, this.columnCount, orders[0]);

			if(keys.Length <= 1)
			{
				return;
			}// end of condition

			int[] subKeys = new int[keys.Length - 1];
			for(index = 1; index < keys.Length; index++)
			{
				subKeys[index - 1] = keys[index];
			}// end of FOR block

			SortOrder[] subOrders = new SortOrder[orders.Length - 1];
			for(index = 1; index < orders.Length; index++)
			{
				subOrders[index - 1] = orders[index];
			}// end of FOR block

			this.SortGroups(subKeys, key, this.startRow, this.startColumn, this.rowCount, this.columnCount, subOrders);
		}// end of function

		private bool IsValidRange()
		{
			if(this.startRow < 0)
			{
				return false;
			}// end of condition

			if(this.startColumn < 0)
			{
				return false;
			}// end of condition

			if(this.rowCount <= 0)
			{
				return false;
			}// end of condition

			return this.columnCount > 0;
		}// end of function

		private bool IsValidKey(int key)
		{
			if(this.orientation.Equals(SortOrientation.Vertical))
			{
				return key >= this.startColumn && key < (this.startColumn + this.columnCount);
			}// end of condition

			if(this.orientation.Equals(SortOrientation.Horizontal))
			{
				return key >= this.startRow && key < (this.startRow + this.rowCount);
			}// end of condition

			return true;
		}// end of function

		private void SortCells(ArrayList cells, int key, int firstRow, int firstColumn, int rows, int columns, SortOrder order)
		{
			ArrayList sorted;
			int index;
			int next;

			cells.Sort();

			if(!order.Equals(SortOrder.Descending))
			{
				sorted = cells;
			}
			else
			{
				sorted = new ArrayList();
				for(index = cells.Count - 1; index >= 0; index--)
				{
					sorted.Add(cells[index]);
				}// end of FOR block
			}// end of condition

			//After the sorted collection is created. Iterate on it and
			//Move each set to it's new position
			if(this.orientation.Equals(SortOrientation.Vertical))
			{
				for(index = 0; index < sorted.Count; index++)
				{
					CellValue current = (CellValue)sorted[index];
					int targetRow = firstRow + index;
					int sourceRow = current.ᜀ();
					CellValue target = new CellValue(this.sheet, targetRow, key, this.caseSensitive);

					if(targetRow == sourceRow)
					{
						continue;
					}// end of condition

					this.SwapRows(targetRow, sourceRow, firstColumn, columns);
					current.ᜁ(targetRow);

					for(next = index + 1; next < sorted.Count; next++)
					{
						CellValue other = (CellValue)sorted[next];
						if(target.Equals(other))
						{
							other.ᜁ(sourceRow);
						}// end of condition
					}// end of FOR block
				}// end of FOR block
			}
			else if(this.orientation.Equals(SortOrientation.Horizontal))
			{
				for(index = 0; index < sorted.Count; index++)
				{
					CellValue current = (CellValue)sorted[index];
					int targetColumn = firstColumn + index;
					int sourceColumn = current.ᜅ();
					CellValue target = new CellValue(this.sheet, key, targetColumn, this.caseSensitive);

					if(targetColumn == sourceColumn)
					{
						continue;
					}// end of condition

					this.SwapColumns(targetColumn, sourceColumn, firstRow, rows);
					current.ᜀ(targetColumn);

					for(next = index + 1; next < sorted.Count; next++)
					{
						CellValue other = (CellValue)sorted[next];
						if(target.Equals(other))
						{
							other.ᜀ(sourceColumn);
						}// end of condition
					}// end of FOR block
				}// end of FOR block
			}// end of condition
		}// end of function

		private void SortGroups(int[] keys, int previousKey, int firstRow, int firstColumn, int rows, int columns, SortOrder[] orders)
		{
			ArrayList group = new ArrayList();
			int index;

			if(this.orientation.Equals(SortOrientation.Vertical))
			{
				group.Add(new CellValue(this.sheet, firstRow, previousKey, this.caseSensitive));

				for(int row = firstRow + 1; row < rows + firstRow; row++)
				{
					CellValue first = (CellValue)group[0];
					CellValue current = new CellValue(this.sheet, row, previousKey, this.caseSensitive);
					bool same = first.CompareTo(current) == 0;

					if(same)
					{
						group.Add(current);
					}// end of condition

					if(!same || row == rows + firstRow - 1)
					{
						if(group.Count > 1)
						{
							first = (CellValue)group[0];
							int groupStart = first.ᜀ();
							int groupCount = group.Count;
							ArrayList groupCells = new ArrayList();

							for(index = groupStart; index < groupCount + groupStart; index++)
							{
								groupCells.Add(new CellValue(this.sheet, index, keys[0], this.caseSensitive));
							}// end of FOR block

							this.SortCells(groupCells, keys[0], groupStart, firstColumn, groupCount, columns, orders[0]);

							int[] subKeys = new int[keys.Length - 1];
							for(index = 1; index < keys.Length; index++)
							{
								subKeys[index - 1] = keys[index];
							}// end of FOR block

							SortOrder[] subOrders = new SortOrder[orders.Length - 1];
							for(index = 1; index < orders.Length; index++)
							{
								subOrders[index - 1] = orders[index];
							}// end of FOR block

							if(subKeys.Length > 0)
							{
								this.SortGroups(subKeys, keys[0], groupStart, firstColumn, groupCount, columns, subOrders);
							}// end of condition
						}// end of condition

						group.Clear();
						group.Add(current);
					}// end of condition
				}// end of FOR block
			}
			else if(this.orientation.Equals(SortOrientation.Horizontal))
			{
				group.Add(new CellValue(this.sheet, previousKey, firstColumn, this.caseSensitive));

				for(int column = firstColumn + 1; column < columns + firstColumn; column++)
				{
					CellValue first = (CellValue)group[0];
					CellValue current = new CellValue(this.sheet, previousKey, column, this.caseSensitive);
					bool same = first.CompareTo(current) == 0;

					if(same)
					{
						group.Add(current);
					}// end of condition

					if(!same || column == columns + firstColumn - 1)
					{
						if(group.Count > 1)
						{
							first = (CellValue)group[0];
							int groupStart = first.ᜅ();
							int groupCount = group.Count;
							ArrayList groupCells = new ArrayList();

							for(index = groupStart; index < groupCount + groupStart; index++)
							{
								groupCells.Add(new CellValue(this.sheet, keys[0], index, this.caseSensitive));
							}// end of FOR block

							this.SortCells(groupCells, keys[0], firstRow, groupStart, rows, groupCount, orders[0]);

							int[] subKeys = new int[keys.Length - 1];
							for(index = 1; index < keys.Length; index++)
							{
								subKeys[index - 1] = keys[index];
							}// end of FOR block

							SortOrder[] subOrders = new SortOrder[orders.Length - 1];
							for(index = 1; index < orders.Length; index++)
							{
								subOrders[index - 1] = orders[index];
							}// end of FOR block

							if(subKeys.Length > 0)
							{
								this.SortGroups(subKeys, keys[0], firstRow, groupStart, rows, groupCount, subOrders);
							}// end of condition
						}// end of condition

						group.Clear();
						group.Add(current);
					}// end of condition
				}// end of FOR block
			}// end of condition
		}// end of function

		private void SwapRows(int firstRow, int secondRow, int firstColumn, int columns)
		{
			int column;

			if(firstRow == secondRow)
			{
				//Do nothing - the value is the same
				return;
			}// end of condition

			this.sheet.ᜡ();

			for (column = firstColumn; column < (columns + firstColumn); column++)
			{
				this.SwapCells(firstRow, column, secondRow, column);
			}// end of FOR block
		}// end of function

		private void SwapColumns(int firstColumn, int secondColumn, int firstRow, int rows)
		{
			int row;

			if(firstColumn == secondColumn)
			{
				//Do nothing - the value is the same.
				return;
			}// end of condition

			this.sheet.ᜡ();

			for (row = firstRow; row < (rows + firstRow); row++)
			{
				this.SwapCells(row, firstColumn, row, secondColumn);
			}// end of FOR block
		}// end of function

		private void SwapCells(int A_0, int A_1, int A_2, int A_3)
		{
			this.sheet.ᜡ().ᜀ(A_0, A_1, A_2, A_3);
			this.sheet.ᜦ().ᜀ(A_0, A_1, A_2, A_3);
			this.sheet.ᝂ().ᜀ(A_0, A_1, A_2, A_3);
			this.sheet.ᜊ().ᜀ(A_0, A_1, A_2, A_3);
			((Spire.Spreadsheet.Forms.Collections.CellObjectCollection)this.sheet.ᜥ()).ᜀ(A_0, A_1, A_2, A_3);
			this.sheet.vm().ᜀ(A_0, A_1, A_2, A_3);
		}// end of function
	}
}
