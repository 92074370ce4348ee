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

/// This class contains all the information of MergeCells records.

/// </summary>

internal partial class MergeCellCollection : XlsObject, ICloneParent
{
    #region Variables

    // This pointer refers to the XlsWorksheet class.

    private XlsWorksheet mWorksheet;

    // This structure stores custom Merged cell ranges.

    private List<Rectangle> mRectangles = new List<Rectangle>();

    // this list stores the merge cells records that have not been applied to the merged areas yet

    private List<MergeCellsRecord> mDirectlyAdded = new List<MergeCellsRecord>();



    // this flag is true when no merge cells records are waiting to be applied to the merged areas

    private bool mIsOriginal = true;

    #endregion



    #region Methods



    #region Constructors



    /// <summary>

    /// Creates an new instance of this class.

    /// </summary>

    /// <param name="parent">Parent object. Must be XlsWorksheet.</param>

    /// <param name="application">Application object.</param>

    public MergeCellCollection(CollectionOwner parent, object application)

        : base(parent, application)

    {

        GetParent();

    }



    #endregion



    #region LoadAndStore Methods



    /// <summary>

    /// Writes the merged areas into MergeCells records.

    /// </summary>

    /// <param name="records">The list that receives the records.</param>

    public void WriteRecords(RecordArrayList records)
    {
        if (!mIsOriginal)
        {
            records.AddRange(mDirectlyAdded);
            return;
        }

        int count = GetMergedAreaCount();

        if (count < 0)
            return;

        MergeCellsRecord.CellRange[] ranges = new MergeCellsRecord.CellRange[count];

        for (int i = 0; i < count; i++)
        {
            ranges[i] = ToMergedRange(mRectangles[i]);
        }

        // A single MergeCells record holds at most this number of ranges.
        const int MaxRangesPerRecord = 1027;

        int start = 0;

        while (start != count)
        {
            int size = count - start;

            if (size > MaxRangesPerRecord)
                size = MaxRangesPerRecord;

            MergeCellsRecord record = (MergeCellsRecord)BiffRecordFactory.GetRecord(TBIFFRecord.MergeCells);

            record.SetRanges(start, size, ranges);

            records.Add(record);

            start += size;
        }
    }



    private void GetParent()

    {

        // Gets reference to the parent sheet this class belongs to.
        object parent = FindParent(typeof(XlsWorksheet));

        if (parent == null)
        {
            throw new ArgumentNullException("");
        }

        mWorksheet = (XlsWorksheet)parent;

    }




    /// <summary>

    /// This is the number of merged regions store in the MergeCells record.

    /// </summary>

    /// <returns></returns>
    internal int GetMergedAreaCount()
    {
        ApplyPendingRecords();

        return mRectangles.Count;

    }




    /// <summary>

    /// Gets the merged regions.

    /// </summary>

    /// <returns></returns>

    internal List<Rectangle> GetMergedAreas()

    {

        ApplyPendingRecords();

        return mRectangles;

    }



    #endregion



    #region class methods



    /// <summary>

    /// Gets the MergeRegion info in a particular range

    /// </summary>

    /// <param name="area">range address</param>

    /// <returns></returns>
    internal MergeCellsRecord.CellRange FindMergedRange(Rectangle area)

    {

        return FindMergeAt(area);

    }



    /// <summary>

    /// Gets a merged range at index

    /// </summary>

    /// <param name="index">The index of the merged cell range</param>

    /// <returns>Merged cell range</returns>

    internal Rectangle GetMergedArea(int index)

    {

        ApplyPendingRecords();

        return mRectangles[index];

    }



    /// <summary>

    /// Gets the cell formats of all the merged regions.

    /// </summary>

    /// <returns>One cell format for each merged region.</returns>

    public IList<CellFormat2> GetMergedCells()
    {

        ApplyPendingRecords();



        IList<CellFormat2> resultlist = new List<CellFormat2>();



        for (int i = 0, count = GetMergedAreaCount(); i < count; i++)

        {

            MergeCellsRecord.CellRange range = ToMergedRange(mRectangles[i]);

            resultlist.Add(GetExtendedFormat(range));

        }

        return resultlist;

    }



    /// <summary>

    /// Gets the cell format of a merged region.

    /// </summary>

    /// <param name="range">The merged region.</param>

    /// <returns>The cell format built from its first and last cells.</returns>

