// Repeats of chart-layout members that are built from another piece of the same partial type, moved
// unchanged out of the pieces that held them, so that the built piece no longer collides with them.
// Listed in Copies.props: not built.

// from AxisLayout.17.2.cs: its repeats of the fields (built from AxisLayout.21.cs); its static constructor, which stays, sets them to 10, 8 and 14
internal partial struct AxisLayout
{
	public static int DepthLimit;
	public static int ColumnWidth;
	public static int IndentWidth;
}

// from AxisLayout.4.2.cs: its repeats of the fields (built from AxisLayout.21.cs)
internal partial struct AxisLayout
{
    public static int DepthLimit;
    public static int ColumnWidth;
}

// from AxisLayout.6.2.cs: its repeats of the fields (built from AxisLayout.21.cs)
internal partial struct AxisLayout
{
	public static int ColumnWidth;
}

// from AxisLayout.20.cs: its repeats of the fields (built from AxisLayout.cs); here 10 and 8; the built ones start at zero
internal partial struct AxisLayout
{
    public static int LabelPadding = 10;
    public static int DockSpacing = 8;
}

// from AxisLayout.5.cs: its repeats of the fields (built from AxisLayout.cs)
internal partial struct AxisLayout
{
    public static int LabelPadding;
    public static int DockSpacing;
}

// from AxisLayout.7.cs: its repeats of the fields (built from AxisLayout.cs)
internal partial struct AxisLayout
{
	public static int DockSpacing = 0;
}

// from AxisLayoutEngine.21.cs: its repeats of the fields (built from AxisLayoutEngine.cs); here 8, 5 and 16; the built ones start at zero
internal partial class AxisLayoutEngine
{
    public static int CompletedCount = 8;
    public static int FailedCount = 5;
    public static int SkippedCount = 16;
}

// from AxisLayoutEngine.6.cs: its repeats of the fields (built from AxisLayoutEngine.cs)
internal partial class AxisLayoutEngine
{
    public static int CompletedCount;
}

// from AxisLayoutEngine.7.cs: its repeats of the fields (built from AxisLayoutEngine.cs)
internal partial class AxisLayoutEngine
{
    public static int CompletedCount;
}

// from AxisScaleCalculator.6.cs: its repeats of the fields (built from AxisScaleCalculator.cs)
internal partial class AxisScaleCalculator
{
    public static int ClearanceMargin;
    public static int ExtraSpacing;
}

// from AxisScaleCalculator.7.cs: its repeats of the fields (built from AxisScaleCalculator.cs)
internal partial class AxisScaleCalculator
{
        public static int ExtraSpacing;
}

// from LayoutEngine.20.2.cs: its repeats of the fields (built from LayoutEngine.24.cs); its static constructor, which stays, sets them to 10, 8 and 14
internal partial struct LayoutEngine
{
    public static int EdgeMargin;
    public static int ExtraGap;
    public static int ResetState;
}

// from LayoutEngine.5.2.cs: its repeats of the fields (built from LayoutEngine.24.cs)
internal partial struct LayoutEngine
{
    public static int EdgeMargin;
    public static int ExtraGap;
}

// from LayoutEngine.7.2.cs: its repeats of the fields (built from LayoutEngine.24.cs)
internal partial struct LayoutEngine
{
    /// <summary>
    /// A static value shared by every caller. It is added on top of the gap only for vertically
    /// aligned series.
    /// </summary>
    public static int ExtraGap;
}

// from ChartLayoutHelper.20.cs: its repeats of the fields (built from ChartLayoutHelper.21.cs); its static constructor, which stays, sets them to 10, 8, 5 and 16
internal partial class ChartLayoutHelper
{
public static int FirstValue;
public static int LayoutSpacing;
public static int ThirdValue;
public static int FourthValue;
}

// from ChartLayoutHelper.6.cs: its repeats of the fields (built from ChartLayoutHelper.21.cs)
internal partial class ChartLayoutHelper
{
	public static int FirstValue;
	public static int LayoutSpacing;
}

// from ChartLayoutHelper.7.cs: its repeats of the fields (built from ChartLayoutHelper.21.cs)
internal partial class ChartLayoutHelper
{
  public static int LayoutSpacing;
}

// from BarChartLayout.20.cs: its repeat of the member (built from BarChartLayout.23.cs)
internal partial struct BarChartLayout
{
	/// <summary>
	/// When reverse is true, the list order is flipped, so the last list item becomes element 0.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList points, bool reverse)
	{
		PointF[] array = new PointF[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			if (reverse)
			{
				array[points.Count - 1 - index] = (PointF)points[index];
			}
			else
			{
				array[index] = (PointF)points[index];
			}
		}
		return array;
	}
}
