/*
 * Core state of a range that addresses one rectangular cell block on every worksheet of a
 * WorksheetCollection. The four bound fields define the block, and GetSheetRange projects them
 * onto each sheet so the other members can fan writes out and compare reads. Every constructor
 * chains to the first one, which runs InitParent.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    protected int FirstRow;
    protected int FirstColumn;
    protected int BottomRow;
    protected int RightColumn;
    /// <summary>
    /// Assigned and checked by InitParent, so other members use it without a null test.
    /// </summary>
    private WorksheetCollection m_worksheets;
    /// <summary>
    /// Built on the first RichText read and reused afterwards.
    /// </summary>
    private RangeRichText richText;
    private SheetRange m_endRange;
    protected CellFontSource StyleCache;

    #region Constructors
    internal SheetRange(IWorkbookApplication application, object parent)
        : base(application, parent)
    {
        InitParent();
    }

    internal SheetRange(IWorkbookApplication application, object parent, int row, int column)
        : this(application, parent, row, column, row, column)
    {
    }

    /// <summary>
    /// Bounds are stored exactly as given, with no ordering or range check; the single-cell
    /// constructor passes the same row and column twice.
    /// </summary>
    internal SheetRange(IWorkbookApplication application, object parent, int row, int column, int lastRow, int lastColumn)
        : this(application, parent)
    {
        FirstRow = row;
        FirstColumn = column;
        BottomRow = lastRow;
        RightColumn = lastColumn;
    }

    internal SheetRange(IWorkbookApplication application, object parent, string address)
        : this(application, parent, address, false)
    {
    }

    public SheetRange(IWorkbookApplication application, object parent, string address, bool isR1C1mode)
        : this(application, parent)
    {
        // Here the parent itself must be the collection; the address is parsed against the first
        // sheet's allocated range and only the resulting corners are kept.
        WorksheetCollection worksheets = (WorksheetCollection)parent;
        // With no sheets there is nothing to parse against, so construction fails.
        if (worksheets.IsEmpty())
            throw new NotSupportedException();
        IXLSRange range = worksheets[0].AllocatedRange[address, isR1C1mode];
        FirstRow = range.Row;
        FirstColumn = range.Column;
        BottomRow = range.LastRow;
        RightColumn = range.LastColumn;
    }
    #endregion

    #region Methods
    private void InitParent()
    {
        // FindParent searches from the supplied parent for a WorksheetCollection; finding none
        // raises ArgumentOutOfRangeException.
        m_worksheets = this.FindParent(typeof(WorksheetCollection)) as WorksheetCollection;
        if (m_worksheets == null)
            throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Projects the shared bounds onto one sheet, so rows 2 to 4 and columns 1 to 3 select that
    /// same block on the sheet at the given index.
    /// </summary>
    private IXLSRange GetSheetRange(int index)
    {
        IWorksheet sheet = m_worksheets[index];
        return sheet.AllocatedRange[FirstRow, FirstColumn, BottomRow, RightColumn];
    }

    public int SheetCount()
    {
        return m_worksheets.Count;
    }

    public IXLSRange SheetAt(int index)
    {
        return GetSheetRange(index);
    }

    public XlsWorkbook GetWorkbook()
    {
        return m_worksheets.GetWorkbook();
    }
    #endregion

    #region Properties
    int IXLSRange.LastColumn
    {
        get
        {
            return RightColumn;
        }
        set
        {
        }
    }

    int IXLSRange.LastRow
    {
        get
        {
            return BottomRow;
        }
        set
        {
        }
    }
    #endregion
}