    public CellFormat2 GetExtendedFormat(MergeCellsRecord.CellRange range)
    {
        XlsWorkbook workbook = (XlsWorkbook)mWorksheet.Workbook;

        XlsCellRecordCollection cellRecords = mWorksheet.CellRecords;

        int firstIndex = cellRecords.GetExtendedFormatIndex(range.GetFirstRow() + 1, range.GetFirstColumn() + 1);

        int lastIndex = cellRecords.GetExtendedFormatIndex(range.GetLastRow() + 1, range.GetLastColumn() + 1);

        if (firstIndex < 0)
            firstIndex = workbook.DefaultXFIndex;

        if (lastIndex < 0)
            lastIndex = mWorksheet.ParentWorkbook.DefaultXFIndex;

        XfCollection formats = workbook.InnerExtFormats;

        return formats.CopyBorders(firstIndex, lastIndex);
    }



    /// <summary>

    /// Merges the cells of the specified range.

    /// </summary>

    /// <param name="range">The range to merge.</param>

    /// <param name="operation">What to do with the merged regions it overlaps.</param>

    public void ApplyMergeRange(XlsRange range, MergeOperationType operation)
    {
        int firstRow = range.FirstRow - 1;

        int firstColumn = range.FirstColumn - 1;

        int lastRow = range.LastRow - 1;

        int lastColumn = range.LastColumn - 1;

        ApplyPendingRecords();

        ApplyMerge(firstRow, lastRow, firstColumn, lastColumn, operation);
    }



    private void ApplyMerge(MergeCellsRecord.CellRange range, MergeOperationType operation)
    {
        ApplyMerge(range.GetFirstRow(), range.GetLastRow(), range.GetFirstColumn(), range.GetLastColumn(), operation);
    }



    /// <summary>

    /// Adds a merged region, removing the overlapping ones when the operation is Delete.

    /// </summary>

    public void ApplyMerge(int firstRow, int lastRow, int firstColumn, int lastColumn, MergeOperationType operation)
    {
        Rectangle area = new Rectangle(firstColumn, firstRow, lastColumn - firstColumn, lastRow - firstRow);

        if (operation == MergeOperationType.Delete)
            AddMergedArea(area);

        mRectangles.Add(area);
    }



    /// <summary>

    /// Removes all the merged regions that intersect the specified area.

    /// </summary>

    /// <param name="area">The area.</param>

    internal void AddMergedArea(Rectangle area)
    {
        ApplyPendingRecords();

        List<Rectangle> intersecting = new List<Rectangle>();

        for (int i = 0, count = GetMergedAreaCount(); i < count; i++)
        {
            Rectangle rect = mRectangles[i];

            if (UtilityMethods.Intersects(rect, area))
                intersecting.Add(rect);
        }

        for (int i = 0, count = intersecting.Count; i < count; i++)
        {
            mRectangles.Remove(intersecting[i]);
        }
    }



    /// <summary>

    /// Removes all the merge regions.

    /// </summary>

    public void Clear()

    {

        mRectangles.Clear();

        mDirectlyAdded = null;

        mIsOriginal = true;

    }



    /// <summary>

    /// Adds a MergeCells record.

    /// </summary>

    /// <param name="record">The record to add</param>

    public void AddRecord(MergeCellsRecord record)

    {

        mDirectlyAdded.Add(record);

        mIsOriginal = false;

    }



    /// <summary>

    /// Applys the MergeCells records that are waiting to the merged regions.

    /// </summary>

    public void ApplyPendingRecords()

    {
        if (mIsOriginal)
            return;

        for (int i = 0, length = mDirectlyAdded.Count; i < length; i++)
        {
            MergeCellsRecord.CellRange[] ranges = mDirectlyAdded[i].GetRanges();

            for (int j = 0; j < ranges.Length; j++)
            {
                ApplyMerge(ranges[j], MergeOperationType.Leave);
            }
        }

        mIsOriginal = true;

        mDirectlyAdded = null;
    }



    public void InsertRows(int index)

    {

        if (index > 0 && index <= mWorksheet.Workbook.MaxRowCount)

            ShiftRows(index, true, 1);

        else

            throw new ArgumentOutOfRangeException("index");

    }



    public void InsertRows(int index, int count)

    {

        if (index > 0 && index <= mWorksheet.Workbook.MaxRowCount)

            ShiftRows(index, true, count);

        else

            throw new ArgumentOutOfRangeException("index");

    }



    public void DeleteRows(int index, int count)

