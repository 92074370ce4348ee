/// <summary>
/// The value range of a chart's value axis: its minimum and maximum, each either fixed by the user or
/// automatic (then the layout computes it from the data and stores it here), and the chart it belongs to.
/// Written from its callers (the tick layouts of AxisLabelLayout and AxisLayout).
/// </summary>
internal partial class AxisScale
{
	private readonly ChartModel chart;

	private double minimum;

	private double maximum;

	private bool minimumAuto = true;

	private bool maximumAuto = true;

	internal AxisScale(ChartModel chart)
	{
		this.chart = chart;
	}

	/// <summary>The chart this range belongs to, under the names the tick layouts call it by.</summary>
	internal ChartModel GetParentAxis()
	{
		return chart;
	}

	internal ChartModel GetOwner()
	{
		return chart;
	}

	internal ChartModel GetChart()
	{
		return chart;
	}

	internal double GetMinimum()
	{
		return minimum;
	}

	internal double GetMaximum()
	{
		return maximum;
	}

	/// <summary>Stores a minimum; an automatic minimum stays automatic (the layouts store the one they compute).</summary>
	internal void SetMinimum(double value)
	{
		minimum = value;
	}

	internal void SetMaximum(double value)
	{
		maximum = value;
	}

	internal bool IsMinimumAuto()
	{
		return minimumAuto;
	}

	internal bool IsMaximumAuto()
	{
		return maximumAuto;
	}

	internal bool IsAutoMinimum()
	{
		return minimumAuto;
	}

	internal bool IsAutoMaximum()
	{
		return maximumAuto;
	}

	internal void SetAutoMin(bool value)
	{
		minimumAuto = value;
	}

	internal void SetAutoMax(bool value)
	{
		maximumAuto = value;
	}
}
