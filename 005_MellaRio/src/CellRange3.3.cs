/*
 * Holds one cell range's position, span, text, borders, styling, hyperlink, validation and
 * protection, mostly as plain get/set pairs. A few derived checks (HasAnyBorder, HasText,
 * HasFontSet, RequiresRecalc, Overlaps, CanSetParent) read those fields to give yes/no answers.
 * The sizing methods walk column or row indexes and add up values taken from a Measurer or from
 * the worksheet's jvc() object. ColumnSpan, zoom and rowOffset decide where those walks start and
 * stop. New instances start with a one-by-one span and an index of -1.
 */
using System;
using System.Collections;

internal partial class CellRange3
{
    private string title;
    private float scale;
    /// <summary>
    /// Starts true, so a new instance is enabled until a caller sets Enabled to false.
    /// </summary>
    private bool enabled = true;
    private bool isLocked;
    private bool isHidden;
    internal string DisplayText = spr10099.aytz(2315);
    private PropertyBag2 parent;
    internal System.Collections.Hashtable Attributes;
    private Border2 leftBorder;
    private Border2 rightBorder;
    private Border2 topBorder;
    private Border2 bottomBorder;
    public Border2 Background;
    public Border2 Foreground;
    private CellStyle2 style;
    private int index;
    /// <summary>
    /// Read by RequiresRecalc, and on the other instance by Overlaps; either method returns false
    /// as soon as this is set.
    /// </summary>
    private bool isDirty;
    private AlignMode format;
    private AlignMode alignment;
    private CellRecord2 font;
    private CellKind comment;
    private string text;
    private int row;
    private int column;
    private int rowSpan;
    private int indentLevel;
    private int columnSpan;
    /// <summary>
    /// Starts at 1, and only its sign matters to GetVisibleColumnEnd: positive walks forward across
    /// the span, negative starts ColumnSpan - 1 columns earlier, and zero sums just the cell's own
    /// column.
    /// </summary>
    internal int zoom = 1;
    private Hyperlink hyperlink;
    private bool wrapText;
    private ValidationRule validation;
    private ProtectionInfo2 protection;
    private string sheetName;
    private System.Collections.ArrayList formulaList;
    /// <summary>
    /// Threshold for CanSetParent: when the bag's amjv() is false, only row indexes strictly above
    /// this value are accepted.
    /// </summary>
    private int rowOffset;

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public string Title
    {
        get
        {
            if (!enabled && title == spr10099.aytz(2661))
            {
                return spr10099.aytz(2661);
            }
            return title;
        }
        set { title = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public PropertyBag2 Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public Border2 LeftBorder
    {
        get { return leftBorder; }
        set { leftBorder = value; }
    }

    public Border2 RightBorder
    {
        get { return rightBorder; }
        set { rightBorder = value; }
    }

    public Border2 TopBorder
    {
        get { return topBorder; }
        set { topBorder = value; }
    }

    public Border2 BottomBorder
    {
        get { return bottomBorder; }
        set { bottomBorder = value; }
    }

    internal CellStyle2 Style
    {
        get { return style; }
        set { style = value; }
    }

    internal bool HasAnyBorder
    {
        // Borders are tested in the order left, right, bottom, top. A null border, or one whose
        // ayeb() is 0, counts as absent, and the first present one ends the check with true.
        get
        {
            if (leftBorder != null && leftBorder.ayeb() != 0)
            {
                return true;
            }
            if (rightBorder != null && rightBorder.ayeb() != 0)
            {
                return true;
            }
            if (bottomBorder != null && bottomBorder.ayeb() != 0)
            {
                return true;
            }
            if (topBorder != null && topBorder.ayeb() != 0)
            {
                return true;
            }
            return false;
        }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public AlignMode Format
    {
        get { return format; }
        set { format = value; }
    }

    public AlignMode Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public CellRecord2 Font
    {
        get { return font; }
        set { font = value; }
    }

    public CellKind Comment
    {
        get { return comment; }
        set { comment = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal bool HasText
    {
        get
        {
            // Null and the empty string both count as no text.
            if (text != null)
            {
                return text != "";
            }
            return false;
        }
    }

    public int Row
    {
        get { return row; }
        set { row = value; }
    }

    public int Column
    {
        get { return column; }
        set { column = value; }
    }

    public int RowSpan
    {
        get { return rowSpan; }
        set { rowSpan = value; }
    }

    internal int IndentLevel
    {
        get { return indentLevel; }
        set { indentLevel = value; }
    }

    public int ColumnSpan
    {
        get { return columnSpan; }
        set { columnSpan = value; }
    }

    public bool HasHyperlink
    {
        get { return hyperlink != null; }
    }

    public Hyperlink Hyperlink
    {
        get { return hyperlink; }
        set { hyperlink = value; }
    }

    public bool WrapText
    {
        get { return wrapText; }
        set { wrapText = value; }
    }

    public ValidationRule Validation
    {
        get { return validation; }
        set { validation = value; }
    }

    public ProtectionInfo2 Protection
    {
        get { return protection; }
        set { protection = value; }
    }

    internal string SheetName
    {
        get { return sheetName; }
        set { sheetName = value; }
    }

    /// <summary>
    /// Both constructors set the same span and index defaults; this one also takes the position,
    /// while the other leaves row and column at 0.
    /// </summary>
    internal CellRange3(int row, int column)
    {
        this.row = row;
        this.column = column;
        rowSpan = 1;
        columnSpan = 1;
        index = -1;
    }

    internal CellRange3()
    {
        rowSpan = 1;
        columnSpan = 1;
        index = -1;
    }

    internal bool HasFontSet
    {
        get
        {
            // A null Font counts as not set, so callers can read this without checking Font first.
            if (Font != null)
            {
                return Font.sej() != CellKind3.NotSet;
            }
            return false;
        }
    }

    internal System.Collections.ArrayList FormulaList
    {
        get { return formulaList; }
        set { formulaList = value; }
    }

    internal int RowOffset
    {
        get { return rowOffset; }
        set { rowOffset = value; }
    }

    internal bool CanSetParent(int rowIndex, PropertyBag2 fallback)
    {
        // The instance's own parent takes precedence over fallback; when both are null, the amjv()
        // call throws a NullReferenceException.
        PropertyBag2 bag = parent != null ? parent : fallback;
        if (bag.amjv())
        {
            return true;
        }
        // With rowOffset 4 and amjv() false, rowIndex 4 gives false and rowIndex 5 gives true.
        if (rowIndex <= rowOffset)
        {
            return false;
        }
        return true;
    }

    internal bool RequiresRecalc()
    {
        // Dirty, font set and wrap text each return false on their own. Only a clean range with no
        // font and no wrapping, whose Format is not Fill, returns true.
        if (isDirty)
        {
            return false;
        }
        if (HasFontSet)
        {
            return false;
        }
        if (WrapText)
        {
            return false;
        }
        return Format != AlignMode.Fill;
    }

    internal bool Overlaps(CellRange3 other, PropertyBag2 bag)
    {
        // False when the other range is dirty, or when this range has a font set or is hidden;
        // otherwise true.
        if (other.IsDirty)
        {
            return false;
        }
        if (HasFontSet)
        {
            return false;
        }
        if (IsHidden)
        {
            return false;
        }
        return true;
    }

    internal int GetLastColumn
    {
        get
        {
            // With wrapping on, the end column comes from validation.akxj instead of Column, so
            // validation must be non-null in that case.
            if (WrapText)
            {
                return validation.akxj;
            }
            return column;
        }
    }

    internal double SumColumnWidths(Worksheet2 sheet, int start, int last, int count)
    {
        sheet.jvc().aeco();
        double total = 0d;
        // Walks count indexes from start but stops after last: for start 2, last 3 and count 4 it
        // adds the widths at 2 and 3 and returns on reaching 4. Each index, including the first
        // one past last, goes through ValidateRowIndex before the cutoff test.
        for (int i = start; i < start + count; i++)
        {
            WorkbookHelper.ValidateRowIndex(i);
            if (i > last)
            {
                return total;
            }
            total += sheet.jvc().aeds(i);
        }
        return total;
    }

    internal int SumRowHeights(Worksheet2 sheet, int start, int last, int count)
    {
        sheet.jvc().aeco();
        int total = 0;
        // Same walk and cutoff as SumColumnWidths, but it adds integer heights from aedp(i), so
        // the total is an int.
        for (int i = start; i < start + count; i++)
        {
            WorkbookHelper.ValidateRowIndex(i);
            if (i > last)
            {
                return total;
            }
            total += sheet.jvc().aedp(i);
        }
        return total;
    }

    internal double MeasureWidthPoints(Measurer measurer)
    {
        // The anchor column is always counted toward ColumnSpan, even when its width is 0.
        double width = measurer.aedf(Column) * 72d;
        int counted = 1;
        int col = Column + 1;
        // Later zero-width columns are skipped without counting toward ColumnSpan, so the walk can
        // pass more than ColumnSpan columns, bounded by aede(0). For example, Column 3, ColumnSpan
        // 3 and widths 0 at 4, 1 at 5 and 0.5 at 6 give aedf(3)*72 + 72 + 36.
        while (counted < ColumnSpan && col <= measurer.aede(0))
        {
            if (measurer.aedf(col) != 0d)
            {
                width += measurer.aedf(col) * 72d;
                counted++;
            }
            col++;
        }
        return width;
    }

    internal int GetVisibleColumnEnd(Measurer measurer)
    {
        int start = Column;
        if (zoom < 0)
        {
            // Start is pulled back so the span ends at Column, clamped at 0; for Column 5 and
            // ColumnSpan 3 it becomes 3, and columns 3 through 5 are summed.
            start = Column - (ColumnSpan - 1);
            if (start < 0)
            {
                start = 0;
            }
        }
        int total = 0;
        if (zoom > 0)
        {
            int hidden = 0;
            // Each zero-valued column raises the loop bound by one, so the sum covers ColumnSpan
            // nonzero columns where they exist, capped at index 16383. With Column 5, ColumnSpan 3
            // and aedj(6) = 0, it sums columns 5 to 8.
            for (int col = start; col < Column + ColumnSpan + hidden && col <= 16383; col++)
            {
                if (measurer.aedj(col) == 0)
                {
                    hidden++;
                }
                total += measurer.aedj(col);
            }
        }
        else
        {
            // Also reached for zoom 0, where start equals Column and only that column's value is
            // returned.
            for (int col = start; col <= Column && col <= 16383; col++)
            {
                total += measurer.aedj(col);
            }
        }
        return total;
    }
}