    {

        if (index > 0 && index <= mWorksheet.Workbook.MaxRowCount)

            ShiftRows(index, false, count);

        else

            throw new ArgumentOutOfRangeException("");

    }



    public void InsertColumns(int index)

    {

        ShiftColumns(index, true, 1);

    }



    public void InsertColumns(int index, int count)

    {

        ShiftColumns(index, true, count);

    }



    /// <summary>

    /// Removes a column from the cell merge records.

    /// </summary>

    /// <param name="index">Index of the column to remove.</param>

    public void DeleteColumns(int index)

    {

        ShiftColumns(index, false, 1);

    }



    /// <summary>

    /// Removes a number of columns from the cell merge records.

    /// </summary>

    /// <param name="index">Index of the column to remove.</param>

    /// <param name="count">Number of columns to remove.</param>

    public void DeleteColumns(int index, int count)

    {

        ShiftColumns(index, false, count);

    }

    #endregion



    #region Methods

    /// <summary>
    /// Moves the merged regions for a change of rows.
    /// </summary>
    /// <param name="index">The index of the row.</param>
    /// <param name="isBackward">True to move the rows towards the top, otherwise false.</param>
    /// <param name="count">Number of the rows.</param>
    protected void ShiftRows(int index, bool isBackward, int count)

    {
        index--;

        if (index < 0 || index > mWorksheet.Workbook.MaxRowCount)
        {
            throw new ArgumentOutOfRangeException("");
        }

        ApplyPendingRecords();

        MergeCellsRecord.CellRange range;

        List<Rectangle> old_rectangles = mRectangles;
        mRectangles = new List<Rectangle>();

        for (int i = 0, length = old_rectangles.Count; i < length; i++)
        {
            range = ToMergedRange(old_rectangles[i]);

            range = AdjustRangeForRows(range, index, isBackward, count, mWorksheet.Workbook);

            if (range != null)
                ApplyMerge(range, MergeOperationType.Delete);
        }
    }


    /// <summary>
    /// Moves the merged regions for a change of columns.
    /// </summary>
    /// <param name="index">The index of the column.</param>
    /// <param name="isBackward">True to move the columns towards the left, otherwise false.</param>
    /// <param name="count">Number of the columns.</param>
    protected void ShiftColumns(int index, bool isBackward, int count)

    {
        index--;

        if (index < 0 || index >= mWorksheet.Workbook.MaxColumnCount)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (count < 0 || count >= mWorksheet.Workbook.MaxColumnCount)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (count == 0)
            return;

        ApplyPendingRecords();

        MergeCellsRecord.CellRange range;

        List<Rectangle> old_rectangles = mRectangles;
        mRectangles = new List<Rectangle>();

        for (int i = 0, length = old_rectangles.Count; i < length; i++)
        {
            range = ToMergedRange(old_rectangles[i]);

            range = AdjustRangeForColumns(range, index, isBackward, count, mWorksheet.Workbook);

            if (range != null)
                ApplyMerge(range, MergeOperationType.Delete);
        }
    }

    /// <summary>
    /// Copies the merge regions of the source range to the destination range
    /// </summary>
    /// <param name="destinationRange">range of destination</param>

    /// <param name="sourceRange">range of source.</param>

    /// <param name="removeSource">Whether to remove the merge regions of the source</param>

    public void MoveMerges(IXLSRange destinationRange, IXLSRange sourceRange, bool removeSource)
    {
        if (destinationRange == null)
            throw new ArgumentNullException("");

        if (sourceRange == null)
            throw new ArgumentNullException("");

        ApplyPendingRecords();
        int rowShift = destinationRange.Row - sourceRange.Row;
        int columnShift = destinationRange.Column - sourceRange.Column;
        List<MergeCellsRecord.CellRange> mergedRange = new List<MergeCellsRecord.CellRange>();
        CollectIntersectingRanges(sourceRange, mergedRange);

        if (removeSource)

            RemoveRanges(mergedRange);



        XlsWorksheet sheet = (XlsWorksheet)sourceRange.Worksheet;
        sheet.MergeCells.OffsetRanges(mergedRange, rowShift, columnShift);
    }

    /// <summary>

    /// gets the merge regions in the specified range

    /// </summary>

    /// <param name="range">range </param>

    /// <param name="remove">Whether to remove the found regions.</param>

    /// <returns>the merged range</returns>

    [CLSCompliant(false)]
    public List<MergeCellsRecord.CellRange> CollectMergedRanges(IXLSRange range, bool remove)

