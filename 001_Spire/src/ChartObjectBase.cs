/// <summary>
/// Base for chart objects; stores the ChartContainer they belong to, with no checks on assignment.
/// </summary>
internal abstract class ChartObjectBase
{
	private ChartContainer parent;

	internal ChartContainer Parent
	{
		get { return parent; }
		set { parent = value; }
	}
}
