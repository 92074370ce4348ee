/*
 * Converts between grid cells and pixel positions in the control's client area, scrolls the sheet
 * so a given cell comes into view, and paints row headers, column headers and per-column combo
 * buttons. Cell bounds and hit testing both add up row heights and column widths from the sheet:
 * first across the frozen rows or columns, then from the first scrolled row or column given by
 * ComputeRowAtOffset or ComputeColumnAtOffset. Scrolling only changes the sheet's first visible
 * row or column, so frozen ones are left alone. All drawing goes through the shared graphics
 * field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// A merged cell is measured from its range's top-left cell, and its size is the sum of
		/// every row and column in the range. Example: with two frozen rows of 20 px, the first
		/// scrolled row at 10 and rows of 20 px, row 12 gets Y = top + 40 + 20 + 20 = top + 80.
		/// </summary>
		internal Rectangle GetCellBounds( int nRow, int nColumn )
		{
			// The grid area's X/Y act as the origin, and its Width/Height act as the limit for
			// cells past the visible edge.
			Rectangle		tCellRectangle = GetClientGridArea();
			CellRangeInfo	tCellRange = sheet.GetMergedRange( new CellAdressInfo( nRow, nColumn ) );
			if( tCellRange != null )
			{
				nRow	= tCellRange.Top;
				nColumn	= tCellRange.Left;
			}
			if( nRow < sheet.FrozenRowCount() )
			{
				for( int i = 0; i < nRow; i++ )
					tCellRectangle.Y += sheet.GetRowHeight( i );
			}
			else
			{
				int nOffH = tCellRectangle.Top;
				for( int i = 0; i < sheet.FrozenRowCount(); i++ )
					nOffH += sheet.GetRowHeight( i );
				// A scrolled row above the first visible one adds nothing here, so it lands on the
				// frozen boundary.
				for( int i = sheet.ComputeRowAtOffset(); i < nRow; i++ )
				{
					nOffH += sheet.GetRowHeight( i );
					// The test runs after the row is added, so a far-off row stops one row past
					// the area's height minus 3 instead of growing further.
					if( nOffH > tCellRectangle.Height - 3 )
						break;
				}
				tCellRectangle.Y 			= nOffH;
			}
			if( tCellRange != null )
			{
				int nSum = 0;
				for( int i = tCellRange.Top; i <= tCellRange.Bottom; i++ )
					nSum += sheet.GetRowHeight( i );
				tCellRectangle.Height 		= nSum;
			}
			else
			{
				tCellRectangle.Height 		= sheet.GetRowHeight( nRow );
			}
			if( nColumn < sheet.FrozenColumnCount() )
			{
				for( int i = 0; i < nColumn; i++ )
					tCellRectangle.X += sheet.GetColumnWidth( i );
			}
			else
			{
				int nOffW = tCellRectangle.Left;
				for( int i = 0; i < sheet.FrozenColumnCount(); i++ )
					nOffW += sheet.GetColumnWidth( i );
				// Columns use the same two-stage walk as rows, including the stop near the right
				// edge.
				for( int i = sheet.ComputeColumnAtOffset(); i < nColumn; i++ )
				{
					nOffW += sheet.GetColumnWidth( i );
					if( nOffW > tCellRectangle.Width - 3 )
						break;
				}
				tCellRectangle.X 			= nOffW;
			}
			if( tCellRange != null )
			{
				int nSum = 0;
				for( int i = tCellRange.Left; i <= tCellRange.Right; i++ )
					nSum += sheet.GetColumnWidth( i );
				tCellRectangle.Width 		= nSum;
			}
			else
			{
				tCellRectangle.Width 		= sheet.GetColumnWidth( nColumn );
			}
			return	tCellRectangle;
		}

		/// <summary>
		/// Frozen columns are always shown. A column at or left of the first scrolled column
		/// becomes the first. Otherwise widths are added from the target back toward the first one;
		/// the first column that overflows is dropped, and the column after it becomes first.
		/// Example: width 303 gives a limit of 300; frozen 100 px; 80 px columns; target 10 gives
		/// 180, 260, then 340 at column 8, so column 9 becomes first.
		/// </summary>
		internal void ScrollToColumn( int nColumn )
		{
			if( nColumn < sheet.FrozenColumnCount() ) return;
			Rectangle	tClientRectangle	= GetClientGridArea();
			int	nFirst = sheet.ComputeColumnAtOffset();
			if( nFirst >= nColumn )
			{
				if( nFirst > nColumn )
					sheet.SetFirstVisibleColumn( nColumn );
				return;
			}
			int	nSum = 0;
			for( int i = 0; i < sheet.FrozenColumnCount(); i++ )
				nSum += sheet.GetColumnWidth( i );
			int index = nFirst;
			for( int i = nColumn; i >= nFirst; i-- )
			{
				nSum += sheet.GetColumnWidth( i );
				if( nSum > tClientRectangle.Width - 3 )
				{
					// If every column fits, index stays at nFirst and the scroll position does not
					// change.
					index = i + 1;
					break;
				}
			}
			sheet.SetFirstVisibleColumn( index );
		}
		/// <summary>
		/// Mirrors ScrollToColumn for rows, using heights and the area's height.
		/// </summary>
		internal void ScrollToRow( int nRow )
		{
			if( nRow < sheet.FrozenRowCount() ) return;
			Rectangle tClientRectangle		= GetClientGridArea();
			int	nFirst = sheet.ComputeRowAtOffset();
			if( nFirst >= nRow )
			{
				if( nFirst > nRow )
					sheet.SetFirstVisibleRow( nRow );
				return;
			}
			int	nSum = 0;
			for( int i = 0; i < sheet.FrozenRowCount(); i++ )
				nSum += sheet.GetRowHeight( i );
			int index = nFirst;
			for( int i = nRow; i >= nFirst; i-- )
			{
				nSum += sheet.GetRowHeight( i );
				if( nSum > tClientRectangle.Height - 3 )
				{
					index = i + 1;
					break;
				}
			}
			sheet.SetFirstVisibleRow( index );
		}


		/// <summary>
		/// Each axis is scrolled on its own, so the order of these calls does not matter.
		/// </summary>
		internal void ScrollToCell( int nRow, int nColumn )
		{
			ScrollToColumn( nColumn );
			ScrollToRow( nRow );
		}

		private void ScrollToCell( CellAdressInfo tAddress )
		{
			ScrollToCell( tAddress.Row, tAddress.Column );
		}

		//Calculate address of cell based on location of point.
		internal CellAdressInfo HitTest( int X, int Y, ref Point ptCoords)
		{
			// An axis stays -1 when its scroll bar is hidden or the point lies before the first
			// edge. The result is the cell that contains the point, and ptCoords gets that cell's
			// right and bottom edges.
			int			nW,nH;
			bool		bFound;
			CellAdressInfo	tAddress;

			tAddress = new CellAdressInfo( -1, -1 );
			nW = leftOffset + sheet.firstVisibleRow2;
			nH = HeaderHeight2 + sheet.HeaderWidth;
			if( horizontalScroll.Visible )
			{
				bFound = false;
				for( int i = 0; i < sheet.FrozenColumnCount(); i++ )
				{
					if( X <= nW )
					{
						bFound = true;
						break;
					}
					// nW becomes the right edge of column i, so a later break leaves Column on the
					// column holding X.
					nW += sheet.GetColumnWidth( i );
					tAddress.Column = i;
				}
				// Scrolled columns continue from the frozen total, so hidden columns between the
				// two groups are skipped.
				if( !bFound )
				{
					for( int i = sheet.ComputeColumnAtOffset(); i < sheet.ColumnCount(); i++ )
					{
						if( X <= nW )
							break;
						nW += sheet.GetColumnWidth( i );
						tAddress.Column = i;
					}
				}
				// -2 marks a point past the right edge of the last column.
				if( tAddress.Column == sheet.ColumnCount() - 1 && nW < X )
					tAddress.Column = -2;
			}
			if( verticalScroll.Visible )
			{
				bFound = false;
				for( int i = 0; i < sheet.FrozenRowCount(); i++ )
				{
					if( Y <= nH )
					{
						bFound = true;
						break;
					}
					nH += sheet.GetRowHeight( i );
					tAddress.Row = i;
				}
				if( !bFound )
				{
					for( int i = sheet.ComputeRowAtOffset(); i < sheet.RowCount(); i++ )
					{
						if( Y <= nH )
							break;
						nH += sheet.GetRowHeight( i );
						tAddress.Row = i;
					}
				}
				// -2 likewise marks a point below the last row.
				if( tAddress.Row == sheet.RowCount() - 1 && nH < Y )
					tAddress.Row = -2;
			}
			ptCoords.X = nW;
			ptCoords.Y = nH;
			return tAddress;
		}

		/// <summary>
		/// Returns early when either dimension is zero. A row that is selected or holds the active
		/// cell is filled with activeCellColor; other rows get altRowColor. The label is centred in
		/// smallFont.
		/// </summary>
		private void DrawRowHeader(Rectangle tRect, string sText, int nRow)
		{

			SolidBrush tBrush;

			if( tRect.Height == 0 ) return;
			if( tRect.Width == 0 ) return;
			// This brush is made before the branch and freed after it, whichever fill is used.
			tBrush = new SolidBrush( altRowColor );
			if( sheet.CheckInSelectionByRow( nRow ) || sheet.GetActiveCellAddress().Row == nRow )
			{
				SolidBrush tActiveBrush = new SolidBrush( activeCellColor );
				graphics.FillRectangle( tActiveBrush, tRect );
				tActiveBrush.Dispose();
			}
			else
			{
				graphics.FillRectangle( tBrush, tRect );
			}
			tBrush.Dispose();
			StringFormat	tFormat	 = new StringFormat(StringFormat.GenericDefault);
			tFormat.Alignment 		= StringAlignment.Center;
			tFormat.LineAlignment 	= StringAlignment.Center;
			tBrush 					= new SolidBrush( textColor );
			graphics.DrawString( sText, smallFont, tBrush, tRect, tFormat );

			tBrush.Dispose();
			tFormat.Dispose();
			Pen	tPen	= new Pen( SystemColors.ControlDark );
			// The five points close the outline, since the last point repeats the first. It is
			// shifted one pixel up and left so it overlaps the neighbouring header's border.
			Point[]	tArr	= new Point[ 5 ];
			tArr[0] = new Point( tRect.Left - 1, tRect.Top - 1 );
			tArr[1] = new Point( tRect.Left - 1, ( tRect.Top + tRect.Height ) - 1 );
			tArr[2] = new Point( ( tRect.Left + tRect.Width) - 1, (tRect.Top + tRect.Height) - 1);
			tArr[3] = new Point( ( tRect.Left + tRect.Width ) - 1, tRect.Top - 1 );
			tArr[4] = new Point( tRect.Left - 1, tRect.Top - 1 );
			graphics.DrawLines( tPen, tArr );
			tPen.Dispose();
		}

		/// <summary>
		/// A non-empty column caption wins. Otherwise the label is a 1-based number when
		/// r1c1Enabled is set (column 0 shows "1"), or else the letters from
		/// CellReferenceConverter.
		/// </summary>
		private void DrawColumnHeader(Rectangle tRect, int nColumn)
		{

			string			sData;
			SpreadColumn	tCell;
			Brush			tBrush;

			if( tRect.Height == 0 ) return;
			if( tRect.Width == 0 ) return;

			if( sheet.CheckInSelectionsByColumn( nColumn ) || sheet.GetActiveCellAddress().Column == nColumn )
			{
				tBrush = new SolidBrush( activeCellColor );
				graphics.FillRectangle( tBrush, tRect );
				tBrush.Dispose();
			}
			else
			{
				LinearGradientBrush	tBrush2;
				
				// A 90-degree angle gives a vertical gradient from cellBackColor to
				// gradientEndColor.
				tBrush2 = new LinearGradientBrush( tRect, cellBackColor, gradientEndColor, 90.0f );
				try
				{
					graphics.FillRectangle( tBrush2, tRect );
				}
				finally
				{
					if( tBrush2 != null )
						((IDisposable)tBrush2).Dispose();
				}
			}
			sData	= "";
			tCell	= sheet.GetColumns().GetColumn( nColumn );
			if( tCell != null && tCell.GetCaption() != null && tCell.GetCaption() != "" )
			{
				sData = tCell.GetCaption();
			}
			else if( r1c1Enabled )
			{
				int			i;

				i	= nColumn + 1;
				sData = i.ToString();
			}
			else
			{
				sData = CellReferenceConverter.ColumnNumberToLetters( nColumn );
			}
			StringFormat	tFormat	 = new StringFormat(StringFormat.GenericDefault);
			tFormat.Alignment 		= StringAlignment.Center;
			tFormat.LineAlignment 	= StringAlignment.Center;
			tBrush 					= new SolidBrush( textColor );
			graphics.DrawString( sData, smallFont, tBrush, tRect, tFormat );

			tBrush.Dispose();
			tFormat.Dispose();
			Pen	tPen	= new Pen(SystemColors.ControlDark);
			Point[]	tArr	= new Point[ 5 ];
			tArr[0] = new Point( tRect.Left - 1, tRect.Top - 1 );
			tArr[1] = new Point( tRect.Left - 1, ( tRect.Top + tRect.Height ) - 1 );
			tArr[2] = new Point( ( tRect.Left + tRect.Width) - 1, (tRect.Top + tRect.Height) - 1);
			tArr[3] = new Point( ( tRect.Left + tRect.Width ) - 1, tRect.Top - 1 );
			tArr[4] = new Point( tRect.Left - 1, tRect.Top - 1 );
			graphics.DrawLines( tPen, tArr );
			tPen.Dispose();
		}

		/// <summary>
		/// Moves left to right from nLeft and skips hidden or zero-width columns. nTotalWidth gets
		/// back the summed widths of the columns drawn.
		/// </summary>
		private void PaintColumnHeaders( int nRow, int nFirstColumn, int nLastColumn, int nUnused, int nTop, int nHeight, int nLeft, ref int nTotalWidth )
		{
			Rectangle		tRect;
			int j;
			ButtonState		tState;
			Rectangle		tValueRectResult;

			// This early return leaves nTotalWidth as the caller passed it.
			if( sheet.GetRowHeight( nRow ) <= 0 ) return;
			tRect			= new Rectangle();
			tRect.Y			= nTop;
			tRect.Height	= nHeight;
			tRect.X			= nLeft;
			nTotalWidth		= 0;
			for( j = nFirstColumn; j <= nLastColumn; j++ )
			{
				//****************** Checking wheter a column is hidden or not ******************
				if( sheet.GetColumns()[ j ].IsHidden)
					continue;
				tRect.Width = sheet.GetColumnWidth(j);
				if( tRect.Width <= 0)
					continue;
				nTotalWidth = nTotalWidth + tRect.Width;
				tState = ButtonState.Flat;
				// The button sits against the cell's right edge, is centred vertically with a 2 px
				// offset, and is 2 px smaller than the default size. Intersect clips it for narrow
				// columns.
				tValueRectResult = new Rectangle( tRect.Left + tRect.Width - ComboBoxCell.DefaultButtonWidth + 2, tRect.Top + (tRect.Height - ComboBoxCell.DefaultButtonHeight)/2 + 2, 
					ComboBoxCell.DefaultButtonWidth - 2, ComboBoxCell.DefaultButtonHeight - 2);
				tValueRectResult.Intersect( tRect );

				ControlPaint.DrawComboButton( graphics, tValueRectResult, tState);
				// Columns whose GetDrawingOrder is not -1 get a blue outline around the button.
				if( ( sheet.GetColumns()[ j ] as SpreadColumn ).GetDrawingOrder( ) != -1 )
				{
					Pen tP = new Pen( Color.Blue );
					graphics.DrawRectangle(tP, tValueRectResult );
					tP.Dispose();
				}

				tRect.X = tRect.X + tRect.Width;
				// The check runs after advancing, so the column that crosses VisualCellRight is
				// still drawn.
				if( tRect.X > VisualCellRight ) break;
			}
		}

	}
}
