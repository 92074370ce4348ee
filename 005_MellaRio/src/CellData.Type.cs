/// <summary>
/// A cell's data. Its pieces CellData.cs ... CellData.8.cs are out of the build while the types they name are
/// absent; this declaration lets the classes that only hold cell data (ConditionFilter) build meanwhile.
/// </summary>
internal partial class CellData
{
}
