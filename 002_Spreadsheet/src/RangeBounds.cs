/// <summary>
/// Row, column and sheet index bounds, each starting at -1 until assigned.
/// </summary>
internal class RangeBounds
{
	public int FirstRow = -1;

	public int FirstColumn = -1;

	public int LastRow = -1;

	public int LastColumn = -1;

	public int SheetIndex = -1;
}
