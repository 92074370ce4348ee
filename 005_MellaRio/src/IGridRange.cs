/*
 * Contract for a node in a grid range structure. Each range can report and change its owner,
 * report its level, value, format and lock state, and point to a next range. Most lookups take an
 * EvaluationContext, which the caller passes for data type, display text, neighbours above and
 * below, sub-ranges and iterators. Ranges can also be compared, unioned and tested for whether
 * they contain a given row and column.
 */
using System.Text;

internal interface IGridRange
{
    // Methods
    IGridRange GetOwner();
    void SetOwner(IGridRange owner);
    byte GetLevel();
    CellKind3 GetCellStyleKind();
    object GetValue();
    IGridRange GetNextRange();
    WrapMode4 GetDataType(EvaluationContext context);
    void AppendTo(StringBuilder builder, EvaluationContext context);
    string GetDisplayText(EvaluationContext context);
    IGridRange GetAbove(EvaluationContext context);
    IGridRange GetBelow(EvaluationContext context);
    IRangeSet CreateIterator(EvaluationContext context, WrapMode4 mode);
    CacheEntry GetFormat();
    void SetFormat(CacheEntry format);
    bool IsFormula(Cell cell);
    bool GetIsLocked();
    Cell GetOwnerSheet();
    IGridRange GetSubRange(int row, int column, EvaluationContext context);
    bool IsSameAs(IGridRange other);
    IGridRange Union(IGridRange other);
    bool ContainsCell(int row, int column);
}
