/*
 * Keeps a worksheet's merged cell areas as zero-based rectangles and turns them back into
 * merge-cell records when the sheet is written. Records read in arrive through AddRecord and sit
 * in a raw list. Nearly every query or edit first calls ApplyPendingRecords, which converts them
 * to rectangles once and then drops the raw list. Row and column inserts and deletes rebuild the
 * rectangle list by passing each area through the static MoveArea helpers and re-adding the areas
 * that survive. Range moves collect the areas touching a source range, can remove them, and re-add
 * them shifted by an offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

using MergeArea = MergeCellRecord.MergeArea;

internal partial class MergeCellCollection : XlsObject, ICloneParent
{
	/// <summary>
	/// Upper bound on how many areas WriteRecords packs into one merge-cell record; longer lists
	/// are split across several records.
	/// </summary>
	private const int MaxAreasPerRecord = 1027;

	/// <summary>
	/// Found once by walking the parent chain; every row or column limit, the cell formats and the
	/// workbook defaults are read through it.
	/// </summary>
	private XlsWorksheet worksheet;

	/// <summary>
	/// Raw records not yet converted to rectangles; ApplyPendingRecords sets it to null once they
	/// have been converted.
	/// </summary>
	private List<MergeCellRecord> list = new List<MergeCellRecord>();

	/// <summary>
	/// True when there are no raw records waiting in list; AddRecord clears it and
	/// ApplyPendingRecords sets it again.
	/// </summary>
	private bool empty = true;

	/// <summary>
	/// Each area is stored as X = first column, Y = first row, Width = last minus first column,
	/// Height = last minus first row, so Right and Bottom are the inclusive last column and row;
	/// for example, rows 2..4 and columns 1..3 give Rectangle(1, 2, 2, 2).
	/// </summary>
	private List<Rectangle> rectangles = new List<Rectangle>();

	/// <summary>
	/// Throws through FindWorksheet when no XlsWorksheet is among the parents, so this object can
	/// only be built under a worksheet.
	/// </summary>
	public MergeCellCollection(ParentContainer application, object parent) : base(application, parent)
	{
		this.FindWorksheet();
	}

	/// <summary>
	/// When raw records are still pending they are written back unchanged and no rectangles are
	/// read; otherwise the rectangles are converted to areas and emitted in chunks.
	/// </summary>
	public void WriteRecords(RecordArrayList records)
	{
		if (!this.empty)
		{
			records.AddRange(this.list);
			return;
		}
		int count = this.GetRangeCount();
		if (count < 0)
		{
			return;
		}
		MergeArea[] areas = new MergeArea[count];
		for (int i = 0; i < count; i++)
		{
			areas[i] = this.ToArea(this.rectangles[i]);
		}
		// Chunking example: 2500 areas give records holding 1027, 1027 and 446 areas, with start
		// at 0, 1027 and 2054.
		int start = 0;
		while (start != count)
		{
			int size = count - start;
			if (size > MaxAreasPerRecord)
			{
				size = MaxAreasPerRecord;
			}
			MergeCellRecord record = (MergeCellRecord)RecordFactory.qom(TBIFFRecord.MergeCells);
			// The record gets the whole array along with the start offset and the chunk size, so
			// each record takes its own slice of the shared array.
			record.ahuc(start, size, areas);
			records.com(record);
			start += size;
		}
	}

	internal int GetRangeCount()
	{
		// The count covers only converted rectangles, so pending records must be applied first or
		// they would be missed.
		this.ApplyPendingRecords();
		return this.rectangles.Count;
	}

	internal List<Rectangle> GetRanges()
	{
		this.ApplyPendingRecords();
		// Returns the live internal list, so changes made by a caller affect this collection
		// directly.
		return this.rectangles;
	}

	internal Rectangle this[int index]
	{
		get
		{
			this.ApplyPendingRecords();
			return this.rectangles[index];
		}
	}

	/// <summary>
	/// Looks up by overlap, not by exact match: FindArea returns the first stored area that
	/// UtilityMethods.cjq matches against rect, or null.
	/// </summary>
	internal MergeArea this[Rectangle rect]
	{
		get
		{
			return this.FindArea(rect);
		}
	}

	private void FindWorksheet()
	{
		object obj = base.FindParent(typeof(XlsWorksheet));
		if (obj == null)
		{
			// Thrown when the parent chain has no worksheet; the constructor and Clone both depend
			// on this check.
			throw new ArgumentNullException(FilePassRecord.b("zz", 1));
		}
		this.worksheet = (XlsWorksheet)obj;
	}

	/// <summary>
	/// Returns one merged format for each stored rectangle, in the same order as the rectangle
	/// list.
	/// </summary>
	public IList<CellFormat5> GetMergedCells()
	{
		this.ApplyPendingRecords();
		IList<CellFormat5> result = new List<CellFormat5>();
		int count = this.GetRangeCount();
		for (int i = 0; i < count; i++)
		{
			MergeArea area = this.ToArea(this.rectangles[i]);
			result.Add(this.GetExtendedFormat(area));
		}
		return result;
	}

	public CellFormat5 GetExtendedFormat(MergeArea area)
	{
		XlsWorkbook workbook = (XlsWorkbook)this.worksheet.Workbook;
		XlsCellRecordCollection cellRecords = this.worksheet.CellRecords;
		// The corners are zero-based, so one is added before looking up each cell's format index.
		int firstIndex = cellRecords.GetExtendedFormatIndex(area.ahuh() + 1, area.ahuj() + 1);
		int lastIndex = cellRecords.GetExtendedFormatIndex(area.ahui() + 1, area.ahuk() + 1);
		// A negative index means the corner cell has no format of its own, so the workbook default
		// is used instead.
		if (firstIndex < 0)
		{
			firstIndex = workbook.DefaultXFIndex;
		}
		if (lastIndex < 0)
		{
			lastIndex = this.worksheet.ParentWorkbook.DefaultXFIndex;
		}
		XfCollection formats = workbook.InnerExtFormats;
		// The format of the top-left corner and the format of the bottom-right corner are combined
		// into one result by MergeBorders.
		return formats.MergeBorders(firstIndex, lastIndex);
	}

	public void ApplyMerge(XlsRange range, MergeOperationType operation)
	{
		// Converts the one-based range bounds to the zero-based form used for the stored
		// rectangles.
		int row = range.FirstRow - 1;
		int column = range.FirstColumn - 1;
		int lastRow = range.LastRow - 1;
		int lastColumn = range.LastColumn - 1;
		this.ApplyPendingRecords();
		this.ApplyMergeBounds(row, lastRow, column, lastColumn, operation);
	}

	private void ApplyMerge(MergeArea area, MergeOperationType operation)
	{
		int firstRow = area.ahuh();
		int firstColumn = area.ahuj();
		int lastRow = area.ahui();
		int lastColumn = area.ahuk();
		this.ApplyMergeBounds(firstRow, lastRow, firstColumn, lastColumn, operation);
	}

	/// <summary>
	/// With Delete, any stored area that UtilityMethods.cjq matches against the new one is removed
	/// first, so the new area replaces it; with any other operation the new area is appended next
	/// to the existing ones.
	/// </summary>
	public void ApplyMergeBounds(int firstRow, int lastRow, int firstColumn, int lastColumn, MergeOperationType operation)
	{
		Rectangle item = new Rectangle(firstColumn, firstRow, lastColumn - firstColumn, lastRow - firstRow);
		if (operation == MergeOperationType.Delete)
		{
			this.RemoveIntersecting(item);
		}
		this.rectangles.Add(item);
	}

	internal void RemoveIntersecting(Rectangle rect)
	{
		this.ApplyPendingRecords();
		// Matches are collected first and removed afterwards, because removing items from
		// rectangles inside the loop would shift the indexes being walked.
		List<Rectangle> toRemove = new List<Rectangle>();
		int count = this.GetRangeCount();
		for (int i = 0; i < count; i++)
		{
			Rectangle current = this.rectangles[i];
			if (UtilityMethods.cjq(current, rect))
			{
				toRemove.Add(current);
			}
		}
		for (int i = 0; i < toRemove.Count; i++)
		{
			// List.Remove drops only the first equal rectangle, so one exact duplicate is removed
			// for each match collected.
			this.rectangles.Remove(toRemove[i]);
		}
	}

	public void Clear()
	{
		this.rectangles.Clear();
		this.list = null;
		this.empty = true;
	}

	/// <summary>
	/// Only queues the record; it is not visible to queries until something calls
	/// ApplyPendingRecords.
	/// </summary>
	public void AddRecord(MergeCellRecord record)
	{
		this.list.Add(record);
		this.empty = false;
	}

	public void ApplyPendingRecords()
	{
		if (this.empty)
		{
			return;
		}
		// Pending areas are added with Leave, so they are appended without removing existing
		// rectangles, and areas that overlap each other in the records are all kept.
		for (int i = 0; i < this.list.Count; i++)
		{
			MergeArea[] areas = this.list[i].ahub();
			for (int j = 0; j < areas.Length; j++)
			{
				this.ApplyMerge(areas[j], MergeOperationType.Leave);
			}
		}
		this.empty = true;
		this.list = null;
	}

	public void InsertRow(int index)
	{
		// Index is one-based; ShiftRows subtracts one and checks the bound again.
		if (index < 1 || index > this.worksheet.Workbook.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 5));
		}
		// Inserts pass true for shiftBack and deletes pass false; the MoveArea helpers turn true
		// into a negative offset of count and false into a positive one.
		this.ShiftRows(index, true, 1);
	}

	public void InsertRows(int index, int count)
	{
		if (index < 1 || index > this.worksheet.Workbook.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 12));
		}
		this.ShiftRows(index, true, count);
	}

	public void DeleteRows(int index, int count)
	{
		if (index < 1 || index > this.worksheet.Workbook.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 16));
		}
		this.ShiftRows(index, false, count);
	}

	public void InsertColumn(int index)
	{
		this.ShiftColumns(index, true, 1);
	}

	public void InsertColumns(int index, int count)
	{
		this.ShiftColumns(index, true, count);
	}

	public void DeleteColumn(int index)
	{
		this.ShiftColumns(index, false, 1);
	}

	public void DeleteColumns(int index, int count)
	{
		this.ShiftColumns(index, false, count);
	}

	protected void ShiftRows(int index, bool shiftBack, int count)
	{
		// Converts to zero-based before the bound check and before comparing with area positions.
		index--;
		if (index < 0 || index > this.worksheet.Workbook.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 4));
		}
		this.ApplyPendingRecords();
		// The old list is taken out and replaced with an empty one, so every moved area is
		// re-added from scratch and areas that now overlap are resolved by Delete.
		List<Rectangle> rectList = this.rectangles;
		this.rectangles = new List<Rectangle>();
		int total = rectList.Count;
		for (int i = 0; i < total; i++)
		{
			MergeArea area = this.ToArea(rectList[i]);
			area = MoveAreaRows(area, index, shiftBack, count, this.worksheet.Workbook);
			// A null result means the area left the sheet or collapsed, so it is dropped.
			if (area != null)
			{
				this.ApplyMerge(area, MergeOperationType.Delete);
			}
		}
	}

	protected void ShiftColumns(int index, bool shiftBack, int count)
	{
		index--;
		if (index < 0 || index >= this.worksheet.Workbook.MaxColumnCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 19));
		}
		// The count is checked here as well as the index, but only against the column limit.
		if (count < 0 || count >= this.worksheet.Workbook.MaxColumnCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 19));
		}
		this.ApplyPendingRecords();
		List<Rectangle> rectList = this.rectangles;
		this.rectangles = new List<Rectangle>();
		int total = rectList.Count;
		for (int i = 0; i < total; i++)
		{
			MergeArea area = this.ToArea(rectList[i]);
			area = MoveAreaColumns(area, index, shiftBack, count, this.worksheet.Workbook);
			if (area != null)
			{
				this.ApplyMerge(area, MergeOperationType.Delete);
			}
		}
	}

	public void MoveRange(IXLSRange destination, IXLSRange source, bool removeSource)
	{
		if (destination == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 19));
		}
		if (source == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 19));
		}
		this.ApplyPendingRecords();
		// Offsets run from source to destination, e.g. source row 3 and destination row 10 give
		// offsetRow 7.
		int offsetRow = destination.Row - source.Row;
		int offsetCol = destination.Column - source.Column;
		List<MergeArea> areas = new List<MergeArea>();
		this.CollectAreasInto(source, areas);
		if (removeSource)
		{
			this.RemoveAreas(areas);
		}
		XlsWorksheet sheet = (XlsWorksheet)source.Worksheet;
		// The moved areas are re-added to the MergeCells of the source worksheet, which may be a
		// different collection from this one.
		sheet.MergeCells.OffsetAreas(areas, offsetRow, offsetCol);
	}

	[CLSCompliant(false)]
	public List<MergeArea> CollectAreas(IXLSRange range, bool remove)
	{
		List<MergeArea> result = new List<MergeArea>();
		this.CollectAreasInto(range, result);
		if (remove)
		{
			this.RemoveAreas(result);
		}
		return result;
	}

	/// <summary>
	/// Each cell of the range is probed as a zero-size rectangle, so the cost grows with cells
	/// times stored areas; an area touching many cells is added only when Contains does not already
	/// find it in the list.
	/// </summary>
	internal void CollectAreasInto(IXLSRange range, List<MergeArea> rangeList)
	{
		if (range == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 16));
		}
		if (rangeList == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 16));
		}
		this.ApplyPendingRecords();
		// Range bounds are one-based; the probes use zero-based cells.
		int firstRow = range.Row - 1;
		int firstColumn = range.Column - 1;
		int lastRow = range.LastRow - 1;
		int lastColumn = range.LastColumn - 1;
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Rectangle rect = new Rectangle(column, row, 0, 0);
				MergeArea area = this.FindArea(rect);
				if (area != null && !rangeList.Contains(area))
				{
					rangeList.Add(area);
				}
			}
		}
	}

	private void RemoveAreas(List<MergeArea> areas)
	{
		if (areas == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 15));
		}
		this.ApplyPendingRecords();
		foreach (MergeArea area in areas)
		{
			// Rebuilds the stored rectangle from the area's corners with FromLTRB, which gives the
			// same width and height that ToArea read; only an exactly equal rectangle is removed.
			Rectangle rect = Rectangle.FromLTRB(area.ahuj(), area.ahuh(), area.ahuk(), area.ahui());
			this.rectangles.Remove(rect);
		}
	}

	internal void OffsetAreas(List<MergeArea> areas, int offsetRow, int offsetCol)
	{
		if (areas == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 14));
		}
		this.ApplyPendingRecords();
		foreach (MergeArea area in areas)
		{
			// ahul is given the row and column offsets and then the area is re-added with Delete,
			// so it replaces anything it now overlaps.
			area.ahul(offsetRow, offsetCol);
			this.ApplyMerge(area, MergeOperationType.Delete);
		}
	}

	public void DeleteEncodedMerges(IDictionary ranges, int offsetRow, int offsetCol)
	{
		if (ranges == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 17));
		}
		this.ApplyPendingRecords();
		foreach (DictionaryEntry dictionaryEntry in ranges)
		{
			// Each key and value must be a boxed long; any other type throws InvalidCastException
			// at the cast.
			long first = (long)dictionaryEntry.Key;
			long last = (long)dictionaryEntry.Value;
			int firstRow = CellIndexHelper.kkv(first);
			int firstColumn = CellIndexHelper.kkw(first);
			int lastRow = CellIndexHelper.kkv(last);
			int lastColumn = CellIndexHelper.kkw(last);
			// The decoded positions are treated as one-based: the offset is added and one is
			// subtracted to reach the zero-based rectangle space.
			this.ApplyMergeBounds(firstRow + offsetRow - 1, lastRow + offsetRow - 1, firstColumn + offsetCol - 1, lastColumn + offsetCol - 1, MergeOperationType.Delete);
		}
	}

	public Rectangle GetTopLeft(Rectangle rect)
	{
		MergeArea area = this.FindArea(rect);
		if (area == null)
		{
			// No match returns a rectangle with X and Y at -1 and zero size, which callers can
			// test for.
			return Rectangle.FromLTRB(-1, -1, -1, -1);
		}
		// Returns a zero-size rectangle at the found area's first column and first row.
		return new Rectangle(area.ahuj(), area.ahuh(), 0, 0);
	}

	public object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("zz", 0));
		}
		// MemberwiseClone shares every field with the original, so the parent, the worksheet and
		// both lists are replaced next to keep the clone independent.
		MergeCellCollection mergeCollection = (MergeCellCollection)base.MemberwiseClone();
		mergeCollection.SetParent(parent);
		// Re-resolves the worksheet under the new parent, and throws if that chain has none.
		mergeCollection.FindWorksheet();
		mergeCollection.rectangles = this.CloneRectangles(this.rectangles);
		mergeCollection.list = ArrayCopier.ezz<MergeCellRecord>(this.list);
		return mergeCollection;
	}

	private List<Rectangle> CloneRectangles(List<Rectangle> rectList)
	{
		// Rectangle is a value type, so adding each item gives the clone its own copies.
		int count = rectList.Count;
		List<Rectangle> result = new List<Rectangle>(count);
		for (int i = 0; i < count; i++)
		{
			result.Add(rectList[i]);
		}
		return result;
	}

	public void ShrinkRanges(int maxRow, int maxColumn)
	{
		// The one-based limits become zero-based inclusive maxima.
		maxRow--;
		maxColumn--;
		this.ApplyPendingRecords();
		List<Rectangle> rectList = this.rectangles;
		this.rectangles = new List<Rectangle>();
		int count = rectList.Count;
		for (int i = 0; i < count; i++)
		{
			MergeArea area = this.ToArea(rectList[i]);
			// The value read as the last row is capped at maxRow, e.g. an area reaching row 70000
			// with a limit of 65536 ends at row 65535.
			area.ahui(Math.Min(area.ahui(), maxRow));
			area.ahul(Math.Min(area.ahuk(), maxColumn));
			// Only areas for which ahul() returns more than 1 are re-added; all others are dropped
			// from the rebuilt list.
			if (area.ahul() > 1)
			{
				this.ApplyMerge(area, MergeOperationType.Delete);
			}
		}
	}

	[CLSCompliant(false)]
	internal MergeArea FindArea(Rectangle rect)
	{
		MergeArea result = null;
		// GetRangeCount applies pending records first, so the lookup also sees areas that have not
		// been converted yet; the first match in list order wins.
		int count = this.GetRangeCount();
		for (int i = 0; i < count; i++)
		{
			Rectangle current = this.rectangles[i];
			if (UtilityMethods.cjq(current, rect))
			{
				result = this.ToArea(current);
				break;
			}
		}
		return result;
	}

	[CLSCompliant(false)]
	internal MergeArea ToArea(Rectangle rect)
	{
		int left = rect.X;
		int top = rect.Y;
		int right = rect.Right;
		int bottom = rect.Bottom;
		// Right and Bottom are used as the inclusive last column and row, which matches the way
		// ApplyMergeBounds stored the width and height.
		return new MergeArea(top, bottom, left, right);
	}

	/// <summary>
	/// Moves the whole area by the offset; a start that passes the row limit drops the area, a
	/// start before position is pulled up to position, and an end before position drops it.
	/// Example: rows 5..7, position 3, count 2, shiftBack true gives offset -2, so the area becomes
	/// rows 3..5.
	/// </summary>
	public static MergeArea ShiftAreaRows(MergeArea area, bool shiftBack, int position, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 9));
		}
		int offset = shiftBack ? -count : count;
		int firstRow = area.ahuh() + offset;
		if (firstRow >= book.MaxRowCount)
		{
			return null;
		}
		if (firstRow < position)
		{
			firstRow = position;
		}
		int lastRow = area.ahui() + offset;
		if (lastRow < position)
		{
			return null;
		}
		firstRow = ClampRow(firstRow, book);
		lastRow = ClampRow(lastRow, book);
		return new MergeArea(firstRow, lastRow, area.ahuj(), area.ahuk());
	}

	/// <summary>
	/// Used when the area starts exactly at position. With shiftBack only the last row moves, e.g.
	/// rows 3..6 with count 2 become 3..4, and a last row below the first row returns null; without
	/// shiftBack both ends move down by count.
	/// </summary>
	public static MergeArea ResizeAreaRows(MergeArea area, bool shiftBack, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 18));
		}
		int offset = shiftBack ? -count : count;
		int lastRow = area.ahui() + offset;
		int firstRow = shiftBack ? area.ahuh() : area.ahuh() + offset;
		if (lastRow < area.ahuh())
		{
			return null;
		}
		if (firstRow >= book.MaxRowCount)
		{
			return null;
		}
		firstRow = ClampRow(firstRow, book);
		lastRow = ClampRow(lastRow, book);
		return new MergeArea(firstRow, lastRow, area.ahuj(), area.ahuk());
	}

	/// <summary>
	/// Used when position falls inside an area that starts before it: only the last row moves, and
	/// it never drops below position - 1. Example: rows 1..5, position 3, count 4, shiftBack true
	/// gives a last row of 1, raised to 2, so rows 1..2 remain.
	/// </summary>
	public static MergeArea ShrinkAreaRows(MergeArea area, bool shiftBack, int position, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxRowCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 8));
		}
		int offset = shiftBack ? -count : count;
		int lastRow = area.ahui() + offset;
		if (lastRow < position)
		{
			lastRow = position - 1;
		}
		lastRow = ClampRow(lastRow, book);
		return new MergeArea(area.ahuh(), lastRow, area.ahuj(), area.ahuk());
	}

	/// <summary>
	/// Returns a new area with the same bounds; shiftBack and count are not used.
	/// </summary>
	public static MergeArea CopyArea2(MergeArea area, bool shiftBack, int count)
	{
		return new MergeArea(area.ahuh(), area.ahui(), area.ahuj(), area.ahuk());
	}

	public static MergeArea MoveAreaRows(MergeArea area, int position, bool shiftBack, int count, IWorkbook book)
	{
		// An area covering every row is returned unchanged, whatever the position.
		if (area.ahuh() == 0 && area.ahui() == book.MaxRowCount - 1)
		{
			return new MergeArea(area.ahuh(), area.ahui(), area.ahuj(), area.ahuk());
		}
		if (area.ahuh() > position)
		{
			return ShiftAreaRows(area, shiftBack, position, count, book);
		}
		if (area.ahuh() == position)
		{
			return ResizeAreaRows(area, shiftBack, count, book);
		}
		if (area.ahui() >= position)
		{
			return ShrinkAreaRows(area, shiftBack, position, count, book);
		}
		return CopyArea2(area, shiftBack, count);
	}

	/// <summary>
	/// Column version of ShiftAreaRows, with the same rules applied to the columns and the rows
	/// kept as they are.
	/// </summary>
	public static MergeArea ShiftAreaColumns(MergeArea area, bool shiftBack, int position, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxColumnCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 14));
		}
		int offset = shiftBack ? -count : count;
		int firstColumn = area.ahuj() + offset;
		if (firstColumn >= book.MaxColumnCount)
		{
			return null;
		}
		if (firstColumn < position)
		{
			firstColumn = position;
		}
		int lastColumn = area.ahuk() + offset;
		if (lastColumn < position)
		{
			return null;
		}
		firstColumn = ClampColumn(firstColumn, book);
		lastColumn = ClampColumn(lastColumn, book);
		return new MergeArea(area.ahuh(), area.ahui(), firstColumn, lastColumn);
	}

	/// <summary>
	/// Column version of ResizeAreaRows: with shiftBack only the last column moves, and the area is
	/// dropped if it ends before its first column.
	/// </summary>
	public static MergeArea ResizeAreaColumns(MergeArea area, bool shiftBack, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxColumnCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 9));
		}
		int offset = shiftBack ? -count : count;
		int lastColumn = area.ahuk() + offset;
		int firstColumn = shiftBack ? area.ahuj() : area.ahuj() + offset;
		if (lastColumn < area.ahuj())
		{
			return null;
		}
		if (firstColumn >= book.MaxColumnCount)
		{
			return null;
		}
		firstColumn = ClampColumn(firstColumn, book);
		lastColumn = ClampColumn(lastColumn, book);
		return new MergeArea(area.ahuh(), area.ahui(), firstColumn, lastColumn);
	}

	/// <summary>
	/// Column version of ShrinkAreaRows: only the last column changes, and it never drops below
	/// position - 1.
	/// </summary>
	public static MergeArea ShrinkAreaColumns(MergeArea area, bool shiftBack, int position, int count, IWorkbook book)
	{
		if (count <= 0 || count > book.MaxColumnCount)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("zz", 3));
		}
		int offset = shiftBack ? -count : count;
		int lastColumn = area.ahuk() + offset;
		if (lastColumn < position)
		{
			lastColumn = position - 1;
		}
		lastColumn = ClampColumn(lastColumn, book);
		return new MergeArea(area.ahuh(), area.ahui(), area.ahuj(), lastColumn);
	}

	public static MergeArea CopyArea(MergeArea area, bool shiftBack, int count)
	{
		return new MergeArea(area.ahuh(), area.ahui(), area.ahuj(), area.ahuk());
	}

	/// <summary>
	/// Same dispatch as MoveAreaRows but on columns: a full-width area is copied, one starting
	/// after position shifts, one starting at position resizes, one spanning position shrinks, and
	/// one ending before position is copied unchanged.
	/// </summary>
	public static MergeArea MoveAreaColumns(MergeArea area, int position, bool shiftBack, int count, IWorkbook book)
	{
		if (area.ahuj() == 0 && area.ahuk() == book.MaxColumnCount - 1)
		{
			return new MergeArea(area);
		}
		if (area.ahuj() > position)
		{
			return ShiftAreaColumns(area, shiftBack, position, count, book);
		}
		if (area.ahuj() == position)
		{
			return ResizeAreaColumns(area, shiftBack, count, book);
		}
		if (area.ahuk() >= position)
		{
			return ShrinkAreaColumns(area, shiftBack, position, count, book);
		}
		return CopyArea(area, shiftBack, count);
	}

	/// <summary>
	/// Limits a row to the range 0 to MaxRowCount - 1; negative values become 0.
	/// </summary>
	public static int ClampRow(int row, IWorkbook book)
	{
		if (row < 0)
		{
			return 0;
		}
		return Math.Min(row, book.MaxRowCount - 1);
	}

	/// <summary>
	/// Limits a column to the range 0 to MaxColumnCount - 1; negative values become 0.
	/// </summary>
	public static int ClampColumn(int column, IWorkbook book)
	{
		if (column < 0)
		{
			return 0;
		}
		return Math.Min(column, book.MaxColumnCount - 1);
	}
}
