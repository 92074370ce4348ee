// AxisRange and ValueRange are AxisScale under the names other versions of the layouts give an axis: their callers
// call the same members (GetMinimum/GetMaximum and their numbered names #20/#16, IsReversed, IsLogarithmic,
// GetMajorUnit, LabelWidth/LabelHeight, TickValues ...).
global using AxisRange = AxisScale;
global using ValueRange = AxisScale;
// ElementNode is AxisScale under the name another version gives a chart's axis: the chart makes its primary category
// and value axes, the secondary ones and the series axis (SheetRenderer.32), and its writers read the scale from it
// (log scale and base, minimum and maximum unless automatic: SpreadsheetXmlWriter.6, SheetXmlWriter.6.2) and its
// line styles (SheetXmlWriter2.3.3). The reader that names the sheet cell ElementNode (RecordParser.4, CellFormula.2,
// ReferenceToken2.2) calls it Cell2 in its own files.
global using ElementNode = AxisScale;

using System;
using System.Collections;

/// <summary>
/// An axis's direction, scale kind, units and the sizes and values its layout computes, under the names the
/// layouts call.
/// </summary>
internal partial class AxisScale
{
	/// <summary>Whether the axis runs from its maximum to its minimum.</summary>
	internal bool Reversed;

	/// <summary>Whether the axis is logarithmic (LogBase is then its base).</summary>
	internal bool Logarithmic;

	internal double LogBase = 10.0;

	/// <summary>Whether the category axis places its points between the tick marks.</summary>
	internal bool BetweenCategories = true;

	/// <summary>Whether the axis is shown.</summary>
	internal bool Visible = true;

	/// <summary>The value at which the other axis crosses this one.</summary>
	internal double CrossesAt;

	/// <summary>Whether the major and minor units are automatic (the layout then computes them).</summary>
	internal bool MajorUnitAuto = true;

	internal bool MinorUnitAuto = true;

	private double majorUnit;

	private double minorUnit;

	/// <summary>The size of the widest and of the tallest tick label, as the layout measured them.</summary>
	internal float LabelWidth;

	internal float LabelHeight;

	/// <summary>The values at the tick marks, as the layout computed them.</summary>
	internal ArrayList TickValues = new ArrayList();

	/// <summary>The axis's category or value texts, as the layout read them.</summary>
	internal ArrayList Values = new ArrayList();

	internal bool IsReversed()
	{
		return Reversed;
	}

	internal bool IsLogarithmic()
	{
		return Logarithmic;
	}

	internal bool IsLogScale()
	{
		return Logarithmic;
	}

	internal bool IsBetweenCategories()
	{
		return BetweenCategories;
	}

	internal bool IsCrossBetween()
	{
		return BetweenCategories;
	}

	internal double GetMajorUnit()
	{
		return majorUnit;
	}

	internal void SetMajorUnit(double value)
	{
		majorUnit = value;
	}

	internal double GetMinorUnit()
	{
		return minorUnit;
	}

	internal void SetMinorUnit(double value)
	{
		minorUnit = value;
	}

	internal double Maximum()
	{
		return maximum;
	}

	internal double Minimum()
	{
		return minimum;
	}

	internal double GetMax()
	{
		return maximum;
	}

	internal double GetMin()
	{
		return minimum;
	}

	/// <summary>The chart this axis belongs to, under the other names its callers use.</summary>
	internal ChartModel GetChartArea()
	{
		return chart;
	}

	internal ChartModel GetModel()
	{
		return chart;
	}

	internal ChartModel GetChartModel()
	{
		return chart;
	}

	internal bool IsVisible()
	{
		return Visible;
	}

	internal double GetCrossesAt()
	{
		return CrossesAt;
	}

	internal double GetCrossValue()
	{
		return CrossesAt;
	}

	internal bool IsMajorUnitAuto()
	{
		return MajorUnitAuto;
	}

	internal bool IsMinorUnitAuto()
	{
		return MinorUnitAuto;
	}

	/// <summary>A value in the axis's log space (its logarithm in the axis's base), where a log axis is laid out.</summary>
	internal double ToLogValue(double value)
	{
		return Math.Log(value, LogBase);
	}

	internal double ToLogScale(double value)
	{
		return ToLogValue(value);
	}

	internal double TransformValue(double value)
	{
		return ToLogValue(value);
	}

	/// <summary>Numbered names the layouts call: #0 points between the tick marks, #6 the log scale, #14 the major unit, #43 reversed.</summary>
	internal bool __n5feceb66ffc86f38d952786c()
	{
		return BetweenCategories;
	}

	internal bool __ne7f6c011776e8db7cd330b54()
	{
		return Logarithmic;
	}

	internal double __n8527a891e224136950ff32ca()
	{
		return majorUnit;
	}

	internal bool __n44cb730c420480a0477b505a()
	{
		return Reversed;
	}
}
