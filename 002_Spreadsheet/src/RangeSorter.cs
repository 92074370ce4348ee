/*
 * Reorders the rows or columns of a rectangular worksheet range by one or more keys. The
 * constructor fixes the range (first row, first column, row count, column count) and the
 * orientation, and each sort call checks its keys against that range. A sort builds one
 * CellSortKey per row or column and sorts them. It then moves the data into place with pairwise
 * swaps of whole lines inside the range, and each swap also carries hyperlinks, comments,
 * validations, pictures and merged cells. Each further key is applied by Sort, which re-sorts only
 * runs that are equal under the previous key.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms;

internal class RangeSorter
	{
		Worksheet2 a_Sheet;
		/// <summary>
		/// First row of the range; it is passed to SortNow as FirstRow.
		/// </summary>
		int intCnt;
		/// <summary>
		/// First column of the range; it is passed to SortNow as FirstColumn.
		/// </summary>
		int intOrgRowCol;
		/// <summary>
		/// Number of rows in the range; it is passed to SortNow as RowCount.
		/// </summary>
		int intOrgUnSortRowCol;
		/// <summary>
		/// Number of columns in the range; it is passed to SortNow as ColumnCount.
		/// </summary>
		int intOrgUnSortCount;
		/// <summary>
		/// Passed unchanged to every CellSortKey this class creates.
		/// </summary>
		bool Verticle;
		SortOrientation orientation=SortOrientation.Vertical;
		//class constructor

		public
		RangeSorter(Worksheet2 m_Sheet,int SelectedIndex,int RowColCount,int FirstRow_Column,int FirstUnSortedRow_Column,SortOrientation Orientation,bool VMode)
		{
			a_Sheet=m_Sheet;
			intCnt=SelectedIndex;
			intOrgRowCol=RowColCount;
			intOrgUnSortRowCol=FirstRow_Column;
			intOrgUnSortCount=FirstUnSortedRow_Column;
			orientation=Orientation;
			Verticle=VMode;
			// Rejects a negative first row or first column, and a row or column count of zero or
			// less, before any sort can touch the sheet.
			if (!ValidInput()) throw new System.ArgumentException();

		}
          
		public void SortAscending(int Column)
		{
			ApplySort(Column,SortOrder.Ascending);
		}
          
		public void ApplySort(int Column,SortOrder order)
		{
			ArrayList arlSort;
			arlSort=new ArrayList(); 

			// In vertical mode the key column must lie inside the range's columns; in horizontal
			// mode the key row must lie inside its rows.
			if (ValidRowInput(Column)==false) throw new System.ArgumentOutOfRangeException();

			if (orientation.Equals(SortOrientation.Vertical))
			{
				//collecting the key cell of each row into 'arlSort'
				for(int i=intCnt;i<intOrgUnSortRowCol+intCnt;i++)
					arlSort.Add(new CellSortKey(a_Sheet,i,Column,Verticle));
			}

			else if (orientation.Equals(SortOrientation.Horizontal))
			{
				//collecting the key cell of each column into 'arlSort'
				for(int i=intOrgRowCol;i<intOrgUnSortCount+intOrgRowCol;i++)
					arlSort.Add(new CellSortKey(a_Sheet,i,Column,Verticle));
			}

			SortNow(arlSort,Column,intCnt,intOrgRowCol,intOrgUnSortRowCol,intOrgUnSortCount,order);
		}
          
		//By default AscendingOrder is taken

		public void BuildOrders(int[] Column)
		{
			SortOrder[] asecorder;
			asecorder= new SortOrder[Column.Length];
			for(int ctr=0;ctr<Column.Length;ctr++)
				asecorder[ctr]=SortOrder.Ascending;
			// An empty array is not caught here; ApplySortOrders throws ArgumentException for it.
			ApplySortOrders(Column,asecorder);
		}

		public void ApplySortOrders(int[] keyCols,SortOrder[] orders)
		{
			if (keyCols.Length!=orders.Length) throw new ArgumentException("Argument lengths are not equal" );
			// All keys are checked before any data moves, so a bad key in any position leaves the
			// sheet unchanged.
			if (keyCols.Length==0) throw new ArgumentException();
			for(int ctr=0;ctr<keyCols.Length;ctr++)
				if (ValidRowInput(keyCols[ctr])==false) throw new System.ArgumentOutOfRangeException();

			ArrayList arlSort;
			arlSort=new ArrayList();
			int key=keyCols[0];
			if (orientation.Equals(SortOrientation.Vertical))
			{
				for(int i=intCnt;i<intOrgUnSortRowCol+intCnt;i++)
					arlSort.Add(new CellSortKey(a_Sheet,i,key,Verticle));
			}
			else if (orientation.Equals(SortOrientation.Horizontal))
			{
				for(int i=intOrgRowCol;i<intOrgUnSortCount+intOrgRowCol;i++)
					arlSort.Add(new CellSortKey(a_Sheet,i,key,Verticle));
			}

			// The whole range is first sorted by the first key, because Sort only finds equal keys
			// that sit next to each other.
			SortNow(arlSort,key,intCnt,intOrgRowCol,intOrgUnSortRowCol,intOrgUnSortCount,orders[0]);

			if (keyCols.Length>1)
			{
				int[] KeyArry;
				KeyArry= new int[keyCols.Length-1];
				for (int ctr=1;ctr<keyCols.Length;ctr++)
					KeyArry[ctr-1]=keyCols[ctr];
				SortOrder[] Order;
				Order= new SortOrder[orders.Length-1];
				for (int ctr=1;ctr<orders.Length;ctr++)
					Order[ctr-1]=orders[ctr];
				// keyCols[0] becomes the grouping key, and only runs of lines equal under it are
				// re-sorted by the remaining keys.
				Sort(KeyArry,keyCols[0],intCnt,intOrgRowCol,intOrgUnSortRowCol,intOrgUnSortCount,Order);
			}
		}
          
		//Is Input valid
		private bool ValidInput()
		{
			if (intCnt<0) return false;
			if (intOrgRowCol<0) return false;
			if (intOrgUnSortRowCol<=0) return false;
			if (intOrgUnSortCount<=0) return false;
			return true;
		}
          

		//the key row/column must lie inside the selected range
		private bool ValidRowInput(int Column)
		{
			if (orientation.Equals(SortOrientation.Vertical))
			{
				// For example, with first column 2 and column count 3, only key columns 2, 3 and 4
				// pass.
				if (Column<intOrgRowCol) return false;
				if (Column>=intOrgRowCol+intOrgUnSortCount) return false;
			}
			else if (orientation.Equals(SortOrientation.Horizontal))
			{
				if (Column<intCnt) return false;
				if (Column>=intCnt+intOrgUnSortRowCol) return false;
			}
			return true;
		}

		private void SortNow(ArrayList arlSort,int Column,int FirstRow,int FirstColumn,int RowCount,int ColumnCount,SortOrder order)
		{
			ArrayList arlTmp;
			//in case of descending order sort the reverse of the given sorted array, 
			//as sorting is done is ascending order.
			
			arlSort.Sort();
			// ArrayList.Sort uses CellSortKey's IComparable and is not stable, so lines with equal
			// keys may change order; descending order is the ascending result read backwards.
			if (order.Equals(SortOrder.Descending))
			{
				arlTmp= new ArrayList();
				for(int i=arlSort.Count-1;i>=0;i--)
					arlTmp.Add(arlSort[i]);
				arlSort=arlTmp;
			}

			//each row/column is swapped into its sorted position; the keys still waiting
			//are updated to the position their data was moved to
			if (orientation.Equals(SortOrientation.Vertical))
			{
				// Example: keys C,A,B in rows 0–2 sort to A,B,C. At i=0 rows 0 and 1 swap and C's
				// key moves to row 1. At i=1 rows 1 and 2 swap and C moves to row 2. At i=2
				// nothing moves.
				for(int i=0;i<arlSort.Count;i++)
				{
					CellSortKey cellDisp;
					cellDisp=(CellSortKey)arlSort[i];
					int copyToIndex=FirstRow+i;
					int insertToIndex=cellDisp.Row;
					// Built before the swap, so it describes the line that is about to be pushed
					// out to insertToIndex.
					CellSortKey target=new CellSortKey(a_Sheet,copyToIndex,Column,Verticle);
					if (copyToIndex==insertToIndex) continue;

					SwapRows(copyToIndex,insertToIndex,FirstColumn,ColumnCount);
					cellDisp.Row = copyToIndex;
					for(int j=i+1;j<arlSort.Count;j++)
					{
						CellSortKey other=(CellSortKey)arlSort[j];
						// That pending key's data now sits at insertToIndex, so without this
						// update a later swap would take the wrong line.
						if (target.Equals(other)) other.Row = insertToIndex;
					}
				}
			}
			else if (orientation.Equals(SortOrientation.Horizontal))
			{
				// Same placement as above, with columns in place of rows and the key taken from
				// row Column.
				for(int i=0;i<arlSort.Count;i++)
				{
					CellSortKey cellDisp;
					cellDisp=(CellSortKey)arlSort[i];
					int copyToIndex=FirstColumn+i;
					int insertToIndex=cellDisp.Column;
					CellSortKey target=new CellSortKey(a_Sheet,Column,copyToIndex,Verticle);
					if (copyToIndex==insertToIndex) continue;

					SwapColumns(copyToIndex,insertToIndex,FirstRow,RowCount);
					cellDisp.Column = copyToIndex;
					for(int j=i+1;j<arlSort.Count;j++)
					{
						CellSortKey other=(CellSortKey)arlSort[j];
						if (target.Equals(other)) other.Column = insertToIndex;
					}
				}
			}
		}

		//recursive function to sort the runs of equal keys according to the remaining key columns

		private void Sort(int[] KeyCols,int Column,int FirstRow,int FirstColumn,int RowCount,int ColumnCount,SortOrder[] order)
		{
			ArrayList arlSort;
			arlSort=new ArrayList();

			// Walks the lines in order, collecting a run whose Column value compares equal to the
			// run's first line. Example: first-key values 1,1,2 in rows 0–2 give run rows 0–1,
			// which is re-sorted by KeyCols[0].
			if (orientation.Equals(SortOrientation.Vertical))
			{
				arlSort.Add(new CellSortKey(a_Sheet,FirstRow,Column,Verticle));
				for(int i=FirstRow+1;i<RowCount+FirstRow;i++)
				{
					CellSortKey first=(CellSortKey)arlSort[0];
					CellSortKey cellDisp=new CellSortKey(a_Sheet,i,Column,Verticle);
					if (first.CompareTo(cellDisp)==0)
					{
						arlSort.Add(cellDisp);
						// On the last line an equal cell skips the continue, so the final run is
						// still processed.
						if (i!=RowCount+FirstRow-1) continue;
					}

					// A run of one line needs no further sorting.
					if (arlSort.Count>1)
					{
						first=(CellSortKey)arlSort[0];
						int newOrgRow=first.Row;
						int intNewCount=arlSort.Count;
						ArrayList arlNewSort;
						arlNewSort=new ArrayList();
						for(int j=newOrgRow;j<intNewCount+newOrgRow;j++)
							arlNewSort.Add(new CellSortKey(a_Sheet,j,KeyCols[0],Verticle));
						// Only the run's block of lines is sorted, from the run's first line for
						// intNewCount lines, with the first remaining key and order.
						SortNow(arlNewSort,KeyCols[0],newOrgRow,FirstColumn,intNewCount,ColumnCount,order[0]);

						int[] newKeyCols;
						newKeyCols= new int[KeyCols.Length-1];
						for (int ctr=1;ctr<KeyCols.Length;ctr++)
							newKeyCols[ctr-1]=KeyCols[ctr];
						SortOrder[] newOrder;
						newOrder= new SortOrder[order.Length-1];
						for (int ctr=1;ctr<order.Length;ctr++)
							newOrder[ctr-1]=order[ctr];
						// Recursion stops when no keys are left; each level removes one key.
						if (newKeyCols.Length>0)
							Sort(newKeyCols,KeyCols[0],newOrgRow,FirstColumn,intNewCount,ColumnCount,newOrder);
					}

					// The unequal cell starts the next run.
					arlSort.Clear();
					arlSort.Add(cellDisp);
				}
			}
			else if (orientation.Equals(SortOrientation.Horizontal))
			{
				arlSort.Add(new CellSortKey(a_Sheet,Column,FirstColumn,Verticle));
				for(int i=FirstColumn+1;i<ColumnCount+FirstColumn;i++)
				{
					CellSortKey first=(CellSortKey)arlSort[0];
					CellSortKey cellDisp=new CellSortKey(a_Sheet,Column,i,Verticle);
					if (first.CompareTo(cellDisp)==0)
					{
						arlSort.Add(cellDisp);
						if (i!=ColumnCount+FirstColumn-1) continue;
					}

					if (arlSort.Count>1)
					{
						first=(CellSortKey)arlSort[0];
						int newOrgcol=first.Column;
						int intNewCount=arlSort.Count;
						ArrayList arlNewSort;
						arlNewSort=new ArrayList();
						for(int j=newOrgcol;j<intNewCount+newOrgcol;j++)
							arlNewSort.Add(new CellSortKey(a_Sheet,KeyCols[0],j,Verticle));
						// Horizontal runs are blocks of columns, sorted on row KeyCols[0] over all
						// rows of the range.
						SortNow(arlNewSort,KeyCols[0],FirstRow,newOrgcol,RowCount,intNewCount,order[0]);

						int[] newKeyCols;
						newKeyCols= new int[KeyCols.Length-1];
						for (int ctr=1;ctr<KeyCols.Length;ctr++)
							newKeyCols[ctr-1]=KeyCols[ctr];
						SortOrder[] newOrder;
						newOrder= new SortOrder[order.Length-1];
						for (int ctr=1;ctr<order.Length;ctr++)
							newOrder[ctr-1]=order[ctr];
						if (newKeyCols.Length>0)
							Sort(newKeyCols,KeyCols[0],FirstRow,newOrgcol,RowCount,intNewCount,newOrder);
					}

					arlSort.Clear();
					arlSort.Add(cellDisp);
				}
			}
		}

		private void SwapRows(int row1,int row2,int FirstColumn,int ColumnCount)
		{
			if (row1==row2) return;
			a_Sheet.GetCells();
			// Only cells within the range's columns are swapped, so cells of the same rows outside
			// the range stay where they are.
			for(int i=FirstColumn;i<ColumnCount+FirstColumn;i++)
				SwapCells(row1,i,row2,i);
		}

		private void SwapColumns(int col1,int col2,int FirstRow,int RowCount)
		{
			if (col1==col2) return;
			a_Sheet.GetCells();
			for(int i=FirstRow;i<RowCount+FirstRow;i++)
				SwapCells(i,col1,i,col2);
		}

		//This function swaps two cells together with the data the sheet keeps for them
		private void SwapCells(int row1,int col1,int row2,int col2) 
		{
			// All six collections are swapped at the same pair of positions so that attached items
			// follow the cell's value; leaving one out would, for example, keep a comment at the
			// old position.
			a_Sheet.GetCells().SwapCells(row1,col1,row2,col2);
			a_Sheet.GetHyperlinks().SwapCells(row1,col1,row2,col2);
			a_Sheet.GetComments().SwapCells(row1,col1,row2,col2);
			a_Sheet.GetValidations().SwapCells(row1,col1,row2,col2);
			a_Sheet.GetPictures().SwapCells(row1,col1,row2,col2);
			a_Sheet.GetMergedCells().SwapCells(row1,col1,row2,col2);

		}

	}
