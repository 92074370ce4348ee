/// <summary>
/// Decides whether one worksheet cell, by row and column, meets given criteria.
/// </summary>
internal interface ICellFilter
{
    bool Matches(Worksheet2 worksheet, int row, int column, object criteria);
}
