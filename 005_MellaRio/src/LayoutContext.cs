/*
 * Holds the layout state of one grid position: its text, row and column, spans, borders,
 * alignment, merge, grouping and comment data, and a linked Cell object exposed as Font. The flag
 * checks combine these fields to decide whether the position can be edited or merged. The size
 * helpers step over consecutive indices on a sheet object. Row, Length and Direction should be set
 * before calling GetTotalHeight or GetSpanSize.
 */
using System.Collections;

internal class LayoutContext {
    private string text;
    private float scale;
    private bool selected;
    private bool expanded;
    private bool frozen;
    private CellFormat5 owner;
    internal Hashtable Properties;
    private BorderFormat leftBorder;
    private BorderFormat rightBorder;
    private BorderFormat topBorder;
    private BorderFormat bottomBorder;
    public BorderFormat Prefix;
    public BorderFormat Suffix;
    private CellFragment format;
    private int groupLevel;
    private bool hidden;
    private CellAlignment horizontalAlign;
    private CellAlignment verticalAlign;
    private Cell cell;
    private CellValueType dataType;
    private string formula;
    private int column;
    private int row;
    private int columnSpan;
    private int rowSpan;
    private int indentLevel;
    /// <summary>
    /// Number of consecutive entries, starting at Row, that GetTotalHeight and GetSpanSize measure;
    /// when walking forward, zero-sized entries do not count toward it.
    /// </summary>
    private int length;
    private ChartShapeInfo note;
    private bool merged;
    /// <summary>
    /// Read by GetExtent only while merged is true, so it has to be assigned whenever IsMerged is
    /// set.
    /// </summary>
    private LineMetrics mergeArea;
    private ConditionalFormat link;
    private string tooltip;
    private ArrayList children;
    /// <summary>
    /// Index limit used by IsBeyond: when method_93 is false, only an index above it counts as
    /// beyond.
    /// </summary>
    private int position;

    public bool Visible {
        get { return visible; }
        set { visible = value; }
    }

    internal bool Selected {
        get { return selected; }
        set { selected = value; }
    }

    public float Scale {
        get { return scale; }
        set { scale = value; }
    }

    /// <summary>
    /// A literal "0" is blanked to "" only while the context is not visible; any other text,
    /// including null, is returned unchanged.
    /// </summary>
    public string Text {
        get {
            if (!visible && text == "0") {
                return "";
            }
            return text;
        }
        set { text = value; }
    }

    internal bool IsExpanded {
        get { return expanded; }
        set { expanded = value; }
    }

    internal bool IsFrozen {
        get { return frozen; }
        set { frozen = value; }
    }

    public CellFormat5 Owner {
        get { return owner; }
        set { owner = value; }
    }

    public BorderFormat LeftBorder {
        get { return leftBorder; }
        set { leftBorder = value; }
    }

    public BorderFormat RightBorder {
        get { return rightBorder; }
        set { rightBorder = value; }
    }

    public BorderFormat TopBorder {
        get { return topBorder; }
        set { topBorder = value; }
    }

    public BorderFormat BottomBorder {
        get { return bottomBorder; }
        set { bottomBorder = value; }
    }

    internal CellFragment Format {
        get { return format; }
        set { format = value; }
    }

    /// <summary>
    /// A side counts only if it is set and its method_6 result is non-zero; null sides and sides
    /// returning zero are ignored.
    /// </summary>
    internal bool HasBorder {
        get {
            if (leftBorder != null && leftBorder.method_6() != 0) {
                return true;
            }
            if (rightBorder != null && rightBorder.method_6() != 0) {
                return true;
            }
            if (bottomBorder != null && bottomBorder.method_6() != 0) {
                return true;
            }
            if (topBorder != null && topBorder.method_6() != 0) {
                return true;
            }
            return false;
        }
    }

    public int GroupLevel {
        get { return groupLevel; }
        set { groupLevel = value; }
    }

    public bool IsHidden {
        get { return hidden; }
        set { hidden = value; }
    }

    public CellAlignment HorizontalAlign {
        get { return horizontalAlign; }
        set { horizontalAlign = value; }
    }

