/*
 * Keeps a list of rectangular cell areas. Each area is a CellBounds, and SetArea fills it so that
 * Left and aeer hold the first and last row while aees and Bottom hold the first and last column.
 * SetArea and MergeArea first resolve overlaps with areas already stored, then move the first
 * non-blank value of a RecordTable3 into the area's top-left cell and add the area. ClearArea
 * removes areas. The shift, copy and resize methods rewrite or drop the stored bounds when sheet
 * rows or columns move, and ClampToLimits trims them to fixed maximums.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Stores CellBounds entries in the ArrayList that CollectionBase exposes as InnerList; every
/// member reads and writes that list directly.
/// </summary>
internal class RangeList : global::System.Collections.CollectionBase
{

	public CellBounds this[int index]
	{
		get
		{
			// An index outside 0..Count-1 makes the ArrayList throw ArgumentOutOfRangeException.
			return(CellBounds)this.InnerList[index];
		}
	}

    internal void AddItem(CellBounds range)
    {
        this.InnerList.Add(range);
    }

	internal void ReplaceAt(int index, CellBounds range)
    {
        this.InnerList[index]=range;
    }

    internal void ShiftRows(int rowIndex, int rowCount)
    {
		// The bound is re-read on every pass because entries may be removed inside the loop.
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			bool hasIntersection=false;
			item = CellRangeZalnenor.ExpandRangeRows(item,rowIndex,rowCount,ref hasIntersection);
			// When CellRangeZalnenor.ExpandRangeRows sets the flag, the range is dropped;
			// otherwise the adjusted bounds replace the old ones at the same index.
			if(!hasIntersection)
			{
				this.InnerList[i] = item;
			}
			else
			{
				this.InnerList.RemoveAt(i);
				// Removal shifts the next entry into slot i, so the index steps back to visit it
				// rather than skip it.
				i--;
			}
		}
	}

	internal void ShiftColumns(int columnIndex, int columnCount)
    {
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			bool hasIntersection=false;
			// Works like ShiftRows, but asks the helper to adjust the column bounds instead of the
			// rows.
			item = CellRangeZalnenor.ExpandRangeColumns(item,columnIndex,columnCount,ref hasIntersection);
			if(!hasIntersection)
			{
				this.InnerList[i] = item;
			}
			else
			{
				this.InnerList.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Returns true if the specified cell lies inside any range of the collection.
	/// </summary>
	/// <param name="row">Row index of the cell.</param>
	/// <param name="column">Column index of the cell.</param>
	/// <returns>True if the specified cell lies inside any range of the collection.</returns>
	internal bool ContainsCell(int row,int column)
	{
		foreach(CellBounds item in this.InnerList)
		{
			// The test is inclusive on all four edges, so a cell on a boundary row or column
			// counts as inside.
			if(item.aeer >= row
				&& item.Bottom >= column
				&& item.Left <= row
				&& item.aees <= column)
			{
				return true;
			}
		}
		return false;
	}

    public CellRange3 GetRangeAt(RecordTable3 table, int row, int column)
    {
        foreach (CellBounds item in this.InnerList)
        {
            if (item.aeer >= row && item.Bottom >= column && item.Left <= row && item.aees <= column)
            {
                // The second pair of arguments is a size, derived from the inclusive bounds: rows
                // 2..4 and columns 1..3 give agqc(2, 1, 3, 3).
                return table.agqc(item.Left, item.aees, item.aeer - item.Left + 1, item.Bottom - item.aees + 1);
            }
        }
        // No stored area contains the cell.
        return null;
    }

	public void ClearArea(
		int row,
		int column,
		int rowCount,
		int columnCount
		)
	{
		// A zero count would make the last row or column come out below the first, so it is
		// rejected before any bounds are computed.
		if(rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ò\u017eØ¥·£¿·£ºÀ®¦§£÷£³²£«¸ ©®¿©¨·êêåäîîæêçíîæê",14));
		}

		NameValidator.bbka(row, column, row+rowCount-1, column+columnCount-1);

		// A single cell removes the first stored area that contains it, even when that area is
		// larger than the cell.
		if(rowCount == 1 && columnCount == 1)
		{
			for(int i=0;i<this.InnerList.Count;i++)
			{
				CellBounds item = (CellBounds)this.InnerList[i];
				if(item.Left <= row &&
					item.aeer >= row &&
					item.aees <= column &
					item.Bottom >= column)
				{
					this.InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}

		// For larger rectangles only an exact match is removed. For example, ClearArea(2, 3, 2, 2)
		// removes an area covering rows 2..3 and columns 3..4 and nothing else.
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			if(item.Left == row &&
				item.aeer == row+rowCount-1 &&
				item.aees == column &
				item.Bottom == column+columnCount-1)
			{
				this.InnerList.RemoveAt(i);
				return;
			}
		}
	}

	public void SetArea(
		RecordTable3 table,
		int row,
		int column,
		int rowCount,
		int columnCount)
	{
		if(rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ò\u017eØ¥·£¿·£ºÀ®¦§£÷£³²£«¸ ©®¿©¨·êêåäîîæêçíîæê",14));
		}

		NameValidator.bbka(row,column,row+rowCount-1,column+columnCount-1);

		CellBounds area = new CellBounds();
		area.Left = row;
		area.aees = column;
		area.aeer = row+rowCount-1;
		area.Bottom = column+columnCount-1;

		// A stored area that lies wholly inside the new one is removed so the new one replaces it.
		// Partial overlap is an error, because the intersection would then differ from the stored
		// area.
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			object intersection = CellRangeZalnenor.IntersectRangesOrNull(area,item);
			if(intersection == null)
			{
				continue;
			}
			CellBounds interect = (CellBounds)intersection;
			if(interect.Left != item.Left || interect.aees != item.aees ||
				interect.aeer != item.aeer || interect.Bottom != item.Bottom)
			{
				StringBuilder builder = new StringBuilder();

				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
				builder.Append (DateConverter.avgo(area.Left,area.aees));
				builder.Append(':');
				builder.Append (DateConverter.avgo(area.aeer,area.Bottom));
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
				builder.Append (DateConverter.avgo(item.Left,item.aees));
				builder.Append(':');
				builder.Append (DateConverter.avgo(item.aeer,item.Bottom));
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
				// The message names the corners of both areas, each formatted by
				// DateConverter.avgo.
				throw new FormulaException(ErrorCode3.RangeIntersection,builder.ToString());
			}
			this.InnerList.RemoveAt(i--);
		}

		bool hasValue = false;
		// topLast is the cell at the area's top-left corner. It receives the first non-blank value
		// found, scanning row by row from left to right.
		Cell4 topLast = table.agqz(row,column,false);
		for(int r=row;r<row+rowCount;r++)
		{
			CellRow according = table.agqj().wdc(r,true,false);
			if(according == null)
			{
				// A row that wdc returns as null holds no cells to move, so it is skipped.
				continue;
			}
			for(int c=column;c<column+columnCount;c++)
			{
				Cell4 topLastTemp = according.akdo(c);
				if(topLastTemp == null || topLastTemp.GetTypeTag()==CellKind5.Blank)
				{
					continue;
				}
				if(!hasValue)
				{
					// Copying is skipped when the first non-blank cell is the top-left cell
					// itself. Only Integer, Double and String values are copied, but the position
					// is copied for any kind.
					if(!object.ReferenceEquals(topLastTemp,topLast))
					{
						CellKind5 topLastTempType = topLastTemp.GetTypeTag ();
						switch(topLastTempType)
						{
							case CellKind5.Integer:
								topLast.uax(topLastTemp.ToInt32 ());
								break;
							case CellKind5.Double:
								topLast.uax(topLastTemp.ToDouble ());
								break;
							case CellKind5.String:
								if(topLastTemp.HasFormula2())
								{
									topLast.uaw(topLastTemp,(RenderState)null);
								}
								else
								{
									topLast.uaw(topLastTemp.Text());
								}
								break;
						}
						topLast.SetPosition(topLastTemp.ComputePosition());
					}
					hasValue = true;
				}
				// Every non-blank cell except the top-left one is cleared. With a blank top-left
				// cell and 5 at (row, column+1), the 5 moves to the corner and (row, column+1) is
				// emptied.
				if(r != row || c != column)
				{
					topLastTemp.uaw((string)null);
				}
			}
		}

		this.InnerList.Add(area);
	}

	public void MergeArea(
		RecordTable3 table,
		int row,
		int column,
		int rowCount,
		int columnCount,
		bool checkOverlaps,
		bool extendToOverlaps)
	{
		if(rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ò\u017eØ¥·£¿·£ºÀ®¦§£÷£³²£«¸ ©®¿©¨·êêåäîîæêçíîæê",14));
		}

		NameValidator.bbka(row,column,row+rowCount-1,column+columnCount-1);

		CellBounds area = new CellBounds();
		area.Left = row;
		area.aees = column;
		area.aeer = row+rowCount-1;
		area.Bottom = column+columnCount-1;

		// With checkOverlaps false, stored areas are not examined and the new area is added even
		// if it overlaps them.
		if(checkOverlaps)
		{
			for(int i=0;i<this.InnerList.Count;i++)
			{
				CellBounds item = (CellBounds)this.InnerList[i];
				object intersection = CellRangeZalnenor.IntersectRangesOrNull(area,item);
				if(intersection == null)
				{
					continue;
				}
				CellBounds interect = (CellBounds)intersection;
				if(interect.Left == item.Left && interect.aees == item.aees &&
					interect.aeer == item.aeer && interect.Bottom == item.Bottom)
				{
					this.InnerList.RemoveAt(i--);
					continue;
				}
				// With extendToOverlaps set, a partly overlapping area is absorbed. The new area
				// grows to the bounding box of both, and the stored one is removed.
				if(!extendToOverlaps)
				{
					StringBuilder builder = new StringBuilder();

					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
					builder.Append (DateConverter.avgo(area.Left,area.aees));
					builder.Append(':');
					builder.Append (DateConverter.avgo(area.aeer,area.Bottom));
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
					builder.Append (DateConverter.avgo(item.Left,item.aees));
					builder.Append(':');
					builder.Append (DateConverter.avgo(item.aeer,item.Bottom));
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("øóæä¶°¶·",10));
					throw new FormulaException(ErrorCode3.RangeIntersection,builder.ToString());
				}
				// Example: rows 2..4 and columns 2..3 merged with a stored area at rows 3..6 and
				// columns 1..2 become rows 2..6 and columns 1..3.
				if(area.Left > item.Left)
				{
					area.Left = item.Left;
				}
				if(area.aees > item.aees)
				{
					area.aees = item.aees;
				}
				if(area.Bottom < item.Bottom)
				{
					area.Bottom = item.Bottom;
				}
				if(area.aeer < item.aeer)
				{
					area.aeer = item.aeer;
				}
				this.InnerList.RemoveAt(i--);
			}
		}

		bool hasValue = false;
		// The value pass covers only the requested rectangle given by row, column, rowCount and
		// columnCount, not the area as expanded above.
		for(int r=row;r<row+rowCount;r++)
		{
			CellRow according = table.agqj().wdc(r,true,false);
			if(according == null)
			{
				continue;
			}
			for(int c=column;c<column+columnCount;c++)
			{
				Cell4 cell = according.akdo(c);
				if(cell == null || cell.GetTypeTag()==CellKind5.Blank)
				{
					continue;
				}
				if(!hasValue)
				{
					// The top-left cell is fetched only when the first non-blank cell lies
					// elsewhere. If that first cell is the corner, its value stays in place.
					if(r != row || c != column)
					{
						Cell4 topLast = table.agqz(row,column,false);
						CellKind5 cellType = cell.GetTypeTag ();
						switch(cellType)
						{
							case CellKind5.Integer:
								topLast.uax(cell.ToInt32 ());
								break;
							case CellKind5.Double:
								topLast.uax(cell.ToDouble ());
								break;
							case CellKind5.String:
								if(cell.HasFormula2())
								{
									topLast.uaw(cell,(RenderState)null);
								}
								else
								{
									topLast.uaw(cell.Text());
								}
								break;
						}
						topLast.SetPosition(cell.ComputePosition());
					}
					hasValue = true;
				}
				if(r != row || c != column)
				{
					cell.uaw((string)null);
				}
			}
		}

		this.InnerList.Add(area);
	}

	internal System.Collections.ArrayList ToArrayList()
	{
		// The new list holds the same elements as InnerList; later changes to one list's
		// membership do not affect the other.
		ArrayList target = new ArrayList();
		target.AddRange(this.InnerList);
		return target;
	}

	internal void ClampToLimits()
	{
		// The loop walks backwards, so removing entry i leaves the indexes still to be visited
		// unchanged.
		for(int i=this.InnerList.Count-1;i>=0;i--)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			// An area that starts beyond the limit is dropped, while one that only ends beyond it
			// is cut short. For example, rows 65000..70000 become rows 65000..65535.
			if(item.Left > 65535)
			{
				this.InnerList.RemoveAt(i);
				continue;
			}
			if(item.Bottom > 255)
			{
				item.Bottom = 255;
			}
			if(item.aees > 255)
			{
				this.InnerList.RemoveAt(i);
				continue;
			}
			if(item.aeer > 65535)
			{
				item.aeer = 65535;
			}
			this.InnerList[i] = item;
		}
	}

	internal void ShiftRowsUp(CellBounds range, int offset)
    {
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			// Only areas whose rows lie within the given range's rows take part. The method then
			// works on their column bounds.
			if(item.Left < range.Left)
			{
				continue;

			}
			if(item.aeer > range.aeer)
			{
				continue;

			}
			// An area that starts at or before the range's last column is not moved. It is removed
			// only if its columns also lie inside the range's columns.
			if(item.aees <= range.Bottom)
			{
				if(item.aees >= range.aees && item.Bottom <= range.Bottom)
				{
					this.InnerList.RemoveAt(i);
					i--;
				}
				continue;
			}
			// Example: a range covering columns 2..4 with offset 3 moves an area at columns 6..7
			// to columns 3..4.
			item.aees -= offset;
			item.Bottom -= offset;
			this.InnerList[i] = item;
		}
	}

	internal void ShiftColumnsLeft(CellBounds range, int offset)
    {
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			// This is the transpose of ShiftRowsUp. Areas whose columns lie within the range are
			// filtered, and their row bounds are moved up by offset.
			if(item.aees < range.aees)
			{
				continue;

			}
			if(item.Bottom > range.Bottom)
			{
				continue;
					
			}
			if(item.Left <= range.aeer)
			{
				if(item.Left >= range.Left && item.aeer <= range.aeer)
				{
					this.InnerList.RemoveAt(i);
					i--;
				}
				continue;
			}
			item.Left -= offset;
			item.aeer -= offset;
			this.InnerList[i] = item;
		}
	}

	internal void ShiftRowsDown(CellBounds range, int offset)
	{
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			// An area qualifies when its first column is at or after the range's last column and
			// its rows lie within the range's rows. Its column bounds then grow by offset.
			if(range.Bottom > item.aees)
			{
				continue;
			}
			if(item.Left < range.Left)
			{
				continue;
			}
			if(item.aeer > range.aeer)
			{
				continue;
			}
			item.aees += offset;
			item.Bottom += offset;
			this.InnerList[i] = item;
		}
	}

	internal void ShiftColumnsRight( 
		CellBounds range,
		int offset)
	{
		for(int i=0;i<this.InnerList.Count;i++)
		{
			CellBounds item = (CellBounds)this.InnerList[i];
			// An area qualifies when its first row is at or after the range's last row and its
			// columns lie within the range's columns. Its row bounds then grow by offset.
			if(range.aeer > item.Left)
			{
				continue;
			}
			if(item.aees < range.aees)
			{
				continue;
			}
			if(item.Bottom > range.Bottom)
			{
				continue;
			}
			item.Left += offset;
			item.aeer += offset;
			this.InnerList[i] = item;
		}
	}

	internal void CopyRangeFrom(
		RangeList source,
		int sourceStart,
		int destStart,
		int count
		)
	{
		for(int i=0;i<source.Count;i++)
		{
			CellBounds item = source[i];
			// Only source areas whose columns fall inside sourceStart..sourceStart+count-1 are
			// copied. They are appended with rows unchanged, and existing entries are kept.
			if(item.aees<sourceStart)
			{
				continue;
			}
			if(item.Bottom>sourceStart+count-1)
			{
				continue;
			}
			CellBounds rectangle = new CellBounds();
			rectangle.Left = item.Left;
			rectangle.aeer = item.aeer;
			// Columns keep their offset and width. With sourceStart 5, count 3 and destStart 10,
			// columns 6..7 become 11..12.
			rectangle.aees = destStart+item.aees-sourceStart;
			rectangle.Bottom = rectangle.aees+item.Bottom-item.aees;
			this.InnerList.Add(rectangle);
		}
	}

	internal void CloneFrom(RangeList source)
	{
		for(int i=0;i<source.Count;i++)
		{
			CellBounds item = source[i];
			// Each entry is appended as the result of CellBounds.Clone, not as the source element
			// itself.
			CellBounds rectangle = CellBounds.Clone(item);
			this.InnerList.Add(rectangle);
		}
	}

	internal void SubtractRange(
		RangeList source,
		int sourceStart,
		int destStart,
		int count
		)
	{
		int total = source.Count;
		CellBounds last=new CellBounds();
		for(int i=0;i<total;i++)
		{
			CellBounds item = source[i];
			// The default CellBounds counts as empty. Any rectangle whose four bounds are all zero
			// or less is treated as empty too.
			bool lastIsEmpty = last.Left <= 0 && last.aeer <= 0 && last.aees <= 0 && last.Bottom <= 0;
			if(!lastIsEmpty && item.Left >= last.Left && item.aeer <= last.aeer)
			{
				// A source area whose rows fall within the last rectangle added is removed from
				// this list. ArrayList.Remove deletes the first entry that is equal to it.
				this.InnerList.Remove(item);
			}
			if(item.Left < sourceStart)
			{
				continue;
			}
			// Only areas whose rows fall inside sourceStart..sourceStart+count-1 are copied. With
			// sourceStart 4 and count 2, rows 4..5 qualify but rows 5..6 do not.
			if(item.aeer >= sourceStart + count)
			{
				continue;
			}
			int startOffset = item.Left - sourceStart;
			int width = item.aeer-item.Left;

			CellBounds rectangle = new CellBounds();
			// Rows move by destStart minus sourceStart and keep their height, so rows 4..5 copied
			// with destStart 10 land on rows 10..11. The columns are unchanged.
			rectangle.Left= destStart+startOffset;
			rectangle.aeer=rectangle.Left+width;
			rectangle.aees = item.aees;
			rectangle.Bottom = item.Bottom;
			this.InnerList.Add(rectangle);
			last = rectangle;
		}
	}

	internal void ResizeRecord(
        CellBounds source,
		int rowCount,
		int columnCount,
		int destRow,
		int destColumn)
	{
		for(int i=0;i<this.Count;i++)
		{
			CellBounds item = this[i];
			// An area wholly inside source moves by the same row and column offset as the source
			// corner. For example, with source at rows 1..3 and columns 1..2 moving to 10,5, an
			// area at row 2 and columns 1..2 ends up at row 11 and columns 5..6.
			if(source.Left <= item.Left &&
				source.aeer >= item.aeer &&
				source.aees <= item.aees &&
				source.Bottom >= item.Bottom)
			{
				item.Left = item.Left + (destRow-source.Left);
				item.aeer = item.aeer + (destRow-source.Left);
				item.aees = item.aees + (destColumn-source.aees);
				item.Bottom = item.Bottom + (destColumn-source.aees);
				this.InnerList[i] = item;
				continue;
			}
			// An area that does not move but lies wholly inside the destination rectangle of
			// rowCount by columnCount cells at destRow,destColumn is removed. Anything else is
			// left as it is.
			if(destRow > item.Left)
			{
				continue;
			}
			if(destRow + rowCount - 1 < item.aeer)
			{
				continue;
			}
			if(destColumn > item.aees)
			{
				continue;
			}
			if(destColumn + columnCount - 1 < item.Bottom)
			{
				continue;
			}
			this.InnerList.RemoveAt(i--);
		}
	}
}
