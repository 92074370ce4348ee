/// <summary>
/// Holds a rectangular cell range with an optional CellAddress key, which carries a book index and
/// a first and last sheet. Rows are stored as ints and columns are narrowed to shorts. Five boolean
/// states are packed into one byte, and four of them are stored inverted, so a new instance reads
/// Visible, Active, Editable and Expandable as true and Dirty as false. Swap puts reversed bounds
/// in order and moves the per-end states with them, and Collapse shrinks the range to its start
/// cell. The equality methods compare bounds and key but never the flags.
/// </summary>
internal class CellRange12
{
    /// <summary>
    /// Each flag owns one bit of the byte, and each clear mask is that bit's complement (255 - 128
    /// = 127), so ANDing with the mask clears only that bit.
    /// </summary>
    private const byte VisibleFlag = 128;
    private const byte VisibleClearMask = 127;
    private const byte ActiveFlag = 64;
    private const byte ActiveClearMask = 191;
    private const byte EditableFlag = 32;
    private const byte EditableClearMask = 223;
    private const byte ExpandableFlag = 16;
    private const byte ExpandableClearMask = 239;
    private const byte DirtyFlag = 8;
    private const byte DirtyClearMask = 247;

    /// <summary>
    /// May be null; IsBlank, both MatchesKey overloads and ToString each handle a null key on their
    /// own path.
    /// </summary>
    private CellAddress key;
    private int startRow; // FirstRow
    private int endRow; // LastRow
    /// <summary>
    /// The (short) casts keep only the low 16 bits outside a checked context, so a column of 40000
    /// reads back as -25536.
    /// </summary>
    private short startColumn; // FirstCol
    private short endColumn; // LastCol
    private byte flags;

    public CellRange12()
    {
    }

    /// <summary>
    /// Stores the bounds without checking their order, and Swap can reorder them later; flags stay
    /// zero.
    /// </summary>
    public CellRange12(CellAddress key, int startRow, int startColumn, int endRow, int endColumn)
    {
        this.key = key;
        this.startRow = startRow;
        this.startColumn = (short)startColumn;
        this.endRow = endRow;
        this.endColumn = (short)endColumn;
    }

    public CellRange12(CellRange12 source)
    {
        this.CopyFrom(source);
    }

    internal void CopyFrom(CellRange12 source)
    {
        this.key = source.key;
        this.startRow = source.startRow;
        this.startColumn = source.startColumn;
        this.endRow = source.endRow;
        this.endColumn = source.endColumn;
        this.flags = source.flags;
    }

    public CellAddress Key
    {
        get
        {
            return this.key;
        }
        set
        {
            this.key = value;
        }
    }

    public int StartRow
    {
        get
        {
            return this.startRow;
        }
        set
        {
            this.startRow = value;
        }
    }

    /// <summary>
    /// A set bit means false: assigning true ANDs with the clear mask and assigning false ORs in
    /// the flag. Active, Editable and Expandable follow the same scheme.
    /// </summary>
    public bool Visible
    {
        get
        {
            return (this.flags & VisibleFlag) == 0;
        }
        set
        {
            if (value)
            {
                this.flags &= VisibleClearMask;
            }
            else
            {
                this.flags |= VisibleFlag;
            }
        }
    }

    public int StartColumn2
    {
        get
        {
            return this.startColumn;
        }
        set
        {
            this.startColumn = (short)value;
        }
    }

    public bool Active
    {
        get
        {
            return (this.flags & ActiveFlag) == 0;
        }
        set
        {
            if (value)
            {
                this.flags &= ActiveClearMask;
            }
            else
            {
                this.flags |= ActiveFlag;
            }
        }
    }

    public int EndRow
    {
        get
        {
            return this.endRow;
        }
        set
        {
            this.endRow = value;
        }
    }

    public bool Editable
    {
        get
        {
            return (this.flags & EditableFlag) == 0;
        }
        set
        {
            if (value)
            {
                this.flags &= EditableClearMask;
            }
            else
            {
                this.flags |= EditableFlag;
            }
        }
    }

    public int EndColumn
    {
        get
        {
            return this.endColumn;
        }
        set
        {
            this.endColumn = (short)value;
        }
    }

    public bool Expandable
    {
        get
        {
            return (this.flags & ExpandableFlag) == 0;
        }
        set
        {
            if (value)
            {
                this.flags &= ExpandableClearMask;
            }
            else
            {
                this.flags |= ExpandableFlag;
            }
        }
    }

    /// <summary>
    /// True only for a single cell, such as rows 5..5 and columns 2..2, on a single sheet; a null
    /// key counts as a single sheet.
    /// </summary>
    public bool IsBlank
    {
        get
        {
            if (this.startRow != this.endRow)
            {
                return false;
            }
            if (this.startColumn != this.endColumn)
            {
                return false;
            }
            if (this.key == null)
            {
                return true;
            }
            return this.key.FirstSheet == this.key.LastSheet;
        }
    }

    /// <summary>
    /// Bounds are inclusive, so columns 2 through 4 give 4 - 2 + 1 = 3; reversed bounds give zero
    /// or a negative count until Swap runs.
    /// </summary>
    public int ColumnCount
    {
        get
        {
            return this.EndColumn - this.StartColumn2 + 1;
        }
    }

    public int RowCount
    {
        get
        {
            return this.EndRow - this.StartRow + 1;
        }
    }

