/// <summary>
/// Holds an integer priority, a string label and a link to a parent OleRangeInfo, each read and
/// written through unchecked get/set method pairs.
/// </summary>
internal class OleAnchorInfo
{
	private int priority;
	private string label;
	private OleRangeInfo parent;
	public int GetPriority()
	{
		return priority;
	}
	public void SetPriority(int value)
	{
		priority = value;
	}
	public string GetLabel()
	{
		return label;
	}
	public void SetLabel(string value)
	{
		label = value;
	}
	public OleRangeInfo GetParent()
	{
		return parent;
	}
	public void SetParent(OleRangeInfo value)
	{
		parent = value;
	}
}
