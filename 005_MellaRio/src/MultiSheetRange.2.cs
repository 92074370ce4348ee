/*
 * Presents one rectangular cell block, held as four bounds, as a single range that spans every
 * worksheet in the owning WorksheetCollection. Most members call GetRange(i) to look up the same
 * coordinates on sheet i and forward the request to it. Setters and actions loop over all sheets
 * in index order. Most getters read sheet 0 and return its value only when every other sheet
 * agrees; otherwise they return a fixed fallback such as false, null, a MinValue or a default enum
 * member. The worksheets collection is found once from the parent chain, in the constructor every
 * other constructor chains to, and the end cell, style and rich text are created on first access
 * and then cached.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[DefaultMember("Item")]
internal partial class MultiSheetRange : XlsObject
    , IXLSRange
{
    /// <summary>
    /// Starting row number.
    /// </summary>
    protected int topRow;

    /// <summary>
    /// Starting column number.
    /// </summary>
    protected int leftColumn;

    /// <summary>
    /// End row number.
    /// </summary>
    protected int bottomRow;

    /// <summary>
    /// End column number.
    /// </summary>
    protected int rightColumn;

    /// <summary>
    /// Set once by FindParentWorksheets during construction and never reassigned; its Count bounds
    /// every per-sheet loop, and its indexer supplies the sheet each GetRange call reads.
    /// </summary>
    private WorksheetCollection worksheets;

    /// <summary>
    /// Created on the first RichText read and reused afterwards, so every caller shares one
    /// RangeRichText bound to this range.
    /// </summary>
    private RangeRichText richText;

    /// <summary>
    /// Cache for EndCell; built on first read, and the same object is returned from then on, which
    /// is sound because the bounds it copies are fixed after construction.
    /// </summary>
    private MultiSheetRange endCell;

    /// <summary>
    /// Range style.
    /// </summary>
    protected RangeStyle style;

    /// <summary>
    /// Creates a new instance of the <see cref="MultiSheetRange"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="application">Application object.</param>
    internal MultiSheetRange(AppContext application, object parent) : base(application, parent)
    {
        // Every other constructor chains here, so the worksheet collection is resolved, or the
        // constructor throws, before any bounds are assigned or any name is resolved.
        FindParentWorksheets();
    }

    /// <summary>
    /// Creates a new instance of the <see cref="MultiSheetRange"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="application">Application object.</param>
    /// <param name="row">Row number.</param>
    /// <param name="column">Column number.</param>
    internal MultiSheetRange(AppContext application, object parent, int row, int column) : this(application, parent, row, column, row, column)
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="MultiSheetRange"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="application">Application object.</param>
    /// <param name="row">Row number.</param>
    /// <param name="column">Column number.</param>
    /// <param name="lastRow">End row number.</param>
    /// <param name="lastColumn">End column number.</param>
    internal MultiSheetRange(AppContext application, object parent, int row, int column, int lastRow, int lastColumn) : this(application, parent)
    {
        // The bounds are stored exactly as given, with no ordering or range check; the single-cell
        // constructor passes its row and column twice, so (3, 4) gives top 3, bottom 3, left 4 and
        // right 4.
        topRow = row;
        leftColumn = column;
        bottomRow = lastRow;
        rightColumn = lastColumn;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="MultiSheetRange"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="application">Application object.</param>
    /// <param name="rangeName">Range name.</param>
    internal MultiSheetRange(AppContext application, object parent, string rangeName) : this(application, parent, rangeName, false)
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="MultiSheetRange"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="application">Application object.</param>
    /// <param name="rangeName">Range name.</param>
    public MultiSheetRange(AppContext application, object parent, string rangeName, bool isR1C1) : this(application, parent)
    {
        // The exception thrown below carries this number, converted to text, as its whole message.
        int messageId = 17;
        // The parent is cast directly, so a parent that is not a WorksheetCollection fails here
        // with InvalidCastException even though FindParentWorksheets already accepted an ancestor.
        WorksheetCollection sheets = (WorksheetCollection)parent;
        // When this call on the collection returns true, no name lookup is tried and construction
        // stops with NotSupportedException.
        if (sheets.__na68b412c4282555f15546cf6())
        {
            throw new NotSupportedException("" + messageId + "");
        }

        // The name is resolved only against the first sheet, and the resulting bounds are then
        // used on every sheet; if sheet 0 reads the name as rows 2 to 4, columns 2 to 4, every
        // sheet is addressed at those coordinates.
        IXLSRange range = sheets[0].AllocatedRange[rangeName, isR1C1];
        topRow = range.Row;
        leftColumn = range.Column;
        bottomRow = range.LastRow;
        rightColumn = range.LastColumn;
    }

    /// <summary>
    /// Looks up the nearest WorksheetCollection through the base class's parent search; without it
    /// no per-sheet lookup could work, so a missing collection is rejected at once.
    /// </summary>
    private void FindParentWorksheets()
    {
        worksheets = this.FindParent(typeof(WorksheetCollection)) as WorksheetCollection;
        if (worksheets == null)
        {
            // Both the parameter name and the message of this exception are the text "10".
            throw new ArgumentOutOfRangeException("" + 10 + "", "" + 10 + "");
        }
    }

    /// <summary>
    /// Builds a fresh sub-range on sheet index each time it is called, with nothing cached, so
    /// every read reflects the sheet's current state; index must be valid for the collection's
    /// indexer.
    /// </summary>
    private IXLSRange GetRange(int index)
    {
        IWorksheet sheet = worksheets[index];
        return sheet.AllocatedRange[topRow, leftColumn, bottomRow, rightColumn];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int SheetCount()
    {
        // Each broadcasting loop in this class runs over this same count, so the value tells how
        // many sheets a setter or action touches.
        return worksheets.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IXLSRange SheetRange(int index)
    {
        // The index goes straight to the collection's indexer; this method adds no range check of
        // its own.
        return GetRange(index);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XlsWorkbook Workbook()
    {
        // The Color overloads of BorderAround and BorderInside use the workbook returned here to
        // map a Color to the nearest palette entry.
        return worksheets.kxt();
    }

    string IXLSRange.RangeAddress
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Each per-sheet range is converted with as XlsRange and then called, so every sheet's range
    /// must actually be an XlsRange or the call fails with NullReferenceException.
    /// </summary>
    public void CollapseGroup(GroupByType groupBy)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetRange(i) as XlsRange).CollapseGroup(groupBy);
        }
    }

    public void ExpandGroup(GroupByType groupBy)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetRange(i) as XlsRange).ExpandGroup(groupBy);
        }
    }

    /// <summary>
    /// Same per-sheet conversion as the other group methods; the flags pass to each sheet
    /// unchanged.
    /// </summary>
    public void ExpandGroup(GroupByType groupBy, ExpandCollapseFlags flags)
    {
        for (int i = 0; i < worksheets.Count; i++)
        {
            (GetRange(i) as XlsRange).ExpandGroup(groupBy, flags);
        }
    }

    /// <summary>
    /// The address is built only from the four stored bounds, so it names no sheet and is identical
    /// for every sheet in the collection.
    /// </summary>
    string IXLSRange.RangeAddressLocal
    {
        get
        {
            return CellAddressFormatter.iy(topRow, leftColumn, bottomRow, rightColumn);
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

    /// <summary>
    /// Built from the same four bounds as RangeAddressLocal; the only difference is the trailing
    /// true passed to the formatter.
    /// </summary>
    string IXLSRange.RangeR1C1AddressLocal
    {
        get
        {
            return CellAddressFormatter.iy(topRow, leftColumn, bottomRow, rightColumn, true);
        }
    }

    /// <summary>
    /// Returns true only if every sheet is true, because a disagreement also yields false; a caller
    /// cannot tell "all false" apart from "sheets differ".
    /// </summary>
    bool IXLSRange.BooleanValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            // Each neighbouring pair is compared, which by transitivity of equality proves all
            // sheets match, at two lookups per step; values true, true, false stop at i = 2 and
            // return false.
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).BooleanValue != GetRange(i - 1).BooleanValue)
                {
                    return false;
                }
            }

            return GetRange(0).BooleanValue;
        }

        set
        {
            // Sheets are written in index order; if one sheet throws, the earlier sheets keep the
            // new value and the later ones are not written.
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).BooleanValue = value;
            }
        }
    }

    IBorders IXLSRange.Borders
    {
        get
        {
            // Goes through the lazily created Style, so the first Borders read also creates and
            // caches the RangeStyle.
            return ((IXLSRange)this).Style.Borders;
        }
    }

    CellRange[] IXLSRange.Cells
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    int IXLSRange.Column
    {
        get
        {
            return leftColumn;
        }
    }

    /// <summary>
    /// Group levels are compared as integers; sheets at levels 1, 1 and 2 make this return
    /// int.MinValue, which marks disagreement or the guard case.
    /// </summary>
    int IXLSRange.ColumnGroupLevel
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return int.MinValue;
            }

            int first = GetRange(0).ColumnGroupLevel;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).ColumnGroupLevel != first)
                {
                    return int.MinValue;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Widths are compared with exact double equality, so 8.43 on one sheet and 8.430001 on another
    /// count as different and yield double.MinValue.
    /// </summary>
    double IXLSRange.ColumnWidth
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return double.MinValue;
            }

            double first = GetRange(0).ColumnWidth;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).ColumnWidth != first)
                {
                    return double.MinValue;
                }
            }

            return first;
        }

        set
        {
            // Writes the same width to the block on every sheet, in index order.
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).ColumnWidth = value;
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
    /// DateTime.MinValue is the fallback both when sheets differ and when the guard call returns
    /// true, so it cannot be told apart from a cell that really holds that date.
    /// </summary>
    DateTime IXLSRange.DateTimeValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return DateTime.MinValue;
            }

            DateTime first = GetRange(0).DateTimeValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).DateTimeValue != first)
                {
                    return DateTime.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).DateTimeValue = value;
            }
        }
    }

    /// <summary>
    /// Read-only; string inequality compares contents case-sensitively, so "1.50" and "1.5" on two
    /// sheets yield null.
    /// </summary>
    string IXLSRange.NumberText
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).NumberText;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).NumberText != first)
                {
                    return null;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// A single-cell range at the bottom-right corner of this block; for rows 2 to 5 and columns 3
    /// to 7 it is row 5, column 7 on every sheet.
    /// </summary>
    IXLSRange IXLSRange.EndCell
    {
        get
        {
            if (endCell == null)
            {
                // This range is passed as the parent, and the result is stored so later reads
                // return the same object.
                endCell = new MultiSheetRange(ReservedHandle, this, bottomRow, rightColumn);
            }

            return endCell;
        }
    }

    IXLSRange IXLSRange.EntireColumn
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    IXLSRange IXLSRange.EntireRow
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Null means the sheets disagree or the guard call returned true; the setter writes the same
    /// error text to every sheet.
    /// </summary>
    string IXLSRange.ErrorValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).ErrorValue != GetRange(i - 1).ErrorValue)
                {
                    return null;
                }
            }

            return GetRange(0).ErrorValue;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).ErrorValue = value;
            }
        }
    }

    /// <summary>
    /// Formulas are compared as text, so equivalent formulas written differently on two sheets make
    /// the getter return null.
    /// </summary>
    string IXLSRange.Formula
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).Formula != GetRange(i - 1).Formula)
                {
                    return null;
                }
            }

            return GetRange(0).Formula;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).Formula = value;
            }
        }
    }

    /// <summary>
    /// Read independently of Formula: this getter compares each sheet's R1C1 text, so the two
    /// getters can disagree about whether the sheets match.
    /// </summary>
    string IXLSRange.FormulaR1C1
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaR1C1 != GetRange(i - 1).FormulaR1C1)
                {
                    return null;
                }
            }

            return GetRange(0).FormulaR1C1;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaR1C1 = value;
            }
        }
    }

    /// <summary>
    /// Follows the pairwise pattern of Formula, comparing array formula text between neighbouring
    /// sheets.
    /// </summary>
    string IXLSRange.FormulaArray
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaArray != GetRange(i - 1).FormulaArray)
                {
                    return null;
                }
            }

            return GetRange(0).FormulaArray;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaArray = value;
            }
        }
    }

    /// <summary>
    /// The R1C1 form of the array formula, compared and written per sheet exactly like
    /// FormulaArray.
    /// </summary>
    string IXLSRange.FormulaArrayR1C1
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaArrayR1C1 != GetRange(i - 1).FormulaArrayR1C1)
                {
                    return null;
                }
            }

            return GetRange(0).FormulaArrayR1C1;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaArrayR1C1 = value;
            }
        }
    }

    /// <summary>
    /// False is returned both for "not hidden on all sheets" and for "sheets differ"; the setter
    /// applies the flag to every sheet.
    /// </summary>
    bool IXLSRange.IsFormulaHidden
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsFormulaHidden != GetRange(i - 1).IsFormulaHidden)
                {
                    return false;
                }
            }

            return GetRange(0).IsFormulaHidden;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).IsFormulaHidden = value;
            }
        }
    }

    /// <summary>
    /// Compared against sheet 0's value; DateTime.MinValue marks disagreement or the guard case.
    /// </summary>
    DateTime IXLSRange.FormulaDateTime
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return DateTime.MinValue;
            }

            DateTime first = GetRange(0).FormulaDateTime;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaDateTime != first)
                {
                    return DateTime.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaDateTime = value;
            }
        }
    }

    /// <summary>
    /// True only when every sheet reports validation on the block; a single sheet without it makes
    /// the result false.
    /// </summary>
    bool IXLSRange.HasDataValidation
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasDataValidation;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasDataValidation != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Like the other Has getters, false here covers both "no sheet has it" and "only some sheets
    /// have it", so true is the only answer that describes every sheet.
    /// </summary>
    bool IXLSRange.HasBoolean
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasBoolean;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasBoolean != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasDateTime
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasDateTime;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasDateTime != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaBoolValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaBoolValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaBoolValue != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaErrorValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaErrorValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaErrorValue != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaDateTime
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaDateTime;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaDateTime != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaNumberValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaNumberValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaNumberValue != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaStringValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaStringValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaStringValue != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Sheets where only some hold formulas report false, the same as sheets where none do.
    /// </summary>
    bool IXLSRange.HasFormula
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormula;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormula != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasFormulaArray
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasFormulaArray;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasFormulaArray != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasNumber
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasNumber;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasNumber != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasRichText
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasRichText;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasRichText != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasString
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasString;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasString != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Checked against sheet 0 on each other sheet; any mismatch returns false at once without
    /// reading the remaining sheets.
    /// </summary>
    bool IXLSRange.HasStyle
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasStyle;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasStyle != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    IHyperLinks IXLSRange.Hyperlinks
    {
        get
        {
            throw new NotImplementedException("" + 18 + "");
        }
    }

    /// <summary>
    /// General is the fallback for disagreement, so it cannot be told apart from sheets that all
    /// really use General alignment.
    /// </summary>
    HorizontalAlignType IXLSRange.HorizontalAlignment
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return HorizontalAlignType.General;
            }

            HorizontalAlignType first = GetRange(0).HorizontalAlignment;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HorizontalAlignment != first)
                {
                    return HorizontalAlignType.General;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).HorizontalAlignment = value;
            }
        }
    }

    /// <summary>
    /// int.MinValue signals that indent levels differ or that the guard call returned true; the
    /// setter writes one level everywhere.
    /// </summary>
    int IXLSRange.IndentLevel
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return int.MinValue;
            }

            int first = GetRange(0).IndentLevel;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IndentLevel != first)
                {
                    return int.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).IndentLevel = value;
            }
        }
    }

    /// <summary>
    /// True only when the block is blank on every sheet; one sheet with content makes the answer
    /// false.
    /// </summary>
    bool IXLSRange.IsBlank
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).IsBlank;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsBlank != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.HasError
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasError;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasError != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.IsGroupedByColumn
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).IsGroupedByColumn;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsGroupedByColumn != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    bool IXLSRange.IsGroupedByRow
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).IsGroupedByRow;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsGroupedByRow != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Reports true only when each sheet's block reports initialized; mixed states collapse to
    /// false.
    /// </summary>
    bool IXLSRange.IsInitialized
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).IsInitialized;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsInitialized != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    int IXLSRange.LastColumn
    {
        get
        {
            // The stored right bound, shared by every sheet; it is not read back from any sheet.
            return rightColumn;
        }

        set
        {
            return;
        }
    }

    int IXLSRange.LastRow
    {
        get
        {
            return bottomRow;
        }

        set
        {
            return;
        }
    }

    /// <summary>
    /// Values are compared with exact double inequality, and because NaN never equals itself,
    /// sheets that all hold NaN still yield double.MinValue.
    /// </summary>
    double IXLSRange.NumberValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return double.MinValue;
            }

            double first = GetRange(0).NumberValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).NumberValue != first)
                {
                    return double.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                // Applied in sheet order; if one sheet throws, the earlier sheets keep the new
                // number and the later ones keep their old value.
                GetRange(i).NumberValue = value;
            }
        }
    }

    /// <summary>
    /// Null marks differing number formats or the guard case; the setter writes the same format
    /// string to every sheet.
    /// </summary>
    string IXLSRange.NumberFormat
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).NumberFormat;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).NumberFormat != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).NumberFormat = value;
            }
        }
    }

    int IXLSRange.Row
    {
        get
        {
            // The stored top bound, identical on all sheets.
            return topRow;
        }
    }

    int IXLSRange.RowGroupLevel
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return int.MinValue;
            }

            int first = GetRange(0).RowGroupLevel;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).RowGroupLevel != first)
                {
                    return int.MinValue;
                }
            }

            return first;
        }
    }

    /// <summary>
    /// Heights must match exactly across sheets; for instance 15 and 15.75 yield double.MinValue.
    /// </summary>
    double IXLSRange.RowHeight
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return double.MinValue;
            }

            double first = GetRange(0).RowHeight;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).RowHeight != first)
                {
                    return double.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).RowHeight = value;
            }
        }
    }

    IXLSRange[] IXLSRange.Rows
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    IXLSRange[] IXLSRange.Columns
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    IStyle IXLSRange.Style
    {
        get
        {
            // The loop body runs at most once, since the assignment makes style non-null; the
            // RangeStyle is bound to this range and reused on later reads.
            while (style == null)
            {
                style = new RangeStyle(ReservedHandle, this);
            }

            return style;
        }

        set
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Null is returned when sheets use different named styles or the guard call returns true.
    /// </summary>
    string IXLSRange.CellStyleName
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).CellStyleName;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).CellStyleName != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).CellStyleName = value;
            }
        }
    }

    /// <summary>
    /// Displayed text is compared per sheet as a string; the setter writes the same text
    /// everywhere.
    /// </summary>
    string IXLSRange.Text
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).Text;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).Text != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).Text = value;
            }
        }
    }

    /// <summary>
    /// TimeSpan.MinValue is the fallback for disagreement and for the guard case.
    /// </summary>
    TimeSpan IXLSRange.TimeSpanValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return TimeSpan.MinValue;
            }

            TimeSpan first = GetRange(0).TimeSpanValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).TimeSpanValue != first)
                {
                    return TimeSpan.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).TimeSpanValue = value;
            }
        }
    }

    /// <summary>
    /// Compares each sheet's value to sheet 0's as text and returns it only when all match; the
    /// setter writes one value to every sheet.
    /// </summary>
    string IXLSRange.Value
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).Value;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).Value != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).Value = value;
            }
        }
    }

    string IXLSRange.EnvalutedValue
    {
        get
        {
            // The Worksheet property returns the collection as an IWorksheet, so this test is met
            // when the direct parent is that collection or a single worksheet; any other parent
            // yields null.
            if (Parent is IWorksheet)
            {
                IWorksheet worksheet = Parent as IWorksheet;
                if (worksheet.FormulaEngine != null)
                {
                    // Builds the lookup key from the local address passed through CellLabel.agxr
                    // and the top row number, so only the block's top row reaches the formula
                    // engine.
                    string address = CellLabel.agxr(((IXLSRange)this).RangeAddressLocal) + ((IXLSRange)this).Row.ToString();
                    return worksheet.FormulaEngine.dpn.ahnl(address);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Follows the compare-to-sheet-0 pattern of Value; the setter assigns the same object to every
    /// sheet.
    /// </summary>
    object IXLSRange.Value2
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            object first = GetRange(0).Value2;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).Value2 != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).Value2 = value;
            }
        }
    }

    /// <summary>
    /// Top is the fallback for disagreement, so it is indistinguishable from sheets that all use
    /// top alignment.
    /// </summary>
    VerticalAlignType IXLSRange.VerticalAlignment
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return VerticalAlignType.Top;
            }

            VerticalAlignType first = GetRange(0).VerticalAlignment;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).VerticalAlignment != first)
                {
                    return VerticalAlignType.Top;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).VerticalAlignment = value;
            }
        }
    }

    IWorksheet IXLSRange.Worksheet
    {
        get
        {
            // Returns the whole collection typed as IWorksheet, not one sheet.
            return worksheets;
        }
    }

    /// <summary>
    /// The coordinates are used as given, not offset from this block; on a block starting at row 2,
    /// column 2, [1, 1] is row 1, column 1 on every sheet.
    /// </summary>
    IXLSRange IXLSRange.this[int row, int column]
    {
        get
        {
            return new MultiSheetRange(ReservedHandle, worksheets, row, column, row, column);
        }

        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Also absolute coordinates, with the collection as the new range's parent so its sheet lookup
    /// resolves straight to it.
    /// </summary>
    IXLSRange IXLSRange.this[int row, int column, int lastRow, int lastColumn]
    {
        get
        {
            return new MultiSheetRange(ReservedHandle, worksheets, row, column, lastRow, lastColumn);
        }
    }

    /// <summary>
    /// Treats the name as an A1 reference by forwarding with isR1C1 set to false.
    /// </summary>
    IXLSRange IXLSRange.this[string name]
    {
        get
        {
            return ((IXLSRange)this)[name, false];
        }
    }

    /// <summary>
    /// Goes through the name constructor, so the name is resolved against sheet 0 and the same
    /// guard and exception apply.
    /// </summary>
    IXLSRange IXLSRange.this[string name, bool isR1C1]
    {
        get
        {
            return new MultiSheetRange((AppContext)ReservedHandle, worksheets, name, isR1C1);
        }
    }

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
            return null;
        }
    }

    /// <summary>
    /// Null marks that cached formula string results differ between sheets or the guard case.
    /// </summary>
    string IXLSRange.FormulaStringValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).FormulaStringValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaStringValue != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaStringValue = value;
            }
        }
    }

    /// <summary>
    /// double.MinValue marks differing formula results; the comparison is exact, so tiny rounding
    /// differences count as a mismatch.
    /// </summary>
    double IXLSRange.FormulaNumberValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return double.MinValue;
            }

            double first = GetRange(0).FormulaNumberValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaNumberValue != first)
                {
                    return double.MinValue;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaNumberValue = value;
            }
        }
    }

    /// <summary>
    /// As with the other boolean getters, false covers both "all false" and "sheets differ".
    /// </summary>
    bool IXLSRange.FormulaBoolValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).FormulaBoolValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaBoolValue != first)
                {
                    return false;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaBoolValue = value;
            }
        }
    }

    /// <summary>
    /// The setter writes the same formula error text to the block on each sheet in turn.
    /// </summary>
    string IXLSRange.FormulaErrorValue
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            string first = GetRange(0).FormulaErrorValue;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).FormulaErrorValue != first)
                {
                    return null;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).FormulaErrorValue = value;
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
            // Created on first access with this range as its owner, then reused for every later
            // read.
            if (richText == null)
            {
                richText = new RangeRichText(ReservedHandle, this);
            }

            return richText;
        }
    }

    /// <summary>
    /// True only when each sheet reports merged cells in the block.
    /// </summary>
    bool IXLSRange.HasMerged
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).HasMerged;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).HasMerged != first)
                {
                    return false;
                }
            }

            return first;
        }
    }

    IXLSRange IXLSRange.MergeArea
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// False covers both "no wrapping anywhere" and "wrapping on some sheets only"; the setter
    /// applies the flag to all sheets.
    /// </summary>
    bool IXLSRange.IsWrapText
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            bool first = GetRange(0).IsWrapText;
            for (int i = 1; i < worksheets.Count; i++)
            {
                if (GetRange(i).IsWrapText != first)
                {
                    return false;
                }
            }

            return first;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).IsWrapText = value;
            }
        }
    }

    bool IXLSRange.HasExternalFormula
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return false;
            }

            int i;
            int count;
            // Unlike most getters this does not compare sheets; it returns false at the first
            // sheet without an external formula and true only if no sheet reports false.
            for (i = 0, count = worksheets.Count; i < count; i++)
            {
                if (!GetRange(i).HasExternalFormula)
                {
                    return false;
                }
            }

            return true;
        }
    }

    IgnoreErrorType IXLSRange.IgnoreErrorOptions
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return IgnoreErrorType.None;
            }

            // Starts from All and ANDs in each sheet's flags, so only flags set on every sheet
            // survive; flags A|B on one sheet and B on the next leave B.
            IgnoreErrorType result = IgnoreErrorType.All;
            for (int i = 0, count = worksheets.Count; i < count; i++)
            {
                // Once the intersection is None no later sheet can add a flag back, so the loop
                // stops early.
                if (IgnoreErrorType.None == result)
                {
                    return result;
                }

                result &= GetRange(i).IgnoreErrorOptions;
            }

            return result;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).IgnoreErrorOptions = value;
            }
        }
    }

    bool? IXLSRange.IsStringsPreserved
    {
        get
        {
            // Delegates to the collection with this range as the argument; the setter passes the
            // nullable value through the same way, so null is forwarded unchanged.
            return worksheets.__n5feceb66ffc86f38d952786c(this);
        }

        set
        {
            worksheets.__n5feceb66ffc86f38d952786c(this, value);
        }
    }

    BuiltInStyles? IXLSRange.BuiltInStyle
    {
        get
        {
            if (worksheets.__na68b412c4282555f15546cf6())
            {
                return null;
            }

            // Null when sheet 0 has no built-in style, when any sheet differs, or when the guard
            // call returns true.
            BuiltInStyles? result = GetRange(0).BuiltInStyle;
            BuiltInStyles? current;
            for (int i = 1, count = worksheets.Count; i < count; i++)
            {
                // A null result can no longer change, so the remaining sheets are skipped.
                if (!result.HasValue)
                {
                    break;
                }

                current = GetRange(i).BuiltInStyle;
                // This two-part test matches C# lifted inequality: it finds a difference in value
                // and also one sheet having a style while another has none.
                if (current.GetValueOrDefault() != result.GetValueOrDefault() || current.HasValue != result.HasValue)
                {
                    result = null;
                    break;
                }
            }

            return result;
        }

        set
        {
            for (int i = 0; i < worksheets.Count; i++)
            {
                GetRange(i).BuiltInStyle = value;
            }
        }
    }

    public IXLSRange CloneRange()
    {
        throw new NotSupportedException();
    }

    public IXLSRange Activate(bool flag)
    {
        throw new NotSupportedException();
    }

    public IXLSRange UngroupRange(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }

    public IXLSRange GroupRangeOf(GroupByType groupBy, bool flag)
    {
        throw new NotSupportedException();
    }

    public void Merge()
    {
        // Merges the block on each sheet independently; if one sheet throws, the sheets before it
        // stay merged.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).Merge();
        }
    }

    public void Merge(bool flag)
    {
        // The flag is passed to every sheet's Merge unchanged.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).Merge(flag);
        }
    }

    public IXLSRange GroupRangeOf(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }

    public void UnMerge()
    {
        // Unmerges the same block on each sheet in index order.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).UnMerge();
        }
    }

    public void FreezePanes()
    {
        throw new NotSupportedException();
    }

    public void ClearContents()
    {
        // Clears contents sheet by sheet; formats and other state are left to whatever each
        // sheet's ClearContents keeps.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).ClearContents();
        }
    }

    public void ClearValues(bool flag)
    {
        // Uses a direct cast, so a per-sheet range that is not an XlsRange throws
        // InvalidCastException; sheets before it are already cleared.
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetRange(i)).Clear(flag);
        }
    }

    public void DeleteShift(MoveDirectionType direction)
    {
        // Calls the XlsRange Clear overload that takes a move direction, one sheet at a time with
        // the same direction.
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetRange(i)).Clear(direction);
        }
    }

    public void Clear(ExcelClearOptions options)
    {
        // The options value goes to every sheet's Clear without change.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).Clear(options);
        }
    }

    public void InsertShift(MoveDirectionType direction, CopyRangeOptions options)
    {
        // Requires every per-sheet range to be an XlsRange because of the direct cast; the
        // direction and options are passed through for each sheet.
        for (int i = 0; i < worksheets.Count; i++)
        {
            ((XlsRange)GetRange(i)).awj(direction, options);
        }
    }

    public void CopyFrom(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public void CopyFrom(IXLSRange range, bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange UnionWith(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public IXLSRange CopyTo(IXLSRange destination, bool flag)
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

    IXLSRange IXLSRange.Merge(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public void AutoFitRows()
    {
        // Each sheet fits its own rows, so heights can end up different per sheet and RowHeight
        // may then return double.MinValue.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).AutoFitRows();
        }
    }

    public void AutoFitColumns()
    {
        // Each sheet fits its own columns from its own content, so widths may differ afterwards.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).AutoFitColumns();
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

    private IXLSRange FindNumber(double number, FindType findType)
    {
        throw new NotImplementedException();
    }

    private IXLSRange FindBoolean(bool flag)
    {
        throw new NotImplementedException();
    }

    private IXLSRange FindDate(DateTime date)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindTime(TimeSpan time)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllText(string text, FindType findType)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllNumber(double number, FindType findType)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllBoolean(bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllDate(DateTime date)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAllTime(TimeSpan time)
    {
        throw new NotImplementedException();
    }

    public void Protect()
    {
        throw new NotSupportedException();
    }

    public void BorderAround()
    {
        // Delegates through the overloads: no argument means a thin line, which in turn means
        // black.
        BorderAround(LineStyleType.Thin);
    }

    public void BorderAround(LineStyleType lineStyle)
    {
        ((IXLSRange)this).BorderAround(lineStyle, ExcelColors.Black);
    }

    public void BorderAround(LineStyleType lineStyle, Color color)
    {
        // The color is first mapped to the nearest palette entry of the workbook, so the exact
        // Color given may not be the one applied.
        ExcelColors nearest = Workbook().GetNearestColor(color);
        ((IXLSRange)this).BorderAround(lineStyle, nearest);
    }

    void IXLSRange.BorderAround(LineStyleType lineStyle, ExcelColors color)
    {
        // Draws the outline of the block on each sheet with the same style and palette color.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).BorderAround(lineStyle, color);
        }
    }

    public void BorderInside()
    {
        // Defaults match BorderAround: thin lines in black.
        BorderInside(LineStyleType.Thin);
    }

    public void BorderInside(LineStyleType lineStyle)
    {
        ((IXLSRange)this).BorderInside(lineStyle, ExcelColors.Black);
    }

    public void BorderInside(LineStyleType lineStyle, Color color)
    {
        // Converted to the nearest palette color through the workbook before any sheet is changed.
        ExcelColors nearest = Workbook().GetNearestColor(color);
        ((IXLSRange)this).BorderInside(lineStyle, nearest);
    }

    void IXLSRange.BorderInside(LineStyleType lineStyle, ExcelColors color)
    {
        // Draws inner borders on every sheet's copy of the block.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).BorderInside(lineStyle, color);
        }
    }

    public void BorderNone()
    {
        // Removes borders from the block on each sheet in index order.
        for (int i = 0; i < worksheets.Count; i++)
        {
            GetRange(i).BorderNone();
        }
    }

    public IEnumerator GetEnumerator()
    {
        throw new NotImplementedException();
    }
}
