// CellRecord15 is DataPoint2 under the name the point collections' INumericArray gives a point: DataPointCollection
// returns its DataPoint2 items as CellRecord15 and calls SetYValue on them.
global using CellRecord15 = DataPoint2;
// DataPoint is DataPoint2 under the name most chart layouts give a point: they make one as (chart, value) and call
// the same members (GetValue / GetYValue and its numbered name #14, GetXValue, IsEmpty / IsBlank and #0, the
// number format #17 / GetNumberFormat, source-linked #18 / IsSourceLinked, GetBubbleSize ...).
global using DataPoint = DataPoint2;

using System.Collections;

/// <summary>
/// One data point of a series: its value (the y value), x value, whether it is blank, its number format and
/// whether that format is linked to the source cells, whether it is hidden, its explosion and bubble size, and
/// its place in the point collection it was added to. Written from its callers (DataPointCollection adds,
/// parents and attaches points; the layouts read them).
/// </summary>
internal partial class DataPoint2
{
	private readonly ChartModel chart;

	private double value;

	private double xValue;

	private bool blank;

	private bool hasXValue;

	private IList parent;

	private int index = -1;

	/// <summary>The point's number format code and whether it follows the source cells' format.</summary>
	internal string NumberFormat = "General";

	internal bool SourceLinked = true;

	internal bool Hidden;

	/// <summary>How far a pie slice is pulled out, in percent of the radius.</summary>
	internal int Explosion;

	internal double BubbleSize;

	internal DataPoint2(ChartModel chart, double value)
	{
		this.chart = chart;
		this.value = value;
	}

	/// <summary>A blank point: a category with no value.</summary>
	internal DataPoint2(ChartModel chart)
	{
		this.chart = chart;
		blank = true;
	}

	internal ChartModel GetChart()
	{
		return chart;
	}

	internal void SetParent(IList collection)
	{
		parent = collection;
	}

	/// <summary>
	/// Runs once the point is in its collection: it takes its index there, and a point given no x value takes
	/// that index as its x value (its category number), so the collection's X order is its insertion order.
	/// </summary>
	internal void OnAttached()
	{
		index = parent == null ? -1 : parent.IndexOf(this);
		if (!hasXValue)
		{
			xValue = index;
		}
	}

	internal int GetIndex()
	{
		return index;
	}

	internal double GetValue()
	{
		return value;
	}

	internal double Value()
	{
		return value;
	}

	internal double GetYValue()
	{
		return value;
	}

	internal double GetY()
	{
		return value;
	}

	internal double __n8527a891e224136950ff32ca()
	{
		return value;
	}

	internal void SetYValue(double y)
	{
		value = y;
		blank = false;
	}

	internal double GetXValue()
	{
		return xValue;
	}

	internal double GetX()
	{
		return xValue;
	}

	internal void SetXValue(double x)
	{
		xValue = x;
		hasXValue = true;
	}

	internal bool IsXEmpty()
	{
		return !hasXValue;
	}

	internal bool IsBlank()
	{
		return blank;
	}

	internal bool IsEmpty()
	{
		return blank;
	}

	internal bool IsHidden()
	{
		return Hidden;
	}

	internal string GetNumberFormat()
	{
		return NumberFormat;
	}

	internal bool IsSourceLinked()
	{
		return SourceLinked;
	}

	internal int GetExplosion()
	{
		return Explosion;
	}

	internal double GetBubbleSize()
	{
		return BubbleSize;
	}

	/// <summary>Numbered names the layouts call: #0 blank (they skip such points), #17 the number format, #18 source-linked.</summary>
	internal bool __n5feceb66ffc86f38d952786c()
	{
		return blank;
	}

	internal string __n4523540f1504cd17100c4835()
	{
		return NumberFormat;
	}

	internal bool __n4ec9599fc203d176a301536c()
	{
		return SourceLinked;
	}
}