    {

        List<MergeCellsRecord.CellRange> newRange = new List<MergeCellsRecord.CellRange>();

        CollectIntersectingRanges(range, newRange);

        if (remove)

            RemoveRanges(newRange);



        return newRange;

    }



    internal void CollectIntersectingRanges(IXLSRange range, List<MergeCellsRecord.CellRange> ranges)

    {

        if (range == null)

            throw new ArgumentNullException("");



        if (ranges == null)

            throw new ArgumentNullException("");



        ApplyPendingRecords();

        int firstRow = range.Row - 1;

        int firstColumn = range.Column - 1;

        int lastRow = range.LastRow - 1;

        int lastColumn = range.LastColumn - 1;



        for (int row = firstRow; row <= lastRow; row++)

        {

            for (int column = firstColumn; column <= lastColumn; column++)

            {

                Rectangle lookUp = new Rectangle(column, row, 0, 0);

                MergeCellsRecord.CellRange merge = FindMergeAt(lookUp);

                if (merge != null && !ranges.Contains(merge))

                    ranges.Add(merge);

            }

        }

    }



    /// <summary>

    /// Removes the specified ranges from the merge table

    /// </summary>

    /// <param name="ranges">the ranges to be removed</param>

    private void RemoveRanges(List<MergeCellsRecord.CellRange> ranges)

    {

        if (ranges == null)

            throw new ArgumentNullException("");



        ApplyPendingRecords();



        foreach (MergeCellsRecord.CellRange range in ranges)

        {

            Rectangle search = Rectangle.FromLTRB(range.GetFirstColumn(), range.GetFirstRow(), range.GetLastColumn(), range.GetLastRow());

            mRectangles.Remove(search);

        }

    }



    /// <summary>

    /// Moves the specified ranges by the offsets and merges them.

    /// </summary>

    internal void OffsetRanges(List<MergeCellsRecord.CellRange> ranges, int rowOffset, int columnOffset)

    {

        if (ranges == null)

            throw new ArgumentNullException("");



        ApplyPendingRecords();



        foreach (MergeCellsRecord.CellRange range in ranges)

        {

            range.Offset(rowOffset, columnOffset);

            ApplyMerge(range, MergeOperationType.Delete);

        }

    }



    /// <summary>

    /// Merges the regions of a map from first cell to last cell, moved by the offsets.

    /// </summary>

    public void RemoveMergeMap(IDictionary map, int rowOffset, int columnOffset)
    {
        if (map == null)
            throw new ArgumentNullException("");

        ApplyPendingRecords();

        foreach (DictionaryEntry entry in map)
        {
            long firstCell = (long)entry.Key;
            long lastCell = (long)entry.Value;

            int firstRow = PackedCellIndex.GetRow(firstCell);
            int firstColumn = PackedCellIndex.GetColumn(firstCell);
            int lastRow = PackedCellIndex.GetRow(lastCell);
            int lastColumn = PackedCellIndex.GetColumn(lastCell);

            ApplyMerge(firstRow + rowOffset - 1, lastRow + rowOffset - 1, firstColumn + columnOffset - 1, lastColumn + columnOffset - 1, MergeOperationType.Delete);
        }
    }



    /// <summary>

    /// Gets the first cell of the merged region at the specified area.

    /// </summary>

    /// <returns>The first cell, or a rectangle of -1 when the area is not merged.</returns>

    public Rectangle GetMergeOrigin(Rectangle area)
    {
        MergeCellsRecord.CellRange range = FindMergeAt(area);

        if (range == null)
            return Rectangle.FromLTRB(-1, -1, -1, -1);

        return new Rectangle(range.GetFirstColumn(), range.GetFirstRow(), 0, 0);
    }



    public object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("");

        MergeCellCollection result = (MergeCellCollection)MemberwiseClone();

        result.SetParent(parent);

        result.GetParent();

        result.mRectangles = CopyRectangles(mRectangles);

        result.mDirectlyAdded = ListCloner.CloneList<MergeCellsRecord>(mDirectlyAdded);

