/// <summary>
/// Cell event data that carries a value and a flag.
/// </summary>
internal class CellValueEntry : CellIndexEventArgs
{
    private object value;
    private bool flagged;

    internal CellValueEntry(int row, int column, object cellValue) : base(row, column)
    {
        this.value = cellValue;
    }

    public object GetValue()
    {
        return value;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool flag)
    {
        this.flagged = flag;
    }
}
