internal partial class GridCell
{
    private int rowIndex;
    private int columnIndex;
    private CellData3 entry;
    private bool visible;
    internal SheetContext3 Source;
    internal float Ratio = -1;
    internal GridCell(int index1, int index2, SheetContext3 format, bool flag)
    {
        this.rowIndex = index1;
        this.columnIndex = index2;
        this.Source = format;
        this.visible = flag;
    }
    internal bool GetVisible()
    { return this.visible; }
    internal void SetVisible(bool value)
    { this.visible = value; }
    public int GetRowIndex()
    {
        return this.rowIndex;
    }
    public int GetColumnIndex()
    {
        return this.columnIndex;
    }
    internal void SetColumnIndex(int value)
    {
        this.columnIndex = value;
    }
    internal void SetRowIndex(int value)
    {
        this.rowIndex = value;
    }
    /// <summary>
    /// Creates the entry lazily on first call, from Source and the visibility at that moment, then
    /// returns the same instance on every later call. Changing visibility afterwards does not reach
    /// an entry that already exists.
    /// </summary>
    public CellData3 GetEntry()
    {
        if (this.entry == null)
        {
            this.entry = new CellData3(this.Source, null, this.visible);
        }
        return this.entry;
    }
    /// <summary>
    /// Unlike GetEntry this never creates an entry, so it returns null until GetEntry or
    /// SetCachedEntry has filled the field.
    /// </summary>
    internal CellData3 PeekEntry() { return this.entry; }
    internal void SetCachedEntry(CellData3 value)
    {
        this.entry = value;
    }
    /// <summary>
    /// Copies the position and the entry contents from another cell, but keeps this cell's own
    /// Source and visibility.
    /// </summary>
    internal void CopyFrom(GridCell other)
    {
        if (other.entry == null)
        {
            // If the other cell never created an entry, this cell's entry is dropped too rather
            // than kept stale.
            this.entry = null;
        }
        else
        {
            // The other cell's entry is known to be non-null here, so GetEntry on it returns the
            // existing entry and creates nothing.
            this.GetEntry().xqd(other.GetEntry());
        }
        this.columnIndex = other.GetColumnIndex();
        this.rowIndex = other.rowIndex;
    }
}
