/// <summary>
/// Holds one default border plus separate border lists for rows and columns. Row and column lookups
/// past the end of their list return the list's last entry, so the final style carries on for every
/// later index.
/// </summary>
internal class BorderStore : StoreBase
{
    private readonly BorderStyle defaultBorder;
    private readonly BorderStyle[] rowBorders;
    private readonly BorderStyle[] columnBorders;

    public BorderStore(BorderStyle defaultBorder, BorderStyle[] rowBorders, BorderStyle[] columnBorders)
    {
        this.defaultBorder = defaultBorder;
        this.rowBorders = rowBorders;
        this.columnBorders = columnBorders;
    }

    public BorderStyle GetDefaultBorder()
    {
        return this.defaultBorder;
    }

    public BorderStyle GetRowBorder(int index)
    {
        // With three row borders, index 5 fails this check's opposite and returns rowBorders[2].
        if (index >= this.rowBorders.Length)
        {
            return this.rowBorders[this.rowBorders.Length - 1];
        }
        return this.rowBorders[index];
    }

    public BorderStyle GetColumnBorder(int index)
    {
        if (index >= this.columnBorders.Length)
        {
            return this.columnBorders[this.columnBorders.Length - 1];
        }
        return this.columnBorders[index];
    }
}
