/*
 * Groups several worksheets of one workbook into a single object that also behaves as one
 * IWorksheet, ITabSheet and IWorksheetGroup, so a single call can act on all of them. Write
 * operations (inserting rows, setting cells, styles, widths, zoom) loop over InnerList and pass
 * the same arguments to each sheet in list order. Read operations either ask only the first sheet,
 * or compare each sheet with the first and return a fallback such as false, int.MinValue, NaN,
 * None or Visible when they differ. Add, RemoveFromGroup and ReplaceWith change membership and
 * keep the workbook's active sheet and selection in step; they rely on m_book, which MachBook
 * sets.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Calculation;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<IWorksheet>, IWorksheetGroup, ICloneParent
{
    #region fields

    /// <summary>
    /// Owning workbook, found by MachBook from the parent chain. Add rejects any sheet whose
    /// Workbook is a different object, and the activation and tab-selection calls in Add,
    /// RemoveFromGroup and the sheet-change handlers all go through this reference.
    /// </summary>
    XlsWorkbook m_book;
    /// <summary>
    /// Created on the first read of IWorksheet.PageSetup, built over ReservedHandle with this group
    /// as its parent, and returned unchanged on every later read.
    /// </summary>
    XlsPageSetup2 m_pageSetup = null;
    /// <summary>
    /// Cached range spanning the used area of the first member sheet. The IWorksheet.Range getter
    /// reuses it only while its row and column bounds still match that sheet, and replaces it
    /// otherwise.
    /// </summary>
    IXLSRange m_firstRange;
    /// <summary>
    /// Created by InitReservedRange on the first GetMigrantRange call and returned by every later
    /// call.
    /// </summary>
    IMigrantRange m_reservedRange;
    /// <summary>
    /// Held for GetViewMode and SetViewMode; unlike zoom or gridlines, this value stays on the
    /// group and is not copied to member sheets.
    /// </summary>
    ViewMode viewMode;
    /// <summary>
    /// Formula engine exposed through IWorksheet.FormulaEngine; it is stored on the group itself
    /// and not passed on to member sheets.
    /// </summary>
    FormulaEngine engine = null;

    #endregion

    #region Events 
    /// <summary>
    /// Multicast delegate behind IWorksheet.CellValueChanged; the explicit add and remove accessors
    /// below combine handlers into it and detach them from it.
    /// </summary>
    private XlsRange.CellValueChangedEventHandler _CellValueChanged;
    /// <summary>
    /// Multicast delegate behind IFormulaEngine.CaculateValueChanged; RaiseValueChanged is the
    /// method that invokes it.
    /// </summary>
    private ValueChangedEventHandler _CaculateValueChanged;

    /// <summary>
    /// Implemented explicitly, so code must hold the group as an IWorksheet to subscribe; the
    /// handlers are stored in _CellValueChanged.
    /// </summary>
    event XlsRange.CellValueChangedEventHandler IWorksheet.CellValueChanged
    {
        add { this._CellValueChanged += value; }
        remove { this._CellValueChanged -= value; }
    }

    /// <summary>
    /// Same explicit pattern as CellValueChanged. Handlers attached here are the ones that
    /// RaiseValueChanged calls with this group as sender.
    /// </summary>
    event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
    {
        add { this._CaculateValueChanged += value; }
        remove { this._CaculateValueChanged -= value; }
    }

    #endregion

    #region private methods
    /// <summary>
    /// Sets m_book by asking FindParent for the nearest parent of type XlsWorkbook. If that lookup
    /// finds nothing, or finds an object of another type, the as cast leaves m_book null and the
    /// method throws ArgumentOutOfRangeException. As a result, a group can only work under a
    /// workbook.
    /// </summary>
    private void MachBook()
    {
        m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (m_book == null)
        {
            throw new ArgumentOutOfRangeException(Signs.DoubleQuotes, Signs.DoubleQuotes);
        }
    }
    #endregion

    #region public methods

    /// <summary>
    /// Adds a sheet and returns its new index, or -1 when the sheet is not added. A null item
    /// throws ArgumentNullException, and a sheet from another workbook throws
    /// ArgumentOutOfRangeException. Example: with two members, adding an unselected third worksheet
    /// appends it and returns 2.
    /// </summary>
    public Int32 Add(ITabSheet item)
    {
        Int32 ret = -1;
        if (item == null)
        {
            throw new ArgumentNullException(Signs.DoubleQuotes);
        }
        if (item.Workbook != m_book)
        {
            throw new ArgumentOutOfRangeException(Signs.DoubleQuotes);
        }
        // After the workbook has finished loading, a sheet that already reports IsSelected is
        // skipped with -1. During loading, the same sheet is still accepted, so the selection
        // already stored in the file can fill the group.
        if (!m_book.Loading && item.IsSelected)
        {
            return -1;
        }
        // The cast requires each item to be an XlsWorksheetBase, and throws InvalidCastException
        // otherwise. A sheet whose WindowTwo marks it as the first sheet becomes the workbook's
        // active sheet. This step runs before the IWorksheet test below, so a tab sheet that ends
        // up not being added can still become active.
        if (((XlsWorksheetBase)item).WindowTwo.FirstSheet)
        {
            m_book.SetActiveWorksheet(item as XlsWorksheetBase);
        }
        // Only IWorksheet items go into the list; other tab sheets return -1. The index is read
        // from Count right after base.Add, so it is always the last position, Count - 1.
        if (item is IWorksheet)
        {
            base.Add(item as IWorksheet);
            ret = Count - 1;
        }
        else
        {
            ret = -1;
        }
        return ret;

    }

    #region SaveToHtml(string)
    /// <summary>
    /// Saves worksheet to html file.
    /// </summary>
    /// <param name="htmlFile">Name of the html file.</param>
    public void SaveToHtml(string htmlFile)
    {
    }
    void IWorksheet.SaveToHtml(Stream stream)
    {
    }
    #endregion

    #region SaveToHtml(string,HTMLOptions)
    /// <summary>
    /// Saves worksheet to html file.
    /// </summary>
    /// <param name="htmlFile">Name of the html file.</param>
    /// <param name="options">options</param>
    public void SaveToHtml(string htmlFile, HTMLOptions options)
    {
    }
    void IWorksheet.SaveToHtml(Stream stream, HTMLOptions options)
    {
    }

    #endregion

    /// <summary>
    /// Removes the sheet from the group and activates the first remaining sheet.
    /// </summary>
    /// <param name="item"></param>
    public void RemoveFromGroup(ITabSheet item)
    {
        // Null is rejected before any change, so a failed call leaves both the group and the
        // active sheet as they were.
        if (item == null)
        {
            throw new ArgumentNullException(Signs.DoubleQuotes);
        }
        // The group never shrinks below one sheet: with a single member, nothing happens. After a
        // removal, the sheet now at index 0 becomes the workbook's active sheet and is also
        // selected through AppImplementation.SelectSheet. Example: removing A from A, B, C leaves
        // B, C and activates B; removing C instead activates A.
        if (Count > 1)
        {
            Remove(item as IWorksheet);
            XlsWorksheetBase sheet = List[0] as XlsWorksheetBase;
            m_book.SetActiveWorksheet(sheet);
            AppImplementation.SelectSheet(sheet);
        }
    }

    /// <summary>
    /// Clears the group and adds the given sheet.
    /// </summary>
    /// <param name="item"></param>
    public void ReplaceWith(ITabSheet item)
    {
        // The null check runs before Clear, so a null argument leaves the current members in
        // place. The new sheet then goes through Add with all of its checks. If Add returns -1,
        // for instance for a selected sheet after loading, the group is left empty.
        if (item == null)
        {
            throw new ArgumentNullException(Signs.DoubleQuotes);
        }
        Clear();
        Add(item);
    }
    /// <summary>
    /// Wraps ReservedHandle, cast to ExcelObjectFactory, in a MigrantRangeWrapper that takes this
    /// group as its owner. The cast throws InvalidCastException if the handle is of another type.
    /// </summary>
    private void InitReservedRange()
    {
        m_reservedRange = new MigrantRangeWrapper((ExcelObjectFactory)ReservedHandle, this);
    }
    #endregion

    #region public properties

    /// <summary>
    /// True exactly when the group holds no sheets. The shared-value getters below index list[0]
    /// and therefore need this to be false.
    /// </summary>
    bool IWorksheetGroup.IsEmpty
    {
        get { return Count == 0; }
    }

    /// <summary>
    /// Returns the workbook found by MachBook, or null if MachBook has not run yet.
    /// </summary>
    public XlsWorkbook GetWorkbook()
    {
        return m_book;
    }

    FormulaEngine IWorksheet.FormulaEngine
    {
        get { return engine; }
        set { engine = value; }
    }

    /// <summary>
    /// Reads one cell through GetCellRange. It returns the formula text when the cell holds a
    /// formula, and the stored value otherwise. Example: a cell containing =A1+1 gives the formula
    /// string, not the number it evaluates to.
    /// </summary>
    public object GetCaculateValue(int row, int column)
    {
        IXLSRange range = GetCellRange(row, column);
        if (range.HasFormula)
        {
            return range.Formula;
        }
        return range.Value;
    }

    /// <summary>
    /// Note the argument order: the value comes first here but last in SetValue. A null value is
    /// ignored. Any other value is turned into text with ToString and written to that cell on every
    /// member sheet, so a double 2.5 arrives as the string "2.5" under a culture that uses a period
    /// as decimal separator.
    /// </summary>
    public void SetCaculateValue(object value, int row, int column)
    {
        if (value != null)
        {
            SetValue(row, column, value.ToString());
        }
    }

    /// <summary>
    /// Raises CaculateValueChanged with this group as sender. The null check skips building
    /// ValueChangedEventArgs when no handler is attached; calling a null delegate would throw
    /// NullReferenceException.
    /// </summary>
    public void RaiseValueChanged(int row, int column, string value)
    {
        if (_CaculateValueChanged != null)
        {
            ValueChangedEventArgs args = new ValueChangedEventArgs(row, column, value);
            _CaculateValueChanged(this, args);
        }
    }

    #region IWorksheet Members

    #region AutoFilters
    IAutoFilters IWorksheet.AutoFilters
    {
        get { throw new NotSupportedException(); }
    }
    #endregion

    IWorkbook ITabSheet.Workbook
    {
        get { return m_book; }
    }

    #region Cells
    IXLSRange[] IWorksheet.Cells
    {
        get { return null; }
    }
    #endregion

    #region DisplayPageBreaks

    /// <summary>
    /// Returns the stored view mode, which is not read from any member sheet.
    /// </summary>
    public ViewMode GetViewMode()
    {
        return viewMode;
    }
    /// <summary>
    /// Stores the view mode on the group only; member sheets keep their own settings.
    /// </summary>
    public void SetViewMode(ViewMode value)
    {
        viewMode = value;
    }
    /// <summary>
    /// Reports and sets page-break display for the whole group.
    /// </summary>
    bool IWorksheet.DisplayPageBreaks
    {
        get
        {
            // Getter: reads the first sheet and returns false as soon as any other sheet differs,
            // so false means either all off or mixed. Example: true, true, false gives false, and
            // three trues give true. On an empty group, list[0] throws
            // ArgumentOutOfRangeException.
            IList<IWorksheet> list = InnerList;
            Boolean ret = list[0].DisplayPageBreaks;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.DisplayPageBreaks)
                {
                    return false;
                }
            }
            return ret;
        }
        set
        {
            // Setter: writes the same value to each sheet in list order, after which the getter
            // reports that value.
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.DisplayPageBreaks = value;
            }

        }
    }
    #endregion
    #region HasOleObjects
    bool IWorksheet.HasOleObjects
    {
        get { throw new NotSupportedException(); }
    }

    public void SetUnsupportedFlag(bool value)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region Index
    /// <summary>
    /// The group as a whole has no single position among the workbook's sheets; both Index and
    /// TabIndex report -1.
    /// </summary>
    int IWorksheet.Index
    {
        get { return -1; }
    }
    #endregion

    int ITabSheet.TabIndex
    {
        get { return -1; }
    }
    bool ITabSheet.ProtectDrawingObjects
    {
        get { return false; }
    }
    bool ITabSheet.ProtectScenarios
    {
        get { return false; }
    }

    #region MergedCells
    IXLSRange[] IWorksheet.MergedCells
    {
        get { return null; }
    }
    #endregion

    #region Name
    string ITabSheet.Name
    {
        get { return null; }
        set { throw new NotSupportedException(); }
    }
    #endregion

    #region Names
    INameRanges IWorksheet.Names
    {
        get { throw new NotSupportedException(); }
    }
    #endregion

    #region PageSetup
    public string GetCodeName()
    {
        return null;
    }
    public void SetCodeName(string value)
    {
        throw new NotSupportedException();
    }
    /// <summary>
    /// Lazily builds one XlsPageSetup2 over ReservedHandle and returns the same instance on every
    /// later call.
    /// </summary>
    IPageSetup IWorksheet.PageSetup
    {
        get
        {
            if (m_pageSetup == null)
            {
                m_pageSetup = new XlsPageSetup2(this.ReservedHandle, this);
            }
            return m_pageSetup;
        }
    }
    #endregion


    #region Range

    /// <summary>
    /// Delegates to GetAllocatedRange; nothing is gathered from the member sheets here.
    /// </summary>
    IXLSRange IWorksheet.AllocatedRange
    {
        get { return GetAllocatedRange(); }
    }
    #endregion

    #region Rows
    IXLSRange[] IWorksheet.Rows
    {
        get { return null; }
    }
    #endregion

    #region Columns
    IXLSRange[] IWorksheet.Columns
    {
        get { return null; }
    }
    #endregion

    double IWorksheet.DefaultRowHeight
    {
        get { return 0; }
        set { }
    }

    public bool GetIsTabProtected()
    {
        return false;
    }
    public void SetIsTabProtected(bool value)
    {
    }

    double IWorksheet.DefaultColumnWidth
    {
        get { return 0; }
        set { }
    }

    ExcelSheetType IWorksheet.Type
    {
        get { throw new NotSupportedException(); }
    }

    #region Range
    /// <summary>
    /// Returns a range covering the first member's used bounds, or null when IsGroupEmpty reports
    /// no sheets.
    /// </summary>
    XlsRange IWorksheet.Range
    {
        get
        {
            if (IsGroupEmpty())
            {
                return null;
            }

            // Only the first sheet's extent counts; the bounds of the other members never affect
            // the result. The cast requires that sheet to be an XlsWorksheet.
            XlsWorksheet sheet = (XlsWorksheet)InnerList[0];
            int iFirstRow = sheet.FirstRow;
            int iLastRow = sheet.LastRow;
            int iFirstColumn = sheet.FirstColumn;
            int iLastColumn = sheet.LastColumn;

            // The cached range is kept while all four bounds still match. Any change creates a new
            // SheetRange. Example: the cache covers rows 1-10 and columns 1-5, and the sheet grows
            // to row 12; LastRow then differs, and a range for rows 1-12 and columns 1-5 replaces
            // the cache.
            if (m_firstRange == null
                || m_firstRange.Row != iFirstRow
                || m_firstRange.Column != iFirstColumn
                || m_firstRange.LastRow != iLastRow
                || m_firstRange.LastColumn != iLastColumn)
            {
                m_firstRange = new SheetRange(ReservedHandle, this, iFirstRow, iFirstColumn, iLastRow, iLastColumn);
            }

            // The as cast yields null if the cached range is not an XlsRange.
            return (m_firstRange as XlsRange);
        }
    }
    #endregion  // IWorksheet.Range

    #region Zoom
    /// <summary>
    /// Zoom shared by all members. The getter returns int.MinValue when any sheet differs from the
    /// first. Example: 100, 100, 75 gives int.MinValue, while three sheets at 100 give 100. The
    /// setter assigns the value to every sheet. An empty group makes list[0] throw.
    /// </summary>
    int IWorksheet.Zoom
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            int ret = list[0].Zoom;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.Zoom)
                {
                    return int.MinValue;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.Zoom = value;
            }
        }
    }
    #endregion

    #region Visibility
    /// <summary>
    /// Visibility shared by all members. On a mismatch the getter returns
    /// WorksheetVisibility.Visible, so Visible can also mean mixed. Example: Hidden and Visible
    /// give Visible, while Hidden and Hidden give Hidden. The setter applies the value to every
    /// sheet in order.
    /// </summary>
    WorksheetVisibility ITabSheet.Visibility
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            WorksheetVisibility ret = list[0].Visibility;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.Visibility)
                {
                    return WorksheetVisibility.Visible;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.Visibility = value;
            }
        }
    }
    #endregion
    #region VerticalSplit
    int IWorksheet.VerticalSplit
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region HorizontalSplit
    int IWorksheet.HorizontalSplit
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region FirstVisibleRow
    int IWorksheet.FirstVisibleRow
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region FirstVisibleColumn
    int IWorksheet.FirstVisibleColumn
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region ActivePane
    int IWorksheet.ActivePane
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region IsDisplayZeros
    bool IWorksheet.IsDisplayZeros
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region GridLinesVisible
    /// <summary>
    /// Same all-or-false rule as DisplayPageBreaks: true only when every member shows gridlines.
    /// Example: a group where one sheet hides its gridlines reports false. The setter turns
    /// gridlines on or off on every sheet.
    /// </summary>
    bool IWorksheet.GridLinesVisible
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            Boolean ret = list[0].GridLinesVisible;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.GridLinesVisible)
                {
                    return false;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.GridLinesVisible = value;
            }
        }
    }
    #endregion
    #region GridLineColor
    ExcelColors IWorksheet.GridLineColor
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion

    #region RowColumnHeadersVisible
    /// <summary>
    /// Row and column header visibility follows the same rule: true only when every sheet shows
    /// headers, and false when all hide them or the sheets disagree. The setter writes to each
    /// sheet.
    /// </summary>
    bool IWorksheet.RowColumnHeadersVisible
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            Boolean ret = list[0].RowColumnHeadersVisible;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.RowColumnHeadersVisible)
                {
                    return false;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.RowColumnHeadersVisible = value;
            }
        }
    }
    #endregion


    #region VPageBreaks
    IVPageBreaks IWorksheet.VPageBreaks
    {
        get { return null; }
    }
    #endregion
    #region HPageBreaks
    IHPageBreaks IWorksheet.HPageBreaks
    {
        get { return null; }
    }
    #endregion


    #region IsStringsPreserved
    /// <summary>
    /// String-preservation flag, combined with the same rule: the first sheet's value when all
    /// agree, and false when any sheet differs. The setter copies the value to every member.
    /// </summary>
    bool IWorksheet.IsStringsPreserved
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            Boolean ret = list[0].IsStringsPreserved;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];
                if (ret != sheet.IsStringsPreserved)
                {
                    return false;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet item = list[i];
                item.IsStringsPreserved = value;
            }
        }
    }
    #endregion
    #region IsPasswordProtected
    /// <summary>
    /// The group reports itself as not password protected, whatever its member sheets report.
    /// </summary>
    bool ITabSheet.IsPasswordProtected
    {
        get { return false; }
    }


    #endregion

    IComments IWorksheet.Comments
    {
        get { throw new NotSupportedException(); }
    }

    #region Item
    IXLSRange IWorksheet.this[int iRow, int iColumn]
    {
        get { return null; }
    }
    IXLSRange IWorksheet.this[int iRow1, int iColumn1, int iRow2, int iColumn2]
    {
        get { return null; }
    }
    IXLSRange IWorksheet.this[string name]
    {
        get
        {
            return null;
        }
    }
    public IXLSRange this[string tableName, bool header]
    {
        get
        {
            return null;
        }
    }
    #endregion
    #region HyperLinks

    IHyperLinks IWorksheet.HyperLinks
    {
        get { throw new NotSupportedException(); }
    }

    #endregion HyperLinks

    #region Mellario property
    internal IXLSRange[] GetRangeArray()
    {
        throw new NotSupportedException();
    }
    public IWorksheetCustomProperties GetCustomProperties()
    {
        throw new NotSupportedException();
    }
    /// <summary>
    /// Creates the reserved range on first use through InitReservedRange and returns the same
    /// instance from then on.
    /// </summary>
    public IMigrantRange GetMigrantRange()
    {
        if (m_reservedRange == null)
        {
            InitReservedRange();
        }
        return m_reservedRange;
    }

    /// <summary>
    /// Unlike the other shared-flag getters, this one checks for an empty group and returns false
    /// there instead of indexing list[0]. Otherwise it returns the first sheet's flag when all
    /// sheets agree, and false on any difference. The setter enables or disables the range cache on
    /// every member.
    /// </summary>
    bool IWorksheet.UseRangesCache
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            if (list.Count == 0)
            {
                return false;
            }

            bool value = list[0].UseRangesCache;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];

                if (value != sheet.UseRangesCache)
                {
                    return false;
                }
            }

            return value;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                IWorksheet sheet = list[i];

                sheet.UseRangesCache = value;
            }
        }
    }

    #endregion

    #endregion

    #region ITabSheet

    #region Protection
    /// <summary>
    /// Not available for a group; reading it throws NotSupportedException with Signs.DoubleQuotes
    /// as the message.
    /// </summary>
    SheetProtectionType ITabSheet.Protection
    {
        get { throw new NotSupportedException(Signs.DoubleQuotes); }
    }
    #endregion
    #region ProtectContents
    bool ITabSheet.ProtectContents
    {
        get { throw new NotSupportedException(Signs.DoubleQuotes); }
    }
    #endregion

    #endregion

    #region TopVisibleRow
    int IWorksheet.TopVisibleRow
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region LeftVisibleColumn
    int IWorksheet.LeftVisibleColumn
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region AllocatedRangeIncludesFormatting
    bool IWorksheet.AllocatedRangeIncludesFormatting
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
    #endregion
    #region Pivot Tables
    MellaRio.Collections.PivotTablesCollection IWorksheet.PivotTables 
    {
        get { throw new NotSupportedException(); }
    }
    #endregion
    #region ListObjects
    IListObjects IWorksheet.ListObjects
    {
        get { throw new NotSupportedException(); }
    }
    #endregion
    #region OleObjects
    IOleObjects IWorksheet.OleObjects
    {
        get { throw new NotSupportedException(); }
    }
    #endregion

    #endregion

    #region public methods
    #region Activate()
    /// <summary>
    /// activate the worksheet
    /// </summary>
    public void Activate()
    {
        throw new NotSupportedException();
    }
    #endregion
    #region CopyToClipboard
    /// <summary>
    /// copy sheet to clipboard
    /// </summary>
    public void CopyToClipboard()
    {
        throw new NotSupportedException();
    }
    #endregion
    #region Clear()
    /// <summary>
    /// Clears every worksheet of the group.
    /// </summary>
    void IWorksheet.Clear()
    {
        // Clears each member sheet through IWorksheet.Clear and keeps every sheet in the group.
        // The unqualified Clear() calls in ReplaceWith and Remove resolve to the collection's own
        // Clear, not to this explicit implementation.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Clear();
        }
    }
    #endregion

    #region ClearData
    /// <summary>
    /// Clears the data of every worksheet of the group.
    /// </summary>
    public void ClearData()
    {
        // Clears the data of each member sheet and keeps membership unchanged.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.ClearData();
        }
    }
    #endregion

    #region CheckExistence(int iRow, int iColumn)
    /// <summary>
    /// Returns true only if the cell exists on every member. If it is missing on all of them, or on
    /// only some, the result is false. Example: present on sheets 1 and 2 but not on 3 gives false.
    /// An empty group makes list[0] throw.
    /// </summary>
    public Boolean CheckExistence(int iRow, int iColumn)
    {
        IList<IWorksheet> list = InnerList;
        Boolean ret = list[0].CheckExistence(iRow, iColumn);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            IWorksheet sheet = list[i];
            if (ret != sheet.CheckExistence(iRow, iColumn))
            {
                return false;
            }
        }
        return ret;
    }
    #endregion
    #region CreateNamedRanges(string strText, string strRange, bool bIgnoreBlank)
    /// <summary>
    /// Create named ranges with letter text
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="strRange"></param>
    /// <param name="bIgnoreBlank"></param>
    public void CreateNamedRanges(string strText, string strRange, bool bIgnoreBlank)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region GetRanges()
    /// <summary>
    /// create a group range
    /// </summary>
    /// <returns>a group range</returns>
    public IXLSRanges GetRanges()
    {
        return null;
    }
    #endregion
    #region CreatMarkerDesigner
    public IMarkersDesigner CreatMarkerDesigner()
    {
        throw new NotSupportedException();
    }
    #endregion
    #region IsColumnVisible(int columnIndex)
    /// <summary>
    /// Checks whether the column at the given index is visible in all worksheets.
    /// </summary>
    /// <param name="columnIndex">A column index</param>
    /// <returns>true if the column is visible, otherwise false</returns>
    public bool IsColumnVisible(int columnIndex)
    {
        // True only when the column is visible on every sheet. False covers both hidden on all and
        // hidden on only some. Example: column 3 hidden on the second of two sheets gives false.
        IList<IWorksheet> list = InnerList;
        Boolean ret = list[0].IsColumnVisible(columnIndex);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            IWorksheet sheet = list[i];
            if (ret != sheet.IsColumnVisible(columnIndex))
            {
                return false;
            }
        }
        return ret;
    }
    #endregion
    #region ShowColumnOnAll(int columnIndex, bool isVisible)
    /// <summary>
    /// Makes the columns at the given index visible or hidden in the worksheets.
    /// </summary>
    /// <param name="columnIndex">A column index</param>
    /// <param name="isVisible">true</param>
    public void ShowColumnOnAll(int columnIndex, bool isVisible)
    {
        // Each member is cast to XlsWorksheet to reach ShowColumn, so a member of another type
        // throws InvalidCastException partway through. Sheets already visited keep their change.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).ShowColumn(columnIndex, isVisible);
        }
    }
    #endregion

    #region SetColumnWidthInPixels(int columnIndex, int pixelWidth)
    /// <summary>
    /// Sets the column width in pixels. 
    /// </summary>
    /// <param name="columnIndex">A column index</param>
    /// <param name="pixelWidth">The width of the column in pixels.</param>
    public void SetColumnWidthInPixels(int columnIndex, int pixelWidth)
    {
        // The foreach with an explicit XlsWorksheet element type casts each member. A member of
        // another type therefore throws InvalidCastException, and the sheets before it keep the
        // new width.
        foreach (XlsWorksheet worksheet in InnerList)
        {
            worksheet.SetColumnWidthInPixels(columnIndex, pixelWidth);
        }
    }

    /// <summary>
    /// Sets the column width in pixels. 
    /// </summary>
    /// <param name="columnIndex">A column index</param>
    /// <param name="pixelWidth">The width of the column in pixels.</param>
    /// <param name="DPI">The resolution of scale</param>
    public void SetColumnWidthInPixels(int columnIndex, int pixelWidth, int DPI)
    {
        // Same per-sheet width change, with the DPI value passed on unchanged to each
        // XlsWorksheet.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).SetColumnWidthInPixels(columnIndex, pixelWidth, DPI);
        }
    }
    #endregion

    #region IsRowVisible(int rowIndex)
    /// <summary>
    /// Checks whether the row at the given index is visible in all worksheets.
    /// </summary>
    /// <param name="rowIndex">A row index</param>
    /// <returns>true if the row is visible, otherwise false</returns>
    public bool IsRowVisible(int rowIndex)
    {
        // Same rule as IsColumnVisible for rows: true only when the row is visible on all members,
        // and false when hidden on all or on some.
        IList<IWorksheet> list = InnerList;
        Boolean ret = list[0].IsRowVisible(rowIndex);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            IWorksheet sheet = list[i];
            if (ret != sheet.IsRowVisible(rowIndex))
            {
                return false;
            }
        }
        return ret;
    }
    #endregion
    #region ShowRow(int rowIndex, bool isVisible)
    /// <summary>
    /// Makes the rows at the given index visible or hidden in the worksheets.
    /// </summary>
    /// <param name="rowIndex">A row index</param>
    /// <param name="isVisible">true</param>
    public void ShowRow(int rowIndex, bool isVisible)
    {
        // Uses an as cast. A member that is not an XlsWorksheet becomes null, and the ShowRow call
        // then throws NullReferenceException instead of InvalidCastException.
        IList<IWorksheet> list = InnerList;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];

            (item as XlsWorksheet).ShowRow(rowIndex, isVisible);
        }
    }
    #endregion

    #region InsertRowOnAll(int iRow)
    /// <summary>
    /// inserts and formats a new row in worksheet.
    /// </summary>
    /// <param name="iRow">inser row</param>
    public void InsertRowOnAll(int iRow)
    {
        // Inserts one row at iRow on each sheet, so the sheets stay row-aligned. Each member must
        // be an XlsWorksheet.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertRow(iRow);
        }
    }
    #endregion
    #region InsertRowRangeOnAll(int iRow, int iRowCount)
    /// <summary>
    /// Inserts iRowCount rows starting at iRow on every member. Example: iRow 5 with count 3
    /// inserts three new rows at row 5 on each sheet.
    /// </summary>
    public void InsertRowRangeOnAll(int iRow, int iRowCount)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertRow(iRow, iRowCount);
        }
    }
    #endregion
    #region InsertRowWithOptionsOnAll(int iRow, int iRowCount, InsertOptionsType formatType)
    /// <summary>
    /// Like InsertRowRangeOnAll, but formatType is passed on so each sheet decides how the new rows
    /// take their formatting.
    /// </summary>
    public void InsertRowWithOptionsOnAll(int iRow, int iRowCount, InsertOptionsType formatType)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertRow(iRow, iRowCount, formatType);
        }
    }
    #endregion

    #region InsertColumn(int iColumn)
    /// <summary>
    /// Insert a empty column
    /// </summary>
    /// <param name="iColumn">insert column index</param>
    public void InsertColumn(int iColumn)
    {
        // Inserts one empty column at iColumn on every member, through the XlsWorksheet cast.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertColumn(iColumn);
        }
    }
    #endregion
    #region InsertColumn(int iColumn, int iColumnCount)
    /// <summary>
    /// Insert empty columns
    /// </summary>
    /// <param name="iColumn">insert column index</param>
    /// <param name="iColumnCount">number of columns</param>
    public void InsertColumn(int iColumn, int iColumnCount)
    {
        // Inserts iColumnCount columns at iColumn on each sheet, so the same columns shift on all
        // of them.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertColumn(iColumn, iColumnCount);
        }
    }
    #endregion
    #region InsertColumn(int iColumn, int iColumnCount, InsertOptionsType formatType)
    /// <summary>
    /// Column insert that also passes the InsertOptionsType on to each sheet.
    /// </summary>
    public void InsertColumn(int iColumn, int iColumnCount, InsertOptionsType formatType)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InsertColumn(iColumn, iColumnCount, formatType);
        }
    }
    #endregion
    #region DeleteRow(int iRow)
    /// <summary>
    /// delete the row at iRow
    /// </summary>
    /// <param name="iRow">
    /// row number
    /// </param>
    public void DeleteRow(int iRow)
    {
        // Goes through IWorksheet.DeleteRow, so no cast is needed and any IWorksheet member works.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.DeleteRow(iRow);
        }
    }
    #endregion
    #region DeleteRowRangeOnAll(int iRow, int iRowCount)
    /// <summary>
    /// An as cast to XlsWorksheet, so a member of another type leads to NullReferenceException when
    /// DeleteRow is called on null.
    /// </summary>
    public void DeleteRowRangeOnAll(int iRow, int iRowCount)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            (item as XlsWorksheet).DeleteRow(iRow, iRowCount);
        }
    }
    #endregion
    #region DeleteColumn( int iColumn )
    /// <summary>
    /// delete one column which column number is iColumn.
    /// </summary>
    /// <param name="iColumn">column number</param>
    public void DeleteColumn(int iColumn)
    {
        // Deletes the column through the IWorksheet interface on each member in list order.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.DeleteColumn(iColumn);
        }
    }
    #endregion
    #region DeleteColumnRangeOnAll(int iColumn, int iColumnCount)
    /// <summary>
    /// Deletes iColumnCount columns from iColumn on each member; the cast requires XlsWorksheet
    /// members.
    /// </summary>
    public void DeleteColumnRangeOnAll(int iColumn, int iColumnCount)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).DeleteColumn(iColumn, iColumnCount);
        }
    }
    #endregion

    #region Array
    #region IWorksheet.InsertArray
    /// <summary>
    /// Writes the same array at the same position into every sheet. The return value is what the
    /// last sheet reports, because each earlier result is overwritten, and an empty group returns
    /// 0. Example: three sheets reporting 4, 4, 4 give 4.
    /// </summary>
    public int InsertArray(object[] array, int iFirstRow, int iFirstColumn, bool bVertical)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn, bVertical);
        }
        return ret;
    }
    /// <summary>
    /// String-array variant of the same loop: the last sheet's result is returned, or 0 when there
    /// are no sheets.
    /// </summary>
    int IWorksheet.InsertArray(string[] array, int iFirstRow, int iFirstColumn, bool bVertical)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn, bVertical);
        }
        return ret;
    }
    /// <summary>
    /// Double-array variant; like the others, each member receives the array, and only the final
    /// member's count comes back.
    /// </summary>
    int IWorksheet.InsertArray(double[] array, int iFirstRow, int iFirstColumn, bool bVertical)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn, bVertical);
        }
        return ret;
    }
    /// <summary>
    /// Integer-array variant of the same forwarding loop.
    /// </summary>
    int IWorksheet.InsertArray(int[] array, int iFirstRow, int iFirstColumn, bool bVertical)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn, bVertical);
        }
        return ret;
    }
    /// <summary>
    /// DateTime-array variant; the return value follows the same last-sheet rule.
    /// </summary>
    int IWorksheet.InsertArray(DateTime[] array, int iFirstRow, int iFirstColumn, bool bVertical)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn, bVertical);
        }
        return ret;
    }
    #endregion
    #region InsertArray(object[,] array, int iFirstRow, int iFirstColumn)
    /// <summary>
    /// Two-dimensional variant with no direction flag. Each sheet receives the whole block at the
    /// same top-left cell, and the last sheet's result is returned.
    /// </summary>
    public int InsertArray(object[,] array, int iFirstRow, int iFirstColumn)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertArray(array, iFirstRow, iFirstColumn);
        }
        return ret;

    }
    #endregion
    #endregion

    #region InsertDataColumn(System.Data.DataColumn col, bool bInsertColumnName, int iFirstRow, int iFirstColumn)
    /// <summary>
    /// Inserts one DataColumn into each member at the same place. The result is the last sheet's
    /// return value, or 0 for an empty group.
    /// </summary>
    public int InsertDataColumn(System.Data.DataColumn col, bool bInsertColumnName,
        int iFirstRow, int iFirstColumn)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataColumn(col, bInsertColumnName, iFirstRow, iFirstColumn);
        }
        return ret;
    }
    #endregion

    #region InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName, int iFirstRow, int iFirstColumn)
    /// <summary>
    /// Inserts the same DataTable into every sheet in turn. Only the last sheet's return value is
    /// kept.
    /// </summary>
    public int InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName,
        int iFirstRow, int iFirstColumn)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataTable(dataTable, bInsertColumnName, iFirstRow, iFirstColumn);
        }
        return ret;
    }
    #endregion

    #region InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName, int iFirstRow, int iFirstColumn, bool convertToNumberic)
    /// <summary>
    /// DataTable overload with convertToNumberic passed on unchanged; the last sheet's result is
    /// returned.
    /// </summary>
    public int InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName,
        int iFirstRow, int iFirstColumn, bool convertToNumberic)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataTable(dataTable, bInsertColumnName, iFirstRow, iFirstColumn, convertToNumberic);
        }
        return ret;
    }
    #endregion

    #region InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns)
    /// <summary>
    /// Size-limited DataTable overload: iMaxRows and iMaxColumns go to each sheet as given.
    /// </summary>
    public int InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName,
        int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataTable(dataTable, bInsertColumnName, iFirstRow, iFirstColumn, iMaxRows, iMaxColumns);
        }
        return ret;
    }
    #endregion
    #region InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns, bool convertToNumberic)
    /// <summary>
    /// This overload calls XlsWorksheet directly through an as cast, so a member of another type
    /// ends in NullReferenceException.
    /// </summary>
    public int InsertDataTable(System.Data.DataTable dataTable, bool bInsertColumnName,
        int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns, bool convertToNumberic)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = (item as XlsWorksheet).InsertDataTable(dataTable, bInsertColumnName, iFirstRow, iFirstColumn, iMaxRows, iMaxColumns, convertToNumberic);
        }
        return ret;
    }
    #endregion

    #region InsertDataView(DataView dataView, bool bInsertColumnName, int iFirstRow, int iFirstColumn)
    /// <summary>
    /// Inserts the DataView into each member and returns the last sheet's result, or 0 when the
    /// group is empty.
    /// </summary>
    public int InsertDataView(DataView dataView,
        bool bInsertColumnName, int iFirstRow, int iFirstColumn)
    {
        List<IWorksheet> list = InnerList;
        Int32 ret = 0;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataView(dataView, bInsertColumnName, iFirstRow, iFirstColumn);
        }
        return ret;
    }
    #endregion
    #region InsertDataView(DataView dataView, bool bInsertColumnName, int iFirstRow, int iFirstColumn, bool convertToNumberic)
    /// <summary>
    /// DataView overload with convertToNumberic forwarded to each sheet.
    /// </summary>
    public int InsertDataView(DataView dataView,
        bool bInsertColumnName, int iFirstRow, int iFirstColumn, bool convertToNumberic)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataView(dataView, bInsertColumnName, iFirstRow, iFirstColumn, convertToNumberic);
        }
        return ret;
    }
    #endregion
    #region InsertDataView(DataView dataView,bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns)
    /// <summary>
    /// DataView overload with row and column limits forwarded unchanged.
    /// </summary>
    public int InsertDataView(DataView dataView,
          bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataView(dataView, bInsertColumnName, iFirstRow, iFirstColumn, iMaxRows, iMaxColumns);
        }
        return ret;
    }
    #endregion

    #region InsertDataView(DataView dataView, bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns, bool convertToNumberic)
    /// <summary>
    /// Full DataView overload; same loop, and the last sheet's result is returned.
    /// </summary>
    public int InsertDataView(DataView dataView,
          bool bInsertColumnName, int iFirstRow, int iFirstColumn, int iMaxRows, int iMaxColumns, bool convertToNumberic)
    {
        Int32 ret = 0;
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ret = item.InsertDataView(dataView, bInsertColumnName, iFirstRow, iFirstColumn, iMaxRows, iMaxColumns, convertToNumberic);
        }
        return ret;
    }
    #endregion

    #region RemovePanes
    public void RemovePanes()
    {
        throw new NotSupportedException();
    }
    #endregion
    #region SetPaneSplit
    public void SetPaneSplit(string type)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region Protect(string strPassword, SheetProtectionType protectionType)
    public void Protect(string strPassword, SheetProtectionType protectionType)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region ProtectContent(string strPassword)
    public void ProtectContent(string strPassword)
    {
        throw new NotSupportedException();
    }
    #endregion

    public IXLSRange Intersect(IXLSRange iRange1, IXLSRange iRange2)
    {
        return null;
    }
    public IXLSRange UnionRanges(IXLSRange iRange1, IXLSRange iRange2)
    {
        return null;
    }

    #region AutoFitRow(int iRow)
    /// <summary>
    /// Indicate the row autofit.
    /// </summary>
    /// <param name="iRow"></param>
    public void AutoFitRow(int iRow)
    {
        // Auto-fits row iRow separately on every sheet. Each sheet sizes the row from its own
        // contents, so the heights may still differ afterwards.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.AutoFitRow(iRow);
        }
    }

    #endregion
    #region AutoFitColumn( int icolumn )
    /// <summary>
    /// Indicate the column autofit.
    /// </summary>
    /// <param name="icolumn"></param>
    public void AutoFitColumn(int icolumn)
    {
        // Auto-fits column icolumn on each sheet independently, so each sheet's resulting width
        // depends on its own cells.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.AutoFitColumn(icolumn);
        }
    }
    #endregion

    #region Replace(string oldValue, string newValue)
    /// <summary>
    /// replace value in the worksheet.
    /// </summary>
    /// <param name="oldValue">
    /// old value.
    /// </param>
    /// <param name="newValue">
    /// new value.
    /// </param>
    public void Replace(string oldValue, string newValue)
    {
        // Replaces oldValue with newValue on every member sheet in list order.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue);
        }
    }
    #endregion
    #region Replace(string oldValue, double newValue)
    /// <summary>
    /// Replacement with a number, forwarded to each sheet.
    /// </summary>
    void IWorksheet.Replace(string oldValue, double newValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue);
        }
    }
    #endregion
    #region Replace(string oldValue, DateTime newValue)
    /// <summary>
    /// Replacement with a date, forwarded to each sheet.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DateTime newValue)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue);
        }
    }
    #endregion
    #region Replace(string oldValue, string[] newValue)
    /// <summary>
    /// replace value in the worksheet.
    /// </summary>
    /// <param name="oldValue">
    /// old value.
    /// </param>
    /// <param name="newValue">
    /// new value array.
    /// </param>
    /// <param name="vertical">
    /// whether the values are placed vertically.
    /// </param>
    public void Replace(string oldValue, string[] newValue, bool vertical)
    {
        // Array replacement; vertical is passed on so that every sheet lays out the values the
        // same way.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, vertical);
        }
    }

    /// <summary>
    /// Integer-array replacement, forwarded with the same vertical flag.
    /// </summary>
    void IWorksheet.Replace(string oldValue, int[] newValue, bool vertical)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, vertical);
        }
    }
    /// <summary>
    /// Double-array replacement, forwarded to each sheet.
    /// </summary>
    void IWorksheet.Replace(string oldValue, double[] newValue, bool vertical)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, vertical);
        }
    }
    /// <summary>
    /// DataTable replacement; bInsertColumnNames decides on each sheet whether header names are
    /// written.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DataTable newValue, bool bInsertColumnNames)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, bInsertColumnNames);
        }
    }
    /// <summary>
    /// DataColumn replacement, forwarded with bInsertColumnNames.
    /// </summary>
    void IWorksheet.Replace(string oldValue, DataColumn newValue, bool bInsertColumnNames)
    {
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Replace(oldValue, newValue, bInsertColumnNames);
        }
    }
    #endregion

    #region Remove()
    /// <summary>
    /// Remove worksheet
    /// </summary>
    public void Remove()
    {
        // Calls Remove on each member, then empties the group's own list so that it no longer
        // refers to those sheets. The loop bound is taken from Count before the first Remove call.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.Remove();
        }

        Clear();


    }

    #endregion
    #region MoveWorksheet(int index)
    /// <summary>
    /// Moves worksheet in this collection.
    /// </summary>
    /// <param name="index">Index of the item in this collection to be moved.</param>
    public void MoveWorksheet(int index)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region Method IWorksheet
    #region ColumnWidthToPixels
    /// <summary>
    /// Converts column width value (in characters) to pixels. 
    /// </summary>
    /// <param name="width">Value from the column width header.</param>
    /// <returns>Width in pixels.</returns>
    public int ColumnWidthToPixels(double width)
    {
        // The conversion uses only the first member, so the result reflects that sheet's settings.
        // The group must hold at least one sheet.
        return ((IWorksheet)(List[0])).ColumnWidthToPixels(width);
    }
    #endregion
    #region PixelsToColumnWidth
    /// <summary>
    /// PixelsToColumnWidth
    /// </summary>
    /// <param name="widthInPixels">double</param> 
    /// <returns>Width.</returns>
    public double PixelsToColumnWidth(double widthInPixels)
    {
        // Reverse conversion, also taken from the first member only.
        return ((IWorksheet)(List[0])).PixelsToColumnWidth(widthInPixels);
    }
    #endregion
    #region SetColumnWidthOnAll
    /// <summary>
    /// Changes column width.
    /// </summary>
    /// <param name="icolumn">index of column which width will be changed.</param>
    /// <param name="width">Set width.</param>
    public void SetColumnWidthOnAll(int icolumn, double width)
    {
        // Sets the width of column icolumn on every member through XlsWorksheet.SetColumnWidth.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).SetColumnWidth(icolumn, width);
        }
    }
    #endregion
    #region SetRowHeightForAll
    /// <summary>
    /// Changes row height.
    /// </summary>
    /// <param name="irow">index of the row which height will be changed.</param>
    /// <param name="height">Set height.</param>
    public void SetRowHeightForAll(int irow, double height)
    {
        // Uses XlsWorksheet.InnerSetRowHeight on each member, so each one must be an XlsWorksheet.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).InnerSetRowHeight(irow, height);
        }
    }
    #endregion

    #region SetRowHeightPixels(int irow, double pixelHeight)
    /// <summary>
    /// Changes row height.
    /// </summary>
    /// <param name="iRow">index of the row which height will be changed.</param>
    /// <param name="pixelHeight">Pixel height.</param>
    public void SetRowHeightPixels(int iRow, double pixelHeight)
    {
        // Sets the row height in pixels on every member sheet.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).SetRowHeightInPixels(iRow, pixelHeight);
        }
    }
    #endregion
    #region SetRowHeightPixels(int firstRow, int lastRow, double pixelHeight)
    /// <summary>
    /// Changes row height.
    /// </summary>
    /// <param name="firstRow">first row argument.</param>
    /// <param name="lastRow">second row argument.</param>
    /// <param name="pixelHeight">Pixel height.</param>
    public void SetRowHeightPixels(int firstRow, int lastRow, double pixelHeight)
    {
        // Applies one pixel height to rows firstRow through lastRow on each sheet.
        IList<IWorksheet> list = InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            ((XlsWorksheet)item).SetRowHeightInPixels(firstRow, lastRow, pixelHeight);
        }
    }
    #endregion
    #region GetColumnWidthPixels
    /// <summary>
    /// Get pixels number from column width value.
    /// </summary>
    /// <param name="iColumn">The column number</param>
    /// <returns>pixel number</returns>
    public int GetColumnWidthPixels(int iColumn)
    {
        // Returns the shared pixel width of column iColumn, or int.MinValue as soon as any sheet
        // differs from the first. Example: 64, 64, 64 gives 64, and 64, 80 gives int.MinValue. The
        // first value is held as a double and cast back to int at the end. An empty group makes
        // list[0] throw.
        List<IWorksheet> list = this.InnerList;
        double value = ((XlsWorksheet)list[0]).GetColumnWidthPixels(iColumn);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            XlsWorksheet sheet = (XlsWorksheet)list[i];
            int sheetWidth = sheet.GetColumnWidthPixels(iColumn);
            if (value == sheetWidth)
            {
                value = sheetWidth;
            }
            else
            {
                return int.MinValue;
            }
        }
        return (int)value;
    }
    #endregion
    #region GetColumnWidthValue
    /// <summary>
    /// Get value from column width value.
    /// </summary>
    /// <param name="iColumn">The column number</param>
    /// <returns>column width</returns>
    public double GetColumnWidthValue(int iColumn)
    {
        // Returns the shared column width, or double.NaN when any sheet differs. Example: 8.43 and
        // 8.43 give 8.43, while 8.43 and 10 give NaN. Callers must test the result with
        // double.IsNaN, because NaN never compares equal.
        IList<IWorksheet> list = this.InnerList;
        double value = ((XlsWorksheet)list[0]).GetColumnWidth(iColumn);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            XlsWorksheet sheet = (XlsWorksheet)list[i];
            double sheetWidth = sheet.GetColumnWidth(iColumn);
            if (value == sheetWidth)
            {
                value = sheetWidth;
            }
            else
            {
                return double.NaN;
            }
        }
        return value;
    }
    #endregion

    #region GetRowHeightPixels
    /// <summary>
    /// Get pixels number from row height value.
    /// </summary>
    /// <param name="row">The row number</param>
    /// <returns>pixel number</returns>
    public int GetRowHeightPixels(int row)
    {
        // Shared row height in pixels, or int.MinValue when members differ. Each member is cast to
        // XlsWorksheet, and an empty group makes list[0] throw.
        List<IWorksheet> list = this.InnerList;
        int value = ((XlsWorksheet)list[0]).GetRowHeightPixels(row);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            XlsWorksheet sheet = (XlsWorksheet)list[i];
            int sheetWidth = sheet.GetRowHeightPixels(row);
            if (value == sheetWidth)
            {
                value = sheetWidth;
            }
            else
            {
                return int.MinValue;
            }
        }
        return value;
    }
    #endregion
    #region GetRowHeightValue
    /// <summary>
    /// Gets the row height.
    /// </summary>
    /// <param name="iRow">The row number</param>
    /// <returns>Row height.</returns>
    public double GetRowHeightValue(int iRow)
    {
        // Shared row height, or double.NaN on the first mismatch. Example: 15 and 15 give 15,
        // while 15 and 20 give NaN.
        List<IWorksheet> list = this.InnerList;
        double value = ((XlsWorksheet)list[0]).GetRowHeight(iRow);
        for (int i = 1, count = list.Count; i < count; i++)
        {
            IWorksheet sheet = list[i];
            double sheetWidth = ((XlsWorksheet)sheet).GetRowHeight(iRow);
            if (value == sheetWidth)
            {
                value = sheetWidth;
            }
            else
            {
                return double.NaN;
            }
        }
        return value;
    }
    #endregion

    #region FindString( string value, FindType flags )
    /// <summary>
    /// Finds first matching cell by string value.
    /// </summary>
    /// <param name="value">Value which should be found.</param>
    /// <param name="flags">Search flags</param>
    /// <returns>Found range</returns>
    public IXLSRange FindString(string value, FindType flags)
    {
        // Searching is not offered on a group: this and the other Find members below throw
        // NotSupportedException.
        throw new NotSupportedException();
    }
    #endregion
    #region FindNumber( double value, FindType flags )
    /// <summary>
    /// Finds first matching cell by number value.
    /// </summary>
    /// <param name="value">Value which should be found.</param>
    /// <param name="flags">Search flags</param>
    /// <returns>Found range</returns>
    public IXLSRange FindNumber(double value, FindType flags)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindByBoolean(bool flags)
    public IXLSRange FindByBoolean(bool flags)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindDate( DateTime value )
    /// <summary>
    /// Find DateTime.
    /// </summary>
    /// <param name="value">Date value</param>
    /// <returns></returns>
    public IXLSRange FindDate(DateTime value)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindTime( TimeSpan value )
    /// <summary>
    /// Find TimeSpan.
    /// </summary>
    /// <param name="value">Time value</param>
    /// <returns></returns>
    public IXLSRange FindTime(TimeSpan value)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindAllByText( string value, FindType flags )
    /// <summary>
    /// Find all cells by string value.
    /// </summary>
    /// <param name="value">String value</param>
    /// <param name="flags">Search flags</param>
    /// <returns></returns>
    public IXLSRange[] FindAllByText(string value, FindType flags)
    {
        throw new NotSupportedException();

    }
    #endregion
    #region FindAllByNumber( double value, FindType flags )
    /// <summary>
    /// Find all cells by number value.
    /// </summary>
    /// <param name="value">Number value</param>
    /// <param name="flags">Search flags</param>
    /// <returns></returns>
    public IXLSRange[] FindAllByNumber(double value, FindType flags)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindAllBool( bool flags )
    /// <summary>
    /// Find all cells by boolean value.
    /// </summary>
    /// <param name="flags">Boolean value</param>
    /// <returns></returns>
    public IXLSRange[] FindAllBool(bool flags)
    {
        throw new NotSupportedException();
    }
    #endregion
    #region FindAllByDate( DateTime value )
    /// <summary>
    /// Find DateTime.
    /// </summary>
    /// <param name="value">Date value</param>
    /// <returns></returns>
    public IXLSRange[] FindAllByDate(DateTime value)
    {
        throw new NotSupportedException();

    }
    #endregion
    #region FindAllByTime( TimeSpan value )
    /// <summary>
    /// Find TimeSpan.
    /// </summary>
    /// <param name="value">Time value</param>
    /// <returns></returns>
    public IXLSRange[] FindAllByTime(TimeSpan value)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region SaveToFile
    /// <summary>
    /// Saves the worksheet as text file.
    /// </summary>
    /// <param name="htmlFile">The name of the file.</param>
    /// <param name="strSplitChars">Separator chars.</param>
    public void SaveToFile(string htmlFile, string strSplitChars)
    {
        // Saving a group to text files or streams is not supported; these SaveToFile and
        // SaveToStream overloads throw NotSupportedException.
        throw new NotSupportedException();
    }

    #region SaveToFile(string htmlFile,string strSplitChars,Encoding encoding)
    /// <summary>
    /// Saves the worksheet as text file.
    /// </summary>
    /// <param name="htmlFile">The name of the file.</param>
    /// <param name="strSplitChars">Char</param>
    /// <param name="encoding">Encoding</param>
    public void SaveToFile(string htmlFile, string strSplitChars, Encoding encoding)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Saves the text to the stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="strSplitChars"></param>
    public void SaveToStream(Stream stream, string strSplitChars)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Saves the text to the stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="strSplitChars"></param>
    /// <param name="encoding"></param>
    public void SaveToStream(Stream stream, string strSplitChars, Encoding encoding)
    {
        throw new NotSupportedException();
    }
    #endregion

    #endregion

    #region SetDefaultColumnStyle(int columnIndex, IStyle style)
    /// <summary>
    /// Set default column style.
    /// </summary>
    /// <param name="columnIndex">
    /// Column index
    /// </param>
    /// <param name="style">
    /// Style object
    /// </param>
    public void SetDefaultColumnStyle(int columnIndex, IStyle style)
    {
        // Sets the same default column style on every member sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet sourceItem = list[i];
            sourceItem.SetDefaultColumnStyle(columnIndex, style);
        }
    }
    /// <summary>
    /// Range form: every sheet receives the style for columns beginColumn through endColumn.
    /// </summary>
    public void SetDefaultColumnStyle(int beginColumn, int endColumn, IStyle style)
    {
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet sourceItem = list[i];
            sourceItem.SetDefaultColumnStyle(beginColumn, endColumn, style);
        }
    }


    #endregion

    #region SetDefaultRowStyle(int rowIndex, IStyle style)
    /// <summary>
    /// Set default row style.
    /// </summary>
    /// <param name="rowIndex">
    /// Row index
    /// </param>
    /// <param name="style">
    /// Style object
    /// </param>
    public void SetDefaultRowStyle(int rowIndex, IStyle style)
    {
        // Sets the default style of one row on each member.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetDefaultRowStyle(rowIndex, style);
        }
    }
    /// <summary>
    /// Applies the style to rows beginRow through endRow on every sheet.
    /// </summary>
    public void SetDefaultRowStyle(int beginRow, int endRow, IStyle style)
    {
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet sourceItem = list[i];
            sourceItem.SetDefaultRowStyle(beginRow, endRow, style);
        }
    }
    #endregion

    #region GetDefaultRowStyle
    /// <summary>
    /// Get default row style.
    /// </summary>
    /// <param name="rowIndex">Row index.</param>
    /// <returns>Style object</returns>
    public IStyle GetDefaultRowStyle(int rowIndex)
    {
        return null;
    }
    #endregion

    #region GetDefaultColumnStyle
    /// <summary>
    /// Get default column style.
    /// </summary>
    /// <param name="columnIndex">
    /// Column index.
    /// </param>
    /// <returns>
    /// Style object
    /// </returns>
    public IStyle GetDefaultColumnStyle(int columnIndex)
    {

        return null;

    }
    #endregion

    #region IterateCells(IXLSRange range)
    /// <summary>
    /// Iterates cells.
    /// </summary>
    /// <param name="range">Range.</param>
    public void IterateCells(IXLSRange range)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region ResizeRows
    public void ResizeRows(int firstRow, int lastRow)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region SetValue
    /// <summary>
    /// sets ths value.
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="value">text value</param>
    public void SetValue(int row, int column, String value)
    {
        // Writes the same text to the same cell on every member sheet. SetCaculateValue passes its
        // converted values through here.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetValue(row, column, value);
        }
    }
    #endregion

    #region SetNumber
    /// <summary>
    /// sets number value.
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="value">number value</param>
    public void SetNumber(int row, int column, double value)
    {
        // Writes the number to the cell on each sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetNumber(row, column, value);
        }
    }
    #endregion

    #region SetBoolean
    /// <summary>
    /// sets boolean value
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="value">boolean value</param>
    public void SetBoolean(int row, int column, bool value)
    {
        // Writes the boolean to the cell on each sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetBoolean(row, column, value);
        }
    }
    #endregion

    #region SetText
    /// <summary>
    /// Sets text
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="value">text value</param>
    public void SetText(int row, int column, string value)
    {
        // Writes the text to the cell on every member sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetText(row, column, value);
        }
    }
    #endregion

    #region SetFormula
    /// <summary>
    /// Sets formula.
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="formula">formula</param>
    public void SetFormula(int row, int column, string formula)
    {
        // Puts the same formula text into the cell on every sheet. Each sheet interprets any
        // references in it against its own cells.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetFormula(row, column, formula);
        }
    }
    #endregion

    #region SetError
    /// <summary>
    /// Sets error
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>   
    /// <param name="value">error string description</param>
    public void SetError(int iRow, int iColumn, string value)
    {
        // Writes the same error value to the cell on each sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetError(iRow, iColumn, value);
        }
    }
    #endregion

    #region SetBlank
    /// <summary>
    /// sets blank string
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    public void SetBlank(int iRow, int iColumn)
    {
        // Blanks the cell on each member sheet.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet worksheet = list[i];
            worksheet.SetBlank(iRow, iColumn);
        }
    }
    #endregion

    #region SetFormulaNumberValue(int row, int column, double value)
    /// <summary>
    /// sets cahced formula number value
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <param name="value">number value</param>
    public void SetFormulaNumberValue(int iRow, int iColumn, double value)
    {
        // Stores the cached numeric result of a formula cell on every member.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetFormulaNumberValue(iRow, iColumn, value);
        }
    }
    #endregion

    #region SetFormulaErrorValue(int row, int column, string value)
    /// <summary>
    /// Sets cached formula error value
    /// </summary>
    /// <param name="row">number of row</param>
    /// <param name="column">number of column</param>
    /// <param name="value">error string description</param>
    public void SetFormulaErrorValue(int row, int column, string value)
    {
        // Stores the cached error result on each member.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetFormulaErrorValue(row, column, value);
        }
    }
    #endregion

    #region SetFormulaBoolValue
    /// <summary>
    /// Sets cached formula boolean value
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <param name="value">boolean value</param>
    public void SetFormulaBoolValue(int iRow, int iColumn, bool value)
    {
        // Stores the cached boolean result on each member.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetFormulaBoolValue(iRow, iColumn, value);
        }
    }
    #endregion

    #region SetFormulaStringValue
    /// <summary>
    /// Sets cached formula string value
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <param name="value">Value</param>
    public void SetFormulaStringValue(int iRow, int iColumn, string value)
    {
        // Stores the cached string result on each member.
        IList<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            IWorksheet item = list[i];
            item.SetFormulaStringValue(iRow, iColumn, value);
        }
    }
    #endregion

    #region GetText
    /// <summary>
    /// Gets value text
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>value string</returns>
    public string GetText(int iRow, int iColumn)
    {
        // Cell reads are not supported on a group: this and the other Get members below throw
        // NotSupportedException.
        throw new NotSupportedException();
    }
    #endregion

    #region GetNumber
    /// <summary>
    /// Gets number value
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>number value</returns>
    public double GetNumber(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetFormula
    /// <summary>
    /// Gets formula
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <param name="showApostrophe">returns apostrophe or not</param>
    /// <returns>formula string</returns> 
    public string GetFormula(int iRow, int iColumn, bool showApostrophe)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetError
    /// <summary>
    /// Gets error value
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>value string</returns>
    public string GetError(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetBoolean
    /// <summary>
    /// Gets boolean value.
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>boolean value</returns>
    public bool GetBoolean(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetFormulaStringValue
    /// <summary>
    /// Gets cached formula string value.
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>cached formula string value</returns>
    public string GetFormulaStringValue(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetFormulaNumberValue
    /// <summary>
    /// Gets cached formula number value.
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>cached formula number value</returns>
    public double GetFormulaNumberValue(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetFormulaErrorValue
    /// <summary>
    /// Gets cached formula error value.
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>cached formula error value</returns>
    public string GetFormulaErrorValue(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region GetFormulaBoolValue
    /// <summary>
    /// Gets cached formula boolean value.
    /// </summary>
    /// <param name="iRow">number of row</param>
    /// <param name="iColumn">number of column</param>
    /// <returns>cached formula boolean value</returns>
    public bool GetFormulaBoolValue(int iRow, int iColumn)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region HasAnyFreezePanes
    /// <summary>
    /// Returns true only if every member has frozen panes. The first sheet without them returns
    /// false, and an empty group returns true. Each member is cast to XlsWorksheet to read
    /// IsFreezePanes.
    /// </summary>
    public bool HasAnyFreezePanes()
    {
        List<IWorksheet> list = this.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            XlsWorksheet sheet = (XlsWorksheet)list[i];
            if (!sheet.IsFreezePanes)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    public IXLSRange GetActiveRange()
    {
        throw new NotSupportedException(Signs.DoubleQuotes);
    }

    #region SaveToImage

    /// <summary>
    /// Makes the image with image type of the detail range on the sheet
    /// </summary>
    /// <param name="firstRow">the first row of the range</param>
    /// <param name="firstColumn">the first column</param>
    /// <param name="lastRow">the last row</param>
    /// <param name="lastColumn">the last column</param>
    /// <returns>the result image</returns>
    public System.Drawing.Image SaveToImage(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        throw new NotSupportedException();
    }

    public System.Drawing.Image SaveToImage(System.IO.Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn,
        ImageType imageType)
    {
        throw new NotSupportedException();
    }

    System.Drawing.Image IWorksheet.SaveToImage(System.IO.Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn,
        System.Drawing.Imaging.EmfType emfType)
    {
        throw new NotSupportedException();
    }

    public System.Drawing.Image SaveToImage(System.IO.Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn,
        ImageType imageType, System.Drawing.Imaging.EmfType emfType)
    {
        throw new NotSupportedException();
    }


    #endregion

    #region TabKnownColor
    /// <summary>
    /// The getter returns the shared known tab color, or ExcelColors.None when any sheet's color
    /// differs from the first. The setter gives every sheet the same known color.
    /// </summary>
    ExcelColors ITabSheet.TabKnownColor
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            ExcelColors ret = list[0].TabKnownColor;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                ITabSheet sheet = list[i];
                if (ret != sheet.TabKnownColor)
                {
                    return ExcelColors.None;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                ITabSheet item = list[i];
                item.TabKnownColor = value;
            }
        }
    }
    #endregion

    #region TabColor
    System.Drawing.Color ITabSheet.TabColor
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            // Compared with System.Drawing.Color equality, which also compares how each color was
            // defined, so a named color and an identical ARGB value count as different. On any
            // mismatch the getter returns ColorConstants.Empty.
            System.Drawing.Color ret = list[0].TabColor;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                ITabSheet sheet = list[i];
                if (ret != sheet.TabColor)
                {
                    return ColorConstants.Empty;
                }
            }
            return ret;
        }
        set
        {
        }
    }
    #endregion

    #region Shapes
    public IChartShapes GetCharts()
    {
        throw new NotSupportedException();
    }
    IPictures ITabSheet.Pictures
    {
        get { throw new NotSupportedException(); }
    }
    public IShapes GetShapes()
    {
        throw new NotSupportedException();
    }
    #endregion

    #region Select
    public void Select()
    {
    }
    public void Unselect()
    {
    }
    #endregion

    #endregion

    #region IsRightToLeft
    /// <summary>
    /// The getter is true only when every member is right-to-left, and false when none are or the
    /// sheets disagree. The setter writes the direction to each sheet.
    /// </summary>
    bool ITabSheet.IsRightToLeft
    {
        get
        {
            IList<IWorksheet> list = InnerList;
            Boolean ret = list[0].IsRightToLeft;
            for (int i = 1, count = list.Count; i < count; i++)
            {
                ITabSheet sheet = list[i];
                if (ret != sheet.IsRightToLeft)
                {
                    return false;
                }
            }
            return ret;
        }
        set
        {
            IList<IWorksheet> list = InnerList;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                ITabSheet item = list[i];
                item.IsRightToLeft = value;
            }
        }
    }
    #endregion
    #region IsSelected
    /// <summary>
    /// The group always reports itself as selected.
    /// </summary>
    bool ITabSheet.IsSelected
    {
        get
        {
            return true;
        }
    }
    #endregion
    #region TextBoxes
    ITextBoxes ITabSheet.TextBoxes
    {
        get { throw new NotSupportedException(); }
    }
    #endregion
    #region CheckBoxes
    ICheckBoxes ITabSheet.CheckBoxes
    {
        get { throw new NotSupportedException(); }
    }
    #endregion
    #region RadioButtons
    IRadioButtons ITabSheet.RadioButtons
    {
        get { throw new NotSupportedException(); }

    }
    #endregion
    #region ComboBoxes
    IComboBoxes ITabSheet.ComboBoxes
    {
        get { throw new NotSupportedException(); }
    }
    #endregion
    #endregion

    #region Event
    /// <summary>
    /// Runs for a sheet joining the group. It selects that sheet's tab and records the group size
    /// as the workbook window's selected-tab count. When Count is 1, the sheet's RealIndex also
    /// becomes the active tab. Example: the first sheet added sets a count of 1 and makes itself
    /// active; a third one sets 3 and leaves the active tab alone. Count is narrowed to ushort.
    /// </summary>
    private void WhenSheetAdded(
        object sender, CollectionChangeEventArgs<IWorksheet> e)
    {
        // An as cast: a value that is not an XlsWorksheetBase becomes null, and SelectTab then
        // throws NullReferenceException.
        XlsWorksheetBase ws = e.Value as XlsWorksheetBase;
        ws.SelectTab();
        m_book.WindowOne.SetSelectedTabCount((ushort)Count);
        if (Count == 1)
        {
            m_book.WindowOne.SetActiveTab((ushort)ws.RealIndex);
        }
    }
    /// <summary>
    /// Refuses to remove the only remaining sheet by throwing ApplicationException when Count is 1.
    /// Otherwise it unselects the sheet that is leaving. RemoveFromGroup applies the same limit
    /// through its own Count &gt; 1 check.
    /// </summary>
    private void WhenSheetRemoving(
        object sender, CollectionChangeEventArgs<IWorksheet> e)
    {
        if (Count == 1)
        {
            throw new ApplicationException(Signs.DoubleQuotes);
        }
        ITabSheet item = e.Value;
        item.Unselect();
    }
    /// <summary>
    /// Unselects every member, passing false to Unselect, and sets the window's selected-tab count
    /// to 0. The sheets stay in the list; only their selection state is reset.
    /// </summary>
    private void UpdateSheetSelection()
    {
        for (int i = 0, count = Count; i < count; i++)
        {
            XlsWorksheetBase item = List[i] as XlsWorksheetBase;
            item.Unselect(false);
        }
        m_book.WindowOne.SetSelectedTabCount((ushort)0);
    }
    #endregion

    #region Range flags
    /// <summary>
    /// Range flags are not tracked for a group; this getter and the setter below throw Exception
    /// with Signs.DoubleQuotes as the message.
    /// </summary>
    internal bool? GetRangeFlag(SheetRange range)
    {
        throw new Exception(Signs.DoubleQuotes);
    }
    internal void SetRangeFlag(SheetRange range, bool? value)
    {
        throw new Exception(Signs.DoubleQuotes);
    }
    #endregion
}
