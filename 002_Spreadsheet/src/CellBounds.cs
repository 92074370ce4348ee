/// <summary>
/// Holds start and end row and column plus a depth, each defaulting to -1.
/// </summary>
class CellBounds
{
    public int Row = -1;
    public int Column = -1;
    public int EndRow = -1;
    public int EndColumn = -1;
    public int Depth = -1;
}
