/*
 * Compares two Canvas references, handling a null first argument, and otherwise returns
 * first.wuj(second).
 */
#pragma warning disable
internal partial class SheetXmlWriter
{
  private static bool NullSafeEquals(Canvas first, Canvas second)
  {
    if (first == null)
      return second == null;
    if (second == null)
      return true;
    return first.wuj(second);
  }
}
#pragma warning restore
