/*
 * Presents one rectangular block of cells, held as four shared bounds, as a single range that
 * spans the sheets of a WorksheetCollection. Most members call GetSheetRange to get the same block
 * from one sheet at a time through that sheet's AllocatedRange indexer. Setters and actions loop
 * over sheet indices from 0 upward and apply the same value or call to each sheet. Reads take
 * sheet 0's value and return it only when every later sheet matches; otherwise they return a
 * fallback chosen per type. The collection is found once in the constructor through FindParent,
 * and style, rich text and the end cell are built on first use and then cached.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class MultiSheetRange : XlsObject, IXLSRange
{
    /// <summary>
    /// Top row of the block. GetSheetRange passes it, with the other three bounds, to each sheet's
    /// AllocatedRange, so every sheet is asked for the same rectangle. IXLSRange.Row returns it
    /// unchanged.
    /// </summary>
    protected int TopRow;

    /// <summary>
    /// Left column of the block. IXLSRange.Column returns it, and it is the first column in every
    /// per-sheet lookup.
    /// </summary>
    protected int LeftColumn;

    /// <summary>
    /// Bottom row of the block. IXLSRange.LastRow returns it, and EndCell uses it as the row of its
    /// single cell. For a one-cell range it equals TopRow.
    /// </summary>
    protected int BottomRow;

    /// <summary>
    /// Right column of the block. IXLSRange.LastColumn returns it, and EndCell uses it as the
    /// column of its single cell.
    /// </summary>
    protected int RightColumn;

    /// <summary>
    /// Collection whose sheets this range spans. InitializeWorksheets sets it and throws rather
    /// than leave it null. Loops read its Count at call time, so sheets added or removed between
    /// calls change how many sheets the next call touches.
    /// </summary>
    private WorksheetCollection worksheets;

    /// <summary>
    /// Rich-text object built on the first read of RichText and returned on every later read.
    /// </summary>
    private RangeRichText richText;

    /// <summary>
    /// Cached one-cell range at the bottom-right corner, created on the first read of EndCell.
    /// </summary>
    private MultiSheetRange endCell;

    /// <summary>
    /// Style object built on the first read of Style and returned on later reads.
    /// </summary>
    protected FontHost CellStyle;

    /// <summary>
    /// Every other constructor chains to this one. After the base class receives application and
    /// parent, it locates the owning collection. A range built with only this constructor keeps all
    /// four bounds at their default of 0.
    /// </summary>
    internal MultiSheetRange(AppContext application, object parent)
        : base(application, parent)
    {
        // Every other member reads the worksheets field set here. If no collection is found, this
        // call throws ArgumentOutOfRangeException and no range is made.
        InitializeWorksheets();
    }

    /// <summary>
    /// Builds a one-cell range by using the same row and column for both corners. For example, (3,
    /// 2) gives TopRow = BottomRow = 3 and LeftColumn = RightColumn = 2.
    /// </summary>
    internal MultiSheetRange(AppContext application, object parent, int row, int column)
        : this(application, parent, row, column, row, column)
    {
    }

    /// <summary>
    /// Stores the four bounds exactly as given, with no check that row &lt;= lastRow or column
    /// &lt;= lastColumn. The chained constructor has already located the worksheets.
    /// </summary>
    internal MultiSheetRange(AppContext application, object parent, int row, int column, int lastRow, int lastColumn)
        : this(application, parent)
    {
        TopRow = row;
        LeftColumn = column;
        BottomRow = lastRow;
        RightColumn = lastColumn;
    }

    /// <summary>
    /// Treats the address as A1 style by chaining with isR1C1 set to false.
    /// </summary>
    internal MultiSheetRange(AppContext application, object parent, string address)
        : this(application, parent, address, false)
    {
    }

    /// <summary>
    /// Gets the bounds by parsing the address against sheet 0 and copying that range's corners. The
    /// same rectangle then applies to every sheet. The parent must itself be the
    /// WorksheetCollection, because it is cast directly.
    /// </summary>
    public MultiSheetRange(AppContext application, object parent, string address, bool isR1C1)
        : this(application, parent)
    {
        // If the parent is of any other type, this cast throws InvalidCastException, even though
        // the chained constructor already found a collection through FindParent.
        WorksheetCollection sheets = (WorksheetCollection)parent;
        // When ᝀ() on the collection returns true, sheet 0 is not read and construction fails with
        // NotSupportedException.
        if (sheets.ᝀ())
        {
            throw new NotSupportedException(string.Empty);
        }
        // Only sheet 0 parses the address text. The other sheets receive just the numeric bounds
        // that come out of it.
        IXLSRange range = sheets[0].AllocatedRange[address, isR1C1];
        // Row and Column give the first corner, and LastRow and LastColumn give the opposite one.
        // An address that names a single cell therefore yields equal first and last values.
        TopRow = range.Row;
        LeftColumn = range.Column;
        BottomRow = range.LastRow;
        RightColumn = range.LastColumn;
    }

    /// <summary>
    /// Looks up the owning collection from this object's parent chain through FindParent. The as
    /// cast turns an object of any other type into null, which is then handled like no match.
    /// </summary>
    private void InitializeWorksheets()
    {
        worksheets = base.FindParent(typeof(WorksheetCollection)) as WorksheetCollection;
        if (worksheets == null)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Central lookup for most members. It takes the sheet at the given index and asks its
    /// AllocatedRange for the block bounded by the four stored fields. It runs once per sheet on
    /// each property access, so reading one merged value over N sheets makes N lookups.
    /// </summary>
    private IXLSRange GetSheetRange(int index)
    {
        IWorksheet worksheet = worksheets[index];
        return worksheet.AllocatedRange[TopRow, LeftColumn, BottomRow, RightColumn];
    }

    /// <summary>
    /// Number of sheets this range spans, read from the collection on each call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetSheetCount()
    {
        return worksheets.Count;
    }

    /// <summary>
    /// Gives callers the per-sheet part of this range at the given index, exactly as the internal
    /// loops see it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IXLSRange GetRangeAt(int index)
    {
        return GetSheetRange(index);
    }

    /// <summary>
    /// Returns the workbook obtained from the collection's gsz(). The Color overloads of
    /// BorderAround and BorderInside use it to convert colors.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public XlsWorkbook GetWorkbook()
    {
        return worksheets.gsz();
    }

    string IXLSRange.RangeAddress
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Collapses the group on each sheet in index order. Each per-sheet range is treated as an
    /// XlsRange to reach CollapseGroup.
    /// </summary>
    public void CollapseGroup(GroupByType groupBy)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetSheetRange(i) as XlsRange).CollapseGroup(groupBy);
        }
    }

    /// <summary>
    /// Same per-sheet loop as CollapseGroup, expanding with the given grouping on each sheet.
    /// </summary>
    public void ExpandGroup(GroupByType groupBy)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetSheetRange(i) as XlsRange).ExpandGroup(groupBy);
        }
    }

    /// <summary>
    /// Overload that also passes the flags unchanged to every sheet's ExpandGroup.
    /// </summary>
    public void ExpandGroup(GroupByType groupBy, ExpandCollapseFlags flags)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetSheetRange(i) as XlsRange).ExpandGroup(groupBy, flags);
        }
    }

    string IXLSRange.RangeAddressLocal
    {
        get
        {
            // Built only from the four stored bounds, with no sheet access and no check of the
            // collection.
            return CellAddress.ᜀ(TopRow, LeftColumn, BottomRow, RightColumn);
        }
    }

    string IXLSRange.RangeGlobalAddress
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    string IXLSRange.RangeR1C1Address
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    string IXLSRange.RangeR1C1AddressLocal
    {
        get
        {
            // Passes the same four bounds as RangeAddressLocal, plus an extra true argument to
            // CellAddress.ᜀ.
            return CellAddress.ᜀ(TopRow, LeftColumn, BottomRow, RightColumn, true);
        }
    }

    /// <summary>
    /// First of the merged reads. A value is reported only when every sheet agrees: sheet 0
    /// supplies the candidate, each later sheet is compared in order, and the first difference
    /// returns false. Since false is also the result when every sheet is false, callers cannot tell
    /// a mixed block from an all-false one.
    /// </summary>
    bool IXLSRange.BooleanValue
    {
        get
        {
            // When ᝀ() on the collection returns true, no sheet is read and the fallback is
            // returned. Every merged getter below starts with this same test.
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).BooleanValue;
                // The loop starts at 1 because sheet 0's value is already held. With a single
                // sheet the loop is skipped and that sheet's value is returned as is.
                for (int i = 1; i < worksheets.Count; i++)
                {
                    bool booleanValue = GetSheetRange(i).BooleanValue;
                    if (result != booleanValue)
                    {
                        return false;
                    }
                }
                return result;
            }
            return false;
        }
        // Writes the value to every sheet in index order. Nothing is undone if a later sheet
        // throws, so the earlier sheets keep the new value.
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).BooleanValue = value;
            }
        }
    }

    /// <summary>
    /// Borders come from the object that fpc returns for this range, after a cast to
    /// RangeBorderHost, rather than from a per-sheet loop in this member.
    /// </summary>
    IBorders IXLSRange.Borders => ((RangeBorderHost)this).fpc(this).Borders;

    CellRange[] IXLSRange.Cells => throw new NotImplementedException();

    /// <summary>
    /// Returns the left bound directly, with no sheet access.
    /// </summary>
    int IXLSRange.Column => LeftColumn;

    /// <summary>
    /// Read-only merged getter whose fallback is int.MinValue, used both for disagreement and when
    /// ᝀ() is true. When all sheets agree, the common group level is returned unchanged.
    /// </summary>
    int IXLSRange.ColumnGroupLevel
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                int num = GetSheetRange(0).ColumnGroupLevel;
                // Here Count is read once before the loop, whereas the other getters read
                // worksheets.Count on each pass.
                int count = worksheets.Count;
                for (int i = 1; i < count; i++)
                {
                    int columnGroupLevel = GetSheetRange(i).ColumnGroupLevel;
                    if (num != columnGroupLevel)
                    {
                        return int.MinValue;
                    }
                }
                return num;
            }
            return int.MinValue;
        }
    }

    /// <summary>
    /// Agreement uses exact double comparison. Widths of 8.43 on sheets 0 and 1 return 8.43. If
    /// sheet 2 holds 10, the getter returns double.MinValue at that sheet without reading any
    /// further sheets.
    /// </summary>
    double IXLSRange.ColumnWidth
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                double num = GetSheetRange(0).ColumnWidth;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    double columnWidth = GetSheetRange(i).ColumnWidth;
                    if (num != columnWidth)
                    {
                        return double.MinValue;
                    }
                }
                return num;
            }
            return double.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).ColumnWidth = value;
            }
        }
    }

    int IXLSRange.Count
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Compares full DateTime values with !=. Two values on the same day but at different times
    /// count as different and give DateTime.MinValue.
    /// </summary>
    DateTime IXLSRange.DateTimeValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                DateTime result = GetSheetRange(0).DateTimeValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    DateTime dateTimeValue = GetSheetRange(i).DateTimeValue;
                    if (result != dateTimeValue)
                    {
                        return DateTime.MinValue;
                    }
                }
                return result;
            }
            return DateTime.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).DateTimeValue = value;
            }
        }
    }

    /// <summary>
    /// Read-only. The shared text is returned only when every sheet's NumberText equals sheet 0's
    /// under ordinal string equality; otherwise the result is null.
    /// </summary>
    string IXLSRange.NumberText
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).NumberText;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string numberText = GetSheetRange(i).NumberText;
                    if (text != numberText)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
    }

    /// <summary>
    /// The end cell is built once at (BottomRow, RightColumn), and later reads return that same
    /// object. It is not rebuilt, so if the bounds change after the first read it still points at
    /// the old corner.
    /// </summary>
    IXLSRange IXLSRange.EndCell
    {
        get
        {
            if (endCell == null)
            {
                // The new range's parent is this range, so its constructor has to reach the
                // WorksheetCollection through FindParent starting here. If that fails, this getter
                // throws ArgumentOutOfRangeException.
                endCell = new MultiSheetRange(base.ReservedHandle, this, BottomRow, RightColumn);
            }
            return endCell;
        }
    }

    IXLSRange IXLSRange.EntireColumn => throw new NotImplementedException();

    IXLSRange IXLSRange.EntireRow => throw new NotImplementedException();

    /// <summary>
    /// Merged string read that returns null on disagreement. The setter pushes the same error text
    /// to every sheet.
    /// </summary>
    string IXLSRange.ErrorValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).ErrorValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string errorValue = GetSheetRange(i).ErrorValue;
                    if (text != errorValue)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).ErrorValue = value;
            }
        }
    }

    /// <summary>
    /// A formula counts as shared only if every sheet holds identical text. For example, "=A1+1" on
    /// two sheets and "=A1+2" on a third gives null.
    /// </summary>
    string IXLSRange.Formula
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).Formula;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formula = GetSheetRange(i).Formula;
                    if (text != formula)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).Formula = value;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as Formula, but compares the R1C1 text.
    /// </summary>
    string IXLSRange.FormulaR1C1
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).FormulaR1C1;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formulaR1C = GetSheetRange(i).FormulaR1C1;
                    if (text != formulaR1C)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaR1C1 = value;
            }
        }
    }

    /// <summary>
    /// Applies the same agreement rule to array formulas and returns null when any sheet differs.
    /// </summary>
    string IXLSRange.FormulaArray
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).FormulaArray;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formulaArray = GetSheetRange(i).FormulaArray;
                    if (text != formulaArray)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaArray = value;
            }
        }
    }

    /// <summary>
    /// R1C1 counterpart of FormulaArray, with the same null fallback and the same
    /// write-to-every-sheet setter.
    /// </summary>
    string IXLSRange.FormulaArrayR1C1
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).FormulaArrayR1C1;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formulaArrayR1C = GetSheetRange(i).FormulaArrayR1C1;
                    if (text != formulaArrayR1C)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaArrayR1C1 = value;
            }
        }
    }

    /// <summary>
    /// Merged bool read with false as the fallback, so true means the flag is set on every sheet.
    /// The setter sets it on each sheet in turn.
    /// </summary>
    bool IXLSRange.IsFormulaHidden
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsFormulaHidden;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    bool isFormulaHidden = GetSheetRange(i).IsFormulaHidden;
                    if (result != isFormulaHidden)
                    {
                        return false;
                    }
                }
                return result;
            }
            return false;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).IsFormulaHidden = value;
            }
        }
    }

    /// <summary>
    /// Same shape as DateTimeValue: the cached formula results must match exactly, or
    /// DateTime.MinValue is returned.
    /// </summary>
    DateTime IXLSRange.FormulaDateTime
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                DateTime result = GetSheetRange(0).FormulaDateTime;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    DateTime formulaDateTime = GetSheetRange(i).FormulaDateTime;
                    if (result != formulaDateTime)
                    {
                        return DateTime.MinValue;
                    }
                }
                return result;
            }
            return DateTime.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaDateTime = value;
            }
        }
    }

    /// <summary>
    /// In this variant of the bool pattern, the first sheet that differs from sheet 0 forces the
    /// result to false and stops the loop. Sheets reading true, true, false give false; all true
    /// gives true; all false gives false.
    /// </summary>
    bool IXLSRange.HasDataValidation
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasDataValidation;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasDataValidation)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// Same break pattern, so the result is true only when every sheet's block reports a boolean.
    /// </summary>
    bool IXLSRange.HasBoolean
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasBoolean;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasBoolean)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasDateTime
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasDateTime;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasDateTime)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasFormulaBoolValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaBoolValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaBoolValue)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// True only when every sheet reports a formula error value; a mix of sheets reads as false.
    /// </summary>
    bool IXLSRange.HasFormulaErrorValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaErrorValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaErrorValue)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasFormulaDateTime
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaDateTime;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaDateTime)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasFormulaNumberValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaNumberValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaNumberValue)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasFormulaStringValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaStringValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaStringValue)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// True only when HasFormula is true on every sheet. A mix of sheets with and without formulas
    /// reads as false, the same as when no sheet has one.
    /// </summary>
    bool IXLSRange.HasFormula
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormula;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormula)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasFormulaArray
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasFormulaArray;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasFormulaArray)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasNumber
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasNumber;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasNumber)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasRichText
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasRichText;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasRichText)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    bool IXLSRange.HasString
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasString;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasString)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// Same break pattern over HasStyle, so one sheet without a style makes the whole range report
    /// false.
    /// </summary>
    bool IXLSRange.HasStyle
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasStyle;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasStyle)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    IHyperLinks IXLSRange.Hyperlinks
    {
        get
        {
            throw new NotImplementedException(string.Empty);
        }
    }

    /// <summary>
    /// HorizontalAlignType.General is returned both when sheets differ and when ᝀ() is true. A
    /// result of General therefore does not prove that every sheet uses General.
    /// </summary>
    HorizontalAlignType IXLSRange.HorizontalAlignment
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                HorizontalAlignType horizontalAlignType = GetSheetRange(0).HorizontalAlignment;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    HorizontalAlignType horizontalAlignment = GetSheetRange(i).HorizontalAlignment;
                    if (horizontalAlignType != horizontalAlignment)
                    {
                        return HorizontalAlignType.General;
                    }
                }
                return horizontalAlignType;
            }
            return HorizontalAlignType.General;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).HorizontalAlignment = value;
            }
        }
    }

    /// <summary>
    /// int.MinValue marks disagreement. The setter gives every sheet the same indent level.
    /// </summary>
    int IXLSRange.IndentLevel
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                int num = GetSheetRange(0).IndentLevel;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    int indentLevel = GetSheetRange(i).IndentLevel;
                    if (num != indentLevel)
                    {
                        return int.MinValue;
                    }
                }
                return num;
            }
            return int.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).IndentLevel = value;
            }
        }
    }

    /// <summary>
    /// True only when the block is blank on every sheet. If the block holds data on any sheet, the
    /// result is false.
    /// </summary>
    bool IXLSRange.IsBlank
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsBlank;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).IsBlank)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// Same break pattern, so the result is true only when every sheet's block reports an error.
    /// </summary>
    bool IXLSRange.HasError
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasError;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasError)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// True only when every sheet reports column grouping for the block.
    /// </summary>
    bool IXLSRange.IsGroupedByColumn
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsGroupedByColumn;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).IsGroupedByColumn)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// Row counterpart of IsGroupedByColumn with the same all-sheets rule.
    /// </summary>
    bool IXLSRange.IsGroupedByRow
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsGroupedByRow;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).IsGroupedByRow)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    /// <summary>
    /// True only when the block is initialized on every sheet.
    /// </summary>
    bool IXLSRange.IsInitialized
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsInitialized;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).IsInitialized)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    int IXLSRange.LastColumn
    {
        get
        {
            // Returns the stored right bound with no sheet access.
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
            // Returns the stored bottom bound with no sheet access.
            return BottomRow;
        }
        set
        {
        }
    }

    /// <summary>
    /// Uses double.MinValue as the fallback. Values 5 and 5 return 5, while 5 and 6 return
    /// double.MinValue. Because NaN != NaN is true, sheets that all hold NaN also return
    /// double.MinValue.
    /// </summary>
    double IXLSRange.NumberValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                double num = GetSheetRange(0).NumberValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    double numberValue = GetSheetRange(i).NumberValue;
                    if (num != numberValue)
                    {
                        return double.MinValue;
                    }
                }
                return num;
            }
            return double.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).NumberValue = value;
            }
        }
    }

    /// <summary>
    /// The format string must match exactly on every sheet, or null is returned. The setter applies
    /// one format to all sheets.
    /// </summary>
    string IXLSRange.NumberFormat
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).NumberFormat;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string numberFormat = GetSheetRange(i).NumberFormat;
                    if (text != numberFormat)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).NumberFormat = value;
            }
        }
    }

    int IXLSRange.Row
    {
        get
        {
            // Returns the stored top bound with no sheet access.
            return TopRow;
        }
    }

    /// <summary>
    /// Read-only row counterpart of ColumnGroupLevel, with int.MinValue as the fallback.
    /// </summary>
    int IXLSRange.RowGroupLevel
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                int num = GetSheetRange(0).RowGroupLevel;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    int rowGroupLevel = GetSheetRange(i).RowGroupLevel;
                    if (num != rowGroupLevel)
                    {
                        return int.MinValue;
                    }
                }
                return num;
            }
            return int.MinValue;
        }
    }

    /// <summary>
    /// Row heights are compared exactly, just like ColumnWidth, and double.MinValue marks any
    /// difference.
    /// </summary>
    double IXLSRange.RowHeight
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                double num = GetSheetRange(0).RowHeight;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    double rowHeight = GetSheetRange(i).RowHeight;
                    if (num != rowHeight)
                    {
                        return double.MinValue;
                    }
                }
                return num;
            }
            return double.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).RowHeight = value;
            }
        }
    }

    IXLSRange[] IXLSRange.Rows => throw new NotImplementedException();

    IXLSRange[] IXLSRange.Columns => throw new NotImplementedException();

    /// <summary>
    /// The FontHost is built once with this range as its second argument, and the same object is
    /// returned on every later read.
    /// </summary>
    IStyle IXLSRange.Style
    {
        get
        {
            if (CellStyle == null)
            {
                CellStyle = new FontHost(base.ReservedHandle, this);
            }
            return CellStyle;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the style name shared by all sheets, or null. The setter assigns the name on each
    /// sheet.
    /// </summary>
    string IXLSRange.CellStyleName
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).CellStyleName;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string cellStyleName = GetSheetRange(i).CellStyleName;
                    if (text != cellStyleName)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).CellStyleName = value;
            }
        }
    }

    /// <summary>
    /// Returns null when the displayed text differs on any sheet. The setter writes the same text
    /// to each sheet in index order.
    /// </summary>
    string IXLSRange.Text
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).Text;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string text2 = GetSheetRange(i).Text;
                    if (text != text2)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).Text = value;
            }
        }
    }

    /// <summary>
    /// TimeSpan.MinValue marks disagreement or the ᝀ() case. The setter writes one duration to
    /// every sheet.
    /// </summary>
    TimeSpan IXLSRange.TimeSpanValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                TimeSpan result = GetSheetRange(0).TimeSpanValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    TimeSpan timeSpanValue = GetSheetRange(i).TimeSpanValue;
                    if (result != timeSpanValue)
                    {
                        return TimeSpan.MinValue;
                    }
                }
                return result;
            }
            return TimeSpan.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).TimeSpanValue = value;
            }
        }
    }

    /// <summary>
    /// Values are compared as strings, so "10" and "10.0" on two sheets count as different and give
    /// null.
    /// </summary>
    string IXLSRange.Value
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string value = GetSheetRange(0).Value;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string value2 = GetSheetRange(i).Value;
                    if (value != value2)
                    {
                        return null;
                    }
                }
                return value;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).Value = value;
            }
        }
    }

    string IXLSRange.EnvalutedValue
    {
        get
        {
            // Unlike the merged getters, this reads through Parent and its formula engine instead
            // of looping over sheets. It returns null when Parent is not an IWorksheet or has no
            // FormulaEngine.
            if (Parent is IWorksheet && ((IWorksheet)base.Parent).FormulaEngine != null)
            {
                // The lookup key is the text from FormulaNameBuilder.ᜀ applied to ᝄ(), followed by
                // the decimal digits of ᝊ(). If that text were "C" and ᝊ() gave 5, the key would
                // be "C5".
                string columnName = FormulaNameBuilder.ᜀ(ᝄ());
                int row = ᝊ();
                string cellName = columnName + row.ToString();
                return ((IWorksheet)base.Parent).FormulaEngine.dpd.pxs(cellName);
            }
            return null;
        }
    }

    object IXLSRange.Value2
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                object result = GetSheetRange(0).Value2;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    object value = GetSheetRange(i).Value2;
                    if (result != value)
                    {
                        return null;
                    }
                }
                return result;
            }
            return null;
        }
        // Passes the same object to every sheet's Value2 in index order.
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).Value2 = value;
            }
        }
    }

    /// <summary>
    /// VerticalAlignType.Top is returned both on disagreement and when ᝀ() is true, so a result of
    /// Top does not prove that every sheet uses Top.
    /// </summary>
    VerticalAlignType IXLSRange.VerticalAlignment
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                VerticalAlignType verticalAlignType = GetSheetRange(0).VerticalAlignment;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    VerticalAlignType verticalAlignment = GetSheetRange(i).VerticalAlignment;
                    if (verticalAlignType != verticalAlignment)
                    {
                        return VerticalAlignType.Top;
                    }
                }
                return verticalAlignType;
            }
            return VerticalAlignType.Top;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).VerticalAlignment = value;
            }
        }
    }

    /// <summary>
    /// Returns the collection itself, typed as IWorksheet, rather than any single sheet.
    /// </summary>
    IWorksheet IXLSRange.Worksheet => worksheets;

    IXLSRange IXLSRange.this[int row, int column]
    {
        get
        {
            // Each read builds a new one-cell MultiSheetRange over the same collection, so
            // repeated reads return distinct objects. The setter throws NotSupportedException.
            return new MultiSheetRange(base.ReservedHandle, worksheets, row, column, row, column);
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Builds a new range over the same collection with the given corners. There is no caching and
    /// no check of the bounds.
    /// </summary>
    IXLSRange IXLSRange.this[int row, int column, int lastRow, int lastColumn] => new MultiSheetRange(base.ReservedHandle, worksheets, row, column, lastRow, lastColumn);

    IXLSRange IXLSRange.this[string name] => ᜀ(name, false);

    /// <summary>
    /// Resolves the address through the address constructor, which parses it on sheet 0. It fails
    /// with NotSupportedException when ᝀ() on the collection is true.
    /// </summary>
    IXLSRange IXLSRange.this[string name, bool isR1C1] => new MultiSheetRange(base.ReservedHandle, worksheets, name, isR1C1);

    ConditionalFormats IXLSRange.ConditionalFormats
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    Validation IXLSRange.DataValidation
    {
        get
        {
            // Always null, so callers must handle a missing validation object.
            return null;
        }
    }

    /// <summary>
    /// Cached string results of the formulas must match on every sheet, or null is returned. The
    /// setter writes one result to all sheets.
    /// </summary>
    string IXLSRange.FormulaStringValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).FormulaStringValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formulaStringValue = GetSheetRange(i).FormulaStringValue;
                    if (text != formulaStringValue)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaStringValue = value;
            }
        }
    }

    /// <summary>
    /// Numeric formula results are compared exactly, with double.MinValue as the fallback.
    /// </summary>
    double IXLSRange.FormulaNumberValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                double num = GetSheetRange(0).FormulaNumberValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    double formulaNumberValue = GetSheetRange(i).FormulaNumberValue;
                    if (num != formulaNumberValue)
                    {
                        return double.MinValue;
                    }
                }
                return num;
            }
            return double.MinValue;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaNumberValue = value;
            }
        }
    }

    /// <summary>
    /// Returns false on disagreement, so true means every sheet's formula result is true.
    /// </summary>
    bool IXLSRange.FormulaBoolValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).FormulaBoolValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    bool formulaBoolValue = GetSheetRange(i).FormulaBoolValue;
                    if (result != formulaBoolValue)
                    {
                        return false;
                    }
                }
                return result;
            }
            return false;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaBoolValue = value;
            }
        }
    }

    /// <summary>
    /// Returns the error text of the formula results only when it is identical on every sheet.
    /// </summary>
    string IXLSRange.FormulaErrorValue
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                string text = GetSheetRange(0).FormulaErrorValue;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    string formulaErrorValue = GetSheetRange(i).FormulaErrorValue;
                    if (text != formulaErrorValue)
                    {
                        return null;
                    }
                }
                return text;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).FormulaErrorValue = value;
            }
        }
    }

    ICommentShape IXLSRange.Comment
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    IRichTextString IXLSRange.RichText
    {
        get
        {
            // Built once with this range as its owner and reused afterwards, so edits through the
            // returned object all go to the same instance.
            if (richText == null)
            {
                richText = new RangeRichText(base.ReservedHandle, this);
            }
            return richText;
        }
    }

    /// <summary>
    /// True only when the block is merged on every sheet.
    /// </summary>
    bool IXLSRange.HasMerged
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).HasMerged;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).HasMerged)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
    }

    IXLSRange IXLSRange.MergeArea => throw new NotImplementedException();

    /// <summary>
    /// True only when wrapping is on for every sheet. The setter turns it on or off for all sheets.
    /// </summary>
    bool IXLSRange.IsWrapText
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                bool result = GetSheetRange(0).IsWrapText;
                for (int i = 1; i < worksheets.Count; i++)
                {
                    if (result != GetSheetRange(i).IsWrapText)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).IsWrapText = value;
            }
        }
    }

    bool IXLSRange.HasExternalFormula
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                // Starts at sheet 0 and returns false at the first sheet without an external
                // formula, rather than comparing against sheet 0. The outcome matches the break
                // pattern: true only when all sheets report true.
                for (int i = 0; i < worksheets.Count; i++)
                {
                    if (!GetSheetRange(i).HasExternalFormula)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    IgnoreErrorType IXLSRange.IgnoreErrorOptions
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                // Starts from All and ANDs in each sheet's flags, so only bits set on every sheet,
                // and in All, survive. For example, sheet 0 with X|Y and sheet 1 with Y gives Y.
                IgnoreErrorType ignoreErrorType = IgnoreErrorType.All;
                for (int i = 0; i < worksheets.Count; i++)
                {
                    ignoreErrorType &= GetSheetRange(i).IgnoreErrorOptions;
                    // Once the accumulated flags reach None, no later AND can add bits back, so
                    // the loop returns early.
                    if (ignoreErrorType == IgnoreErrorType.None)
                    {
                        return IgnoreErrorType.None;
                    }
                }
                return ignoreErrorType;
            }
            return IgnoreErrorType.None;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).IgnoreErrorOptions = value;
            }
        }
    }

    bool? IXLSRange.IsStringsPreserved
    {
        get
        {
            // Both directions are handed to the collection's ᜀ overloads, with this range passed
            // in.
            return worksheets.ᜀ(this);
        }
        set
        {
            worksheets.ᜀ(this, value);
        }
    }

    BuiltInStyles? IXLSRange.BuiltInStyle
    {
        get
        {
            if (!worksheets.ᝀ())
            {
                BuiltInStyles? result = GetSheetRange(0).BuiltInStyle;
                // If sheet 0 has no built-in style, null is returned at once and no other sheet is
                // read.
                if (!result.HasValue)
                {
                    return result;
                }
                for (int i = 1; i < worksheets.Count; i++)
                {
                    BuiltInStyles? builtInStyle = GetSheetRange(i).BuiltInStyle;
                    // The lifted != treats a later sheet's null as different from sheet 0's value,
                    // so one sheet without a built-in style gives null.
                    if (builtInStyle != result)
                    {
                        return null;
                    }
                }
                return result;
            }
            return null;
        }
        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetSheetRange(i).BuiltInStyle = value;
            }
        }
    }

    public IXLSRange Resize()
    {
        throw new NotSupportedException();
    }

    public IXLSRange Activate(bool activateCellOnly)
    {
        throw new NotSupportedException();
    }

    public IXLSRange GroupBy(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }

    public IXLSRange GroupByWithSummary(GroupByType groupBy, bool isHidden)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Merges the same block on each sheet in index order.
    /// </summary>
    public void Merge()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).Merge();
        }
    }

    /// <summary>
    /// Passes the across flag unchanged to every sheet's Merge.
    /// </summary>
    public void Merge(bool across)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).Merge(across);
        }
    }

    public IXLSRange UngroupBy(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Unmerges the block on each sheet in index order.
    /// </summary>
    public void UnMerge()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).UnMerge();
        }
    }

    public void FreezePanes()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Clears the contents of the block on every sheet. Sheets already cleared stay cleared if a
    /// later one throws.
    /// </summary>
    public void ClearContents()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).ClearContents();
        }
    }

    /// <summary>
    /// Each per-sheet range is cast directly to XlsRange, which throws InvalidCastException if it
    /// is some other IXLSRange. The flag is passed to XlsRange.Clear.
    /// </summary>
    public void ClearCells(bool isClearFormat)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetSheetRange(i)).Clear(isClearFormat);
        }
    }

    /// <summary>
    /// Passes the direction to the XlsRange.Clear overload that takes a MoveDirectionType, on each
    /// sheet. It uses the same direct cast as ClearCells.
    /// </summary>
    public void DeleteCells(MoveDirectionType direction)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetSheetRange(i)).Clear(direction);
        }
    }

    /// <summary>
    /// Calls Clear through the interface, so no cast to XlsRange is needed.
    /// </summary>
    public void Clear(ExcelClearOptions option)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).Clear(option);
        }
    }

    /// <summary>
    /// Passes the direction and options unchanged to ᜀ on each sheet's XlsRange.
    /// </summary>
    public void InsertCells(MoveDirectionType direction, CopyRangeOptions options)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetSheetRange(i)).ᜀ(direction, options);
        }
    }

    public void CopyFrom(IXLSRange source)
    {
        throw new NotImplementedException();
    }

    public void CopyFromWithFlag(IXLSRange source, bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange Union(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public IXLSRange UnionWithFlag(IXLSRange range, bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange CopyTo(IXLSRange destination, CopyRangeOptions options)
    {
        throw new NotImplementedException();
    }

    public IXLSRange Intersect(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public IXLSRange MergeWith(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Routes the interface's Merge(IXLSRange) overload to the public MergeWith.
    /// </summary>
    IXLSRange IXLSRange.Merge(IXLSRange range)
    {
        return MergeWith(range);
    }

    /// <summary>
    /// Runs AutoFitRows separately on each sheet's block.
    /// </summary>
    public void AutoFitRows()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).AutoFitRows();
        }
    }

    /// <summary>
    /// Runs AutoFitColumns separately on each sheet's block.
    /// </summary>
    public void AutoFitColumns()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).AutoFitColumns();
        }
    }

    public ICommentShape AddComment()
    {
        throw new NotSupportedException();
    }

    public IXLSRange FindText(string text, FindType findType)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindTimeSpan(TimeSpan timeSpan)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllText(string text, FindType findType)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllNumbers(double number, FindType findType)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllBooleans(bool value)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllDateTimes(DateTime dateTime)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllTimeSpans(TimeSpan timeSpan)
    {
        throw new NotImplementedException();
    }

    public void Protect()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The default arguments chain: no arguments means Thin, and Thin alone means Black.
    /// </summary>
    public void BorderAround()
    {
        BorderAround(LineStyleType.Thin);
    }

    public void BorderAround(LineStyleType borderLine)
    {
        ApplyBorderAround(borderLine, ExcelColors.Black);
    }

    /// <summary>
    /// Converts the Color to an ExcelColors value once, through the workbook's GetNearestColor,
    /// before the loop, so every sheet gets the same converted color.
    /// </summary>
    public void BorderAround(LineStyleType borderLine, Color borderColor)
    {
        ExcelColors nearestColor = GetWorkbook().GetNearestColor(borderColor);
        ApplyBorderAround(borderLine, nearestColor);
    }

    /// <summary>
    /// Draws the outline on each sheet's block in index order. All public and interface
    /// BorderAround overloads end here.
    /// </summary>
    public void ApplyBorderAround(LineStyleType borderLine, ExcelColors borderColor)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).BorderAround(borderLine, borderColor);
        }
    }

    /// <summary>
    /// Sends the interface call to the same loop as the public overloads.
    /// </summary>
    void IXLSRange.BorderAround(LineStyleType borderLine, ExcelColors borderColor)
    {
        ApplyBorderAround(borderLine, borderColor);
    }

    /// <summary>
    /// Follows the same default chain as BorderAround: Thin, then Black.
    /// </summary>
    public void BorderInside()
    {
        BorderInside(LineStyleType.Thin);
    }

    public void BorderInside(LineStyleType borderLine)
    {
        ApplyBorderInside(borderLine, ExcelColors.Black);
    }

    /// <summary>
    /// Converts the Color once through the workbook, as BorderAround does, before the loop runs.
    /// </summary>
    public void BorderInside(LineStyleType borderLine, Color borderColor)
    {
        ExcelColors nearestColor = GetWorkbook().GetNearestColor(borderColor);
        ApplyBorderInside(borderLine, nearestColor);
    }

    /// <summary>
    /// Draws the inner lines on each sheet's block in index order. All BorderInside overloads end
    /// here.
    /// </summary>
    public void ApplyBorderInside(LineStyleType borderLine, ExcelColors borderColor)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).BorderInside(borderLine, borderColor);
        }
    }

    /// <summary>
    /// Sends the interface call to ApplyBorderInside.
    /// </summary>
    void IXLSRange.BorderInside(LineStyleType borderLine, ExcelColors borderColor)
    {
        ApplyBorderInside(borderLine, borderColor);
    }

    /// <summary>
    /// Removes the borders from the block on every sheet in index order.
    /// </summary>
    public void BorderNone()
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetSheetRange(i).BorderNone();
        }
    }

    public IEnumerator GetEnumerator()
    {
        throw new NotImplementedException();
    }
}
