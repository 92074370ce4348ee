// ChartArea, ChartModel4 and PlotArea2 are ChartModel under the names other versions of the layouts give the
// chart: their callers call the same members (GetPlotArea, GetValueAxis, GetRotation, IsDate1904, the date-system
// flag #37, the between-categories flag #32, GetSeriesCollection ...).
global using ChartArea = ChartModel;
global using ChartModel4 = ChartModel;
global using PlotArea2 = ChartModel;
// ChartData2 is ChartModel too, the chart the bar, label and axis layouts get from an axis (GetChartData): they call
// its axes (GetValueAxis, GetCategoryAxis, GetSecondaryValueAxis ...), GetPlotArea, IsDate1904 and its numbered
// members. The workbook package that the shape and chart serializers called ChartData2 is ChartContext (renamed there).
global using ChartData2 = ChartModel;

using System.Globalization;

/// <summary>
/// The chart's series and axes, its date system, 3-D rotation and elevation, bar gap and culture, under the
/// names its layouts call. The axes are created on first use, each belonging to this chart.
/// </summary>
internal partial class ChartModel
{
	private SeriesCollection series;

	private AxisScale primaryValueAxis;

	private AxisScale primaryCategoryAxis;

	private AxisScale secondaryValueAxis;

	private AxisScale secondaryCategoryAxis;

	/// <summary>Whether the workbook counts dates from 1904 (else from 1900).</summary>
	internal bool Date1904;

	/// <summary>3-D rotation around the vertical axis and elevation, in degrees.</summary>
	internal int Rotation;

	internal int Elevation;

	/// <summary>A 3-D chart's depth and the gap between its series rows, in percent of the chart's width.</summary>
	internal int DepthPercent = 100;

	internal int GapDepth = 150;

	/// <summary>Space between bar groups, in percent of a bar's width (Office's default is 150).</summary>
	internal int GapWidth = 150;

	/// <summary>Whether the value axis crosses between categories (points sit between the tick marks).</summary>
	internal bool CrossBetween = true;

	internal CultureInfo Culture = CultureInfo.CurrentCulture;

	/// <summary>The chart's size in pixels.</summary>
	internal float Width;

	internal float Height;

	internal SeriesCollection GetSeriesCollection()
	{
		if (series == null)
		{
			series = new SeriesCollection(this);
		}
		return series;
	}

	internal SeriesCollection GetSeries()
	{
		return GetSeriesCollection();
	}

	internal AxisScale GetValueAxis()
	{
		if (primaryValueAxis == null)
		{
			primaryValueAxis = new AxisScale(this);
		}
		return primaryValueAxis;
	}

	internal AxisScale GetPrimaryValueAxis()
	{
		return GetValueAxis();
	}

	internal AxisScale GetCategoryAxis()
	{
		if (primaryCategoryAxis == null)
		{
			primaryCategoryAxis = new AxisScale(this);
		}
		return primaryCategoryAxis;
	}

	internal AxisScale GetPrimaryCategoryAxis()
	{
		return GetCategoryAxis();
	}

	internal AxisScale GetSecondaryValueAxis()
	{
		if (secondaryValueAxis == null)
		{
			secondaryValueAxis = new AxisScale(this);
		}
		return secondaryValueAxis;
	}

	internal AxisScale GetSecondaryCategoryAxis()
	{
		if (secondaryCategoryAxis == null)
		{
			secondaryCategoryAxis = new AxisScale(this);
		}
		return secondaryCategoryAxis;
	}

	internal bool IsDate1904()
	{
		return Date1904;
	}

	internal bool Is1904DateSystem()
	{
		return Date1904;
	}

	internal bool Uses1904DateSystem()
	{
		return Date1904;
	}

	internal bool UsesDate1904()
	{
		return Date1904;
	}

	internal bool Uses1904Dates()
	{
		return Date1904;
	}

	/// <summary>The date system flag the date axes hand to DateDifference / AddDateInterval.</summary>
	internal bool __n7a61b53701befdae0eeeffae()
	{
		return Date1904;
	}

	internal int GetRotation()
	{
		return Rotation;
	}

	internal int GetElevation()
	{
		return Elevation;
	}

	internal int GetGapWidth()
	{
		return GapWidth;
	}

	internal bool IsBetweenCategories()
	{
		return CrossBetween;
	}

	internal bool IsCrossBetween()
	{
		return CrossBetween;
	}

	/// <summary>The flag the category layouts or with the axis's own between-ticks flag.</summary>
	internal bool __ne29c9c180c6279b0b02abd6a()
	{
		return CrossBetween;
	}

	internal CultureInfo GetCulture()
	{
		return Culture;
	}

	internal float GetWidth()
	{
		return Width;
	}

	internal float GetHeight()
	{
		return Height;
	}

	internal int GetDepthPercent()
	{
		return DepthPercent;
	}

	internal int GetGapDepth()
	{
		return GapDepth;
	}

	internal AxisScale PrimaryCategoryAxis()
	{
		return GetCategoryAxis();
	}

	internal AxisScale PrimaryValueAxis()
	{
		return GetValueAxis();
	}

	internal AxisScale SecondaryCategoryAxis()
	{
		return GetSecondaryCategoryAxis();
	}

	internal AxisScale SecondaryValueAxis()
	{
		return GetSecondaryValueAxis();
	}

	/// <summary>The 3-D rotation under the numbered names the 3-D layouts call (they take it modulo 90 and by 45).</summary>
	internal int __nc2356069e9d1e79ca9243781()
	{
		return Rotation;
	}

	internal int __n9ddb966ab2d989ea7044e527()
	{
		return Rotation;
	}
}
