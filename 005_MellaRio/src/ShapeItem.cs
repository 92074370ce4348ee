/// <summary>
/// Adds nothing to ExternNameEntry; its constructor passes every argument on to the base.
/// </summary>
internal class ShapeItem : ExternNameEntry
{
  internal ShapeItem(ExcelObjectFactory sheetInternal, object parent, ExternNameRecord converter, int i)
    : base(sheetInternal, parent, converter, i)
  {
  }
}
