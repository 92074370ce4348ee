/*
 * Keeps the merged cell areas of one worksheet as zero-based, inclusive rectangles and writes them
 * out as merge-cell records. Records read from a file are held as-is through AddFirst, and
 * CheckMemory turns them into rectangles the first time the list is needed. Once that has
 * happened, Serialize rebuilds the records from the rectangles; until then it writes the held
 * records back unchanged. Row and column inserts or deletes, clipping, and copy or cut of cell
 * blocks each rebuild the rectangle list by passing every area through the static shifting
 * helpers. Areas added with the Delete operation first remove any stored areas they overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


/// <summary>
/// Nearly every member calls CheckMemory before it reads mergedCells, so the held records are
/// expanded before the list is used.
/// </summary>
internal class MergeCells : XlsObject, ICloneParent
{
	/// <summary>
	/// Worksheet found among the parents by Init; it supplies the cell records and the workbook
	/// limits.
	/// </summary>
	private XlsWorksheet sheet;
	/// <summary>
	/// Merge records read from a file and not yet expanded into rectangles.
	/// </summary>
	private List<MergeCellRecord> saved = new List<MergeCellRecord>();
	/// <summary>
	/// True when mergedCells holds every area; false while records are still waiting in saved.
	/// </summary>
	private bool optimized = true;
	/// <summary>
	/// Each area is stored with X = first column, Y = first row, Right = last column and Bottom =
	/// last row, all zero-based and inclusive, so width and height are one less than the cell
	/// counts.
	/// </summary>
	private List<Rectangle> mergedCells = new List<Rectangle>();

	/// <summary>
	/// Primary constructor.
	/// </summary>
	public MergeCells( ParentContainer app, object parent )
		: base( app, parent )
	{
		// Init throws if no XlsWorksheet is found among the parents, so a MergeCells cannot exist
		// without a sheet.
		Init();
	}

	public void Serialize( RecordArrayList arrList )
	{
		if ( optimized )
		{
			int iCount = Count;
			MergeCellRecord.CellRange [] addrs =
				new MergeCellRecord.CellRange[iCount];
			for ( int i = 0; i < iCount; i++ )
			{
				// Converting every area up front lets each record take a slice of one shared
				// array.
				addrs [i] = ConvertRectangleToRange( mergedCells[i] );
			}

			int startID = 0;
			while ( startID != iCount )
			{
				// At most 1027 ranges go into one record
				int leftCount = iCount - startID;
				// Example: 2500 areas give three records holding 1027, 1027 and 446 ranges.
				if ( leftCount > 1027 )
					leftCount = 1027;

				MergeCellRecord record = (MergeCellRecord)RecordFactory.CreateRecord( TBIFFRecord.MergeCells );
				// SetRanges takes the start index and count of the slice of addrs that this record
				// holds.
				record.SetRanges( startID, leftCount, addrs );

				arrList.Add( record );
				startID += leftCount;
			}
		}
		else
			arrList.AddRange( saved );
	}

	#region InitRelation

	private void Init()
	{

		object wbObject = FindParent( typeof( XlsWorksheet ) );

		if ( wbObject == null )
			throw new ArgumentNullException( "parent" );

		sheet = (XlsWorksheet)wbObject;
	}

	#endregion

	#region Count


	internal int Count
	{
		get
		{
			// Reading Count expands the held records, so callers that loop on Count also force
			// that expansion.
			CheckMemory();
			return mergedCells.Count;
		}
	}

	#endregion

	#region AllMergedFirstCells

	internal List<Rectangle> AllMergedFirstCells
	{
		get
		{
			CheckMemory();
			// The live list is returned, not a copy, so callers that change it change this
			// collection.
			return mergedCells;
		}
	}

	#endregion

	#region this


	internal MergeCellRecord.CellRange this[ Rectangle rect ]
	{
		get
		{
			// Gives the first stored area that intersects rect, or null if there is none.
			return FindRangeAddress( rect );
		}
	}

	/// <summary>
	/// Gets the merge Rectangle.
	/// </summary>
	internal Rectangle this[ int index ]
	{
		get
		{
			CheckMemory();
			return mergedCells[index];
		}
	}
	#endregion

	#region ExtendedCellFormats


	public IList<CellFormat7> GetExtendedCellFormats()
	{
		CheckMemory();
		IList<CellFormat7> list = new List<CellFormat7>();
		XlsCellRecordCollection coll = sheet.CellRecords;

		// One format is returned for each merged area, in the same order as mergedCells.
		for ( int i = 0; i < Count; i++ )
		{
			Rectangle rect = mergedCells[i];
			MergeCellRecord.CellRange arr = ConvertRectangleToRange( rect );
			// The formats of the first and last cells are combined through MergeBorders.
			CellFormat7 record = GetExtendedCellFormat( arr );
			list.Add( record );
		}

		return list;
	}

	public CellFormat7 GetExtendedCellFormat( MergeCellRecord.CellRange range )
	{
		XlsWorkbook workbook = (XlsWorkbook)sheet.Workbook;

		XlsCellRecordCollection coll = sheet.CellRecords;

		//Gets the pointer to the XF table record at the first cell.
		//XF table is a table of extended format.
		int xf1 = coll.GetExtendedFormatIndex( range.firstRow + 1, range.firstColumn + 1 );

		//Gets the pointer to the XF table record at the last cell.
		int xf2 = coll.GetExtendedFormatIndex( range.lastRow + 1, range.lastColumn + 1 );

		//If one of the pointers is missing, the default format is used
		if ( xf1 < 0 )
			xf1 = workbook.DefaultXFIndex;

		// A negative index means the cell has no format of its own.
		if ( xf2 < 0 )
			xf2 = sheet.ParentWorkbook.DefaultXFIndex;

		XfCollection list = workbook.InnerExtFormats;

		CellFormat7 record = list.MergeBorders( xf1, xf2 );

		return record;
	}


	#endregion

	#region AddRange

	public void AddRange( XlsRange range, MergeOperationType op )
	{
		// XlsRange is one-based; subtracting one gives the stored zero-based form.
		int firstRow = range.FirstRow - 1;
		int firstColumn = range.FirstColumn - 1;
		int lastRow = range.LastRow - 1;
		int lastColumn = range.LastColumn - 1;
		CheckMemory();
		AddRange( firstRow, lastRow, firstColumn, lastColumn, op );
	}

	private void AddRange( MergeCellRecord.CellRange range, MergeOperationType op )
	{
		AddRange( range.firstRow, range.lastRow, range.firstColumn, range.lastColumn, op );
	}

	public void AddRange( int firstRow, int lastRow, int firstColumn, int lastColumn, MergeOperationType op )
	{
		// Width and height are differences, so Right and Bottom equal the last column and row;
		// rows 2..4 and columns 1..3 give Rectangle(1, 2, 2, 2).
		Rectangle rect = new Rectangle( firstColumn, firstRow, lastColumn - firstColumn, lastRow - firstRow );

		// With Delete, every overlapping area is removed first so the new area replaces them; with
		// any other operation the rectangle is added even if it overlaps others.
		if ( op == MergeOperationType.Delete )
			DeleteMerge( rect );

		// Duplicates are not checked for.
		mergedCells.Add( rect );
	}

	/// <summary>
	/// Removes all merged areas that intersect the specified rectangle.
	/// </summary>
	internal void DeleteMerge( Rectangle rect )
	{
		CheckMemory();
		// Matches are gathered first and removed afterwards so the list is not changed while it is
		// being scanned.
		List<Rectangle> rectsToRemove = new List<Rectangle>();

		for ( int i = 0; i < Count; i++ )
		{
			Rectangle current = mergedCells[i];
			if ( UtilityMethods.Intersects( current, rect ) )
				rectsToRemove.Add( current );
		}

		for ( int i = 0, n = rectsToRemove.Count; i < n; i++ )
		{
			// Remove compares Rectangle values, so it removes the first equal entry.
			mergedCells.Remove( rectsToRemove[i] );
		}
	}

	#endregion

	#region Clone


	/// <summary>
	/// Clones the specified parent.
	/// </summary>
	public object Clone( object parent )
	{
		if ( parent == null )
			throw new ArgumentNullException( "parent" );

		// MemberwiseClone would share both lists and the sheet, so each is replaced below.
		MergeCells retval = (MergeCells)MemberwiseClone();
		retval.SetParent( parent );
		// Init finds the worksheet again from the new parent.
		retval.Init();

		retval.mergedCells = CopyList( mergedCells );
		// The held records are cloned along with the rectangles.
		retval.saved = ArrayCopier.CloneList<MergeCellRecord>( saved );

		return retval;
	}

	List<Rectangle> CopyList( List<Rectangle> source )
	{
		int count = source.Count;
		List<Rectangle> retval = new List<Rectangle>( count );
		for ( int i = 0; i < count; i++ )
		{
			// Rectangle is a value type, so adding it copies it.
			retval.Add( source[i] );
		}
		return retval;
	}


	#endregion

	#region ClipToSize


	/// <summary>
	/// Cuts the merged areas at the specified last row and column.
	/// </summary>
	public void ClipToSize( int lastRow, int lastColumn )
	{
		// The limits arrive one-based and are made zero-based to match the stored areas.
		lastRow--;
		lastColumn--;
		CheckMemory();
		List<Rectangle> oldMergedCells = this.mergedCells;
		// The list is rebuilt from scratch so the Delete adds below only check areas that were
		// already clipped.
		this.mergedCells = new List<Rectangle>();
		for ( int i = 0, n = oldMergedCells.Count; i < n; i++ )
		{
			MergeCellRecord.CellRange range = ConvertRectangleToRange( oldMergedCells[i] );
			range.lastRow = Math.Min( range.lastRow, lastRow );
			range.lastColumn = Math.Min( range.lastColumn, lastColumn );

			// An area left with a single cell after clipping is dropped.
			if ( range.CellCount > 1 )
				AddRange( range, MergeOperationType.Delete );
		}
	}


	#endregion

	#region DeleteMergeCell


	public void ClearAll()
	{
		mergedCells.Clear();
		saved = null;
		// After this call Serialize writes nothing until new areas are added.
		optimized = true;
	}


	public void AddFirst( MergeCellRecord rec )
	{
		saved.Add( rec );
		// Setting optimized to false makes the next CheckMemory expand everything held in saved.
		optimized = false;
	}


	public void CheckMemory()
	{
		if ( !optimized )
		{
			int count = saved.Count;

			for ( int i = 0; i < count; i++ )
			{
				foreach ( MergeCellRecord.CellRange addr in saved[i].Ranges )
				{
					// Leave adds each range without removing overlaps, so loaded areas are kept
					// exactly as read.
					AddRange( addr, MergeOperationType.Leave );
				}
			}

			optimized = true;
			// Clearing saved releases the records, because the rectangles now hold the same areas.
			saved = null;
		}
	}

	#endregion

	#region Rows and columns


	public void DeleteRow( int row )
	{
		// Rows are one-based, from 1 to MaxRowCount.
		if ( row < 1 || row > sheet.Workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "row" );

		UpdateRows( row, true, 1 );
	}

	public void DeleteRows( int row, int count )
	{
		if ( row < 1 || row > sheet.Workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "row" );

		UpdateRows( row, true, count );
	}

	public void InsertRows( int row, int count )
	{
		if ( row < 1 || row > sheet.Workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "row" );

		UpdateRows( row, false, count );
	}

	public void DeleteColumn( int column )
	{
		UpdateColumns( column, true, 1 );
	}

	public void DeleteColumns( int column, int count )
	{
		UpdateColumns( column, true, count );
	}

	public void InsertColumn( int column )
	{
		UpdateColumns( column, false, 1 );
	}

	public void InsertColumns( int column, int count )
	{
		UpdateColumns( column, false, count );
	}

	protected void UpdateRows( int row, bool isDelete, int count )
	{
		// From here on the row is zero-based, like the stored areas.
		row--;
		if ( row < 0 || row > sheet.Workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "row" );

		CheckMemory();
		List<Rectangle> oldMergedCells = this.mergedCells;
		// Each old area is run through UpdateRangeOnRows and added back; a null result means the
		// area no longer exists and is dropped.
		this.mergedCells = new List<Rectangle>();

		for ( int i = 0, n = oldMergedCells.Count; i < n; i++ )
		{
			MergeCellRecord.CellRange range = ConvertRectangleToRange( oldMergedCells[i] );
			range = UpdateRangeOnRows( range, row, isDelete, count, sheet.Workbook );

			if ( range != null )
				AddRange( range, MergeOperationType.Delete );
		}
	}

	protected void UpdateColumns( int column, bool isDelete, int count )
	{
		column--;
		if ( column < 0 || column >= sheet.Workbook.MaxColumnCount )
			throw new ArgumentOutOfRangeException( "column" );

		// Columns also check count, which must be zero or more and less than MaxColumnCount.
		if ( count < 0 || count >= sheet.Workbook.MaxColumnCount )
			throw new ArgumentOutOfRangeException( "count" );

		CheckMemory();
		List<Rectangle> oldMergedCells = this.mergedCells;
		this.mergedCells = new List<Rectangle>();

		for ( int i = 0, n = oldMergedCells.Count; i < n; i++ )
		{
			MergeCellRecord.CellRange range = ConvertRectangleToRange( oldMergedCells[i] );
			range = UpdateRangeOnColumns( range, column, isDelete, count, sheet.Workbook );

			if ( range != null )
				AddRange( range, MergeOperationType.Delete );
		}
	}

	#endregion

	#region Copy and move


	public void UpdateCellsBlock( IXLSRange destination, IXLSRange source, bool cutOperation )
	{
		if ( destination == null )
			throw new ArgumentNullException( "destination" );

		if ( source == null )
			throw new ArgumentNullException( "source" );

		CheckMemory();

		// The offsets are taken from the top-left cells of the destination and source blocks.
		int moveVert = destination.Row - source.Row;
		int moveHorz = destination.Column - source.Column;

		List<MergeCellRecord.CellRange> rectsToProcess = new List<MergeCellRecord.CellRange>();

		FindIntersectedRects( source, rectsToProcess );

		if ( cutOperation )
			FindAndRemoveAddresess( rectsToProcess );

		XlsWorksheet sourceSheet = (XlsWorksheet)source.Worksheet;
		// The moved areas are added through the source range's worksheet, using its MergeCells.
		sourceSheet.MergeCells.InsertRectaglesInPasteRange( rectsToProcess, moveVert, moveHorz );
	}

	/// <summary>
	/// Returns list of merged ranges that intersects with specified range.
	/// </summary>
	/// <param name="range">Range to be checked.</param>
	/// <param name="deleteRange">Indicates that found ranges will be removed from collection of MergeCells.</param>
	/// <returns>List of MergeCells ranges that intersects with specified range.</returns>
	[CLSCompliant(false)]
	public List<MergeCellRecord.CellRange> GetIntersectedRanges( IXLSRange range, bool deleteRange )
	{
		List<MergeCellRecord.CellRange> lstIntersectedMergedCells = new List<MergeCellRecord.CellRange>();
		FindIntersectedRects( range, lstIntersectedMergedCells );

		if ( deleteRange )
			FindAndRemoveAddresess( lstIntersectedMergedCells );

		return lstIntersectedMergedCells;
	}

	internal void FindIntersectedRects( IXLSRange range, List<MergeCellRecord.CellRange> rects )
	{
		if ( range == null )
		{
			throw new ArgumentNullException( "range" );
		}

		if ( rects == null )
		{
			throw new ArgumentNullException( "rects" );
		}

		CheckMemory();

		// The IXLSRange is one-based; the scan below works in zero-based stored form.
		int top = range.Row - 1;
		int left = range.Column - 1;
		int bottom = range.LastRow - 1;
		int right = range.LastColumn - 1;

		// Every cell of the range is probed, so the cost grows with the range area times the
		// number of stored areas; Contains keeps each found area once.
		for ( int row = top; row <= bottom; row++ )
		{
			for ( int column = left; column <= right; column++ )
			{
				MergeCellRecord.CellRange merge
					= FindRangeAddress( new Rectangle( column, row, 0, 0 ) );

				if ( merge != null && !rects.Contains( merge ) )
				{
					rects.Add( merge );
				}
			}
		}
	}

	private void FindAndRemoveAddresess( List<MergeCellRecord.CellRange> rects )
	{
		if ( rects == null )
		{
			throw new ArgumentNullException( "rects" );
		}
		CheckMemory();
		foreach ( MergeCellRecord.CellRange item in rects )
		{
			// FromLTRB builds the same Right and Bottom form that AddRange stores, so Remove finds
			// equal values.
			Rectangle rect = Rectangle.FromLTRB( item.firstColumn, item.firstRow, item.lastColumn, item.lastRow );
			mergedCells.Remove( rect );
		}
	}

	internal void InsertRectaglesInPasteRange( List<MergeCellRecord.CellRange> rectsToProcess, int moveVert, int moveHorz )
	{
		if ( rectsToProcess == null )
		{
			throw new ArgumentNullException( "rects" );
		}

		CheckMemory();

		foreach ( MergeCellRecord.CellRange rt in rectsToProcess )
		{
			// Each range is moved by the row and column differences before it is added.
			rt.Offset( moveVert, moveHorz );
			// Pasted areas replace any stored areas they overlap.
			AddRange( rt, MergeOperationType.Delete );
		}
	}

	#endregion

	public void SetMergeCells( IDictionary dictionary, int row, int column )
	{
		if ( dictionary == null )
		{
			throw new ArgumentNullException( "dictionary" );
		}

		CheckMemory();

		foreach ( DictionaryEntry item in dictionary )
		{
			// Keys and values must be boxed longs, or the casts throw; the key packs the top-left
			// cell and the value packs the bottom-right cell.
			long firstPackedRow = (long)item.Key;
			long lastPackedRow = (long)item.Value;
			int firstRow = CellAddressHelper.FirstRow( firstPackedRow );
			int firstColumn = CellAddressHelper.FirstColumn( firstPackedRow );
			int bottom = CellAddressHelper.FirstRow( lastPackedRow );
			int right = CellAddressHelper.FirstColumn( lastPackedRow );
			// The decoded cells are moved by row - 1 and column - 1, so row = 1 and column = 1
			// leave them where they are.
			AddRange( firstRow + row - 1, bottom + row - 1, firstColumn + column - 1, right + column - 1, MergeOperationType.Delete );
		}
	}

	public Rectangle GetMergedArea( Rectangle rect )
	{
		MergeCellRecord.CellRange merge = FindRangeAddress( rect );
		// With no match the result is X = -1, Y = -1 with zero size, which marks "not merged".
		if ( merge == null )
			return Rectangle.FromLTRB( -1, -1, -1, -1 );

		// The result is the zero-size top-left cell of the merged area, not the whole area.
		return new Rectangle( merge.firstColumn, merge.firstRow, 0, 0 );
	}

	#region Range lookup


	[CLSCompliant(false)]
	internal MergeCellRecord.CellRange FindRangeAddress( Rectangle rect )
	{
		MergeCellRecord.CellRange result = null;

		// Linear scan; the first stored area that intersects wins, so the order of the list
		// decides the result when areas overlap.
		for ( int i = 0; i < Count; i++ )
		{
			Rectangle current = mergedCells[i];
			if ( UtilityMethods.Intersects( current, rect ) )
			{
				result = ConvertRectangleToRange( current );
				break;
			}
		}

		return result;
	}

	[CLSCompliant(false)]
	internal MergeCellRecord.CellRange ConvertRectangleToRange( Rectangle rect )
	{
		int firstColumn = rect.X;
		int firstRow = rect.Y;
		int lastColumn = rect.Right;
		int lastRow = rect.Bottom;
		// Right and Bottom are inclusive here because AddRange stores differences as width and
		// height.
		return new MergeCellRecord.CellRange( firstRow, lastRow, firstColumn, lastColumn );
	}

	#endregion

	#region Row shifting


	/// <summary>
	/// Row is zero-based here and count is the number of rows inserted or deleted; a null result
	/// means the area should be removed.
	/// </summary>
	public static MergeCellRecord.CellRange UpdateRangeOnRows( MergeCellRecord.CellRange range, int row, bool isDelete, int count, IWorkbook workbook )
	{
		// Whole columns stay as they are
		if ( range.firstRow == 0 && range.lastRow == workbook.MaxRowCount - 1 )
			return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, range.firstColumn, range.lastColumn );

		if ( range.firstRow > row )
			return ShiftRows( range, isDelete, row, count, workbook );

		if ( range.firstRow == row )
			return UpdateRowsAtStart( range, isDelete, count, workbook );

		if ( range.lastRow >= row )
			return UpdateRowsAtEnd( range, isDelete, row, count, workbook );

		// Areas that end above the changed row are copied unchanged.
		return CopyRowRange( range, isDelete, count );
	}

	public static MergeCellRecord.CellRange ShiftRows( MergeCellRecord.CellRange range, bool isDelete, int row, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "count" );

		// Example: rows 10..12, deleting 3 rows at row 5, gives offset -3 and rows 7..9.
		int offset = isDelete ? -count : count;
		int firstRow = range.firstRow + offset;

		// An insert that pushes the top row past the sheet end drops the area.
		if ( firstRow >= workbook.MaxRowCount )
			return null;

		if ( firstRow < row )
			firstRow = row;

		int lastRow = range.lastRow + offset;

		if ( lastRow < row )
			return null;

		firstRow = ClampRow( firstRow, workbook );
		lastRow = ClampRow( lastRow, workbook );
		return new MergeCellRecord.CellRange( firstRow, lastRow, range.firstColumn, range.lastColumn );
	}

	public static MergeCellRecord.CellRange UpdateRowsAtStart( MergeCellRecord.CellRange range, bool isDelete, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "count" );

		int offset = isDelete ? -count : count;
		int lastRow = range.lastRow + offset;
		// On delete the top row stays and the area shrinks from the bottom; on insert the whole
		// area moves down. Example: rows 5..7 with 2 rows deleted become 5..5, and with 2 rows
		// inserted become 7..9.
		int firstRow = isDelete ? range.firstRow : range.firstRow + offset;

		if ( lastRow < range.firstRow )
			return null;

		if ( firstRow >= workbook.MaxRowCount )
			return null;

		firstRow = ClampRow( firstRow, workbook );
		lastRow = ClampRow( lastRow, workbook );
		return new MergeCellRecord.CellRange( firstRow, lastRow, range.firstColumn, range.lastColumn );
	}

	public static MergeCellRecord.CellRange UpdateRowsAtEnd( MergeCellRecord.CellRange range, bool isDelete, int row, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxRowCount )
			throw new ArgumentOutOfRangeException( "count" );

		int offset = isDelete ? -count : count;
		// The area spans the changed row, so only its bottom moves.
		int lastRow = range.lastRow + offset;

		if ( lastRow < row )
			lastRow = row - 1;

		lastRow = ClampRow( lastRow, workbook );
		return new MergeCellRecord.CellRange( range.firstRow, lastRow, range.firstColumn, range.lastColumn );
	}

	public static MergeCellRecord.CellRange CopyRowRange( MergeCellRecord.CellRange range, bool isDelete, int count )
	{
		return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, range.firstColumn, range.lastColumn );
	}

	#endregion

	#region Column shifting


	public static MergeCellRecord.CellRange UpdateRangeOnColumns( MergeCellRecord.CellRange range, int column, bool isDelete, int count, IWorkbook workbook )
	{
		// Whole rows stay as they are
		if ( range.firstColumn == 0 && range.lastColumn == workbook.MaxColumnCount - 1 )
			return new MergeCellRecord.CellRange( range );

		// Same dispatch as for rows: areas right of the column shift, areas starting at it resize,
		// areas spanning it move their right edge, and others are copied.
		if ( range.firstColumn > column )
			return ShiftColumns( range, isDelete, column, count, workbook );

		if ( range.firstColumn == column )
			return UpdateColumnsAtStart( range, isDelete, count, workbook );

		if ( range.lastColumn >= column )
			return UpdateColumnsAtEnd( range, isDelete, column, count, workbook );

		return CopyColumnRange( range, isDelete, count );
	}

	public static MergeCellRecord.CellRange ShiftColumns( MergeCellRecord.CellRange range, bool isDelete, int column, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxColumnCount )
			throw new ArgumentOutOfRangeException( "count" );

		int offset = isDelete ? -count : count;
		// Example: columns 6..8, deleting 2 at column 3, become 4..6; deleting 6 gives 0..2, which
		// ends before column 3, so the area is dropped.
		int firstColumn = range.firstColumn + offset;

		if ( firstColumn >= workbook.MaxColumnCount )
			return null;

		if ( firstColumn < column )
			firstColumn = column;

		int lastColumn = range.lastColumn + offset;

		if ( lastColumn < column )
			return null;

		firstColumn = ClampColumn( firstColumn, workbook );
		lastColumn = ClampColumn( lastColumn, workbook );
		return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, firstColumn, lastColumn );
	}

	public static MergeCellRecord.CellRange UpdateColumnsAtStart( MergeCellRecord.CellRange range, bool isDelete, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxColumnCount )
			throw new ArgumentOutOfRangeException( "count" );

		int offset = isDelete ? -count : count;
		int lastColumn = range.lastColumn + offset;
		// On delete the left column stays and the area shrinks from the right; on insert the whole
		// area moves right.
		int firstColumn = isDelete ? range.firstColumn : range.firstColumn + offset;

		if ( lastColumn < range.firstColumn )
			return null;

		if ( firstColumn >= workbook.MaxColumnCount )
			return null;

		firstColumn = ClampColumn( firstColumn, workbook );
		lastColumn = ClampColumn( lastColumn, workbook );
		return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, firstColumn, lastColumn );
	}

	public static MergeCellRecord.CellRange UpdateColumnsAtEnd( MergeCellRecord.CellRange range, bool isDelete, int column, int count, IWorkbook workbook )
	{
		if ( count <= 0 || count > workbook.MaxColumnCount )
			throw new ArgumentOutOfRangeException( "count" );

		int offset = isDelete ? -count : count;
		int lastColumn = range.lastColumn + offset;

		if ( lastColumn < column )
			lastColumn = column - 1;

		lastColumn = ClampColumn( lastColumn, workbook );
		return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, range.firstColumn, lastColumn );
	}

	public static MergeCellRecord.CellRange CopyColumnRange( MergeCellRecord.CellRange range, bool isDelete, int count )
	{
		return new MergeCellRecord.CellRange( range.firstRow, range.lastRow, range.firstColumn, range.lastColumn );
	}

	#endregion

	#region Limits


	public static int ClampRow( int row, IWorkbook workbook )
	{
		if ( row < 0 )
			return 0;

		// Negative values become 0 and values past the sheet become MaxRowCount - 1, so rows stay
		// between 0 and MaxRowCount - 1.
		return Math.Min( row, workbook.MaxRowCount - 1 );
	}

	public static int ClampColumn( int column, IWorkbook workbook )
	{
		if ( column < 0 )
			return 0;

		// Columns are clamped to 0 through MaxColumnCount - 1 in the same way as rows.
		return Math.Min( column, workbook.MaxColumnCount - 1 );
	}

	#endregion
}