        return result;
    }



    private List<Rectangle> CopyRectangles(List<Rectangle> rectangles)
    {
        int count = rectangles.Count;

        List<Rectangle> result = new List<Rectangle>(count);

        for (int i = 0; i < count; i++)
        {
            result.Add(rectangles[i]);
        }

        return result;
    }



    /// <summary>

    /// Cuts the merged regions off at the specified last row and column.

    /// </summary>

    public void ClampToBounds(int lastRow, int lastColumn)
    {
        lastRow--;

        lastColumn--;

        ApplyPendingRecords();

        MergeCellsRecord.CellRange range;

        List<Rectangle> old_rectangles = mRectangles;
        mRectangles = new List<Rectangle>();

        for (int i = 0, length = old_rectangles.Count; i < length; i++)
        {
            range = ToMergedRange(old_rectangles[i]);

            range.SetLastRow(Math.Min(range.GetLastRow(), lastRow));

            range.SetLastColumn(Math.Min(range.GetLastColumn(), lastColumn));

            if (range.GetCellCount() > 1)
                ApplyMerge(range, MergeOperationType.Delete);
        }
    }

    #endregion



    #region helper methods



    /// <summary>

    /// finds the merged cell record for the specified range

    /// </summary>

    /// <param name="area">A rectangle specifying the range.</param>

    /// <returns>the merged range or null if range not merged</returns>

    [CLSCompliant(false)]
    internal MergeCellsRecord.CellRange FindMergeAt(Rectangle area)

    {

        MergeCellsRecord.CellRange mergeCell = null;

        for (int i = 0, length = GetMergedAreaCount(); i < length; i++)

        {

            Rectangle rect = mRectangles[i];

            if (UtilityMethods.Intersects(rect, area))

            {

                mergeCell = ToMergedRange(rect);

                break;

            }

        }



        return mergeCell;

    }



    /// <summary>

    /// Converts a Rectangle structure to a merged range.

    /// </summary>

    /// <param name="rect">A rectangle to convert.</param>

    /// <returns>The merged range</returns>

    [CLSCompliant(false)]
    internal MergeCellsRecord.CellRange ToMergedRange(Rectangle rect)

    {

        int left = rect.X;

        int top = rect.Y;

        int right = rect.Right;

        int bottom = rect.Bottom;



        return new MergeCellsRecord.CellRange(top, bottom, left, right);

    }

    #endregion



    #region General 



    /// <summary>

    /// Moves a range that lies after the changed rows.

    /// </summary>

    public static MergeCellsRecord.CellRange ShiftRangeRows(MergeCellsRecord.CellRange range, bool isBackward, int index, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxRowCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int firstRow = range.GetFirstRow() + offset;

        if (firstRow >= workbook.MaxRowCount)

            return null;

        if (firstRow < index)

            firstRow = index;



        int lastRow = range.GetLastRow() + offset;

        if (lastRow < index)

            return null;



        firstRow = ClampRow(firstRow, workbook);

        lastRow = ClampRow(lastRow, workbook);

        return new MergeCellsRecord.CellRange(firstRow, lastRow, range.GetFirstColumn(), range.GetLastColumn());

    }



    /// <summary>

    /// Moves a range that starts at the changed row.

    /// </summary>

    public static MergeCellsRecord.CellRange InsertRangeRows(MergeCellsRecord.CellRange range, bool isBackward, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxRowCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int lastRow = range.GetLastRow() + offset;

        int firstRow = isBackward ? range.GetFirstRow() : range.GetFirstRow() + offset;

        if (lastRow < range.GetFirstRow())

            return null;

        if (firstRow >= workbook.MaxRowCount)

            return null;



        firstRow = ClampRow(firstRow, workbook);

        lastRow = ClampRow(lastRow, workbook);

        return new MergeCellsRecord.CellRange(firstRow, lastRow, range.GetFirstColumn(), range.GetLastColumn());

    }



    /// <summary>

    /// Changes the last row of a range that spans the changed row.

    /// </summary>

    public static MergeCellsRecord.CellRange ClipRangeRows(MergeCellsRecord.CellRange range, bool isBackward, int index, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxRowCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int lastRow = range.GetLastRow() + offset;

        if (lastRow < index)

            lastRow = index - 1;



        lastRow = ClampRow(lastRow, workbook);

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), lastRow, range.GetFirstColumn(), range.GetLastColumn());

    }



    public static MergeCellsRecord.CellRange CopyRange(MergeCellsRecord.CellRange range, bool isBackward, int count)

    {

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), range.GetFirstColumn(), range.GetLastColumn());

    }



    /// <summary>

    /// Modifies the range for a change of rows.

    /// </summary>

    /// <returns>The new range, or null if it is removed.</returns>

    public static MergeCellsRecord.CellRange AdjustRangeForRows(MergeCellsRecord.CellRange range, int index, bool isBackward, int count, IWorkbook workbook)

    {

        // a range covering all the rows stays as it is

        if (range.GetFirstRow() == 0 && range.GetLastRow() == workbook.MaxRowCount - 1)

            return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), range.GetFirstColumn(), range.GetLastColumn());



        if (range.GetFirstRow() > index)

            return ShiftRangeRows(range, isBackward, index, count, workbook);



        if (range.GetFirstRow() == index)

            return InsertRangeRows(range, isBackward, count, workbook);



        if (range.GetLastRow() >= index)

            return ClipRangeRows(range, isBackward, index, count, workbook);



        return CopyRange(range, isBackward, count);

    }



    /// <summary>

    /// Moves a range that lies after the changed columns.

    /// </summary>

    public static MergeCellsRecord.CellRange ShiftRangeColumns(MergeCellsRecord.CellRange range, bool isBackward, int index, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxColumnCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int firstColumn = range.GetFirstColumn() + offset;

        if (firstColumn >= workbook.MaxColumnCount)

            return null;

        if (firstColumn < index)

            firstColumn = index;



        int lastColumn = range.GetLastColumn() + offset;

        if (lastColumn < index)

            return null;



        firstColumn = ClampColumn(firstColumn, workbook);

        lastColumn = ClampColumn(lastColumn, workbook);

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), firstColumn, lastColumn);

    }



    /// <summary>

    /// Moves a range that starts at the changed column.

    /// </summary>

    public static MergeCellsRecord.CellRange InsertRangeColumns(MergeCellsRecord.CellRange range, bool isBackward, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxColumnCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int lastColumn = range.GetLastColumn() + offset;

        int firstColumn = isBackward ? range.GetFirstColumn() : range.GetFirstColumn() + offset;

        if (lastColumn < range.GetFirstColumn())

            return null;

        if (firstColumn >= workbook.MaxColumnCount)

            return null;



        firstColumn = ClampColumn(firstColumn, workbook);

        lastColumn = ClampColumn(lastColumn, workbook);

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), firstColumn, lastColumn);

    }



    /// <summary>

    /// Changes the last column of a range that spans the changed column.

    /// </summary>

    public static MergeCellsRecord.CellRange ClipRangeColumns(MergeCellsRecord.CellRange range, bool isBackward, int index, int count, IWorkbook workbook)

    {

        if (count <= 0 || count > workbook.MaxColumnCount)

            throw new ArgumentOutOfRangeException("");



        int offset = isBackward ? -count : count;

        int lastColumn = range.GetLastColumn() + offset;

        if (lastColumn < index)

            lastColumn = index - 1;



        lastColumn = ClampColumn(lastColumn, workbook);

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), range.GetFirstColumn(), lastColumn);

    }



    public static MergeCellsRecord.CellRange CopyRangeColumns(MergeCellsRecord.CellRange range, bool isBackward, int count)

    {

        return new MergeCellsRecord.CellRange(range.GetFirstRow(), range.GetLastRow(), range.GetFirstColumn(), range.GetLastColumn());

    }



    /// <summary>

    /// Modifies the range for a change of columns.

    /// </summary>

    /// <returns>The new range, or null if it is removed.</returns>

    public static MergeCellsRecord.CellRange AdjustRangeForColumns(MergeCellsRecord.CellRange range, int index, bool isBackward, int count, IWorkbook workbook)

    {

        // a range covering all the columns stays as it is

        if (range.GetFirstColumn() == 0 && range.GetLastColumn() == workbook.MaxColumnCount - 1)

            return new MergeCellsRecord.CellRange(range);



        if (range.GetFirstColumn() > index)

            return ShiftRangeColumns(range, isBackward, index, count, workbook);



        if (range.GetFirstColumn() == index)

            return InsertRangeColumns(range, isBackward, count, workbook);



        if (range.GetLastColumn() >= index)

            return ClipRangeColumns(range, isBackward, index, count, workbook);



        return CopyRangeColumns(range, isBackward, count);

    }



    /// <summary>

    /// Keeps a row index inside the sheet.

    /// </summary>

    public static int ClampRow(int row, IWorkbook workbook)

    {

        if (row < 0)

            return 0;



        return Math.Min(row, workbook.MaxRowCount - 1);

    }



    /// <summary>

    /// Keeps a column index inside the sheet.

    /// </summary>

    public static int ClampColumn(int column, IWorkbook workbook)

    {

        if (column < 0)

            return 0;



        return Math.Min(column, workbook.MaxColumnCount - 1);

    }



    #endregion

    #endregion

}
