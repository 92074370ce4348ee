internal partial class WorksheetRecord
{
    /// <summary>
    /// Sheet name used for uniqueness checks and caption matching; RenameSheet validates it, while
    /// SetDisplayName writes it directly.
    /// </summary>
    private string name = "";
    private Workbook2 cellTable;
    /// <summary>
    /// Created lazily by GetActiveRange or ResizeRange. ClearActiveRange and ResetActiveRange set
    /// it back to null, and RebuildCells calls one of them when the range lies past row 65535 or
    /// column 255.
    /// </summary>
    private RangeCursor activeRange = null;
    /// <summary>
    /// Null until GetStyle or an edit-mode method creates it; SetName can discard it again, and
    /// IsStyleUnused treats null as in use.
    /// </summary>
    private CellStyle2 style = null;
    private int offset;
    /// <summary>
    /// Sheet kind; GetRenderPlanSource looks for ReadState.Chart to choose the chart metrics of the
    /// first view.
    /// </summary>
    private ReadState visibility = ReadState.Worksheet;
    internal int ZoomLevel = 1;
    private RowCollection rows;
    private CellCollection3 columns;
    internal ShapeCollection Shapes = null;
    internal Workbook3 Drawings = null;
    /// <summary>
    /// Display bit field read by the Is/Set pairs below. 182 is 128+32+16+4+2, so a new sheet
    /// starts with headers, formulas, locked and tab-selected on, grid and protection off, and
    /// scrollable, because bit 256 is clear.
    /// </summary>
    private ushort flags = 182;
    private RowSet validations = null;
    private EntryList pivots = null;
    private FilterCollection filters = null;
    private CommentCollection comments = null;
    private MergeCollection merges = null;
    /// <summary>
    /// Index of this sheet in the shared collection; the constructors set it to the collection's
    /// count, so it matches the position this sheet takes when appended next.
    /// </summary>
    private int itemCount;
    private ColorGroup sheetViews;
    private System.Collections.ArrayList pendingList = null;
    private CalcEngine calcEngine = null;
    /// <summary>
    /// Second bit field; 1217 is 1024+128+64+1, so bits 16384 (print enabled) and 8192 (fit to
    /// page) start clear.
    /// </summary>
    internal short FlagBits = 1217;
    /// <summary>
    /// 0, 1 or 2, mapped by GetPaneState to Visible, Hidden and VeryHidden; IsAutoLocked is true
    /// only for 0.
    /// </summary>
    private byte visibilityState = 0;
    private System.Collections.ArrayList conditionalFormats = null;
    private ProtectionSettings protection = null;
    internal ThemeInfo Theme;
    /// <summary>
    /// Null until SetSelections or SetFormulaText; each element is cast to RowRecord, which holds a
    /// list of CellRange4 ranges and an active index.
    /// </summary>
    private RangeList selections = null;
    private CellList sorter = null;
    private RangeNodeCollection sheetBands;
    private OutlineSettings sheetOutline;
    internal ViewCollection Views = null;
    private LockState lockState;
    /// <summary>
    /// Added to the active range's offsets in GetLayoutBounds and TryGetSelection; RebuildCells
    /// resets it to 0 if it lies past row 65535.
    /// </summary>
    private int firstRow;
    private int firstColumn;
    /// <summary>
    /// One value per page layout, indexed by GetMarginValue: Normal, PageBreakPreview and
    /// PageLayout, in that order.
    /// </summary>
    private int[] margins = new int[] { 100, 60, 100 };
    private PageLayout3 layout;
    private bool autoRecalc = true;
    internal PropertyBag Palette;
    private string displayName;
    /// <summary>
    /// blocks and rawData are alternative payloads: SetRawData clears blocks, and GetData returns
    /// blocks whenever they are set.
    /// </summary>
    private System.Collections.ArrayList blocks = null;
    private byte[] rawData = null;
    internal RangeCollection Ranges = null;
    private System.Collections.ArrayList tokens = null;
    private NameValueList options = null;
    private BookmarkCollection bookmarks = null;
    /// <summary>
    /// 64 or more means no palette color, so GetPaletteColor returns Color.Empty for the default.
    /// </summary>
    private int paletteIndex = 64;

    /// <summary>
    /// Lazily creates the style, so callers never get null; use PeekStyle to test for a style
    /// without creating one.
    /// </summary>
    internal CellStyle2 GetStyle()
    {
        if (style == null)
            style = new CellStyle2();
        return style;
    }

    internal CellStyle2 PeekStyle()
    {
        return style;
    }

    internal void SetStyle(CellStyle2 A_0)
    {
        style = A_0;
    }

    /// <summary>
    /// Lazily creates the cursor; unlike ResizeRange this does not touch the scrollable or
    /// protected bits.
    /// </summary>
    internal RangeCursor GetActiveRange()
    {
        if (activeRange == null)
            activeRange = new RangeCursor(this);
        return activeRange;
    }

    internal RangeCursor PeekActiveRange()
    {
        return activeRange;
    }

    internal void SetOffset(int A_0)
    {
        offset = A_0;
    }

    /// <summary>
    /// Both constructors build the same set of owned helpers, each given this sheet as owner, and
    /// differ only in the initial name. The shared collection's current count becomes itemCount, so
    /// the sheet should be added to that collection right after construction for the index to hold.
    /// </summary>
    internal WorksheetRecord(ShareTable A_0, RowCollection A_1)
    {
        itemCount = A_1.Count;
        rows = A_1;
        sheetViews = new ColorGroup(this);
        columns = new CellCollection3(this);
        FlagBits = (short)1217;
        cellTable = new Workbook2(A_0, this);
        sheetBands = new RangeNodeCollection(this);
        sheetOutline = new OutlineSettings(this);
        lockState = new LockState();
        name = "";
        Palette = new PropertyBag(false);
        // The palette is put into the same gxo(true) state that SetTabColor and SetTabColorIndex
        // use for their cleared case.
        Palette.gxo(true);
    }

    internal WorksheetRecord(ShareTable A_0, RowCollection A_1, string A_2)
    {
        itemCount = A_1.Count;
        rows = A_1;
        sheetViews = new ColorGroup(this);
        columns = new CellCollection3(this);
        FlagBits = (short)1217;
        cellTable = new Workbook2(A_0, this);
        sheetBands = new RangeNodeCollection(this);
        sheetOutline = new OutlineSettings(this);
        lockState = new LockState();
        name = A_2;
        Palette = new PropertyBag(false);
        Palette.gxo(true);
    }

    internal RowCollection GetRows()
    {
        return rows;
    }

    internal WorkbookContext GetDocumentFormat()
    {
        return rows.srt();
    }

    internal CellCollection3 GetColumns()
    {
        return columns;
    }

    public Workbook2 GetCellTable()
    {
        return cellTable;
    }

    internal ShapeCollection GetShapes()
    {
        if (Shapes == null)
            Shapes = new ShapeCollection();
        return Shapes;
    }

    internal Workbook3 GetDrawings()
    {
        if (Drawings == null)
            Drawings = new Workbook3(this);
        return Drawings;
    }

    internal int GetZoomLevel()
    {
        return ZoomLevel;
    }

    internal void SetZoomLevel(int A_0)
    {
        ZoomLevel = A_0;
    }

    /// <summary>
    /// Trims all sheet state to rows 0 to 65535 and columns 0 to 255. Items that start past the
    /// limit are removed, items that only end past it are clamped. Every list is walked from its
    /// end so that RemoveAt never shifts an element that is still to be visited. For example, a
    /// range over rows 65530 to 70000 becomes 65530 to 65535, while one starting at row 70000 is
    /// dropped.
    /// </summary>
    internal void RebuildCells()
    {
        cellTable.afou();

        if (columns != null && columns.Count > 0)
        {
            // Column entries past the limit are handed to the sorter's vcl, which creates the
            // sorter if it does not exist yet.
            for (int loc1 = columns.Count - 1; loc1 >= 0; loc1--)
            {
                CellEntry3 loc2 = columns.nun(loc1);

                if (loc2.syf() > 65535 || loc2.syg() > 255)
                    GetSorter().vcl((RecordBase)loc2.sye());
            }
        }

        // An out-of-range active range is dropped entirely when the sheet is protected; otherwise
        // ResetActiveRange is used, which only drops it when the sheet is not protected.
        if (activeRange != null && (activeRange.lnp() > 65535 || activeRange.lnu() > 255))
        {
            if (IsProtected())
                ClearActiveRange();
            else
                ResetActiveRange();
        }

        if (selections != null && selections.Count > 0)
        {
            for (int loc1 = 0; loc1 < selections.Count; loc1++)
            {
                RowRecord loc2 = (RowRecord)selections[loc1];

                for (int loc3 = loc2.nuy().Count - 1; loc3 >= 0; loc3--)
                {
                    CellRange4 loc4 = (CellRange4)loc2.nuy()[loc3];

                    if (loc4.adcy > 65535 || loc4.adda > 255)
                    {
                        // When the range being removed is the selection's active one, its anchor
                        // is rebuilt from the active range according to nux(): case 0 keeps both
                        // coordinates, cases 1 and 2 zero one of them, case 3 and a missing active
                        // range give 0,0.
                        if (loc2.nvb() == loc3)
                        {
                            if (activeRange == null)
                            {
                                loc2.nuw(0, 0);
                            }
                            else
                            {
                                switch (loc2.nux())
                                {
                                    case 0:
                                        loc2.nuw(activeRange.lnp(), activeRange.lnu());
                                        break;
                                    case 1:
                                        loc2.nuw(0, activeRange.lnu());
                                        break;
                                    case 2:
                                        loc2.nuw(activeRange.lnp(), 0);
                                        break;
                                    case 3:
                                        loc2.nuw(0, 0);
                                        break;
                                }
                            }
                        }

                        // Keeps the active index pointing at the same range after the removal:
                        // with ranges 0..3, active index 3 and range 1 removed, the index becomes
                        // 2.
                        if (loc2.nvb() > loc3)
                            loc2.nvb(loc2.nvb() - 1);

                        loc2.nuy().RemoveAt(loc3);
                    }
                    else
                    {
                        if (loc4.LastRow > 65535)
                            loc4.LastRow = 65535;

                        if (loc4.LastColumn > 255)
                            loc4.LastColumn = 255;

                        // Writing the clamped value back stores the change in the list whether the
                        // element is held as a boxed value or as a reference.
                        loc2.nuy()[loc3] = loc4;
                    }
                }

                if (loc2.nuz() > 65535)
                    loc2.nuw(65535);

                if (loc2.nuw() > 255)
                    loc2.nva(255);
            }
        }

        if (firstRow > 65535)
            firstRow = 0;

        if (firstColumn > 255)
            firstColumn = 0;

        if (sheetBands != null && sheetBands.Count > 0)
        {
            for (int loc1 = sheetBands.Count - 1; loc1 >= 0; loc1--)
            {
                // Sheet bands and, below, Ranges use the same trimming, and a group whose range
                // list ends up empty is removed as well.
                System.Collections.ArrayList loc2 = sheetBands.azsw(loc1).jwl();

                for (int loc3 = loc2.Count - 1; loc3 >= 0; loc3--)
                {
                    CellRange4 loc4 = (CellRange4)loc2[loc3];

                    if (loc4.adcy > 65535 || loc4.adda > 255)
                    {
                        loc2.RemoveAt(loc3);
                    }
                    else if (loc4.LastRow > 65535 || loc4.LastColumn > 255)
                    {
                        if (loc4.LastRow > 65535)
                            loc4.LastRow = 65535;

                        if (loc4.LastColumn > 255)
                            loc4.LastColumn = 255;

                        loc2[loc3] = loc4;
                    }
                }

                if (loc2.Count == 0)
                    sheetBands.RemoveAt(loc1);
            }
        }

        if (Ranges != null && Ranges.Count > 0)
        {
            for (int loc1 = Ranges.Count - 1; loc1 >= 0; loc1--)
            {
                CellRun loc2 = Ranges.aoat(loc1);
                System.Collections.ArrayList loc3 = loc2.azte;

                for (int loc4 = loc3.Count - 1; loc4 >= 0; loc4--)
                {
                    CellRange4 loc5 = (CellRange4)loc3[loc4];

                    if (loc5.adcy > 65535 || loc5.adda > 255)
                    {
                        loc3.RemoveAt(loc4);
                    }
                    else if (loc5.LastRow > 65535 || loc5.LastColumn > 255)
                    {
                        if (loc5.LastRow > 65535)
                            loc5.LastRow = 65535;

                        if (loc5.LastColumn > 255)
                            loc5.LastColumn = 255;

                        loc3[loc4] = loc5;
                    }
                }

                if (loc3.Count == 0)
                    Ranges.RemoveAt(loc1);
            }
        }
    }

    public ReadState GetVisibility()
    {
        return visibility;
    }

    public void SetVisibility(ReadState A_0)
    {
        visibility = A_0;
    }

    public string GetSheetName()
    {
        return name;
    }

    /// <summary>
    /// A null or empty name is ignored without error; any other name goes through
    /// ValidateSheetName, which throws before anything changes.
    /// </summary>
    public void RenameSheet(string A_0)
    {
        if (A_0 == null || A_0 == "")
            return;

        string loc1 = ValidateSheetName(A_0);

        // Before the name changes, every sheet's view captions are scanned. Each caption is split
        // at the index of the separator string; when the part before it equals the current name
        // ignoring case, that part is replaced by the new name and the rest of the caption is
        // kept.
        foreach (WorksheetRecord loc2 in rows)
        {
            foreach (SheetRenderer2 loc3 in loc2.sheetViews)
            {
                string loc4 = loc3.Caption();

                if (loc4 == null)
                    continue;

                int loc5 = loc4.IndexOf("");

                if (loc5 == -1)
                    continue;

                string loc6 = loc4.Substring(0, loc5);

                if (!loc6.ToUpper().Equals(name.ToUpper()))
                    continue;

                string loc7 = loc4.Substring(loc5);
                loc3.SetCaption(loc1 + loc7);
            }
        }

        // Only after the captions are rewritten is the new name stored, since the match above
        // compares against the old name.
        name = loc1;
        rows.srb();
        rows.sui();
    }

    internal string ValidateSheetName(string A_0)
    {
        // Names of 32 or more characters are rejected, so at most 31 are allowed, and the seven
        // characters * / : ? [ \ ] are forbidden.
        if (A_0.Length >= 32)
            throw new FormulaException(ErrorCode3.InvalidArgument, "");

        for (int loc1 = 0; loc1 < A_0.Length; loc1++)
        {
            char loc2 = A_0[loc1];

            if (loc2 == '*' || loc2 == '/' || loc2 == ':' || loc2 == '?' || loc2 == '[' || loc2 == '\\' || loc2 == ']')
                throw new FormulaException(ErrorCode3.InvalidArgument, "");
        }

        // The uniqueness check is case-insensitive and is skipped when the new name only changes
        // the case of the current one: renaming "Data" to "DATA" passes even though "Data" is in
        // the collection.
        if (A_0.ToUpper() != name.ToUpper())
        {
            for (int loc1 = 0; loc1 < rows.Count; loc1++)
            {
                string loc2 = rows.sru(loc1).GetSheetName();

                if (loc2.ToUpper() == A_0.ToUpper())
                    throw new FormulaException(ErrorCode3.InvalidArgument, "");
            }
        }

        return A_0;
    }

    /// <summary>
    /// Writes the name without length, character or uniqueness checks and without updating
    /// captions.
    /// </summary>
    internal void SetDisplayName(string A_0)
    {
        name = A_0;
    }

    internal ushort GetFlags()
    {
        return flags;
    }

    internal void SetFlags(ushort A_0)
    {
        flags = A_0;
    }

    internal bool IsShowingGrid()
    {
        return (flags & 1) != 0;
    }

    internal void SetShowingGrid(bool A_0)
    {
        // Each clear uses the 16-bit complement of the bit, so 65534 removes only bit 1 and leaves
        // the other flags.
        if (A_0)
            flags |= 1;
        else
            flags &= 65534;
    }

    internal bool IsShowingHeaders()
    {
        return (flags & 2) != 0;
    }

    internal void SetShowingHeaders(bool A_0)
    {
        if (A_0)
            flags |= 2;
        else
            flags &= 65533;
    }

    internal bool IsShowingFormulas()
    {
        return (flags & 4) != 0;
    }

    internal void SetShowingFormulas(bool A_0)
    {
        if (A_0)
            flags |= 4;
        else
            flags &= 65531;
    }

    internal bool IsProtected()
    {
        return (flags & 8) != 0;
    }

    internal void SetProtected(bool A_0)
    {
        if (A_0)
            flags |= 8;
        else
            flags &= 65527;
    }

    /// <summary>
    /// This bit works the other way round: a set 256 means not scrollable, so SetScrollable(true)
    /// clears it.
    /// </summary>
    internal bool IsScrollable()
    {
        return (flags & 256) == 0;
    }

    internal void SetScrollable(bool A_0)
    {
        if (A_0)
            flags &= 65279;
        else
            flags |= 256;
    }

    internal bool IsLocked()
    {
        return (flags & 16) != 0;
    }

    internal void SetLocked(bool A_0)
    {
        if (A_0)
            flags |= 16;
        else
            flags &= 65519;
    }

    internal bool IsRightToLeft()
    {
        return (flags & 64) != 0;
    }

    internal void SetRightToLeft(bool A_0)
    {
        if (A_0)
            flags |= 64;
        else
            flags &= 65471;
    }

    public bool IsTabSelected()
    {
        return (flags & 128) != 0;
    }

    public void SetTabSelected(bool A_0)
    {
        if (A_0)
            flags |= 128;
        else
            flags &= 65407;
    }

    public bool IsGridlinePrinted()
    {
        return (flags & 512) != 0;
    }

    /// <summary>
    /// Setting turns on bits 512 and 1024 together, clearing removes only 512, and
    /// IsGridlinePrinted reads only 512; after set then clear, bit 1024 stays on.
    /// </summary>
    public void SetGridlinePrinted(bool A_0)
    {
        if (A_0)
            flags |= 1536;
        else
            flags &= 65023;
    }

    /// <summary>
    /// Validates the four values, then either creates the active range, marking the sheet not
    /// scrollable, or keeps the existing one and marks it scrollable unless the sheet is already
    /// protected. The new bounds are then applied and the sheet is always left protected.
    /// </summary>
    internal void ResizeRange(int A_0, int A_1, int A_2, int A_3)
    {
        bool loc1;

        SpreadsheetMetrics.ValidateRowRange(A_0, A_1);

        if (A_2 < 0)
            throw new System.ArgumentException("");

        if (A_3 < 0)
            throw new System.ArgumentException("");

        // Both pairs may not be zero at once; a zero in only one of the values is accepted.
        if (A_0 == 0 && A_1 == 0)
            throw new System.ArgumentException("");

        if (A_2 == 0 && A_3 == 0)
            throw new System.ArgumentException("");

        if (activeRange != null)
        {
            loc1 = IsProtected();

            if (!loc1)
                SetScrollable(true);
        }
        else
        {
            activeRange = new RangeCursor(this);
            SetScrollable(false);
        }

        activeRange.lnp(A_0, A_1, A_2, A_3);
        SetProtected(true);
    }

    /// <summary>
    /// Returns null unless the sheet is protected and has an active range. The first two values add
    /// firstRow and firstColumn to the cursor's offsets, while the last two are the offsets alone:
    /// firstRow 10 and an offset of 3 give 13 and 3.
    /// </summary>
    public int[] GetLayoutBounds()
    {
        int loc1;
        int loc2;
        int loc3;
        int loc4;

        if (!IsProtected())
            return null;

        if (activeRange == null)
            return null;

        loc1 = firstRow + activeRange.lnv();
        loc2 = firstColumn + activeRange.lnw();
        loc3 = activeRange.lnv();
        loc4 = activeRange.lnw();

        return new int[] { loc1, loc2, loc3, loc4 };
    }

    public bool TryGetSelection(out int A_0, out int A_1, out int A_2, out int A_3)
    {
        // All outputs are zeroed first so they hold 0 whenever the method returns false.
        A_3 = (A_2 = (A_1 = (A_0 = 0)));

        if (IsProtected() == false)
            return false;

        if (activeRange == null)
            return false;

        A_0 = firstRow + activeRange.lnv();
        A_1 = firstColumn + activeRange.lnw();
        A_2 = activeRange.lnv();
        A_3 = activeRange.lnw();

        return true;
    }

    /// <summary>
    /// Does nothing on an unprotected sheet. Otherwise it drops the active range, clears
    /// protection, makes the sheet scrollable and removes every selection whose nux() is not 3.
    /// </summary>
    internal void ClearActiveRange()
    {
        if (IsProtected() == false)
            return;

        activeRange = null;
        SetProtected(false);
        SetScrollable(true);

        if (selections == null)
            return;

        for (int loc1 = selections.Count - 1; loc1 >= 0; loc1--)
        {
            RowRecord loc2 = (RowRecord)selections[loc1];

            if (loc2.nux() != 3)
                selections.RemoveAt(loc1);
        }
    }

    /// <summary>
    /// On a protected sheet only the scrollable bit is turned off and the range is kept; on an
    /// unprotected sheet the range is dropped and selections are pruned as in ClearActiveRange.
    /// </summary>
    internal void ResetActiveRange()
    {
        if (IsProtected())
        {
            SetScrollable(false);
            return;
        }

        activeRange = null;

        if (selections != null)
        {
            for (int loc1 = selections.Count - 1; loc1 >= 0; loc1--)
            {
                RowRecord loc2 = (RowRecord)selections[loc1];

                if (loc2.nux() != 3)
                    selections.RemoveAt(loc1);
            }
        }

        SetScrollable(true);
    }

    /// <summary>
    /// Validations, filters, comments and merges are all built around the sorter, so creating any
    /// of them also creates the sorter.
    /// </summary>
    internal RowSet GetValidations()
    {
        if (validations == null)
            validations = new RowSet(GetSorter());
        return validations;
    }

    internal RowSet PeekValidations()
    {
        return validations;
    }

    internal EntryList GetPivots()
    {
        if (pivots == null)
            pivots = new EntryList(this);
        return pivots;
    }

    internal EntryList PeekPivots()
    {
        return pivots;
    }

    internal FilterCollection GetFilters()
    {
        if (filters == null)
            filters = new FilterCollection(GetSorter());
        return filters;
    }

    internal CommentCollection GetComments()
    {
        if (comments == null)
            comments = new CommentCollection(GetSorter());
        return comments;
    }

    internal MergeCollection GetMerges()
    {
        if (merges == null)
            merges = new MergeCollection(GetSorter());
        return merges;
    }

    internal MergeCollection PeekMerges()
    {
        return merges;
    }

    internal int GetItemCount()
    {
        return itemCount;
    }

    internal void SetItemCount(int A_0)
    {
        itemCount = A_0;
    }

    public ColorGroup GetFormulas()
    {
        return sheetViews;
    }

    public CellFormatTable GetCellFormats()
    {
        return cellTable.afok();
    }

    internal CellFormatTable GetCellFormatsCore()
    {
        return cellTable.afok();
    }

    public CellValueTable GetCellValues()
    {
        return cellTable.afol();
    }

    internal CellValueTable GetCellValuesCore()
    {
        return cellTable.afol();
    }

    /// <summary>
    /// Parses the address into two integers and applies them to both the format table and the value
    /// table, in that order.
    /// </summary>
    public void SetRangeByAddress(string A_0)
    {
        int loc1;
        int loc2;

        DateConverter3.atxt(A_0, out loc1, out loc2);
        GetCellFormatsCore().qfa(loc1, loc2);
        GetCellValuesCore().alay(loc1, loc2);
    }

    internal CellIndex GetCellIndex()
    {
        return cellTable.afor();
    }

    internal System.Collections.ArrayList GetPendingList()
    {
        if (pendingList == null)
            pendingList = new System.Collections.ArrayList();
        return pendingList;
    }

    internal System.Collections.ArrayList PeekPendingList()
    {
        return pendingList;
    }

    /// <summary>
    /// Going by the argument order ClearFormatting uses for RenderSheetRegion, rows first and then
    /// columns, this covers column A_0 across rows A_1 to A_2.
    /// </summary>
    internal void ApplyFormatToRange(int A_0, int A_1, int A_2)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_0);
        SpreadsheetMetrics.ValidateColumnRange(A_1, A_2);

        SheetRenderer.RenderSheetRegion(cellTable, A_1, A_2, A_0, A_0, null);
    }

    /// <summary>
    /// 1048575 and 16383 are the largest row and column indexes, so this region is the whole sheet;
    /// a null format is passed here, and a given one in ApplyRangeFormat.
    /// </summary>
    internal void ClearFormatting()
    {
        SheetRenderer.RenderSheetRegion(cellTable, 0, 1048575, 0, 16383, null);
    }

    internal void ApplyRangeFormat(CellFormat4 A_0)
    {
        SheetRenderer.RenderSheetRegion(cellTable, 0, 1048575, 0, 16383, A_0);
    }

    /// <summary>
    /// Covers the single column A_0 over every row; ApplyRectFormat and ApplyStyledRect widen this
    /// to columns A_0 through A_1.
    /// </summary>
    internal void ApplyRowFormat(int A_0)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_0);

        SheetRenderer.RenderSheetRegion(cellTable, 0, 1048575, A_0, A_0, null);
    }

    internal void ApplyRectFormat(int A_0, int A_1)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_0);
        SpreadsheetMetrics.ValidateColumnIndex(A_1);
        SheetRenderer.RenderSheetRegion(cellTable, 0, 1048575, A_0, A_1, null);
    }

    internal void ApplyStyledRect(int A_0, int A_1, CellFormat4 A_2)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_0);
        SpreadsheetMetrics.ValidateColumnIndex(A_1);
        SheetRenderer.RenderSheetRegion(cellTable, 0, 1048575, A_0, A_1, A_2);
    }

    /// <summary>
    /// Only the column arguments A_1 and A_3 are validated; the row bounds A_0 and A_2 are passed
    /// on unchecked.
    /// </summary>
    internal void ApplyStyledBlock(int A_0, int A_1, int A_2, int A_3)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_1);
        SpreadsheetMetrics.ValidateColumnIndex(A_3);
        SheetRenderer.RenderSheetRegion(cellTable, A_0, A_2, A_1, A_3, null);
    }

    /// <summary>
    /// Covers row A_0 between columns A_1 and A_2 by delegating to ApplyBorderRange with the same
    /// row as start and end.
    /// </summary>
    internal void ApplyFormatToCells(int A_0, int A_1, int A_2)
    {
        SpreadsheetMetrics.ValidateRowNumber(A_0);
        SpreadsheetMetrics.ValidateColumnSpan(A_1, A_2);

        ApplyBorderRange(A_0, A_0, A_1, A_2);
    }

    internal void ApplyStyledRows(int A_0, int A_1, int A_2, CellFormat4 A_3)
    {
        SpreadsheetMetrics.ValidateRowNumber(A_0);
        SpreadsheetMetrics.ValidateColumnSpan(A_1, A_2);
        CellPainter.aodc(cellTable, A_0, A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// Paints rows 0 to the aiyv value of the last entry in the cell table's afon() collection,
    /// across columns 0 to afpf(0), with a new default format. An empty collection leaves the sheet
    /// unchanged.
    /// </summary>
    internal void ApplyDefaultStyleToLastRow()
    {
        if (cellTable.afon().Count == 0)
            return;

        CellCursor loc1 = cellTable.afon().vgr(cellTable.afon().Count - 1);
        CellFormat4 loc2 = new CellFormat4();
        CellPainter.aodc(cellTable, 0, loc1.aiyv, 0, cellTable.afpf(0), loc2);
    }

    /// <summary>
    /// Skipped when there are more than 1000 entries. An entry is skipped when aizf() is true;
    /// otherwise it qualifies when aizy() is true, or when the workbook's IsCellAutoFit is set and
    /// any of its cells' default records reports anwo(). Qualifying entries are repainted through
    /// ApplyColumnFormatWithFlag with the extra flag set.
    /// </summary>
    internal void ApplyAutoFitRows()
    {
        if (cellTable.afon().Count > 1000)
            return;

        bool loc1 = GetDocumentFormat().aemr().IsCellAutoFit;
        CellBlock2 loc2 = cellTable.afon();

        for (int loc3 = 0; loc3 < loc2.Count; loc3++)
        {
            bool loc4 = false;
            CellCursor loc5 = loc2.vgr(loc3);

            if (loc5.aizf())
                continue;

            if (loc5.aizy())
                loc4 = true;

            if (loc4 == false && loc1)
            {
                for (int loc6 = 0; loc6 < loc5.aizc().Count; loc6++)
                {
                    CellFormat7 loc7 = ((Cell3)loc5.aizc()[loc6]).BuildDefaultRecord();

                    if (loc7.anwo())
                    {
                        loc4 = true;
                        break;
                    }
                }
            }

            if (loc4 == false)
                continue;

            ApplyColumnFormatWithFlag(loc5.aizw(), true);
        }
    }

    /// <summary>
    /// Same region as ApplyDefaultStyleToLastRow, but the new format first receives A_0 through
    /// aqbt.
    /// </summary>
    internal void ApplyLastRowFlag(bool A_0)
    {
        if (cellTable.afon().Count == 0)
            return;

        CellCursor loc1 = cellTable.afon().vgr(cellTable.afon().Count - 1);
        CellFormat4 loc2 = new CellFormat4();
        loc2.aqbt(A_0);
        CellPainter.aodc(cellTable, 0, loc1.aiyv, 0, cellTable.afpf(0), loc2);
    }

    internal void ApplyLastRowStyle(CellFormat4 A_0)
    {
        if (cellTable.afon().Count == 0)
            return;

        CellCursor loc1 = cellTable.afon().vgr(cellTable.afon().Count - 1);
        CellPainter.aodc(cellTable, 0, loc1.aiyv, 0, cellTable.afpf(0), A_0);
    }

    /// <summary>
    /// Covers rows A_0 to A_1 over every column; aqbr is set because the span is the full width.
    /// </summary>
    internal void ApplyStyledBorder(int A_0, int A_1)
    {
        SpreadsheetMetrics.ValidateRowNumber(A_0);
        SpreadsheetMetrics.ValidateRowNumber(A_1);
        CellFormat4 loc1 = new CellFormat4();
        loc1.aqbr = true;
        CellPainter.aodc(cellTable, A_0, A_1, 0, 16383, loc1);
    }

    internal void ApplyBorderRange(int A_0, int A_1, int A_2, int A_3)
    {
        SpreadsheetMetrics.ValidateRectangle(A_0, A_2, A_1, A_3);
        // aqbr is true only when the columns span the full width, 0 to 16383; a narrower rectangle
        // gets false.
        CellFormat4 loc1 = new CellFormat4() { aqbr = A_2 == 0 && A_3 == 16383 };
        CellPainter.aodc(cellTable, A_0, A_1, A_2, A_3, loc1);
    }

    internal void ApplyColumnFormat(int A_0)
    {
        ApplyColumnFormatWithFlag(A_0, false);
    }

    /// <summary>
    /// Covers row A_0 over every column with aqbr set, passing A_1 as the extra argument of aodc.
    /// </summary>
    internal void ApplyColumnFormatWithFlag(int A_0, bool A_1)
    {
        SpreadsheetMetrics.ValidateRowNumber(A_0);

        CellFormat4 loc1 = new CellFormat4();
        loc1.aqbr = true;

        CellPainter.aodc(cellTable, A_0, A_0, 0, 16383, loc1, A_1);
    }

    /// <summary>
    /// A chart sheet with at least one view takes its source from the first view's chart metrics;
    /// every other sheet uses the cell table's.
    /// </summary>
    internal CapabilitySource GetRenderPlanSource()
    {
        if (visibility == ReadState.Chart && sheetViews.Count > 0)
            return sheetViews.aljj(0).ChartMetricsValue();

        return cellTable.afoq();
    }

    internal CalcEngine GetCalcEngine()
    {
        if (calcEngine == null)
            calcEngine = new CalcEngine(this, this);

        return calcEngine;
    }

    /// <summary>
    /// Reports 0 without creating an engine, so HasCalcPending never forces one into existence.
    /// </summary>
    internal int GetCalcCount()
    {
        if (calcEngine == null)
            return 0;

        return calcEngine.afra();
    }

    /// <summary>
    /// Drops the engine; the next GetCalcEngine call builds a new one.
    /// </summary>
    public void ResetCalc()
    {
        calcEngine = null;
    }

    public bool HasCalcPending()
    {
        return GetCalcCount() != 0;
    }

    internal bool IsPrintEnabled()
    {
        return (FlagBits & 16384) != 0;
    }

    public bool IsPrintEnabledPublic()
    {
        return (FlagBits & 16384) != 0;
    }

    public void SetPrintEnabled(bool A_0)
    {
        if (A_0)
        {
            FlagBits |= (short)16384;
        }
        else
        {
            // -16385 is the 16-bit complement of 16384, so only the print bit is cleared; -8193
            // below does the same for 8192.
            FlagBits &= -16385;
        }
    }

    public bool IsFitToPage()
    {
        return (FlagBits & 8192) != 0;
    }

    public void SetFitToPage(bool A_0)
    {
        if (A_0)
        {
            FlagBits |= (short)8192;
        }
        else
        {
            FlagBits &= -8193;
        }
    }

    internal byte GetVisibilityState()
    {
        return visibilityState;
    }

    internal void SetVisibilityState(byte A_0)
    {
        visibilityState = A_0;
    }

    /// <summary>
    /// Any stored value other than 0, 1 or 2 is reported as Visible.
    /// </summary>
    internal PaneState GetPaneState()
    {
        byte loc1 = visibilityState;

        switch (loc1)
        {
            case 0:
                return PaneState.Visible;
            case 1:
                return PaneState.Hidden;
            case 2:
                return PaneState.VeryHidden;
        }

        return PaneState.Visible;
    }

    /// <summary>
    /// Showing the sheet sets state 0 and passes its index to rows.sri. Hiding an already hidden
    /// sheet only switches the kind. Hiding a visible sheet needs another visible sheet: the search
    /// looks first after this index, then backwards before it, and throws InvalidOperation if none
    /// exists. With three sheets and this one at index 1, sheet 2 is chosen if visible, otherwise
    /// sheet 0.
    /// </summary>
    internal void SetPaneState(PaneState A_0)
    {
        if (A_0 == PaneState.Visible)
        {
            visibilityState = 0;
            rows.sri(GetItemCountValue());
            return;
        }

        if (visibilityState != 0)
        {
            visibilityState = (byte)A_0;
            return;
        }

        int loc1 = -1;

        for (int loc2 = GetItemCountValue() + 1; loc2 < rows.Count; loc2++)
        {
            if (rows.sru(loc2).IsAutoLocked() == false)
                continue;

            loc1 = loc2;
            break;
        }

        if (loc1 == -1)
        {
            for (int loc2 = GetItemCountValue() - 1; loc2 >= 0; loc2--)
            {
                if (rows.sru(loc2).IsAutoLocked() == false)
                    continue;

                loc1 = loc2;
                break;
            }
        }

        if (loc1 == -1)
            throw new FormulaException(ErrorCode3.InvalidOperation, "");

        visibilityState = (byte)A_0;
        SetGridlinePrinted(false);
        // The chosen sheet is handed to rows.srr, and also to rows.srz when rows.ste() still
        // reports this sheet's index.
        rows.srr(loc1);

        if (rows.ste() == GetItemCountValue())
            rows.srz(loc1);
    }

    /// <summary>
    /// With A_1 set, the state is written directly without the search for another visible sheet;
    /// otherwise the change goes through SetAutoLocked and its checks.
    /// </summary>
    public void SetOutlineFlags(bool A_0, bool A_1)
    {
        if (A_1)
        {
            if (A_0)
            {
                visibilityState = 0;
            }
            else
            {
                visibilityState = 1;
                SetGridlinePrinted(false);
            }
        }
        else
        {
            SetAutoLocked(A_0);
        }
    }

    public bool IsAutoLocked()
    {
        if (visibilityState == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Mirrors SetPaneState for the hide case but always stores state 1, and calls rows.srr only
    /// when rows.ssb() reports this sheet's index.
    /// </summary>
    public void SetAutoLocked(bool A_0)
    {
        if (IsAutoLocked() == A_0)
            return;

        if (A_0)
        {
            visibilityState = 0;
            rows.sri(GetItemCountValue());
            return;
        }

        int loc1 = -1;
        int loc2;

        for (loc2 = GetItemCountValue() + 1; loc2 < rows.Count; loc2++)
        {
            if (rows.sru(loc2).IsAutoLocked() == false)
                continue;

            loc1 = loc2;
            break;
        }

        if (loc1 == -1)
        {
            for (loc2 = GetItemCountValue() - 1; loc2 >= 0; loc2--)
            {
                if (rows.sru(loc2).IsAutoLocked() == false)
                    continue;

                loc1 = loc2;
                break;
            }
        }

        if (loc1 == -1)
            throw new FormulaException(ErrorCode3.InvalidOperation, "");

        visibilityState = 1;
        SetGridlinePrinted(false);

        if (rows.ssb() == GetItemCountValue())
            rows.srr(loc1);

        if (rows.ste() == GetItemCountValue())
            rows.srz(loc1);
    }

    /// <summary>
    /// A_0 wins over A_1: true, anything gives state 0; false, true gives 2; false, false gives 1.
    /// No visible-sheet check is made.
    /// </summary>
    internal void SetLocking(bool A_0, bool A_1)
    {
        if (A_0)
        {
            visibilityState = 0;
            return;
        }

        if (A_1)
        {
            visibilityState = 2;
            return;
        }

        visibilityState = 1;
    }

    internal bool IsLockedWhole()
    {
        return visibilityState == 2;
    }

    internal System.Collections.ArrayList GetConditionalFormats()
    {
        return conditionalFormats;
    }

    internal void SetConditionalFormats(System.Collections.ArrayList A_0)
    {
        conditionalFormats = A_0;
    }

    internal ProtectionSettings GetProtection()
    {
        return protection;
    }

    internal void SetProtection(ProtectionSettings A_0)
    {
        protection = A_0;
    }

    internal RangeList GetSelections()
    {
        return selections;
    }

    internal void SetSelections(RangeList A_0)
    {
        selections = A_0;
    }

    internal CellList GetSorter()
    {
        // Built on first use from the shared collection and this sheet, so any getter that depends
        // on it also brings it into existence.
        if (sorter == null)
            sorter = new CellList(rows, this, rows.stz(), this, -1);
        return sorter;
    }

    internal CellList PeekSorter()
    {
        return sorter;
    }

    internal void SetSorter(CellList A_0)
    {
        sorter = A_0;
    }

    /// <summary>
    /// Turns off style options according to the mode; All combines the Content, Objects and
    /// Scenarios changes. The style is created if missing, and any other mode leaves it unchanged.
    /// </summary>
    private void ApplyEditMode(EditMode A_0)
    {
        CellStyle2 loc1 = GetStyle();

        switch (A_0)
        {
            case EditMode.Content:
                loc1.qaf(false);
                break;
            case EditMode.All:
                loc1.qaf(false);
                loc1.qap(false);
                loc1.pzq(false);
                break;
            case EditMode.Objects:
                loc1.qap(false);
                break;
            case EditMode.Scenarios:
                loc1.pzq(false);
                break;
        }
    }

    internal void ApplyEditModeIfNeeded(EditMode A_0)
    {
        // Applies the mode only when there is no style yet or the style's pzw() is 0.
        if (style == null || style.pzw() == 0)
            ApplyEditMode(A_0);
    }

    internal void ApplyNamedEdit(EditMode A_0, string A_1, string A_2)
    {
        // When a style exists and rejects A_2, the call returns silently. Otherwise the mode is
        // applied and a 16-bit checksum of A_1 is stored in the style.
        if (style != null && !style.pzn(A_2))
            return;

        ApplyEditMode(A_0);
        GetStyle().pzn((ushort)StringChecksum.ComputeChecksum(A_1));
    }

    internal void ClearName()
    {
        SetName(null);
    }

    /// <summary>
    /// With no style there is nothing to clear. If the style accepts A_0 it is discarded; otherwise
    /// InvalidPassword is thrown and the style is kept.
    /// </summary>
    internal void SetName(string A_0)
    {
        if (style == null)
            return;

        if (style.pzn(A_0))
            style = null;
        else
            throw new FormulaException(ErrorCode3.InvalidPassword, "");
    }

    public int GetItemCountValue()
    {
        return itemCount;
    }

    internal bool IsStyleUnused()
    {
        // A missing style counts as in use, so this returns false; otherwise it returns the
        // negation of qas().
        if (style != null)
            return !style.qas();
        else
            return false;
    }

    internal RangeNodeCollection GetSheetBands()
    {
        return sheetBands;
    }

    internal OutlineSettings GetSheetOutline()
    {
        return sheetOutline;
    }

    public ViewCollection GetViews()
    {
        if (Views == null)
            Views = new ViewCollection(this);
        return Views;
    }

    internal LockState GetLockState()
    {
        return lockState;
    }

    internal int GetFirstRow()
    {
        return firstRow;
    }

    internal void SetFirstRow(int A_0)
    {
        firstRow = A_0;
    }

    internal int GetFirstColumn()
    {
        return firstColumn;
    }

    /// <summary>
    /// The column is validated here, while SetFirstRow stores its value unchecked.
    /// </summary>
    internal void SetFirstColumn(int A_0)
    {
        SpreadsheetMetrics.ValidateColumnIndex(A_0);
        firstColumn = A_0;
    }

    internal int[] GetMargins()
    {
        return margins;
    }

    internal void SetMargins(int[] A_0)
    {
        margins = A_0;
    }

    /// <summary>
    /// Layouts other than the three listed read as 100 without touching the array.
    /// </summary>
    internal int GetMarginValue()
    {
        switch (layout)
        {
            case PageLayout3.Normal:
                return margins[0];
            case PageLayout3.PageBreakPreview:
                return margins[1];
            case PageLayout3.PageLayout:
                return margins[2];
            default:
                return 100;
        }
    }

    /// <summary>
    /// Values outside 10 to 400 are ignored silently: 5 leaves the margin unchanged, 150 in
    /// PageBreakPreview sets the second slot.
    /// </summary>
    internal void SetMarginValue(int A_0)
    {
        if (A_0 > 400 || A_0 < 10)
            return;

        switch (layout)
        {
            case PageLayout3.Normal:
                margins[0] = A_0;
                break;
            case PageLayout3.PageBreakPreview:
                margins[1] = A_0;
                break;
            case PageLayout3.PageLayout:
                margins[2] = A_0;
                break;
        }
    }

    internal PageLayout3 GetLayout()
    {
        return layout;
    }

    internal void SetLayout(PageLayout3 A_0)
    {
        layout = A_0;
    }

    /// <summary>
    /// True only for PageBreakPreview; SetLandscape(false) always sets Normal, so a PageLayout
    /// setting is replaced.
    /// </summary>
    internal bool IsLandscape()
    {
        return layout == PageLayout3.PageBreakPreview;
    }

    internal void SetLandscape(bool A_0)
    {
        if (A_0)
            layout = PageLayout3.PageBreakPreview;
        else
            layout = PageLayout3.Normal;
    }

    public bool GetAutoRecalc()
    {
        return autoRecalc;
    }

    public void SetAutoRecalc(bool A_0)
    {
        autoRecalc = A_0;
    }

    /// <summary>
    /// Clears only the collections that already exist and creates none of them.
    /// </summary>
    internal void ClearCaches()
    {
        if (validations != null)
            validations.avmt();

        if (columns != null)
            columns.nuo();

        if (sheetViews != null)
            sheetViews.aljj();

        if (filters != null)
            filters.Clear();

        if (comments != null)
            comments.Clear();

        if (merges != null)
            merges.Clear();

        if (sorter != null)
            sorter.Clear();
    }

    /// <summary>
    /// Returns null when there are no selections. Otherwise every range of every selection becomes
    /// a cell-table range given as start plus size, so rows 2 to 5 give a height of 4.
    /// </summary>
    public System.Collections.ArrayList GetCellRanges()
    {
        System.Collections.ArrayList loc1 = null;

        if (selections == null)
            return null;

        if (selections.Count == 0)
            return null;

        loc1 = new System.Collections.ArrayList();

        for (int loc2 = 0; loc2 < selections.Count; loc2++)
        {
            RowRecord loc3 = (RowRecord)selections[loc2];

            for (int loc4 = 0; loc4 < loc3.nuy().Count; loc4++)
            {
                CellRange4 loc5 = (CellRange4)loc3.nuy()[loc4];
                CellRange5 loc6 = cellTable.afpc(loc5.adcy, loc5.adda, loc5.LastRow - loc5.adcy + 1, loc5.LastColumn - loc5.adda + 1);
                loc1.Add(loc6);
            }
        }

        return loc1;
    }

    /// <summary>
    /// Returns Color.Empty when gxn() is true, which covers the initial state left by the
    /// constructor.
    /// </summary>
    internal System.Drawing.Color GetTabColor()
    {
        if (Palette.gxn())
            return System.Drawing.Color.Empty;

        return Palette.gxo(rows.srt());
    }

    internal void SetTabColor(System.Drawing.Color A_0)
    {
        // A color for which ColorUtil.aexx is true resets the palette as in the constructor; any
        // other color is stored by its ARGB value.
        if (ColorUtil.aexx(A_0))
        {
            Palette.gxo(true);
        }
        else
        {
            Palette.gxm(ColorKind2.Rgb, A_0.ToArgb());
        }
    }

    internal void SetTabColorIndex(int A_0)
    {
        // 64 and above reset the palette; lower values are stored as an indexed color.
        if (A_0 >= 64)
        {
            Palette.gxo(true);
        }
        else
        {
            Palette.gxm(ColorKind2.Indexed, A_0);
        }
    }

    internal int GetColorIndex()
    {
        if (Palette.gxn())
            return 64;
        else
        {
            bool loc1 = false;
            int loc2 = Palette.gxm(rows, 64, out loc1);
            return loc2;
        }
    }

    internal System.Drawing.Color GetPaletteColor()
    {
        if (paletteIndex >= 64)
            return System.Drawing.Color.Empty;

        return rows.srs().qrw(paletteIndex);
    }

    /// <summary>
    /// The color must resolve to a workbook palette index; when the lookup returns -1,
    /// InvalidArgument is thrown and the index is left unchanged.
    /// </summary>
    internal void SetPaletteColor(System.Drawing.Color A_0)
    {
        int loc1 = rows.srs().qru(A_0);

        if (loc1 == -1)
            throw new FormulaException(ErrorCode3.InvalidArgument, "");
        else
            paletteIndex = loc1;
    }

    internal int GetPaletteIndex()
    {
        return paletteIndex;
    }

    internal void SetPaletteIndex(int A_0)
    {
        paletteIndex = A_0;
    }

    /// <summary>
    /// Falls back to the sheet name when no display name has been set or it is empty.
    /// </summary>
    internal string GetDisplayNameOrDefault()
    {
        if (displayName == null || displayName == "")
            return name;
        else
            return displayName;
    }

    internal void SetDisplayNameRaw(string A_0)
    {
        displayName = A_0;
    }

    internal string GetDisplayNameRaw()
    {
        return displayName;
    }

    internal System.Collections.ArrayList GetBlocks()
    {
        return blocks;
    }

    internal void SetBlocks(System.Collections.ArrayList A_0)
    {
        blocks = A_0;
    }

    internal void SetRawData(byte[] A_0)
    {
        blocks = null;
        rawData = A_0;
    }

    internal object GetData()
    {
        if (blocks != null)
            return blocks;
        else
            return rawData;
    }

    internal RangeCollection GetRanges()
    {
        if (Ranges == null)
            Ranges = new RangeCollection(this);
        return Ranges;
    }

    internal string GetFormulaText()
    {
        if (selections == null)
            return "";
        else
            return selections.zfq();
    }

    /// <summary>
    /// Creates the selection list if needed, so after this call GetSelections no longer returns
    /// null.
    /// </summary>
    internal void SetFormulaText(string A_0)
    {
        if (selections == null)
            selections = new RangeList(this);
        selections.zfp(A_0);
    }

    internal System.Collections.ArrayList GetTokens()
    {
        return tokens;
    }

    internal void SetTokens(System.Collections.ArrayList A_0)
    {
        tokens = A_0;
    }

    internal NameValueList GetOptions()
    {
        if (options == null)
            options = new NameValueList();
        return options;
    }

    internal NameValueList PeekOptions()
    {
        return options;
    }

    internal BookmarkCollection GetBookmarks()
    {
        if (bookmarks == null)
            bookmarks = new BookmarkCollection(this);
        return bookmarks;
    }

    public override string ToString()
    {
        return string.Format("<sheet>", GetSheetName());
    }

    /// <summary>
    /// Builds a temporary cell at row 0, column 0 on this sheet's cell table, sets its value to the
    /// text, and evaluates it with the Recalculate flag, returning the evaluator's result.
    /// </summary>
    public object Evaluate(string A_0)
    {
        Cell3 loc1 = new Cell3(0, (short)0, cellTable);
        loc1.SetValue(A_0);

        FormulaEvaluator2 loc2 = new FormulaEvaluator2(GetRows().srt());
        loc2.ajlq(EvalFlags.Recalculate);

        object loc3 = loc2.ajls(loc1);

        return loc3;
    }

    /// <summary>
    /// Works in two passes. First, every cell with a record on every sheet is given status 0, or 2
    /// on other sheets when A_0 is false, so that those sheets count as already computed. Then the
    /// formula cells of this sheet that do not have status 2 are evaluated one by one.
    /// </summary>
    public void WriteCells(bool A_0, bool A_1, RenderOptions A_2)
    {
        for (int loc1 = 0; loc1 < rows.Count; loc1++)
        {
            CellBlock2 loc2 = rows.sru(loc1).GetCellTable().afon();
            byte loc3 = 0;

            // The loop index is compared with this sheet's own index to tell its cells apart from
            // those of other sheets.
            if (loc1 != GetItemCountValue() && !A_0)
                loc3 = 2;

            for (int loc4 = 0; loc4 < loc2.Count; loc4++)
            {
                CellCursor loc5 = loc2.vgu(loc4);

                for (int loc6 = 0; loc6 < loc5.aizb(); loc6++)
                {
                    Cell3 loc7 = loc5.aizi(loc6);

                    if (loc7.HasCellRecord())
                        loc7.Status(loc3);
                }
            }
        }

        FormulaEvaluator2 loc8 = new FormulaEvaluator2(rows.srt());
        loc8.ajlq(A_1, A_2);

        CellBlock2 loc9 = cellTable.afon();

        for (int loc4 = 0; loc4 < loc9.Count; loc4++)
        {
            CellCursor loc5 = loc9.vgu(loc4);

            for (int loc6 = 0; loc6 < loc5.aizb(); loc6++)
            {
                Cell3 loc7 = loc5.aizi(loc6);

                if (loc7.GetValueKind() != CellKind3.Formula)
                    continue;

                if (loc7.Status() == (byte)2)
                    continue;

                try
                {
                    ByteWriter3 loc10 = rows.ssv().lup(loc7);

                    // A formula for which no writer is found is skipped and keeps its status from
                    // the first pass.
                    if (loc10 == null)
                        continue;

                    // Status 1 marks the cell as being evaluated, and it is set before the call.
                    loc7.Status((byte)1);
                    object loc11 = loc8.ajlq(loc10, loc7);

                    // A dirty cell is marked computed without storing the result, a locked cell
                    // passes the result to ChangeNotifier, and any other cell stores it with
                    // status 2.
                    if (loc7.IsDirty2())
                    {
                        loc7.IsDirty(false);
                        loc7.Status((byte)2);
                    }
                    else if (loc7.IsLocked())
                    {
                        ChangeNotifier.lup(loc11, loc7);
                    }
                    else
                    {
                        loc7.AssignValue(loc11, (byte)2);
                    }
                }
                catch (System.Exception loc12)
                {
                    // When A_1 is false, a failure is thrown again as CalculationError, with the
                    // message, cell name and sheet name. When A_1 is true it is ignored, the cell
                    // keeps status 1 and the loop goes on.
                    if (A_1 == false)
                        throw new FormulaException(ErrorCode3.CalculationError, ExceptionFormatter.ajkh(loc12) + "" + loc7.GetCellName() + "" + GetSheetName());
                }
            }
        }
    }
}
