/// <summary>
/// Holds an index, a label and a ColumnTarget behind paired getters and setters that store and
/// return each value unchanged, with no checks.
/// </summary>
internal class ItemInfo
{
	private int index;
	private string label;
	private ColumnTarget target;

	public int GetIndex()
	{
		return index;
	}
	
	public void SetIndex(int value)
	{
		index = value;
	}
	
	public string GetLabel()
	{
		return label;
	}
	
	public void SetLabel(string value)
	{
		label = value;
	}
	
	public ColumnTarget GetTarget()
	{
		return target;
	}
	
	public void SetTarget(ColumnTarget value)
	{
		target = value;
	}
}