    /// <summary>
    /// Unlike the other four states, Dirty is stored directly, so the default zero byte reads
    /// false.
    /// </summary>
    internal bool Dirty
    {
        get
        {
            return (this.flags & DirtyFlag) != 0;
        }
        set
        {
            if (value)
            {
                this.flags |= DirtyFlag;
            }
            else
            {
                this.flags &= DirtyClearMask;
            }
        }
    }

    /// <summary>
    /// Visible and Editable belong to the start and end rows, and Active and Expandable belong to
    /// the start and end columns. When a pair of bounds is exchanged, its two states are exchanged
    /// too.
    /// </summary>
    internal void Swap()
    {
        if (this.startRow > this.endRow)
        {
            int row = this.startRow;
            this.startRow = this.endRow;
            this.endRow = row;
            // The states are touched only when they differ. For example, Visible true and Editable
            // false become Visible false and Editable true; equal values already match after the
            // swap.
            bool startRowFlag = this.Visible;
            if (startRowFlag != this.Editable)
            {
                this.Visible = !startRowFlag;
                this.Editable = startRowFlag;
            }
        }

        if (this.startColumn > this.endColumn)
        {
            short column = this.startColumn;
            this.startColumn = this.endColumn;
            this.endColumn = column;
            bool startColumnFlag = this.Active;
            if (startColumnFlag != this.Expandable)
            {
                this.Active = !startColumnFlag;
                this.Expandable = startColumnFlag;
            }
        }
    }

    /// <summary>
    /// Makes the range a single cell at its start and copies the start-side states onto the end
    /// side, so Editable equals Visible and Expandable equals Active.
    /// </summary>
    internal void Collapse()
    {
        this.endRow = this.startRow;
        this.endColumn = this.startColumn;
        this.Editable = this.Visible;
        this.Expandable = this.Active;
    }

    /// <summary>
    /// Ranges that differ only in flags, such as Visible or Dirty, compare equal here.
    /// </summary>
    public override bool Equals(object obj)
    {
        CellRange12 other = obj as CellRange12;
        if (other == null)
        {
            return false;
        }
        if (this.startRow != other.startRow)
        {
            return false;
        }
        if (this.endRow != other.endRow)
        {
            return false;
        }
        if (this.startColumn != other.startColumn)
        {
            return false;
        }
        if (this.endColumn != other.endColumn)
        {
            return false;
        }
        return this.MatchesKey(other.key);
    }

    /// <summary>
    /// Runs the same bound checks as Equals(object), but the key check lets the context decide when
    /// exactly one key is null.
    /// </summary>
    public bool Equals(CellRange12 other, CellContext2 context)
    {
        if (this.startRow != other.startRow)
        {
            return false;
        }
        if (this.endRow != other.endRow)
        {
            return false;
        }
        if (this.startColumn != other.startColumn)
        {
            return false;
        }
        if (this.endColumn != other.endColumn)
        {
            return false;
        }
        return this.MatchesKey(other.key, context);
    }

    /// <summary>
    /// Ignores key and flags and compares only the four bounds.
    /// </summary>
    internal bool MatchesBounds(CellRange4 bounds)
    {
        if (this.startRow != bounds.FirstRow)
        {
            return false;
        }
        if (this.endRow != bounds.LastRow)
        {
            return false;
        }
        if (this.startColumn != bounds.FirstColumn)
        {
            return false;
        }
        return this.endColumn == bounds.LastColumn;
    }

    /// <summary>
    /// Two null keys match through ReferenceEquals, and a single null key never matches. Otherwise
    /// the book index, first sheet and last sheet must all be equal.
    /// </summary>
    internal bool MatchesKey(CellAddress other)
    {
        if (object.ReferenceEquals(this.key, other))
        {
            return true;
        }
        if (this.key == null)
        {
            return false;
        }
        if (other == null)
        {
            return false;
        }
        if (this.key.BookIndex != other.BookIndex)
        {
            return false;
        }
        if (this.key.FirstSheet != other.FirstSheet)
        {
            return false;
        }
        return this.key.LastSheet == other.LastSheet;
    }

    /// <summary>
    /// When only this key is null, the result is context.IsMatchingRange(other); when only other is
    /// null, it is context.IsMatchingRange(this.key).
    /// </summary>
    internal bool MatchesKey(CellAddress other, CellContext2 context)
    {
        if (object.ReferenceEquals(this.key, other))
        {
            return true;
        }
        if (this.key == null)
        {
            return context.IsMatchingRange(other);
        }
        if (other == null)
        {
            return context.IsMatchingRange(this.key);
        }
        if (this.key.BookIndex != other.BookIndex)
        {
            return false;
        }
        if (this.key.FirstSheet != other.FirstSheet)
        {
            return false;
        }
        return this.key.LastSheet == other.LastSheet;
    }

    /// <summary>
    /// Writes the book index, first sheet and last sheet joined by hyphens inside square brackets,
    /// or empty brackets for a null key, and then the start and end cell names from
    /// DateConverter.GetCellName joined by a colon.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append('[');
        if (this.key != null)
        {
            builder.Append(this.key.BookIndex);
            builder.Append('-');
            builder.Append(this.key.FirstSheet);
            builder.Append('-');
            builder.Append(this.key.LastSheet);
        }
        builder.Append(']');
        builder.Append(DateConverter.GetCellName(this.StartRow, this.StartColumn2));
        builder.Append(':');
        builder.Append(DateConverter.GetCellName(this.EndRow, this.EndColumn));
        return builder.ToString();
    }
}