    public CellAlignment VerticalAlign {
        get { return verticalAlign; }
        set { verticalAlign = value; }
    }

    public Cell Font {
        get { return cell; }
        set { cell = value; }
    }

    public CellValueType DataType {
        get { return dataType; }
        set { dataType = value; }
    }

    public string Formula {
        get { return formula; }
        set { formula = value; }
    }

    /// <summary>
    /// Both null and the empty string mean no formula.
    /// </summary>
    internal bool HasFormula {
        get { return formula != null && formula != ""; }
    }

    public int Column {
        get { return column; }
        set { column = value; }
    }

    public int Row {
        get { return row; }
        set { row = value; }
    }

    public int ColumnSpan {
        get { return columnSpan; }
        set { columnSpan = value; }
    }

    public int RowSpan {
        get { return rowSpan; }
        set { rowSpan = value; }
    }

    internal int IndentLevel {
        get { return indentLevel; }
        set { indentLevel = value; }
    }

    public int Length {
        get { return length; }
        set { length = value; }
    }

    public bool HasComment {
        get { return note != null; }
    }

    public ChartShapeInfo Note {
        get { return note; }
        set { note = value; }
    }

    public bool IsMerged {
        get { return merged; }
        set { merged = value; }
    }

    public LineMetrics MergeArea {
        get { return mergeArea; }
        set { mergeArea = value; }
    }

    public ConditionalFormat Link {
        get { return link; }
        set { link = value; }
    }

    internal string Tooltip {
        get { return tooltip; }
        set { tooltip = value; }
    }

    /// <summary>
    /// Defaults to true, so Text returns a stored "0" as is until Visible is set to false.
    /// </summary>
    private bool visible = true;
    internal string DisplayFormat = "";
    /// <summary>
    /// Walk direction for GetSpanSize: positive walks forward from Row, negative walks back, and
    /// zero measures Row alone.
    /// </summary>
    internal int Direction = 1;

    /// <summary>
    /// Spans and Length start at 1 so the context covers only its own position, and groupLevel
    /// starts at -1 rather than zero.
    /// </summary>
    internal LayoutContext(int column, int row) {
        this.column = column;
        this.row = row;
        columnSpan = 1;
        rowSpan = 1;
        length = 1;
        groupLevel = -1;
    }

    internal LayoutContext() {
        columnSpan = 1;
        rowSpan = 1;
        length = 1;
        groupLevel = -1;
    }

    /// <summary>
    /// True when a Cell is attached and its value kind is anything other than CellKind.const_7;
    /// with no Cell attached this is false.
    /// </summary>
    internal bool HasCustomFont {
        get {
            if (Font != null && Font.GetValueKindInternal() != CellKind.const_7) {
                return true;
            }
            return false;
        }
    }

    internal ArrayList Children {
        get { return children; }
        set { children = value; }
    }

    internal int Position {
        get { return position; }
        set { position = value; }
    }

