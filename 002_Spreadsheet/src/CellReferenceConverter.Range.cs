/// <summary>
/// A range written as two cell references joined by ':'; one reference alone is a range of one
/// cell.
/// </summary>
internal partial class CellReferenceConverter
{
    internal static void ParseRangeBounds(string range, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        string[] parts = range.Split(':');
        ParseCellReference(parts[0], out firstRow, out firstColumn);
        if (parts.Length > 1)
        {
            ParseCellReference(parts[1], out lastRow, out lastColumn);
        }
        else
        {
            lastRow = firstRow;
            lastColumn = firstColumn;
        }
    }
}
