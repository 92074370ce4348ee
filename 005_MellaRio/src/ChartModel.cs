/// <summary>
/// A chart as its axes see it: the chart kind of its series group and the value at which the category axis
/// crosses the value axis. Written from its callers (AxisScale's tick layouts); the chart's other members are
/// called under numbered names by layouts that don't build yet.
/// </summary>
internal partial class ChartModel
{
	private readonly TokenKind kind;

	/// <summary>The value at which the category axis crosses the value axis (AxisLayout names it the base value).</summary>
	internal double CrossesAt;

	internal ChartModel(TokenKind kind)
	{
		this.kind = kind;
	}

	internal double BaseValue
	{
		get { return CrossesAt; }
	}

	internal TokenKind GetKind()
	{
		return kind;
	}
}
