/// <summary>
/// The cell range. Its body stands in CellRange.cs, which is out of the build while the types it names are
/// absent; this declaration lets the classes that only hold a range (CellRangeBinding, LayoutEntry,
/// NamedRange) build meanwhile.
/// </summary>
internal partial class CellRange
{
}
