/// <summary>
/// Describes a block of cells by its first row and column, last row, row and column spans, merge
/// state, sheet index and offsets. It supports slicing, clearing and position tests, and Offset and
/// Shift return IRangeSet values.
/// </summary>
internal interface IRangeSet
{
    // Methods
    CellKind3 GetCellStyleKind();
    int GetFirstRow();
    int GetFirstColumn();
    int GetLastRow();
    IGridRange Slice(int row, int column);
    void ClearRange();
    bool IsEmpty();
    bool ContainsPosition(int row, int column);
    IGridRange GetCells();
    int GetRowSpan();
    int GetColumnSpan();
    bool GetIsMerged();
    IRangeSet Offset(int count);
    IRangeSet Shift(int count);
    int GetSheetIndex();
    int GetRowOffset();
    int GetColumnOffset();
    int GetOffsetCount();
}
