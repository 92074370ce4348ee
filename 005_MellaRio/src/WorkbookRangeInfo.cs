/// <summary>
/// Pairs a range, passed to the base class, with an Expression2 kept as workbook.
/// </summary>
internal class WorkbookRangeInfo : RangeBase2
{
  internal Expression2 workbook;

  internal WorkbookRangeInfo(CellRange3 range, Expression2 expression)
    : base(range)
  {
    workbook = expression;
  }
}
