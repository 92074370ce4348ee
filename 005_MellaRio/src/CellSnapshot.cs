/// <summary>
/// Captures a cell's ComputeIndex() result and its current DataSource object.
/// </summary>
internal class CellSnapshot
{
    internal int Kind;

    internal object Content;

    internal CellSnapshot(CellValue8 cell)
    {
        Kind = cell.ComputeIndex();
        Content = cell.DataSource;
    }
}
