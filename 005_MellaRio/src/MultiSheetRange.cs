/*
 * Presents one rectangle of cells, fixed by four inclusive row and column bounds, as a single
 * range that spans every worksheet in a WorksheetCollection. Each member maps the rectangle onto a
 * sheet through GetSheetRange, which requests the same bounds from that sheet's AllocatedRange
 * anew on every call. Most value getters read sheet 0 first and compare each later sheet with it,
 * returning the shared value or a fixed fallback such as null, false or a MinValue at the first
 * mismatch. Setters and actions repeat one call on each sheet in index order. The worksheet
 * collection is resolved once at construction, and the indexers, EndCell, RichText and Style build
 * further objects on top of this range or that collection, while many address, search, copy and
 * enumeration members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


[DefaultMember("Item")]
internal partial class MultiSheetRange : XlsObject, IXLSRange
{
    /// <summary>
    /// Top bound of the rectangle. Together with LeftColumn, BottomRow and RightColumn it is the
    /// only position state this object holds, and GetSheetRange rebuilds every per-sheet range from
    /// these four values.
    /// </summary>
    protected int TopRow;

    protected int LeftColumn;

    /// <summary>
    /// Bounds are inclusive: the single-cell constructor sets BottomRow equal to TopRow, so a cell
    /// at row 5 is stored as rows 5..5, not 5..6.
    /// </summary>
    protected int BottomRow;

    protected int RightColumn;

    /// <summary>
    /// Resolved once by InitializeWorksheets and never reassigned. Every loop reads its Count and
    /// indexer at call time, and sheet 0 is the reference sheet for getters and address parsing.
    /// </summary>
    private WorksheetCollection worksheets;

    /// <summary>
    /// Created on the first RichText read with this range as parent, then reused for the object's
    /// lifetime.
    /// </summary>
    private SheetRichText richText;

    /// <summary>
    /// Holds the single-cell range at the bottom-right corner, built on the first EndCell read and
    /// reused afterwards. It does not follow later changes because the bounds are never reassigned
    /// after construction.
    /// </summary>
    private MultiSheetRange endCell;

    /// <summary>
    /// Built on the first Style read and then returned for every later read, so style changes go
    /// through one shared FormatCollection2 per range object.
    /// </summary>
    protected FormatCollection2 StyleCache;

    /// <summary>
    /// Every other constructor chains here, so worksheets is resolved before any bounds are
    /// assigned. When no WorksheetCollection is found, construction stops with the
    /// ArgumentOutOfRangeException from InitializeWorksheets.
    /// </summary>
    internal MultiSheetRange(CollectionOwner owner, object parent) : base(owner, parent)
    {
        InitializeWorksheets();
    }

    /// <summary>
    /// Single-cell form: passing row 3 and column 4 stores the bounds 3,4,3,4, a one-cell rectangle
    /// on each sheet.
    /// </summary>
    internal MultiSheetRange(CollectionOwner owner, object parent, int row, int column)
        : this(owner, parent, row, column, row, column)
    {
    }

    /// <summary>
    /// Stores the bounds exactly as given with no ordering or range check, so each sheet's
    /// AllocatedRange receives whatever values arrive here.
    /// </summary>
    internal MultiSheetRange(CollectionOwner owner, object parent, int firstRow, int firstColumn, int lastRow, int lastColumn)
        : this(owner, parent)
    {
        TopRow = firstRow;
        LeftColumn = firstColumn;
        BottomRow = lastRow;
        RightColumn = lastColumn;
    }

    /// <summary>
    /// Uses false for the option flag, which the four-argument constructor passes on to the first
    /// sheet's address lookup.
    /// </summary>
    internal MultiSheetRange(CollectionOwner owner, object parent, string address)
        : this(owner, parent, address, false)
    {
    }

    /// <summary>
    /// The address is interpreted once, against the first sheet only, and the resulting bounds are
    /// then applied to every sheet. For example, if that sheet's range reports Row 2, Column 2,
    /// LastRow 4 and LastColumn 3, this object covers that same block on all sheets.
    /// </summary>
    public MultiSheetRange(CollectionOwner owner, object parent, string address, bool option)
        : this(owner, parent)
    {
        // Unlike InitializeWorksheets, which goes through FindParent, this cast requires parent
        // itself to be a WorksheetCollection and throws InvalidCastException otherwise.
        WorksheetCollection sheets = (WorksheetCollection)parent;
        // This check has to run before sheets[0] is read. When it returns true, the constructor
        // throws NotSupportedException instead of indexing the collection.
        if (sheets.__n031b4af5197ec30a926f48cf())
        {
            throw new System.NotSupportedException(RecordTableEnumerator.b("\u1a01\u1a21\u1a05\u1a03\u1a0d\u1a14\u1a14\u1a13\u1a08\u1a0f\u1a17\u1a32\u1a14\u1a0d\u1a13\u1a0f\u1a0b\u1a18\u1a0e\u1a0a\u1a0c\u1a0d\u1a01\u1a0d", 8));
        }

        // Only the first sheet parses the address. Its Row, Column, LastRow and LastColumn become
        // the bounds for all sheets.
        MellaRio.Core.IXLSRange range = sheets[0].AllocatedRange[address, option];
        TopRow = range.Row;
        LeftColumn = range.Column;
        BottomRow = range.LastRow;
        RightColumn = range.LastColumn;
    }

    /// <summary>
    /// Looks up the WorksheetCollection through FindParent and stores it in worksheets. If none is
    /// found, it throws ArgumentOutOfRangeException, so no instance can exist without a collection.
    /// </summary>
    private void InitializeWorksheets()
    {
        // The as-cast turns a result of any other type into null, so the following check covers
        // both a missing ancestor and a wrong type.
        worksheets = FindParent(typeof(WorksheetCollection)) as WorksheetCollection;
        if (worksheets == null)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("\u1a1c\u1a23\u1a12\u1a1e\u1a09\u1a17\u1a0d\u1a20\u1a1f\u1a05\u1a22\u1a20\u1a13\u1a22\u1a01\u1a1a\u1a24\u1a06", 6), RecordTableEnumerator.b("\u1a17\u1a1b\u1a14\u1a1e\u1a1c\u1a1a\u1a26\u1a07\u1a20\u1a21\u1a04\u1a1e\u1a3b\u1a03\u1a25\u1a1f\u1a03\u1a1c\u1a1b\u1a23\u1a1b\u1a22\u1a02\u1a1f\u1a1c\u1a20", 6));
        }
    }

    /// <summary>
    /// Asks sheet number index for the stored rectangle each time it is called; nothing is cached.
    /// A getter over N sheets therefore makes N AllocatedRange requests. The index must be valid
    /// for the worksheets indexer, from 0 to Count minus 1.
    /// </summary>
    private MellaRio.Core.IXLSRange GetSheetRange(int index)
    {
        return worksheets[index].AllocatedRange[TopRow, LeftColumn, BottomRow, RightColumn];
    }

    /// <summary>
    /// Reads the collection's current Count, so sheets added or removed after construction are
    /// reflected in it and in every loop.
    /// </summary>
    [SpecialName]
    public int SheetCount()
    {
        return worksheets.Count;
    }

    [SpecialName]
    public MellaRio.Core.IXLSRange GetRangeAt(int index)
    {
        return GetSheetRange(index);
    }

    /// <summary>
    /// Returns what worksheets.lfv() yields. The Color overloads of BorderAround and BorderInside
    /// depend on it to convert colors.
    /// </summary>
    [SpecialName]
    public MellaRio.Core.Spreadsheet.XlsWorkbook GetWorkbook()
    {
        return worksheets.lfv();
    }

    /// <summary>
    /// Only the local address forms are computed; this property and the global and R1C1 forms throw
    /// NotSupportedException.
    /// </summary>
    string MellaRio.Core.IXLSRange.RangeAddress => throw new System.NotSupportedException();

    /// <summary>
    /// Applies the same collapse to the rectangle on each sheet, in index order. An exception from
    /// one sheet stops the loop and leaves the earlier sheets already collapsed.
    /// </summary>
    public void CollapseGroup(MellaRio.GroupByType groupBy)
    {
        int num = 0;
        int num2 = worksheets.Count;
        while (num < num2)
        {
            (GetSheetRange(num) as MellaRio.Core.Spreadsheet.XlsRange).CollapseGroup(groupBy);
            num++;
        }
    }

    /// <summary>
    /// Expands the rectangle's group on each sheet in turn, using the same XlsRange cast and
    /// in-order behaviour as CollapseGroup.
    /// </summary>
    public void ExpandGroup(MellaRio.GroupByType groupBy)
    {
        int num = 0;
        int num2 = worksheets.Count;
        while (num < num2)
        {
            (GetSheetRange(num) as MellaRio.Core.Spreadsheet.XlsRange).ExpandGroup(groupBy);
            num++;
        }
    }

    /// <summary>
    /// Same as the one-argument ExpandGroup but passes flags through unchanged to each sheet.
    /// </summary>
    public void ExpandGroup(MellaRio.GroupByType groupBy, MellaRio.ExpandCollapseFlags flags)
    {
        int num = 0;
        int num2 = worksheets.Count;
        while (num < num2)
        {
            (GetSheetRange(num) as MellaRio.Core.Spreadsheet.XlsRange).ExpandGroup(groupBy, flags);
            num++;
        }
    }

    /// <summary>
    /// Built only from the four stored bounds through AddressHelper.kr, without reading any sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.RangeAddressLocal => AddressHelper.kr(TopRow, LeftColumn, BottomRow, RightColumn);

    string MellaRio.Core.IXLSRange.RangeGlobalAddress => throw new System.NotSupportedException();

    string MellaRio.Core.IXLSRange.RangeR1C1Address
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    string MellaRio.Core.IXLSRange.RangeR1C1AddressLocal
    {
        get
        {
            // Passes the same four bounds as RangeAddressLocal plus a true flag to
            // AddressHelper.kr.
            return AddressHelper.kr(TopRow, LeftColumn, BottomRow, RightColumn, true);
        }
    }

    /// <summary>
    /// Returns true only when every sheet reports true. All-false and mixed sheets both return
    /// false, so callers cannot tell them apart from the result. Example: sheets true, true, false
    /// gives false at the third comparison.
    /// </summary>
    bool MellaRio.Core.IXLSRange.BooleanValue
    {
        get
        {
            // When this check returns true, the getter returns its fallback without calling
            // GetSheetRange(0). The same pattern guards every aggregating getter below.
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            // Sheet 0 supplies the reference value, so the loop starts at 1 and returns at the
            // first sheet that differs.
            bool result = GetSheetRange(0).BooleanValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (result != GetSheetRange(num).BooleanValue)
                {
                    return false;
                }

                num++;
            }

            return result;
        }
        // Writes the same value to every sheet in index order; an exception partway leaves earlier
        // sheets changed.
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).BooleanValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Delegates to the object returned by __n2fca346db656187102ce806a rather than looping over
    /// sheets.
    /// </summary>
    MellaRio.Core.IBorders MellaRio.Core.IXLSRange.Borders => __n2fca346db656187102ce806a().Borders;

    /// <summary>
    /// Throws NotSupportedException; per-cell access is only available by taking a single sheet's
    /// range through GetRangeAt.
    /// </summary>
    MellaRio.CellRange[] MellaRio.Core.IXLSRange.Cells => throw new System.NotSupportedException();

    /// <summary>
    /// Returns the stored LeftColumn directly, without reading any sheet.
    /// </summary>
    int MellaRio.Core.IXLSRange.Column => LeftColumn;

    /// <summary>
    /// Uses int.MinValue as the "differs" result. Levels 1, 1, 2 on three sheets return
    /// int.MinValue, while 1, 1, 1 return 1.
    /// </summary>
    int MellaRio.Core.IXLSRange.ColumnGroupLevel
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return int.MinValue;
            }

            int num = GetSheetRange(0).ColumnGroupLevel;
            int num2 = 1;
            int count = worksheets.Count;
            while (num2 < count)
            {
                if (num != GetSheetRange(num2).ColumnGroupLevel)
                {
                    return int.MinValue;
                }

                num2++;
            }

            return num;
        }
    }

    /// <summary>
    /// Compares widths with exact double equality. Sheets with 8.43, 8.43 and 12 return
    /// double.MinValue, while three sheets of 8.43 return 8.43.
    /// </summary>
    double MellaRio.Core.IXLSRange.ColumnWidth
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return double.MinValue;
            }

            double columnWidth = GetSheetRange(0).ColumnWidth;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (columnWidth != GetSheetRange(num).ColumnWidth)
                {
                    return double.MinValue;
                }

                num++;
            }

            return columnWidth;
        }
        // Sets the same column width on the rectangle's columns in every sheet, one sheet at a
        // time.
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).ColumnWidth = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Throws NotSupportedException; no cell count is computed across sheets.
    /// </summary>
    int MellaRio.Core.IXLSRange.Count => throw new System.NotSupportedException();

    /// <summary>
    /// DateTime equality compares ticks, so values that differ by any fraction of a second count as
    /// a mismatch and yield DateTime.MinValue.
    /// </summary>
    System.DateTime MellaRio.Core.IXLSRange.DateTimeValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return System.DateTime.MinValue;
            }

            System.DateTime result = GetSheetRange(0).DateTimeValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (result != GetSheetRange(num).DateTimeValue)
                {
                    return System.DateTime.MinValue;
                }

                num++;
            }

            return result;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).DateTimeValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Read-only. The string != operator compares contents, so equal texts on different sheets
    /// still match. Null is returned both for a mismatch and when the check on worksheets returns
    /// true.
    /// </summary>
    string MellaRio.Core.IXLSRange.NumberText
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string numberText = GetSheetRange(0).NumberText;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (numberText != GetSheetRange(num).NumberText)
                {
                    return null;
                }

                num++;
            }

            return numberText;
        }
    }

    /// <summary>
    /// Builds a one-cell range at BottomRow and RightColumn once, passing this range as parent so
    /// that its constructor resolves the worksheets through FindParent from here. For bounds 2,2 to
    /// 4,3 the end cell is 4,3 on every sheet.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EndCell
    {
        get
        {
            if (endCell == null)
            {
                endCell = new MultiSheetRange(ReservedHandle, this, BottomRow, RightColumn);
            }

            return endCell;
        }
    }

    /// <summary>
    /// Whole-column and whole-row expansion are not available across sheets; both properties throw
    /// NotSupportedException.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EntireColumn => throw new System.NotSupportedException();

    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.EntireRow => throw new System.NotSupportedException();

    /// <summary>
    /// Returns the common error text or null. The setter writes the same string to each sheet in
    /// order.
    /// </summary>
    string MellaRio.Core.IXLSRange.ErrorValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string errorValue = GetSheetRange(0).ErrorValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (errorValue != GetSheetRange(num).ErrorValue)
                {
                    return null;
                }

                num++;
            }

            return errorValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).ErrorValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// The getter returns the formula text only if every sheet holds the identical string. The
    /// setter writes that same text to each sheet, with no per-sheet adjustment in this code.
    /// </summary>
    string MellaRio.Core.IXLSRange.Formula
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formula = GetSheetRange(0).Formula;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formula != GetSheetRange(num).Formula)
                {
                    return null;
                }

                num++;
            }

            return formula;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).Formula = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Same aggregation as Formula but on the R1C1 text, so sheets that match in one notation are
    /// compared independently in the other.
    /// </summary>
    string MellaRio.Core.IXLSRange.FormulaR1C1
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formulaR1C = GetSheetRange(0).FormulaR1C1;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaR1C != GetSheetRange(num).FormulaR1C1)
                {
                    return null;
                }

                num++;
            }

            return formulaR1C;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaR1C1 = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the array formula only when all sheets agree, otherwise null. The setter applies it
    /// sheet by sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.FormulaArray
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formulaArray = GetSheetRange(0).FormulaArray;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaArray != GetSheetRange(num).FormulaArray)
                {
                    return null;
                }

                num++;
            }

            return formulaArray;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaArray = value;
                num++;
            }
        }
    }

    /// <summary>
    /// R1C1 form of FormulaArray, with the same null-on-mismatch rule and in-order setter.
    /// </summary>
    string MellaRio.Core.IXLSRange.FormulaArrayR1C1
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formulaArrayR = GetSheetRange(0).FormulaArrayR1C1;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaArrayR != GetSheetRange(num).FormulaArrayR1C1)
                {
                    return null;
                }

                num++;
            }

            return formulaArrayR;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaArrayR1C1 = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns true only if the flag is set on every sheet. Setting it writes the flag to each
    /// sheet.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsFormulaHidden
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isFormulaHidden = GetSheetRange(0).IsFormulaHidden;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isFormulaHidden != GetSheetRange(num).IsFormulaHidden)
                {
                    return false;
                }

                num++;
            }

            return isFormulaHidden;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).IsFormulaHidden = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns DateTime.MinValue when sheets disagree, the same value as the fallback used when the
    /// check on worksheets returns true.
    /// </summary>
    System.DateTime MellaRio.Core.IXLSRange.FormulaDateTime
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return System.DateTime.MinValue;
            }

            System.DateTime formulaDateTime = GetSheetRange(0).FormulaDateTime;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaDateTime != GetSheetRange(num).FormulaDateTime)
                {
                    return System.DateTime.MinValue;
                }

                num++;
            }

            return formulaDateTime;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaDateTime = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Read-only. Returns true only when all sheets report validation on the rectangle, otherwise
    /// false.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasDataValidation
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasDataValidation = GetSheetRange(0).HasDataValidation;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasDataValidation != GetSheetRange(num).HasDataValidation)
                {
                    return false;
                }

                num++;
            }

            return hasDataValidation;
        }
    }

    /// <summary>
    /// Each Has getter from here on follows one rule: true only when all sheets report true, false
    /// for mixed or all-false sheets.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasBoolean
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasBoolean = GetSheetRange(0).HasBoolean;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasBoolean != GetSheetRange(num).HasBoolean)
                {
                    return false;
                }

                num++;
            }

            return hasBoolean;
        }
    }

    /// <summary>
    /// Example: if two of three sheets hold a date in the rectangle, the third sheet's false
    /// differs from sheet 0's true, so false is returned.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasDateTime
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasDateTime = GetSheetRange(0).HasDateTime;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasDateTime != GetSheetRange(num).HasDateTime)
                {
                    return false;
                }

                num++;
            }

            return hasDateTime;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaBoolValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaBoolValue = GetSheetRange(0).HasFormulaBoolValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaBoolValue != GetSheetRange(num).HasFormulaBoolValue)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaBoolValue;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaErrorValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaErrorValue = GetSheetRange(0).HasFormulaErrorValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaErrorValue != GetSheetRange(num).HasFormulaErrorValue)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaErrorValue;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaDateTime
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaDateTime = GetSheetRange(0).HasFormulaDateTime;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaDateTime != GetSheetRange(num).HasFormulaDateTime)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaDateTime;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaNumberValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaNumberValue = GetSheetRange(0).HasFormulaNumberValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaNumberValue != GetSheetRange(num).HasFormulaNumberValue)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaNumberValue;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaStringValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaStringValue = GetSheetRange(0).HasFormulaStringValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaStringValue != GetSheetRange(num).HasFormulaStringValue)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaStringValue;
        }
    }

    /// <summary>
    /// Returns true only when every sheet reports a formula in the rectangle; one sheet without a
    /// formula makes the result false.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasFormula
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormula = GetSheetRange(0).HasFormula;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormula != GetSheetRange(num).HasFormula)
                {
                    return false;
                }

                num++;
            }

            return hasFormula;
        }
    }

    bool MellaRio.Core.IXLSRange.HasFormulaArray
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasFormulaArray = GetSheetRange(0).HasFormulaArray;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasFormulaArray != GetSheetRange(num).HasFormulaArray)
                {
                    return false;
                }

                num++;
            }

            return hasFormulaArray;
        }
    }

    bool MellaRio.Core.IXLSRange.HasNumber
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasNumber = GetSheetRange(0).HasNumber;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasNumber != GetSheetRange(num).HasNumber)
                {
                    return false;
                }

                num++;
            }

            return hasNumber;
        }
    }

    bool MellaRio.Core.IXLSRange.HasRichText
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasRichText = GetSheetRange(0).HasRichText;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasRichText != GetSheetRange(num).HasRichText)
                {
                    return false;
                }

                num++;
            }

            return hasRichText;
        }
    }

    /// <summary>
    /// Sheets that report true, true, true give true; any false among them gives false.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasString
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasString = GetSheetRange(0).HasString;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasString != GetSheetRange(num).HasString)
                {
                    return false;
                }

                num++;
            }

            return hasString;
        }
    }

    bool MellaRio.Core.IXLSRange.HasStyle
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasStyle = GetSheetRange(0).HasStyle;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasStyle != GetSheetRange(num).HasStyle)
                {
                    return false;
                }

                num++;
            }

            return hasStyle;
        }
    }

    /// <summary>
    /// Throws NotSupportedException with a message from RecordTableEnumerator.b; hyperlinks are
    /// only reachable per sheet.
    /// </summary>
    MellaRio.Core.IHyperLinks MellaRio.Core.IXLSRange.Hyperlinks => throw new System.NotSupportedException(RecordTableEnumerator.b("\u1a26\u1a22\u1a21\u1a27\u1a09\u1a20\u1a23\u1a25\u1a13\u1a26\u1a28\u1a1a\u1a3e\u1a07\u1a04\u1a13\u1a0f\u1a0b\u1a18\u1a0e\u1a0a\u1a0c\u1a0d\u1a01\u1a0d", 19));

    /// <summary>
    /// Falls back to General on a mismatch, so a mixed result cannot be told apart from sheets that
    /// are all General.
    /// </summary>
    MellaRio.HorizontalAlignType MellaRio.Core.IXLSRange.HorizontalAlignment
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return MellaRio.HorizontalAlignType.General;
            }

            MellaRio.HorizontalAlignType horizontalAlignment = GetSheetRange(0).HorizontalAlignment;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (horizontalAlignment != GetSheetRange(num).HorizontalAlignment)
                {
                    return MellaRio.HorizontalAlignType.General;
                }

                num++;
            }

            return horizontalAlignment;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).HorizontalAlignment = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns int.MinValue when indents differ; 2, 2, 3 gives int.MinValue.
    /// </summary>
    int MellaRio.Core.IXLSRange.IndentLevel
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return int.MinValue;
            }

            int indentLevel = GetSheetRange(0).IndentLevel;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (indentLevel != GetSheetRange(num).IndentLevel)
                {
                    return int.MinValue;
                }

                num++;
            }

            return indentLevel;
        }
        // The early return covers an empty collection, so the do-while body, which runs at least
        // once, is never reached with zero sheets.
        set
        {
            int num = 0;
            int count = worksheets.Count;
            if (num >= count)
            {
                return;
            }

            do
            {
                GetSheetRange(num).IndentLevel = value;
                num++;
            }
            while (num < count);
        }
    }

    /// <summary>
    /// Returns true only when every sheet reports the rectangle as blank; one sheet with content
    /// makes it false.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsBlank
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isBlank = GetSheetRange(0).IsBlank;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isBlank != GetSheetRange(num).IsBlank)
                {
                    return false;
                }

                num++;
            }

            return isBlank;
        }
    }

    /// <summary>
    /// Returns false for mixed results as well as when no sheet reports an error.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasError
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasError = GetSheetRange(0).HasError;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasError != GetSheetRange(num).HasError)
                {
                    return false;
                }

                num++;
            }

            return hasError;
        }
    }

    /// <summary>
    /// Returns true only if every sheet reports column grouping for the rectangle.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsGroupedByColumn
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isGroupedByColumn = GetSheetRange(0).IsGroupedByColumn;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isGroupedByColumn != GetSheetRange(num).IsGroupedByColumn)
                {
                    return false;
                }

                num++;
            }

            return isGroupedByColumn;
        }
    }

    /// <summary>
    /// Returns true only if every sheet reports row grouping for the rectangle.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsGroupedByRow
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isGroupedByRow = GetSheetRange(0).IsGroupedByRow;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isGroupedByRow != GetSheetRange(num).IsGroupedByRow)
                {
                    return false;
                }

                num++;
            }

            return isGroupedByRow;
        }
    }

    /// <summary>
    /// Returns false as soon as any sheet's value differs from sheet 0's.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsInitialized
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isInitialized = GetSheetRange(0).IsInitialized;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isInitialized != GetSheetRange(num).IsInitialized)
                {
                    return false;
                }

                num++;
            }

            return isInitialized;
        }
    }

    /// <summary>
    /// The getter returns the stored RightColumn, not a value read from any sheet.
    /// </summary>
    int MellaRio.Core.IXLSRange.LastColumn
    {
        get
        {
            return RightColumn;
        }
        set
        {
        }
    }

    int MellaRio.Core.IXLSRange.LastRow
    {
        get
        {
            return BottomRow;
        }
        set
        {
        }
    }

    /// <summary>
    /// Returns double.MinValue on any difference. Values 5, 5, 5 give 5, while 5, 5, 5.0000001 give
    /// double.MinValue because equality is exact.
    /// </summary>
    double MellaRio.Core.IXLSRange.NumberValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return double.MinValue;
            }

            double numberValue = GetSheetRange(0).NumberValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (numberValue != GetSheetRange(num).NumberValue)
                {
                    return double.MinValue;
                }

                num++;
            }

            return numberValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).NumberValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the format string when all sheets share it, otherwise null. The setter writes it to
    /// each sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.NumberFormat
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string numberFormat = GetSheetRange(0).NumberFormat;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (numberFormat != GetSheetRange(num).NumberFormat)
                {
                    return null;
                }

                num++;
            }

            return numberFormat;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).NumberFormat = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the stored TopRow directly, without reading any sheet.
    /// </summary>
    int MellaRio.Core.IXLSRange.Row => TopRow;

    /// <summary>
    /// Uses int.MinValue to signal that sheets disagree, like ColumnGroupLevel.
    /// </summary>
    int MellaRio.Core.IXLSRange.RowGroupLevel
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return int.MinValue;
            }

            int rowGroupLevel = GetSheetRange(0).RowGroupLevel;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (rowGroupLevel != GetSheetRange(num).RowGroupLevel)
                {
                    return int.MinValue;
                }

                num++;
            }

            return rowGroupLevel;
        }
    }

    /// <summary>
    /// Returns double.MinValue unless every sheet reports the same height. The setter sets the
    /// height on each sheet in order.
    /// </summary>
    double MellaRio.Core.IXLSRange.RowHeight
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return double.MinValue;
            }

            double rowHeight = GetSheetRange(0).RowHeight;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (rowHeight != GetSheetRange(num).RowHeight)
                {
                    return double.MinValue;
                }

                num++;
            }

            return rowHeight;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).RowHeight = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Row and column splitting are not available across sheets; both properties throw
    /// NotSupportedException.
    /// </summary>
    MellaRio.Core.IXLSRange[] MellaRio.Core.IXLSRange.Rows => throw new System.NotSupportedException();

    MellaRio.Core.IXLSRange[] MellaRio.Core.IXLSRange.Columns => throw new System.NotSupportedException();

    /// <summary>
    /// The getter creates one FormatCollection2 with this range as parent on first use and caches
    /// it in StyleCache. Assigning a whole style throws NotSupportedException.
    /// </summary>
    MellaRio.Core.IStyle MellaRio.Core.IXLSRange.Style
    {
        get
        {
            if (StyleCache == null)
            {
                StyleCache = new FormatCollection2(ReservedHandle, this);
            }

            return StyleCache;
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the style name when every sheet uses the same one. The setter returns at once for an
    /// empty collection and otherwise applies the name to each sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.CellStyleName
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string cellStyleName = GetSheetRange(0).CellStyleName;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (cellStyleName != GetSheetRange(num).CellStyleName)
                {
                    return null;
                }

                num++;
            }

            return cellStyleName;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            if (num >= count)
            {
                return;
            }

            do
            {
                GetSheetRange(num).CellStyleName = value;
                num++;
            }
            while (num < count);
        }
    }

    /// <summary>
    /// Returns the common text or null. The setter writes the same text to every sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.Text
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string text = GetSheetRange(0).Text;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (text != GetSheetRange(num).Text)
                {
                    return null;
                }

                num++;
            }

            return text;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).Text = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns TimeSpan.MinValue when any sheet's value differs from sheet 0's.
    /// </summary>
    System.TimeSpan MellaRio.Core.IXLSRange.TimeSpanValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return System.TimeSpan.MinValue;
            }

            System.TimeSpan timeSpanValue = GetSheetRange(0).TimeSpanValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (timeSpanValue != GetSheetRange(num).TimeSpanValue)
                {
                    return System.TimeSpan.MinValue;
                }

                num++;
            }

            return timeSpanValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).TimeSpanValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the shared string value or null on the first mismatch. Assigning writes the same
    /// string to each sheet in order.
    /// </summary>
    string MellaRio.Core.IXLSRange.Value
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string value = GetSheetRange(0).Value;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (value != GetSheetRange(num).Value)
                {
                    return null;
                }

                num++;
            }

            return value;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).Value = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Evaluates through the worksheet's FormulaEngine rather than through the per-sheet ranges. It
    /// returns null unless Parent is an IWorksheet with a non-null FormulaEngine.
    /// </summary>
    string MellaRio.Core.IXLSRange.EnvalutedValue
    {
        get
        {
            if (Parent is MellaRio.Core.IWorksheet worksheet)
            {
                if (worksheet.FormulaEngine != null)
                {
                    // The lookup string is Margins2.ToColumnName applied to the first helper's
                    // result, followed by the second helper's result, and it is passed to
                    // FormulaEngine.dqw.aipt.
                    string result = Margins2.ToColumnName(__n96061e92f58e4bdcdee73df3()) + __n4e07408562bedb8b60ce05c1();
                    return worksheet.FormulaEngine.dqw.aipt(result);
                }
            }

            return null;
        }
    }

    object MellaRio.Core.IXLSRange.Value2
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            object value = GetSheetRange(0).Value2;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (value != GetSheetRange(num).Value2)
                {
                    return null;
                }

                num++;
            }

            return value;
        }
        // The same object is assigned to every sheet. An empty collection returns early because
        // the do-while body would otherwise run once.
        set
        {
            int num = 0;
            int count = worksheets.Count;
            if (num >= count)
            {
                return;
            }

            do
            {
                GetSheetRange(num).Value2 = value;
                num++;
            }
            while (num < count);
        }
    }

    /// <summary>
    /// Falls back to Top when sheets disagree, which a caller cannot distinguish from sheets that
    /// are all Top-aligned.
    /// </summary>
    MellaRio.VerticalAlignType MellaRio.Core.IXLSRange.VerticalAlignment
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return MellaRio.VerticalAlignType.Top;
            }

            MellaRio.VerticalAlignType verticalAlignment = GetSheetRange(0).VerticalAlignment;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (verticalAlignment != GetSheetRange(num).VerticalAlignment)
                {
                    return MellaRio.VerticalAlignType.Top;
                }

                num++;
            }

            return verticalAlignment;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).VerticalAlignment = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the worksheet collection itself as the IWorksheet, not any single sheet.
    /// </summary>
    MellaRio.Core.IWorksheet MellaRio.Core.IXLSRange.Worksheet => worksheets;

    /// <summary>
    /// Coordinates are used as given, not offset by this range's TopRow or LeftColumn. Asking for
    /// 1,1 always yields cell 1,1 on every sheet, built with worksheets as parent.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[int row, int column]
    {
        get
        {
            return new MultiSheetRange(ReservedHandle, worksheets, row, column, row, column);
        }
        // Assigning a range through the indexer throws NotSupportedException.
        set
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Creates a new multi-sheet range from the four absolute bounds with no ordering check.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[int row, int column, int lastRow, int lastColumn] => new MultiSheetRange(ReservedHandle, worksheets, row, column, lastRow, lastColumn);

    /// <summary>
    /// Goes through the interface cast because the two-argument string indexer is implemented
    /// explicitly and only reachable through IXLSRange.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[string address]
    {
        get
        {
            return ((MellaRio.Core.IXLSRange)this)[address, false];
        }
    }

    /// <summary>
    /// The address is parsed by the string constructor against the first sheet, so it throws there
    /// when the check on worksheets returns true.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.this[string address, bool option] => new MultiSheetRange(ReservedHandle, worksheets, address, option);

    /// <summary>
    /// Conditional formats are not collected across sheets; this property throws
    /// NotSupportedException.
    /// </summary>
    MellaRio.ConditionalFormats MellaRio.Core.IXLSRange.ConditionalFormats => throw new System.NotSupportedException();

    /// <summary>
    /// Always returns null. Unlike HasDataValidation, it consults no sheet.
    /// </summary>
    MellaRio.Validation MellaRio.Core.IXLSRange.DataValidation => null;

    /// <summary>
    /// Returns the cached string result of the formula when all sheets agree, otherwise null. The
    /// setter writes it to each sheet.
    /// </summary>
    string MellaRio.Core.IXLSRange.FormulaStringValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formulaStringValue = GetSheetRange(0).FormulaStringValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaStringValue != GetSheetRange(num).FormulaStringValue)
                {
                    return null;
                }

                num++;
            }

            return formulaStringValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaStringValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns double.MinValue when the formula number results differ across sheets.
    /// </summary>
    double MellaRio.Core.IXLSRange.FormulaNumberValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return double.MinValue;
            }

            double formulaNumberValue = GetSheetRange(0).FormulaNumberValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaNumberValue != GetSheetRange(num).FormulaNumberValue)
                {
                    return double.MinValue;
                }

                num++;
            }

            return formulaNumberValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaNumberValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns true only when every sheet's formula result is true.
    /// </summary>
    bool MellaRio.Core.IXLSRange.FormulaBoolValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool formulaBoolValue = GetSheetRange(0).FormulaBoolValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaBoolValue != GetSheetRange(num).FormulaBoolValue)
                {
                    return false;
                }

                num++;
            }

            return formulaBoolValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaBoolValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Returns the shared formula error text or null. The setter applies it to each sheet in order.
    /// </summary>
    string MellaRio.Core.IXLSRange.FormulaErrorValue
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            string formulaErrorValue = GetSheetRange(0).FormulaErrorValue;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (formulaErrorValue != GetSheetRange(num).FormulaErrorValue)
                {
                    return null;
                }

                num++;
            }

            return formulaErrorValue;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).FormulaErrorValue = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Comments are not available across sheets; reading this property throws
    /// NotSupportedException.
    /// </summary>
    MellaRio.Core.ICommentShape MellaRio.Core.IXLSRange.Comment
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Created once with this range as parent, so rich-text edits go through one SheetRichText
    /// object per range.
    /// </summary>
    MellaRio.Core.IRichTextString MellaRio.Core.IXLSRange.RichText
    {
        get
        {
            if (richText == null)
            {
                richText = new SheetRichText(ReservedHandle, this);
            }
            return richText;
        }
    }

    /// <summary>
    /// Returns true only when every sheet reports merged cells in the rectangle.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasMerged
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool hasMerged = GetSheetRange(0).HasMerged;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (hasMerged != GetSheetRange(num).HasMerged)
                {
                    return false;
                }

                num++;
            }

            return hasMerged;
        }
    }

    /// <summary>
    /// Throws NotSupportedException, since no single merge area is picked across sheets.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.MergeArea => throw new System.NotSupportedException();

    /// <summary>
    /// Returns the wrap flag only if it is set on every sheet. The setter writes it sheet by sheet.
    /// </summary>
    bool MellaRio.Core.IXLSRange.IsWrapText
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            bool isWrapText = GetSheetRange(0).IsWrapText;
            int num = 1;
            int count = worksheets.Count;
            while (num < count)
            {
                if (isWrapText != GetSheetRange(num).IsWrapText)
                {
                    return false;
                }

                num++;
            }

            return isWrapText;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).IsWrapText = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Unlike the other getters, this one does not compare against sheet 0: it returns false at the
    /// first sheet without an external formula and true only after all sheets pass. Example: true,
    /// true, false returns false.
    /// </summary>
    bool MellaRio.Core.IXLSRange.HasExternalFormula
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return false;
            }

            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                if (GetSheetRange(num).HasExternalFormula)
                {
                    num++;
                    continue;
                }

                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The result keeps only the flags that are set on every sheet. If sheet 0 has A and B and
    /// sheet 1 has only B, the result is B.
    /// </summary>
    MellaRio.IgnoreErrorType MellaRio.Core.IXLSRange.IgnoreErrorOptions
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return MellaRio.IgnoreErrorType.None;
            }

            // Starting from All makes the bitwise AND neutral for the first sheet. If the loop
            // runs zero times, All is returned.
            MellaRio.IgnoreErrorType ignoreErrorType = MellaRio.IgnoreErrorType.All;
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                ignoreErrorType &= GetSheetRange(num).IgnoreErrorOptions;
                num++;
            }

            return ignoreErrorType;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).IgnoreErrorOptions = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Passes the whole range object to the worksheet collection instead of looping over sheets
    /// itself.
    /// </summary>
    bool? MellaRio.Core.IXLSRange.IsStringsPreserved
    {
        get
        {
            return worksheets.__n5feceb66ffc86f38d952786c(this);
        }
        set
        {
            worksheets.__n5feceb66ffc86f38d952786c(this, value);
        }
    }

    /// <summary>
    /// Returns the common built-in style, or null when sheet 0 has none or any later sheet differs.
    /// </summary>
    MellaRio.BuiltInStyles? MellaRio.Core.IXLSRange.BuiltInStyle
    {
        get
        {
            if (worksheets.__n031b4af5197ec30a926f48cf())
            {
                return null;
            }

            MellaRio.BuiltInStyles? builtInStyle = GetSheetRange(0).BuiltInStyle;
            int num = 1;
            int count = worksheets.Count;
            // A null style on sheet 0 ends the loop immediately and is returned as is. Otherwise,
            // comparing nullable values returns null at the first sheet with a different or
            // missing style.
            while (num < count && builtInStyle.HasValue)
            {
                if (builtInStyle != GetSheetRange(num).BuiltInStyle)
                {
                    return null;
                }

                num++;
            }

            return builtInStyle;
        }
        set
        {
            int num = 0;
            int count = worksheets.Count;
            while (num < count)
            {
                GetSheetRange(num).BuiltInStyle = value;
                num++;
            }
        }
    }

    /// <summary>
    /// Throws NotSupportedException, as do Activate and the grouping methods below; these
    /// operations are only available on a single sheet's range.
    /// </summary>
    public MellaRio.Core.IXLSRange ToSingleRange()
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange Activate(bool flag)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange GroupBy(MellaRio.GroupByType groupBy)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange GroupRangeBy(MellaRio.GroupByType groupBy, bool flag)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Merges the rectangle on each sheet separately, in index order.
    /// </summary>
    public void Merge()
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).Merge();
            num++;
        }
    }

    /// <summary>
    /// Passes flag unchanged to each sheet's Merge. An empty collection returns before the
    /// do-while.
    /// </summary>
    public void Merge(bool flag)
    {
        int num = 0;
        int count = worksheets.Count;
        if (num >= count)
        {
            return;
        }

        do
        {
            GetSheetRange(num).Merge(flag);
            num++;
        }
        while (num < count);
    }

    public MellaRio.Core.IXLSRange GetGroupedRange(MellaRio.GroupByType groupBy)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Unmerges on every sheet. The early return keeps the do-while from running when there are
    /// zero sheets.
    /// </summary>
    public void UnMerge()
    {
        int num = 0;
        int count = worksheets.Count;
        if (num >= count)
        {
            return;
        }

        do
        {
            GetSheetRange(num).UnMerge();
            num++;
        }
        while (num < count);
    }

    /// <summary>
    /// Freezing panes is not available for a multi-sheet range and throws NotSupportedException.
    /// </summary>
    public void FreezePanes()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Clears contents in the rectangle on each sheet; an exception midway leaves earlier sheets
    /// cleared.
    /// </summary>
    public void ClearContents()
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).ClearContents();
            num++;
        }
    }

    /// <summary>
    /// Casts each per-sheet range to XlsRange to reach Clear(bool). Zero sheets return before the
    /// do-while.
    /// </summary>
    public void ClearAllCells(bool flag)
    {
        int num = 0;
        int count = worksheets.Count;
        if (num >= count)
        {
            return;
        }

        do
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)GetSheetRange(num)).Clear(flag);
            num++;
        }
        while (num < count);
    }

    /// <summary>
    /// Uses XlsRange.Clear with a direction on each sheet in turn.
    /// </summary>
    public void ClearInDirection(MellaRio.MoveDirectionType direction)
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)GetSheetRange(num)).Clear(direction);
            num++;
        }
    }

    /// <summary>
    /// Passes the clear options to each sheet's range through the interface.
    /// </summary>
    public void Clear(MellaRio.ExcelClearOptions option)
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).Clear(option);
            num++;
        }
    }

    /// <summary>
    /// Calls apx with the same direction and options on each sheet's XlsRange.
    /// </summary>
    public void ShiftCells(MellaRio.MoveDirectionType direction, MoveOptions options)
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            ((MellaRio.Core.Spreadsheet.XlsRange)GetSheetRange(num)).apx(direction, options);
            num++;
        }
    }

    /// <summary>
    /// Copy, paste, combine, filter and intersect all throw NotSupportedException for the
    /// multi-sheet range.
    /// </summary>
    public void CopyFrom(MellaRio.Core.IXLSRange range)
    {
        throw new System.NotSupportedException();
    }

    public void CopyFromWithOption(MellaRio.Core.IXLSRange range, bool flag)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange PasteRange(MellaRio.Core.IXLSRange range)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange CombineWith(MellaRio.Core.IXLSRange range, bool flag)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange FilterCells(MellaRio.Core.IXLSRange range, MoveOptions options)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange Intersect(MellaRio.Core.IXLSRange range)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// The explicit Merge(range) overload throws, while the parameterless and flag overloads above
    /// loop over sheets.
    /// </summary>
    MellaRio.Core.IXLSRange MellaRio.Core.IXLSRange.Merge(MellaRio.Core.IXLSRange range)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Auto-fits the rectangle's rows on each sheet independently, so heights can end up different
    /// per sheet.
    /// </summary>
    public void AutoFitRows()
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).AutoFitRows();
            num++;
        }
    }

    /// <summary>
    /// Each sheet fits its own columns, so a later ColumnWidth read may return double.MinValue if
    /// contents differ.
    /// </summary>
    public void AutoFitColumns()
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).AutoFitColumns();
            num++;
        }
    }

    /// <summary>
    /// Adding comments and every Find method below throw NotSupportedException; searches must be
    /// run per sheet.
    /// </summary>
    public MellaRio.Core.ICommentShape AddComment()
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange FindText(string text, MellaRio.FindType findType)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange FindTimeSpan(System.TimeSpan timeSpan)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange[] FindAllText(string text, MellaRio.FindType findType)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange[] FindAllNumbers(double number, MellaRio.FindType findType)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange[] FindAllBooleans(bool flag)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange[] FindAllDateTimes(System.DateTime dateTime)
    {
        throw new System.NotSupportedException();
    }

    public MellaRio.Core.IXLSRange[] FindAllTimeSpans(System.TimeSpan timeSpan)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Throws NotSupportedException.
    /// </summary>
    public void Reflow()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Thin line, then Black through the next overload, then a per-sheet loop: this default chain
    /// ends in the explicit ExcelColors overload.
    /// </summary>
    public void BorderAround()
    {
        BorderAround(MellaRio.LineStyleType.Thin);
    }

    /// <summary>
    /// The ExcelColors overload is implemented explicitly, so the interface cast is needed to call
    /// it.
    /// </summary>
    public void BorderAround(MellaRio.LineStyleType lineStyle)
    {
        ((MellaRio.Core.IXLSRange)this).BorderAround(lineStyle, MellaRio.ExcelColors.Black);
    }

    /// <summary>
    /// Converts the Color once through the workbook's GetNearestColor, then applies the resulting
    /// ExcelColors value to every sheet.
    /// </summary>
    public void BorderAround(MellaRio.LineStyleType lineStyle, System.Drawing.Color color)
    {
        MellaRio.ExcelColors excelColor = GetWorkbook().GetNearestColor(color);
        ((MellaRio.Core.IXLSRange)this).BorderAround(lineStyle, excelColor);
    }

    /// <summary>
    /// Draws the outline around the rectangle on each sheet in index order.
    /// </summary>
    void MellaRio.Core.IXLSRange.BorderAround(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors excelColor)
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).BorderAround(lineStyle, excelColor);
            num++;
        }
    }

    /// <summary>
    /// Defaults to a thin line, then Black, matching the BorderAround chain.
    /// </summary>
    public void BorderInside()
    {
        BorderInside(MellaRio.LineStyleType.Thin);
    }

    public void BorderInside(MellaRio.LineStyleType lineStyle)
    {
        ((MellaRio.Core.IXLSRange)this).BorderInside(lineStyle, MellaRio.ExcelColors.Black);
    }

    /// <summary>
    /// Resolves the color through GetWorkbook before reaching the per-sheet loop.
    /// </summary>
    public void BorderInside(MellaRio.LineStyleType lineStyle, System.Drawing.Color color)
    {
        MellaRio.ExcelColors excelColor = GetWorkbook().GetNearestColor(color);
        ((MellaRio.Core.IXLSRange)this).BorderInside(lineStyle, excelColor);
    }

    /// <summary>
    /// Applies the inner borders to the rectangle on each sheet.
    /// </summary>
    void MellaRio.Core.IXLSRange.BorderInside(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors excelColor)
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).BorderInside(lineStyle, excelColor);
            num++;
        }
    }

    /// <summary>
    /// Removes borders from the rectangle on every sheet in turn.
    /// </summary>
    public void BorderNone()
    {
        int num = 0;
        int count = worksheets.Count;
        while (num < count)
        {
            GetSheetRange(num).BorderNone();
            num++;
        }
    }

    /// <summary>
    /// Throws as soon as enumeration starts, so foreach over this range fails before visiting any
    /// cell.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.NotSupportedException();
    }
}
