/*
 * An ordered list of WorksheetCell entries for one worksheet, each paired with a CellComment shape
 * in the worksheet's shape collection, method_119. Lookups scan the list linearly by row and
 * column. Creation builds an entry, places its shape with ApplyStyle, adds it to the list and
 * registers the shape through method_80. Most removals go through the shape collection's
 * method_73, and the loops around those calls step their index back after each one. InsertRows,
 * InsertColumns, ShiftCells, CopyRegion and PasteRegion move, drop or copy entries to follow row,
 * column and range edits, and adjust shape anchors where needed.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using LanvoDex.Lists;
using MellaRio;
using spire.license;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Subtotal;
using MellaRio.Core.MetaData;
using MellaRio.Core.Carto;
using MellaRio.Core.Excel;
using MellaRio.Core.OleLink;
using MellaRio.Core.Formulas;
using MellaRio.Core.Coding;
using MellaRio.Core.Connections2007;
using MellaRio.Core.Security;
using MellaRio.Core.FormatParser;
using MellaRio.Core.IO;
using MellaRio.Core.QueryParser;
using MellaRio.Core.Spreadsheet.NamedRanges;
using MellaRio.Core.Spreadsheet.DHtml;
using MellaRio.Core.Localization;
using MellaRio.Core.RawRecord;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Charts;

[DefaultMember("Item")]
internal class WorksheetCellList : CollectionBase
{
	private Worksheet4 worksheet;
	/// <summary>
	/// Maps a caller's key to a list position recorded at the time of AddWithIndex. It is null
	/// until the first such add, and no other method updates it, so later removals leave recorded
	/// positions unchanged.
	/// </summary>
	private Hashtable indexMap;
	internal WorksheetCellList(Worksheet4 sheet)
	{
		this.worksheet = sheet;
		return;
	}
	[SpecialName]
	internal Worksheet4 get_Worksheet()
	{
		return this.worksheet;
	}
	internal void AddWithIndex(WorksheetCell cell, int key)
	{
		this.InnerList.Add(cell);
		if (this.indexMap == null)
		{
			this.indexMap = new Hashtable();
		}
		this.indexMap[key] = this.InnerList.Count - 1;
		return;
	}
	internal void ClearIndex()
	{
		this.indexMap = null;
		return;
	}
	/// <summary>
	/// Unboxing a missing key's null, or reading before any AddWithIndex, throws
	/// NullReferenceException.
	/// </summary>
	internal WorksheetCell GetByIndex(int key)
	{
		int position = (int) this.indexMap[key];
		return (WorksheetCell) this.InnerList[position];
	}
	public int FindOrAddCell(int row, int column)
	{
		StringHelper.smethod_32(row, column);
		// Returns the position of the first entry at those coordinates. The later code runs only
		// when no entry matches.
		for (int i = 0; i < this.InnerList.Count; ++i)
		{
			WorksheetCell cell = (WorksheetCell) this.InnerList[i];
			if (row != cell.get_Row() || column != cell.get_Column())
			{
				continue;
			}
			return i;
		}
		WorksheetCell created = new WorksheetCell(this, row, column);
		created.ApplyStyle();
		this.InnerList.Add(created);
		// The shape was already created in the constructor; this call registers it with the shape
		// collection so it is actually added there.
		this.worksheet.method_119().method_80(created.get_Comment());
		return this.InnerList.Count - 1;
	}
	public int FindOrAddCellByAddress(string address)
	{
		int row;
		int column;
		// The address is split into row and column by DateConverter.smethod_3 before the search.
		DateConverter.smethod_3(address, out row, out column);
		return this.FindOrAddCell(row, column);
	}
	/// <summary>
	/// Unlike FindOrAddCellByAddress, this adds a new entry even when one already exists at that
	/// address, so duplicates are possible.
	/// </summary>
	internal int AddCellByAddress(string address)
	{
		int row;
		int column;
		DateConverter.smethod_3(address, out row, out column);
		WorksheetCell created = new WorksheetCell(this, row, column);
		created.ApplyStyle();
		this.InnerList.Add(created);
		this.worksheet.method_119().method_80(created.get_Comment());
		return this.InnerList.Count - 1;
	}
	[SpecialName]
	public WorksheetCell GetCellAt(int index)
	{
		return ( WorksheetCell) this.InnerList[index];
	}
	[SpecialName]
	public WorksheetCell FindCellByAddress(string address)
	{
		int row;
		int column;
		DateConverter.smethod_3(address, out row, out column);
		// Returns the first match or null. Unlike FindCell, the coordinates are not passed through
		// StringHelper.smethod_32 first.
		for (int i = 0; i < this.InnerList.Count; ++i)
		{
			WorksheetCell cell = (WorksheetCell) this.InnerList[i];
			if (row != cell.get_Row() || column != cell.get_Column())
			{
				continue;
			}
			return cell;
		}
		return null;
	}
	[SpecialName]
	public WorksheetCell FindCell(int row, int column)
	{
		StringHelper.smethod_32(row, column);
		for (int i = 0; i < this.InnerList.Count; ++i)
		{
			WorksheetCell cell = (WorksheetCell) this.InnerList[i];
			if (row != cell.get_Row() || column != cell.get_Column())
			{
				continue;
			}
			return cell;
		}
		return null;
	}
	/// <summary>
	/// AddCell and RemoveCell change only the list; the comment shape in the collection is left
	/// untouched.
	/// </summary>
	internal void AddCell(WorksheetCell cell)
	{
		this.InnerList.Add(cell);
		return;
	}
	internal void RemoveCell(WorksheetCell cell)
	{
		this.InnerList.Remove(cell);
		return;
	}
	public void RemoveCellByAddress(string address)
	{
		int row;
		int column;
		int i;
		WorksheetCell cell;
		DateConverter.smethod_3(address, out row, out column);
		for (i = 0; i < this.Count; ++i)
		{
			cell = this.GetCellAt(i);
			if (cell.get_Row() == row && cell.get_Column() == column)
			{
				// Only the shape is removed here; the removal call also drops the list entry, so
				// the loop steps back for the scan to stay right.
				this.worksheet.method_119().method_73(cell.get_Comment());
				--i;
			}
		}
		return;
	}
	/// <summary>
	/// Same scan as RemoveCellByAddress but with coordinates given directly. Every matching entry
	/// is removed, duplicates included.
	/// </summary>
	public void RemoveCellByPosition(int row, int column)
	{
		int i;
		WorksheetCell cell;
		for (i = 0; i < this.Count; ++i)
		{
			cell = this.GetCellAt(i);
			if (cell.get_Row() == row && cell.get_Column() == column)
			{
				this.worksheet.method_119().method_73(cell.get_Comment());
				--i;
			}
		}
		return;
	}
	public void ClearAll()
	{
		// The list is emptied first. The shape collection is then swept for every const_19 shape,
		// the kind each CellComment is created with.
		this.InnerList.Clear();
		DrawingObjectCollection shapes = this.worksheet.method_119();
		// Runs from the end so removing a shape does not shift the indexes still to be visited.
		for (int i = shapes.Count - 1; i >= 0; --i)
		{
			if (shapes.method_7(i).method_82() == ShapeKind4.const_19)
			{
				shapes.method_61(i);
			}
		}
		return;
	}
	/// <summary>
	/// Copies the entries inside the source area into the destination area of this list, swapping
	/// offsets when transposing. Existing entries in the destination are removed first.
	/// </summary>
	internal void CopyRegion(CellRange2 source, CellRange2 destination, bool transpose)
	{
		int i;
		WorksheetCell existing;
		WorksheetCell cell;
		int rowOffset;
		int columnOffset;
		int swap;
		WorksheetCell target;
		// Clears every entry inside the destination area before copying, so copied entries replace
		// rather than join what was there.
		for (i = 0; i < this.Count; ++i)
		{
			existing = this.GetCellAt(i);
			if (existing.get_Row() >= destination.Area().StartRow && existing.get_Row() <= destination.Area().EndRow && existing.get_Column() >= destination.Area().StartColumn && existing.get_Column() <= destination.Area().EndColumn)
			{
				this.get_Worksheet().method_119().method_73(existing.get_Comment());
				--i;
			}
		}
		for (int j = 0; j < source.Workbook().method_9().Count; ++j)
		{
			// Source entries come from the entry list of the source range's workbook, method_9,
			// not from this list.
			cell = source.Workbook().method_9().GetCellAt(j);
			if (cell.get_Row() >= source.Area().StartRow && cell.get_Row() <= source.Area().EndRow && cell.get_Column() >= source.Area().StartColumn && cell.get_Column() <= source.Area().EndColumn)
			{
				// Offsets are measured from the source area's top-left corner. With the source
				// starting at (2,3), an entry at (4,3) has offsets (2,0), or (0,2) when
				// transposed; a destination starting at (10,10) then gets (10,12).
				rowOffset = cell.get_Row() - source.Area().StartRow;
				columnOffset = cell.get_Column() - source.Area().StartColumn;
				if (transpose)
				{
					swap = rowOffset;
					rowOffset = columnOffset;
					columnOffset = swap;
				}
				int index = this.FindOrAddCell(destination.Area().StartRow + rowOffset, destination.Area().StartColumn + columnOffset);
				target = this.GetCellAt(index);
				target.CopyFrom(cell);
				ColumnInfo columnInfo = this.get_Worksheet().method_10().ColumnCollection().method_11(destination.Area().StartColumn + columnOffset);
				// When the destination column's info reports method_11 as true, the copied entry
				// is made not visible. Otherwise the visibility copied from the source stays.
				if (columnInfo.method_11())
				{
					target.set_Visible(! columnInfo.method_11());
				}
			}
		}
		return;
	}
	internal void PasteRegion(WorksheetCellList source, int sourceColumn, int destinationColumn, int count)
	{
		WorksheetCell existing;
		int sourceCount;
		int j;
		WorksheetCell cell;
		int offset;
		WorksheetCell target;
		// Inclusive last columns of each band: sourceColumn 2 with count 3 covers columns 2 to 4.
		int sourceLast = sourceColumn + count - 1;
		int destinationLast = destinationColumn + count - 1;
		// Every entry in the destination columns is removed, in all rows, before pasting.
		for (int i = 0; i < this.Count; ++i)
		{
			existing = (WorksheetCell) this.InnerList[i];
			if (existing.get_Column() >= destinationColumn && existing.get_Column() <= destinationLast)
			{
				this.worksheet.method_119().method_73(existing.get_Comment());
				--i;
			}
		}
		sourceCount = source.Count;
		for (j = 0; j < sourceCount; ++j)
		{
			cell = (WorksheetCell) source.InnerList[j];
			if (cell.get_Column() >= sourceColumn && cell.get_Column() <= sourceLast)
			{
				offset = cell.get_Column() - sourceColumn;
				// The row is kept and only the column moves by the offset. Only the format is
				// copied, not visibility or label.
				target = this.GetCellAt(this.FindOrAddCell(cell.get_Row(), destinationColumn + offset));
				target.GetFormat().method_14(cell.GetFormat());
			}
		}
		return;
	}
	/// <summary>
	/// A positive count opens count rows at row by pushing entries down; a negative count deletes
	/// -count rows starting at row. Entries above row are untouched.
	/// </summary>
	internal void InsertRows(int row, int count)
	{
		int i;
		WorksheetCell cell;
		int offset;
		if (count == 0)
		{
			return ;
		}
		for (i = 0; i < this.Count; ++i)
		{
			cell = this.GetCellAt(i);
			if (row <= cell.get_Row())
			{
				// With row 5 and count -2, entries in rows 5 and 6 are dropped from the list and
				// from the shape collection.
				if (count < 0 && cell.get_Row() >= row && cell.get_Row() < row - count)
				{
					this.RemoveAt(i);
					this.worksheet.method_119().method_73(cell.get_Comment());
					--i;
					continue;
				}
				// Moving past row 1048575 throws FormulaException before this entry's row changes.
				if (cell.get_Row() + count > 1048575)
				{
					throw new FormulaException(ErrorCode2.const_10, "MellaRio.Core.Converter cannot shift nonblank cell off the worksheet.");
				}
				cell.set_Row(cell.get_Row() + count);
				// When method_86 reports 0, the anchor moves by the span method_174 measures
				// between row and row plus the count's size. For row 5 and count 2, an entry at 7
				// moves to 9 and the anchor moves by method_174(5,0,7,0); for count -2 the same
				// span is subtracted.
				if ((int) cell.get_Comment().method_86() == 0)
				{
					offset = cell.get_Comment().method_174(row, 0, count < 0 ? row - count : row + count, 0);
					if (count < 0)
					{
						CellStyleData anchor = cell.get_Comment().method_62().method_8();
						anchor.method_11(anchor.method_10() - offset);
						continue;
					}
					CellStyleData shifted = cell.get_Comment().method_62().method_8();
					shifted.method_11(shifted.method_10() + offset);
				}
			}
		}
		return ;
	}
	/// <summary>
	/// Column counterpart of InsertRows: a positive count opens columns at column, and a negative
	/// count deletes -count columns.
	/// </summary>
	internal void InsertColumns(int column, int count)
	{
		int i;
		WorksheetCell cell;
		int offset;
		if (count == 0)
		{
			return ;
		}
		for (i = 0; i < this.Count; ++i)
		{
			cell = this.GetCellAt(i);
			if (column <= cell.get_Column())
			{
				// Deleted columns run from column up to, but not including, column - count.
				if (count < 0 && column - count > cell.get_Column())
				{
					this.RemoveAt(i);
					this.worksheet.method_119().method_73(cell.get_Comment());
					--i;
				}
				// Moving past column 16383 throws FormulaException before this entry's column
				// changes.
				if (cell.get_Column() + count > 16383)
				{
					throw new FormulaException(ErrorCode2.const_10, "MellaRio.Core.Converter cannot shift nonblank cell off the worksheet.");
				}
				cell.set_Column(cell.get_Column() + count);
				if ((int) cell.get_Comment().method_86() == 0)
				{
					// Same anchor adjustment as InsertRows, measured in columns with method_178
					// and applied through method_14 and method_15.
					offset = cell.get_Comment().method_178(column, 0, count < 0 ? column - count : column + count, 0);
					if (count < 0)
					{
						CellStyleData anchor = cell.get_Comment().method_62().method_8();
						anchor.method_15(anchor.method_14() - offset);
						continue;
					}
					CellStyleData shifted = cell.get_Comment().method_62().method_8();
					shifted.method_15(shifted.method_14() + offset);
				}
			}
		}
		return ;
	}
	internal void ShiftCells(CellArea2 area, int count, ShiftDirection direction)
	{
		// Maps each direction to its handler. const_2 and any unlisted value do nothing.
		switch (direction)
		{
			default:
				return ;
			case ShiftDirection.const_0:
				this.InsertShiftDown(area, count, direction);
				return ;
			case ShiftDirection.const_1:
			{
				this.DeleteShiftLeft(area, count, direction);
				return ;
			}
			case ShiftDirection.const_2:
			{
				return ;
			}
			case ShiftDirection.const_3:
			{
				this.InsertShiftRight(area, count, direction);
				return ;
			}
			case ShiftDirection.const_4:
			{
				this.DeleteShiftUp(area, count, direction);
				return ;
			}
		}
	}
	/// <summary>
	/// Within the area's rows, entries inside the area are removed and entries to its right move
	/// left by count. The count comes from the caller rather than from the area's width.
	/// </summary>
	private void DeleteShiftLeft(CellArea2 area, int count, ShiftDirection direction)
	{
		for (int i = 0; i < this.Count; ++i)
		{
			WorksheetCell cell = this.GetCellAt(i);
			int row = cell.get_Row();
			int column = cell.get_Column();
			if (row >= area.StartRow && row <= area.EndRow && column >= area.StartColumn)
			{
				if (column <= area.EndColumn)
				{
					this.worksheet.method_119().method_73(cell.get_Comment());
					--i;
				}
				else
				{
					cell.set_Column(cell.get_Column() - count);
					// The anchor column drops by count and is clamped at 0, so an anchor of 1 with
					// count 3 becomes 0.
					int anchor = cell.get_Comment().method_92() - count;
					if (anchor < 0)
					{
						anchor = 0;
					}
					cell.get_Comment().method_93(anchor);
				}
			}
		}
		return ;
	}
	/// <summary>
	/// Vertical counterpart of DeleteShiftLeft: within the area's columns, entries inside the area
	/// are removed and entries below it move up by count.
	/// </summary>
	private void DeleteShiftUp(CellArea2 area, int count, ShiftDirection direction)
	{
		for (int i = 0; i < this.Count; ++i)
		{
			WorksheetCell cell = this.GetCellAt(i);
			int row = cell.get_Row();
			int column = cell.get_Column();
			if (column >= area.StartColumn && column <= area.EndColumn && row >= area.StartRow)
			{
				if (row <= area.EndRow)
				{
					this.worksheet.method_119().method_73(cell.get_Comment());
					--i;
				}
				else
				{
					cell.set_Row(row - count);
					// The anchor row drops by count and is clamped at 0, through method_88 and
					// method_89.
					int anchor = cell.get_Comment().method_88() - count;
					if (anchor < 0)
					{
						anchor = 0;
					}
					cell.get_Comment().method_89(anchor);
				}
			}
		}
		return ;
	}
	/// <summary>
	/// Within the area's rows, every entry at or right of StartColumn moves right by count. When
	/// method_86 reports 0, the anchor also moves by the method_178 span from StartColumn to
	/// StartColumn + count.
	/// </summary>
	private void InsertShiftRight(CellArea2 area, int count, ShiftDirection direction)
	{
		for (int i = 0; i < this.Count; ++i)
		{
			WorksheetCell cell = this.GetCellAt(i);
			if (cell.get_Row() >= area.StartRow && cell.get_Row() <= area.EndRow && cell.get_Column() >= area.StartColumn)
			{
				cell.set_Column(cell.get_Column() + count);
				if ((int) cell.get_Comment().method_86() == 0)
				{
					int offset = cell.get_Comment().method_178(area.StartColumn, 0, area.StartColumn + count, 0);
					CellStyleData anchor = cell.get_Comment().method_62().method_8();
					anchor.method_15(anchor.method_14() + offset);
				}
			}
		}
		return ;
	}
	/// <summary>
	/// Within the area's columns, every entry at or below StartRow moves down by count. When
	/// method_86 reports 0, the anchor also moves by the method_174 span from StartRow to StartRow
	/// + count.
	/// </summary>
	private void InsertShiftDown(CellArea2 area, int count, ShiftDirection direction)
	{
		for (int i = 0; i < this.Count; ++i)
		{
			WorksheetCell cell = this.GetCellAt(i);
			if (cell.get_Row() >= area.StartRow && cell.get_Column() >= area.StartColumn && cell.get_Column() <= area.EndColumn)
			{
				cell.set_Row(cell.get_Row() + count);
				if ((int) cell.get_Comment().method_86() == 0)
				{
					int offset = cell.get_Comment().method_174(area.StartRow, 0, area.StartRow + count, 0);
					CellStyleData anchor = cell.get_Comment().method_62().method_8();
					anchor.method_11(anchor.method_10() + offset);
				}
			}
		}
		return ;
	}
}
