using System.Collections;

internal partial class CellRecord6
{
    #region Fields

    private string text;
    private float scale;
    private bool visible = true;
    private bool hidden;
    private bool merged;
    private CellFormat format;
    internal Hashtable Tags;
    private CellRange2 start;
    private CellRange2 end;
    private CellRange2 anchor;
    private CellRange2 target;
    public CellRange2 Source;
    public CellRange2 Destination;
    private BorderStyle2 border;
    private int index;
    private bool locked;
    private AlignMode2 alignMode;
    private AlignMode2 verticalAlignMode;
    private ColumnInfo font;
    private ColorInfo colorInfo;
    private string note;
    private int row;
    private int column;
    private int rowSpan;
    private int columnSpan;
    private int width;
    private Hyperlink link;
    private bool wrapped;
    private ValidationRule validation;
    private CommentNote comment;
    private string sheetName;
    internal string Caption = "";
    private ArrayList pieces;
    private int count;
    internal int Direction = 1;

    #endregion

    #region Constructors

    internal CellRecord6(int row, int column)
    {
        this.row = row;
        this.column = column;
        this.rowSpan = 1;
        this.width = 1;
        this.index = -1;
    }

    internal CellRecord6()
    {
        this.rowSpan = 1;
        this.width = 1;
        this.index = -1;
    }

    #endregion

    #region Properties

    public bool Visible
    {
        get { return this.visible; }
        set { this.visible = value; }
    }

    public float Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    public string Text
    {
        get
        {
            if (this.visible)
                return this.text;

            if (this.text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                return "";

            return this.text;
        }
        set { this.text = value; }
    }

    internal bool Hidden
    {
        get { return this.hidden; }
        set { this.hidden = value; }
    }

    internal bool Merged
    {
        get { return this.merged; }
        set { this.merged = value; }
    }

    public CellFormat Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    public CellRange2 Start
    {
        get { return this.start; }
        set { this.start = value; }
    }

    public CellRange2 End
    {
        get { return this.end; }
        set { this.end = value; }
    }

    public CellRange2 Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public CellRange2 Target
    {
        get { return this.target; }
        set { this.target = value; }
    }

    internal BorderStyle2 Border
    {
        get { return this.border; }
        set { this.border = value; }
    }

    internal bool HasValidRange
    {
        get
        {
            if (this.start != null && this.start.axzj() != 0)
                return true;

            if (this.end != null && this.end.axzj() != 0)
                return true;

            if (this.target != null && this.target.axzj() != 0)
                return true;

            if (this.anchor != null && this.anchor.axzj() != 0)
                return true;

            return false;
        }
    }

    public int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    public bool Locked
    {
        get { return this.locked; }
        set { this.locked = value; }
    }

    public AlignMode2 AlignMode
    {
        get { return this.alignMode; }
        set { this.alignMode = value; }
    }

    public AlignMode2 VerticalAlignMode
    {
        get { return this.verticalAlignMode; }
        set { this.verticalAlignMode = value; }
    }

    public ColumnInfo Font
    {
        get { return this.font; }
        set { this.font = value; }
    }

    public ColorInfo ColorInfo
    {
        get { return this.colorInfo; }
        set { this.colorInfo = value; }
    }

    public string Note
    {
        get { return this.note; }
        set { this.note = value; }
    }

    internal bool HasNote
    {
        get { return this.note != null && this.note != ""; }
    }

    public int Row
    {
        get { return this.row; }
        set { this.row = value; }
    }

    public int Column
    {
        get { return this.column; }
        set { this.column = value; }
    }

    public int RowSpan
    {
        get { return this.rowSpan; }
        set { this.rowSpan = value; }
    }

    internal int ColumnSpan
    {
        get { return this.columnSpan; }
        set { this.columnSpan = value; }
    }

    public int Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    public bool HasLink
    {
        get { return this.link != null; }
    }

    public Hyperlink Link
    {
        get { return this.link; }
        set { this.link = value; }
    }

    public bool Wrapped
    {
        get { return this.wrapped; }
        set { this.wrapped = value; }
    }

    public ValidationRule Validation
    {
        get { return this.validation; }
        set { this.validation = value; }
    }

    public CommentNote Comment
    {
        get { return this.comment; }
        set { this.comment = value; }
    }

    internal string SheetName
    {
        get { return this.sheetName; }
        set { this.sheetName = value; }
    }

    internal bool HasFont
    {
        get
        {
            if (this.Font == null)
                return false;

            return this.Font.say() != ColorIndex.Automatic;
        }
    }

    internal ArrayList Pieces
    {
        get { return this.pieces; }
        set { this.pieces = value; }
    }

    internal int Count
    {
        get { return this.count; }
        set { this.count = value; }
    }

    internal int GetLastColumn
    {
        get
        {
            if (this.Wrapped)
                return this.validation.aktj;

            return this.column;
        }
    }

    #endregion

    #region Methods

    internal bool HasFormatAt(int position, CellFormat fallback)
    {
        CellFormat current = this.format != null ? this.format : fallback;
        if (current.amfu())
            return true;

        return position > this.count;
    }

    internal bool IsSpanEmpty()
    {
        if (this.locked)
            return false;

        if (this.HasFont)
            return false;

        if (this.Wrapped)
            return false;

        return this.AlignMode != AlignMode2.Fill;
    }

    internal bool Overlaps(CellRecord6 other, CellFormat format)
    {
        if (other.Locked)
            return false;

        if (this.HasFont)
            return false;

        if (this.Merged)
            return false;

        return true;
    }

    internal double SumWidths(Worksheet3 sheet, int first, int last, int span)
    {
        sheet.jsj().adyo();
        double total = 0d;
        for (int i = first; i < first + span; i++)
        {
            AreaFormatter.ayhc(i);
            if (i > last)
                return total;

            total += sheet.jsj().adzs(i);
        }
        return total;
    }

    internal int CountSpan(Worksheet3 sheet, int first, int last, int span)
    {
        sheet.jsj().adyo();
        int total = 0;
        for (int i = first; i < first + span; i++)
        {
            AreaFormatter.ayhc(i);
            if (i > last)
                return total;

            total += sheet.jsj().adzp(i);
        }
        return total;
    }

    internal double ComputeHeight(PlotSettings settings)
    {
        double total = settings.adzf(this.Column) * 72d;
        int col = this.Column + 1;
        for (int i = 1; i < this.Width; i++, col++)
        {
            if (col > settings.adze((short)0))
                return total;

            if (settings.adzf(col) != 0d)
                total += settings.adzf(col) * 72d;
            else
                i--;
        }
        return total;
    }

    internal int FindLastRow(PlotSettings settings)
    {
        int first = this.Column;
        if (this.Direction < 0)
        {
            first = this.Column - (this.Width - 1);
            if (first < 0)
                first = 0;
        }

        int total = 0;
        if (this.Direction > 0)
        {
            int extra = 0;
            for (int col = first; col < this.Column + this.Width + extra; col++)
            {
                if (col > 16383)
                    break;

                if (settings.adzj(col) == 0)
                    extra++;

                total += settings.adzj(col);
            }
        }
        else
        {
            for (int col = first; col <= this.Column; col++)
            {
                if (col > 16383)
                    break;

                total += settings.adzj(col);
            }
        }
        return total;
    }

    #endregion
}