    /// <summary>
    /// Checks the owner, or fallbackFormat when no owner is set; if its method_93 returns true, any
    /// index gives true. For example, with Position 4 and method_93 false, index 5 gives true and
    /// index 4 gives false.
    /// </summary>
    internal bool IsBeyond(int index, CellFormat5 fallbackFormat) {
        if ((owner == null ? fallbackFormat : owner).method_93()) {
            return true;
        }
        if (index > position) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Editing is refused if any one of four conditions holds: hidden, a custom font as
    /// HasCustomFont defines it, merged, or horizontal alignment CellAlignment.const_8.
    /// </summary>
    internal bool CanEdit() {
        if (hidden) {
            return false;
        }
        if (HasCustomFont) {
            return false;
        }
        if (IsMerged) {
            return false;
        }
        if (HorizontalAlign == CellAlignment.const_8) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The hidden check is made on the other context, while the font and frozen checks are made on
    /// this one; the format argument takes no part in the result.
    /// </summary>
    internal bool CanMergeWith(LayoutContext other, CellFormat5 format) {
        if (other.IsHidden) {
            return false;
        }
        if (HasCustomFont) {
            return false;
        }
        if (IsFrozen) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// When merged, returns int_3 of the merge area instead of Row, which throws if MergeArea was
    /// left null.
    /// </summary>
    internal int GetExtent {
        get {
            if (IsMerged) {
                return mergeArea.int_3;
            }
            return row;
        }
    }

    /// <summary>
    /// Sums method_113 over indices start through start plus count minus one, stopping once an
    /// index passes last. For example, start 3, last 4 and count 5 add entries 3 and 4 only. A
    /// count of zero or less returns 0. The smethod_30 call runs before the bound check, so it also
    /// runs for the first index past last.
    /// </summary>
    internal double SumDoubles(Worksheet4 sheet, int start, int last, int count) {
        sheet.method_10().method_7();
        double total = 0.0;
        for (int i = start; i < start + count; i++) {
            StringHelper.smethod_30(i);
            if (i > last) {
                break;
            }
            total += sheet.method_10().method_113(i);
        }
        return total;
    }

    /// <summary>
    /// Same walk as SumDoubles but adds method_114 results into an int, which wraps on overflow in
    /// the default unchecked context.
    /// </summary>
    internal int SumInts(Worksheet4 sheet, int start, int last, int count) {
        sheet.method_10().method_7();
        int total = 0;
        for (int i = start; i < start + count; i++) {
            StringHelper.smethod_30(i);
            if (i > last) {
                break;
            }
            total += sheet.method_10().method_114(i);
        }
        return total;
    }

    /// <summary>
    /// Each GetColumnWidthInchesFromTwips entry is multiplied by 72 to turn inches into points. The
    /// entry at Row is always added, even when zero.
    /// </summary>
    internal double GetTotalHeight(Worksheet3 sheet) {
        double total = sheet.GetColumnWidthInchesFromTwips(Row) * 72.0;
        int counted = 1;
        int index = Row + 1;
        while (counted < Length) {
            // The walk stops once the index passes method_145(0), so the result may cover fewer
            // than Length entries.
            if (index > sheet.method_145(0)) {
                break;
            }
            // A zero entry undoes the later increment, so it does not count toward Length. For
            // example, Row 2 and Length 3 with entry 3 at zero adds entries 2, 4 and 5.
            if (sheet.GetColumnWidthInchesFromTwips(index) == 0.0) {
                counted--;
            } else {
                total += sheet.GetColumnWidthInchesFromTwips(index) * 72.0;
            }
            counted++;
            index++;
        }
        return total;
    }

    internal int GetSpanSize(Worksheet3 sheet) {
        int start = Row;
        if (Direction < 0) {
            // Walking back covers Length entries ending at Row, clamped at index 0. For example,
            // Row 1 and Length 4 sums entries 0 and 1.
            start = Row - (Length - 1);
            if (start < 0) {
                start = 0;
            }
        }
        int size = 0;
        if (Direction > 0) {
            int skipped = 0;
            // Each zero-width entry raises the upper bound by one, so Length counts only non-zero
            // entries. For example, Row 5 and Length 2 with entry 6 at zero sums entries 5 and 7.
            // Indices above 16383 are never added.
            for (int i = start; i < Row + Length + skipped; i++) {
                if (i > 16383) {
                    break;
                }
                if (sheet.GetColumnWidthTwips(i) == 0) {
                    skipped++;
                }
                size += sheet.GetColumnWidthTwips(i);
            }
        } else {
            // Zero-width entries are not skipped here. With Direction zero, start stays at Row and
            // only Row is added.
            for (int i = start; i <= Row; i++) {
                if (i > 16383) {
                    break;
                }
                size += sheet.GetColumnWidthTwips(i);
            }
        }
        return size;
    }

    /// <summary>
    /// True only when the evaluated value is non-null and the format string from
    /// vmethod_2().method_86() contains an asterisk followed by a space; Font must be set or this
    /// throws.
    /// </summary>
    internal bool IsRepeatedFormat {
        get {
            string numberFormat;
            object value = Font.GetEvaluatedValue();
            numberFormat = Font.vmethod_2().method_86();
            if (value != null && numberFormat.Contains("* ")) {
                return true;
            }
            return false;
        }
    }
}
