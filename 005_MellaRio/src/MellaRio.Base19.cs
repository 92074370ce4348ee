/// <summary>
/// Indexed source of cell styles; GetCellStyle returns the ICellStyle at an int index.
/// </summary>
internal interface ICellStyleSet
{
	ICellStyle GetCellStyle(int index);
}
