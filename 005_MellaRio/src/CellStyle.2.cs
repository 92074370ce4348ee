internal partial class CellStyle
{
  internal int Index;
  /// <summary>
  /// New instances start as Justify until Kind is assigned.
  /// </summary>
  internal TextAlignment3 Kind = TextAlignment3.Justify;
}
