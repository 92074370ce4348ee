// Canvas2 is AxisScale under the name the numbered layouts give it (their variables are the value and
// category axes: valueAxis, categoryAxis, axis).
global using Canvas2 = AxisScale;

/// <summary>
/// AxisScale's values under the numbered names its layouts call: whether the minimum and maximum are
/// automatic, the two ends, and the chart. Each is one line over the same field.
/// </summary>
internal partial class AxisScale
{
	internal bool __n670671cd97404156226e5079()
	{
		return minimumAuto;
	}

	internal bool __n59e19706d51d39f66711c265()
	{
		return maximumAuto;
	}

	internal double __nf5ca38f748a1d6eaf726b8a4()
	{
		return minimum;
	}

	internal double __nb17ef6d19c7a5b1ee83b907c()
	{
		return maximum;
	}

	internal ChartModel arui()
	{
		return chart;
	}
}

/// <summary>ChartModel's kind and crossing value under the numbered names the same layouts call.</summary>
internal partial class ChartModel
{
	internal TokenKind __n6b51d431df5d7f141cbececc()
	{
		return kind;
	}

	internal double alds
	{
		get { return CrossesAt; }
	}
}
