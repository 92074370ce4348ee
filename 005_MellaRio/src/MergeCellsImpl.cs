using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Encapsulates a methods and properties to work with merged cells.
/// </summary>
internal class MergeCellsImpl : XlsObject, ICloneParent
{
    #region Members

    /// <summary>
    /// Reference to worksheet.
    /// </summary>
    private XlsWorksheet m_sheet;

    /// <summary>
    /// List of record storages that were not parsed yet.
    /// </summary>
    private List<MergeCellsRecord> m_recordStorages =
        new List<MergeCellsRecord>();

    /// <summary>
    /// Indicates whether all stored records were parsed.
    /// </summary>
    private bool m_blnEquals = true;

    /// <summary>
    /// List of merge cells.
    /// </summary>
    private List<Rectangle> m_mergeCells = new List<Rectangle>();

    #endregion

    #region .ctor

    /// <summary>
    /// Initializes new class instance.
    /// </summary>
    /// <param name="application">Parent applications. Cannot be null.</param>
    /// <param name="parent">Parent object.</param>
    public MergeCellsImpl( AppContext application, object parent )
        : base( application, parent )
    {
        FindParentsSheet();
    }

    #endregion

    #region IListObject Members

    /// <summary>
    /// Writes known record storages to preformed <see cref="RecordArrayList"/>.
    /// </summary>
    /// <param name="arrResultList">Array to write result to.</param>
    public void WriteMergeRecords( RecordArrayList arrResultList )
    {
        const int cMaxRecordsPerStorage = 1027;

        if ( !m_blnEquals )
        {
            arrResultList.AddRange( m_recordStorages );
            return;
        }

        int count = RegionCount;
        MergeCellsRecord.Reference[] refs = new MergeCellsRecord.Reference[ count ];

        for ( int i = 0; i < count; i++ )
            refs[ i ] = ToRecord( m_mergeCells[ i ] );

        int nIndex = 0;

        while ( nIndex != count )
        {
            int nCellsPerStorage = count - nIndex;
            if ( nCellsPerStorage > cMaxRecordsPerStorage )
                nCellsPerStorage = cMaxRecordsPerStorage;

            MergeCellsRecord storage = (MergeCellsRecord)
                BiffRecordFactory.CreateRecord( TBIFFRecord.MergeCells );

            storage.SetReferences( nIndex, nCellsPerStorage, refs );
            arrResultList.Add( storage );

            nIndex += nCellsPerStorage;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the merge count.
    /// </summary>
    /// <value>The merge count.</value>
    internal int RegionCount
    {
        get
        {
            CheckChange();
            return this.m_mergeCells.Count;
        }
    }

    /// <summary>
    /// Gets the merge cells list.
    /// </summary>
    /// <value>The merge cells list.</value>
    internal List<Rectangle> Regions
    {
        get
        {
            CheckChange();
            return this.m_mergeCells;
        }
    }

    /// <summary>
    /// Gets the merged range that intersects the specified rectangle.
    /// </summary>
    /// <param name="rect">Rectangle to check.</param>
    internal MergeCellsRecord.Reference this[ Rectangle rect ]
    {
        get
        {
            return FindRecord( rect );
        }
    }

    /// <summary>
    /// Gets the merged range with the specified index.
    /// </summary>
    /// <param name="mergedRangeindex">Index of the merged range.</param>
    internal Rectangle this[ int mergedRangeindex ]
    {
        get
        {
            CheckChange();
            return m_mergeCells[ mergedRangeindex ];
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Finds items' parents.
    /// </summary>
    private void FindParentsSheet()
    {
        object parent = FindParent( typeof( XlsWorksheet ) );

        if ( parent == null )
            throw new ArgumentNullException( "parent" );

        m_sheet = (XlsWorksheet)parent;
    }

    #endregion

    #region Cell formats

    /// <summary>
    /// Gets combined cell formats of all merged ranges.
    /// </summary>
    /// <returns>List of formats, one for each merged range.</returns>
    public IList<CellStyle4> GetCellFormats()
    {
        CheckChange();

        IList<CellStyle4> result = new List<CellStyle4>();
        int count = RegionCount;

        for ( int i = 0; i < count; i++ )
        {
            Rectangle rect = m_mergeCells[ i ];
            MergeCellsRecord.Reference reference = ToRecord( rect );
            CellStyle4 format = GetCellFormat( reference );
            result.Add( format );
        }

        return result;
    }

    /// <summary>
    /// Combines formats of the first and the last cell of the merged range.
    /// </summary>
    /// <param name="reference">Merged range.</param>
    /// <returns>Combined format.</returns>
    public CellStyle4 GetCellFormat( MergeCellsRecord.Reference reference )
    {
        XlsWorkbook book = (XlsWorkbook)m_sheet.Workbook;
        XlsCellRecordCollection records = m_sheet.CellRecords;

        int firstIndex = records.GetExtendedFormatIndex( reference.FirstRow + 1, reference.FirstCol + 1 );
        int lastIndex = records.GetExtendedFormatIndex( reference.LastRow + 1, reference.LastCol + 1 );

        if ( firstIndex < 0 )
            firstIndex = book.DefaultXFIndex;

        if ( lastIndex < 0 )
            lastIndex = m_sheet.ParentWorkbook.DefaultXFIndex;

        StyleCollection styles = book.InnerExtFormats;
        return styles.MergeBorders( firstIndex, lastIndex );
    }

    #endregion

    #region Range adding/deleting

    /// <summary>
    /// Merges cells of the specified range.
    /// </summary>
    /// <param name="range">Range to merge.</param>
    /// <param name="operation">What to do with intersecting merged ranges.</param>
    public void MergeRange( XlsRange range, MergeOperationType operation )
    {
        int firstRow = range.FirstRow - 1;
        int firstColumn = range.FirstColumn - 1;
        int lastRow = range.LastRow - 1;
        int lastColumn = range.LastColumn - 1;

        CheckChange();
        MergeArea( firstRow, lastRow, firstColumn, lastColumn, operation );
    }

    /// <summary>
    /// Adds merged range described by the record.
    /// </summary>
    /// <param name="reference">Merged range.</param>
    /// <param name="operation">What to do with intersecting merged ranges.</param>
    private void MergeReference( MergeCellsRecord.Reference reference, MergeOperationType operation )
    {
        int firstRow = reference.FirstRow;
        int firstColumn = reference.FirstCol;
        int lastRow = reference.LastRow;
        int lastColumn = reference.LastCol;

        MergeArea( firstRow, lastRow, firstColumn, lastColumn, operation );
    }

    /// <summary>
    /// Adds new merged area (zero-based indexes).
    /// </summary>
    /// <param name="firstRow">First row.</param>
    /// <param name="lastRow">Last row.</param>
    /// <param name="firstColumn">First column.</param>
    /// <param name="lastColumn">Last column.</param>
    /// <param name="operation">What to do with intersecting merged ranges.</param>
    public void MergeArea( int firstRow, int lastRow, int firstColumn, int lastColumn,
        MergeOperationType operation )
    {
        Rectangle rect = new Rectangle( firstColumn, firstRow,
            lastColumn - firstColumn, lastRow - firstRow );

        if ( operation == MergeOperationType.Delete )
            SubtractRegion( rect );

        m_mergeCells.Add( rect );
    }

    /// <summary>
    /// Removes all merged ranges that intersect the rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    internal void SubtractRegion( Rectangle rect )
    {
        CheckChange();

        List<Rectangle> intersected = new List<Rectangle>();
        int count = RegionCount;

        for ( int i = 0; i < count; i++ )
        {
            Rectangle region = m_mergeCells[ i ];
            if ( UtilityMethods.IsRectIntersectRect( region, rect ) )
                intersected.Add( region );
        }

        int removeCount = intersected.Count;
        for ( int i = 0; i < removeCount; i++ )
            m_mergeCells.Remove( intersected[ i ] );
    }

    #endregion

    #region Deleting all cells

    /// <summary>
    /// Delete all cells.
    /// </summary>
    public void ClearAll()
    {
        m_mergeCells.Clear();
        m_recordStorages = null;
        m_blnEquals = true;
    }

    #endregion

    #region Update merge storage

    /// <summary>
    /// Stores record without parsing it; it is parsed on next access.
    /// </summary>
    /// <param name="record">Storage.</param>
    public void AddStorage( MergeCellsRecord record )
    {
        m_recordStorages.Add( record );
        m_blnEquals = false;
    }

    /// <summary>
    /// Parses stored records if it is needed.
    /// </summary>
    public void CheckChange()
    {
        if ( m_blnEquals )
            return;

        int count = m_recordStorages.Count;
        for ( int i = 0; i < count; i++ )
        {
            MergeCellsRecord storage = m_recordStorages[ i ];
            MergeCellsRecord.Reference[] refs = storage.GetReferences();

            foreach ( MergeCellsRecord.Reference reference in refs )
            {
                MergeReference( reference, MergeOperationType.Leave );
            }
        }

        m_blnEquals = true;
        m_recordStorages = null;
    }

    #endregion

    #region Rows and columns insertion/deletion

    /// <summary>
    /// Updates merged ranges for one row.
    /// </summary>
    /// <param name="rowIndex">One-based row index.</param>
    public void InsertRow( int rowIndex )
    {
        if ( rowIndex < 1 || rowIndex > m_sheet.Workbook.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        ShiftRows( rowIndex, true, 1 );
    }

    /// <summary>
    /// Updates merged ranges for several rows.
    /// </summary>
    /// <param name="rowIndex">One-based row index.</param>
    /// <param name="count">Amount of rows.</param>
    public void InsertRows( int rowIndex, int count )
    {
        if ( rowIndex < 1 || rowIndex > m_sheet.Workbook.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        ShiftRows( rowIndex, true, count );
    }

    /// <summary>
    /// Updates merged ranges for several rows.
    /// </summary>
    /// <param name="rowIndex">One-based row index.</param>
    /// <param name="count">Amount of rows.</param>
    public void DeleteRows( int rowIndex, int count )
    {
        if ( rowIndex < 1 || rowIndex > m_sheet.Workbook.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        ShiftRows( rowIndex, false, count );
    }

    /// <summary>
    /// Updates merged ranges for one column.
    /// </summary>
    /// <param name="columnIndex">One-based column index.</param>
    public void InsertColumn( int columnIndex )
    {
        ShiftColumns( columnIndex, true, 1 );
    }

    /// <summary>
    /// Updates merged ranges for several columns.
    /// </summary>
    /// <param name="columnIndex">One-based column index.</param>
    /// <param name="count">Amount of columns.</param>
    public void InsertColumns( int columnIndex, int count )
    {
        ShiftColumns( columnIndex, true, count );
    }

    /// <summary>
    /// Updates merged ranges for one column.
    /// </summary>
    /// <param name="columnIndex">One-based column index.</param>
    public void DeleteColumn( int columnIndex )
    {
        ShiftColumns( columnIndex, false, 1 );
    }

    /// <summary>
    /// Updates merged ranges for several columns.
    /// </summary>
    /// <param name="columnIndex">One-based column index.</param>
    /// <param name="count">Amount of columns.</param>
    public void DeleteColumns( int columnIndex, int count )
    {
        ShiftColumns( columnIndex, false, count );
    }

    /// <summary>
    /// Shifts merged ranges by rows.
    /// </summary>
    /// <param name="index">One-based row index.</param>
    /// <param name="moveBack">True to move ranges towards the first row.</param>
    /// <param name="count">Amount of rows.</param>
    protected void ShiftRows( int index, bool moveBack, int count )
    {
        index--;

        if ( index < 0 || index > m_sheet.Workbook.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        CheckChange();

        List<Rectangle> arRefs = m_mergeCells;
        m_mergeCells = new List<Rectangle>();

        int refsCount = arRefs.Count;
        for ( int i = 0; i < refsCount; i++ )
        {
            Rectangle arRef = arRefs[ i ];
            MergeCellsRecord.Reference rowCol = ToRecord( arRef );
            rowCol = DispatchRowShift( rowCol, index, moveBack, count, m_sheet.Workbook );

            if ( rowCol != null )
                MergeReference( rowCol, MergeOperationType.Delete );
        }
    }

    /// <summary>
    /// Shifts merged ranges by columns.
    /// </summary>
    /// <param name="index">One-based column index.</param>
    /// <param name="moveBack">True to move ranges towards the first column.</param>
    /// <param name="count">Amount of columns.</param>
    protected void ShiftColumns( int index, bool moveBack, int count )
    {
        index--;

        if ( index < 0 || index >= m_sheet.Workbook.MaxColumnCount )
            throw new ArgumentOutOfRangeException();

        if ( count < 0 || count >= m_sheet.Workbook.MaxColumnCount )
            throw new ArgumentOutOfRangeException();

        CheckChange();

        List<Rectangle> arRefs = m_mergeCells;
        m_mergeCells = new List<Rectangle>();

        int refsCount = arRefs.Count;
        for ( int i = 0; i < refsCount; i++ )
        {
            Rectangle arRef = arRefs[ i ];
            MergeCellsRecord.Reference rowCol = ToRecord( arRef );
            rowCol = DispatchColumnShift( rowCol, index, moveBack, 1, m_sheet.Workbook );

            if ( rowCol != null )
                MergeReference( rowCol, MergeOperationType.Delete );
        }
    }

    #endregion

    #region Insert Copy

    /// <summary>
    /// Inserts copied cells into current keeper.
    /// </summary>
    /// <param name="dest">Destination range.</param>
    /// <param name="source">Source range.</param>
    /// <param name="updateRecord">True to remove merged ranges from the source.</param>
    public void CopyMergedRanges( IXLSRange dest, IXLSRange source, bool updateRecord )
    {
        if ( dest == null )
            throw new ArgumentNullException();

        if ( source == null )
            throw new ArgumentNullException();

        CheckChange();

        int rowOffset = dest.Row - source.Row;
        int colOffset = dest.Column - source.Column;
        List<MergeCellsRecord.Reference> arrRecords = new List<MergeCellsRecord.Reference>();

        CollectRecords( source, arrRecords );

        if ( updateRecord )
            RemoveRectanges( arrRecords );

        ((XlsWorksheet)source.Worksheet).MergeCells.MoveRecords( arrRecords,
            rowOffset, colOffset );
    }

    /// <summary>
    /// Gets the merge range.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="removeMergerCell">if set to <c>true</c> [remove merger cell].</param>
    /// <returns>Merged ranges that intersect the range.</returns>
    [CLSCompliant( false )]
    public List<MergeCellsRecord.Reference> GetRecords( IXLSRange rectangle, bool removeMergerCell )
    {
        List<MergeCellsRecord.Reference> referencesCompare = new List<MergeCellsRecord.Reference>();
        CollectRecords( rectangle, referencesCompare );
        if ( removeMergerCell )
            RemoveRectanges( referencesCompare );
        return referencesCompare;
    }

    /// <summary>
    /// Collects merged ranges that intersect cells of the range.
    /// </summary>
    /// <param name="rectangle">Range to check.</param>
    /// <param name="arrRecords">List to add found ranges to.</param>
    internal void CollectRecords( IXLSRange rectangle, List<MergeCellsRecord.Reference> arrRecords )
    {
        if ( rectangle == null )
            throw new ArgumentNullException();

        if ( arrRecords == null )
            throw new ArgumentNullException();

        CheckChange();
        int firstRow = rectangle.Row - 1;
        int firstColumn = rectangle.Column - 1;
        int lastRow = rectangle.LastRow - 1;
        int lastColumn = rectangle.LastColumn - 1;

        for ( int row = firstRow; row <= lastRow; row++ )
        {
            for ( int col = firstColumn; col <= lastColumn; col++ )
            {
                Rectangle rect = new Rectangle( col, row, 0, 0 );
                MergeCellsRecord.Reference reference = FindRecord( rect );

                if ( reference != null && !arrRecords.Contains( reference ) )
                    arrRecords.Add( reference );
            }
        }
    }

    private void RemoveRectanges( List<MergeCellsRecord.Reference> arrRecords )
    {
        if ( arrRecords == null )
            throw new ArgumentNullException();

        CheckChange();

        foreach ( MergeCellsRecord.Reference rect in arrRecords )
        {
            Rectangle rectangle = Rectangle.FromLTRB(
                 rect.FirstCol, rect.FirstRow, rect.LastCol, rect.LastRow );
            m_mergeCells.Remove( rectangle );
        }
    }

    /// <summary>
    /// Moves merged ranges by the offsets and adds them to collection.
    /// </summary>
    /// <param name="arrRecords">Merged ranges.</param>
    /// <param name="rowOffset">Row offset.</param>
    /// <param name="colOffset">Column offset.</param>
    internal void MoveRecords( List<MergeCellsRecord.Reference> arrRecords, int rowOffset, int colOffset )
    {
        if ( arrRecords == null )
            throw new ArgumentNullException();

        CheckChange();
        foreach ( MergeCellsRecord.Reference reference in arrRecords )
        {
            reference.Offset( rowOffset, colOffset );
            MergeReference( reference, MergeOperationType.Delete );
        }
    }

    #endregion

    #region Copied ranges

    /// <summary>
    /// Transforms merged cells for this cell collection.
    /// </summary>
    /// <param name="dictRangs">Keys are packed first cell indexes, values are packed last cell indexes.</param>
    /// <param name="nRow">Row offset.</param>
    /// <param name="nCol">Column offset.</param>
    public void ApplyPackedRegions( IDictionary dictRangs, int nRow, int nCol )
    {
        if ( dictRangs == null )
            throw new ArgumentNullException( "dictRangs" );

        CheckChange();

        foreach ( DictionaryEntry entry in dictRangs )
        {
            long key = (long)entry.Key;
            long value = (long)entry.Value;

            int row1 = CellAddress.GetRowFromCellIndex( key );
            int col1 = CellAddress.GetColumnFromCellIndex( key );
            int row2 = CellAddress.GetRowFromCellIndex( value );
            int col2 = CellAddress.GetColumnFromCellIndex( value );

            MergeArea( row1 + nRow - 1, row2 + nRow - 1, col1 + nCol - 1, col2 + nCol - 1,
                MergeOperationType.Delete );
        }
    }

    #endregion

    #region Range finding

    /// <summary>
    /// Gets first cell of the merged range that intersects the rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>First cell or rectangle with -1 coordinates.</returns>
    public Rectangle GetTopLeft( Rectangle rect )
    {
        MergeCellsRecord.Reference rec = FindRecord( rect );
        if ( rec == null )
            return Rectangle.FromLTRB( -1, -1, -1, -1 );

        return new Rectangle( rec.FirstCol, rec.FirstRow, 0, 0 );
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>New cloned instance.</returns>
    public object Clone( object parent )
    {
        if ( parent == null )
            throw new ArgumentNullException( "parent" );

        MergeCellsImpl retValue = (MergeCellsImpl)
            MemberwiseClone();
        retValue.SetParent( parent );
        retValue.FindParentsSheet();

        retValue.m_mergeCells = CloneFirstRectangleArray( m_mergeCells );
        retValue.m_recordStorages = ObjectCollection.CloneArrayList<MergeCellsRecord>(
            m_recordStorages );

        return retValue;
    }

    private List<Rectangle> CloneFirstRectangleArray( List<Rectangle> mergeCells )
    {
        int count = mergeCells.Count;
        List<Rectangle> newRectangles = new List<Rectangle>( count );
        for ( int i = 0; i < count; i++ )
            newRectangles.Add( mergeCells[ i ] );
        return newRectangles;
    }

    #endregion

    #region Range moving operations

    /// <summary>
    /// Cuts merged ranges to the sheet size and drops single-cell ranges.
    /// </summary>
    /// <param name="numRows">Amount of rows.</param>
    /// <param name="numCols">Amount of columns.</param>
    public void TrimRegions( int numRows, int numCols )
    {
        numRows--;
        numCols--;

        CheckChange();

        List<Rectangle> arRefs = m_mergeCells;
        m_mergeCells = new List<Rectangle>();

        int refsCount = arRefs.Count;
        for ( int i = 0; i < refsCount; i++ )
        {
            Rectangle rect = arRefs[ i ];
            MergeCellsRecord.Reference arRef = ToRecord( rect );

            arRef.LastRow = Math.Min( arRef.LastRow, numRows );
            arRef.LastCol = Math.Min( arRef.LastCol, numCols );

            if ( arRef.CellsCount > 1 )
                MergeReference( arRef, MergeOperationType.Delete );
        }
    }

    #endregion

    #region Update merge ranges

    /// <summary>
    /// Finds merged range that intersects the rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>Merged range or null.</returns>
    [CLSCompliant( false )]
    internal MergeCellsRecord.Reference FindRecord( Rectangle rect )
    {
        MergeCellsRecord.Reference cell_ref = null;
        int count = RegionCount;
        for ( int i = 0; i < count; i++ )
        {
            Rectangle cell_rect = m_mergeCells[ i ];

            if ( UtilityMethods.IsRectIntersectRect( cell_rect, rect ) )
            {
                cell_ref = ToRecord( cell_rect );
                break;
            }
        }
        return cell_ref;
    }

    [CLSCompliant( false )]
    internal MergeCellsRecord.Reference ToRecord( Rectangle rect )
    {
        int x1 = rect.X;
        int y1 = rect.Y;
        int x2 = rect.Right;
        int y2 = rect.Bottom;

        return new MergeCellsRecord.Reference( y1, y2, x1, x2 );
    }

    #endregion

    #region Row shifting

    /// <summary>
    /// Moves merged range that lies below the changed row.
    /// </summary>
    public static MergeCellsRecord.Reference ShiftRecordRows( MergeCellsRecord.Reference row_Column,
        bool moveBack, int firstNumber, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int firstRow = row_Column.FirstRow + offset;
        if ( firstRow >= parent.MaxRowCount )
            return null;

        if ( firstRow < firstNumber )
            firstRow = firstNumber;

        int lastRow = row_Column.LastRow + offset;
        if ( lastRow < firstNumber )
            return null;

        firstRow = ClampRow( firstRow, parent );
        lastRow = ClampRow( lastRow, parent );
        return new MergeCellsRecord.Reference( firstRow, lastRow, row_Column.FirstCol, row_Column.LastCol );
    }

    /// <summary>
    /// Changes merged range that starts at the changed row.
    /// </summary>
    public static MergeCellsRecord.Reference ShiftRecordRowEnd( MergeCellsRecord.Reference row_Column,
        bool moveBack, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int lastRow = row_Column.LastRow + offset;
        int firstRow = moveBack ? row_Column.FirstRow : row_Column.FirstRow + offset;

        if ( lastRow < row_Column.FirstRow )
            return null;

        if ( firstRow >= parent.MaxRowCount )
            return null;

        firstRow = ClampRow( firstRow, parent );
        lastRow = ClampRow( lastRow, parent );
        return new MergeCellsRecord.Reference( firstRow, lastRow, row_Column.FirstCol, row_Column.LastCol );
    }

    /// <summary>
    /// Changes last row of merged range that contains the changed row.
    /// </summary>
    public static MergeCellsRecord.Reference ExtendRecordRows( MergeCellsRecord.Reference row_Column,
        bool moveBack, int firstNumber, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxRowCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int lastRow = row_Column.LastRow + offset;
        if ( lastRow < firstNumber )
            lastRow = firstNumber - 1;

        lastRow = ClampRow( lastRow, parent );
        return new MergeCellsRecord.Reference( row_Column.FirstRow, lastRow, row_Column.FirstCol, row_Column.LastCol );
    }

    /// <summary>
    /// Returns unchanged copy of merged range.
    /// </summary>
    public static MergeCellsRecord.Reference CopyRecord( MergeCellsRecord.Reference row_Column,
        bool moveBack, int count )
    {
        return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow,
            row_Column.FirstCol, row_Column.LastCol );
    }

    /// <summary>
    /// Changes merged range depending on its position to the changed row.
    /// </summary>
    public static MergeCellsRecord.Reference DispatchRowShift( MergeCellsRecord.Reference row_Column,
        int firstNumber, bool moveBack, int count, IWorkbook parent )
    {
        if ( row_Column.FirstRow == 0 && row_Column.LastRow == parent.MaxRowCount - 1 )
        {
            return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow,
                row_Column.FirstCol, row_Column.LastCol );
        }

        if ( row_Column.FirstRow > firstNumber )
            return ShiftRecordRows( row_Column, moveBack, firstNumber, count, parent );

        if ( row_Column.FirstRow == firstNumber )
            return ShiftRecordRowEnd( row_Column, moveBack, count, parent );

        if ( row_Column.LastRow < firstNumber )
            return CopyRecord( row_Column, moveBack, count );

        return ExtendRecordRows( row_Column, moveBack, firstNumber, count, parent );
    }

    #endregion

    #region Column shifting

    /// <summary>
    /// Moves merged range that lies right to the changed column.
    /// </summary>
    public static MergeCellsRecord.Reference ShiftRecordColumns( MergeCellsRecord.Reference row_Column,
        bool moveBack, int firstNumber, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxColumnCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int firstCol = row_Column.FirstCol + offset;
        if ( firstCol >= parent.MaxColumnCount )
            return null;

        if ( firstCol < firstNumber )
            firstCol = firstNumber;

        int lastCol = row_Column.LastCol + offset;
        if ( lastCol < firstNumber )
            return null;

        firstCol = ClampColumn( firstCol, parent );
        lastCol = ClampColumn( lastCol, parent );
        return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow, firstCol, lastCol );
    }

    /// <summary>
    /// Changes merged range that starts at the changed column.
    /// </summary>
    public static MergeCellsRecord.Reference ShiftRecordColumnEnd( MergeCellsRecord.Reference row_Column,
        bool moveBack, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxColumnCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int lastCol = row_Column.LastCol + offset;
        int firstCol = moveBack ? row_Column.FirstCol : row_Column.FirstCol + offset;

        if ( lastCol < row_Column.FirstCol )
            return null;

        if ( firstCol >= parent.MaxColumnCount )
            return null;

        firstCol = ClampColumn( firstCol, parent );
        lastCol = ClampColumn( lastCol, parent );
        return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow, firstCol, lastCol );
    }

    /// <summary>
    /// Changes last column of merged range that contains the changed column.
    /// </summary>
    public static MergeCellsRecord.Reference ExtendRecordColumns( MergeCellsRecord.Reference row_Column,
        bool moveBack, int firstNumber, int count, IWorkbook parent )
    {
        if ( count <= 0 || count > parent.MaxColumnCount )
            throw new ArgumentOutOfRangeException();

        int offset = moveBack ? -count : count;

        int lastCol = row_Column.LastCol + offset;
        if ( lastCol < firstNumber )
            lastCol = firstNumber - 1;

        lastCol = ClampColumn( lastCol, parent );
        return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow, row_Column.FirstCol, lastCol );
    }

    /// <summary>
    /// Returns unchanged copy of merged range.
    /// </summary>
    public static MergeCellsRecord.Reference CopyColumnRecord( MergeCellsRecord.Reference row_Column,
        bool moveBack, int count )
    {
        return new MergeCellsRecord.Reference( row_Column.FirstRow, row_Column.LastRow,
            row_Column.FirstCol, row_Column.LastCol );
    }

    /// <summary>
    /// Changes merged range depending on its position to the changed column.
    /// </summary>
    public static MergeCellsRecord.Reference DispatchColumnShift( MergeCellsRecord.Reference row_Column,
        int firstNumber, bool moveBack, int count, IWorkbook parent )
    {
        if ( row_Column.FirstCol == 0 && row_Column.LastCol == parent.MaxColumnCount - 1 )
            return new MergeCellsRecord.Reference( row_Column );

        if ( row_Column.FirstCol > firstNumber )
            return ShiftRecordColumns( row_Column, moveBack, firstNumber, count, parent );

        if ( row_Column.FirstCol == firstNumber )
            return ShiftRecordColumnEnd( row_Column, moveBack, count, parent );

        if ( row_Column.LastCol < firstNumber )
            return CopyColumnRecord( row_Column, moveBack, count );

        return ExtendRecordColumns( row_Column, moveBack, firstNumber, count, parent );
    }

    #endregion

    #region Clamping

    /// <summary>
    /// Keeps row index inside the sheet.
    /// </summary>
    public static int ClampRow( int row, IWorkbook parent )
    {
        if ( row < 0 )
            return 0;

        return Math.Min( row, parent.MaxRowCount - 1 );
    }

    /// <summary>
    /// Keeps column index inside the sheet.
    /// </summary>
    public static int ClampColumn( int column, IWorkbook parent )
    {
        if ( column < 0 )
            return 0;

        return Math.Min( column, parent.MaxColumnCount - 1 );
    }

    #endregion
}
