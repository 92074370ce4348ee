// ChartModel3 is DataSeries under the name another version of the layouts gives a series: its callers call the
// same members (GetPoints/GetDataPoints, GetChart, GetIndex, GetKind and its numbered name #10, GetSeriesType ...).
global using ChartModel3 = DataSeries;
// DataSeries2 is DataSeries too: its callers (series, current, firstSeries ...) call GetPoints, GetIndex, GetGapWidth,
// GetOverlap, GetAxisKind and GetChartArea, and moy for the chart whose date system (#37) they read.
global using DataSeries2 = DataSeries;
// ChartData and Series2 are DataSeries under the names other versions of the layouts give a series: their callers
// make one as (chart, name, chart kind) and call the same members (GetKind and its numbered name #10, GetPoints /
// GetDataPoints, GetIndex / GetSeriesIndex, GetOrder, MatchesKind, GetFirstSliceAngle, GetChartType ...).
global using ChartData = DataSeries;
global using Series2 = DataSeries;
// CellItem is DataSeries under the name the axis-scale and label layouts give a series: they make one as (chart, name,
// chart kind) as a stand-in when an axis group has none, and call GetKind, GetPoints / GetDataPoints (GetAt gives the
// DataPoint2), GetIndex, MatchesKind, GetGapWidth and the group options on it. The formula tokens that name their
// operand value CellItem (ReferenceToken, ReferenceToken2, DoubleLiteral ...) call it Operand in their own files.
global using CellItem = DataSeries;

/// <summary>
/// One series of a chart: its chart, chart kind, name, position among the chart's series, the collection that
/// holds it and its data points (values, x values, blanks, number format), under the names its layouts call.
/// Written from its callers.
/// </summary>
internal partial class DataSeries
{
	private readonly ChartModel chart;

	private TokenKind kind;

	private string name;

	private SeriesCollection collection;

	private DataPointCollection points;

	/// <summary>The series's plot order (the layouts sort by it, then by index).</summary>
	internal int Order;

	/// <summary>
	/// The options of the series's chart group: bar gap and overlap (percent of a bar's width), a pie's first
	/// slice angle (degrees) and explosion (percent of the radius), and the lines and bars the group draws.
	/// </summary>
	internal int GapWidth = 150;

	internal int Overlap;

	internal int FirstSliceAngle;

	internal int Explosion;

	internal bool SeriesLines;

	internal bool DropLines;

	internal bool HighLowLines;

	internal bool UpDownBars;

	internal DataSeries(ChartModel chart, string name, TokenKind kind)
	{
		this.chart = chart;
		this.name = name;
		this.kind = kind;
	}

	internal ChartModel GetChart()
	{
		return chart;
	}

	internal ChartModel GetModel()
	{
		return chart;
	}

	internal ChartModel mmt()
	{
		return chart;
	}

	internal ChartModel mvq()
	{
		return chart;
	}

	internal ChartModel moy()
	{
		return chart;
	}

	internal ChartModel GetChartArea()
	{
		return chart;
	}

	internal TokenKind GetKind()
	{
		return kind;
	}

	internal TokenKind GetChartType()
	{
		return kind;
	}

	internal TokenKind GetSeriesType()
	{
		return kind;
	}

	internal TokenKind GetChartKind()
	{
		return kind;
	}

	internal TokenKind __n4a44dc15364204a80fe80e90()
	{
		return kind;
	}

	internal void SetKind(TokenKind value)
	{
		kind = value;
	}

	internal bool MatchesKind(TokenKind value)
	{
		return kind == value;
	}

	internal bool IsSeriesTypeOf(TokenKind value)
	{
		return kind == value;
	}

	/// <summary>Whether the series's kind is one of the given kinds (the layouts ask for a family: line, stacked line ...).</summary>
	internal bool IsOfKind(TokenKind[] kinds)
	{
		return System.Array.IndexOf(kinds, kind) >= 0;
	}

	internal bool IsKindOf(TokenKind[] kinds)
	{
		return IsOfKind(kinds);
	}

	internal bool IsOfType(TokenKind[] kinds)
	{
		return IsOfKind(kinds);
	}

	internal string GetName()
	{
		return name;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	/// <summary>The collection the series was added to (null until then).</summary>
	internal SeriesCollection GetSeriesCollection()
	{
		return collection;
	}

	internal SeriesCollection GetCollection()
	{
		return collection;
	}

	internal void SetCollection(SeriesCollection value)
	{
		collection = value;
	}

	/// <summary>The series's position in its collection, -1 while it is in none.</summary>
	internal int GetIndex()
	{
		return collection == null ? -1 : collection.IndexOf(this);
	}

	internal int GetSeriesIndex()
	{
		return GetIndex();
	}

	internal int GetOrder()
	{
		return Order;
	}

	/// <summary>The series's points, created empty on first use.</summary>
	internal DataPointCollection GetPoints()
	{
		if (points == null)
		{
			points = new DataPointCollection(chart, this);
		}
		return points;
	}

	internal DataPointCollection GetDataPoints()
	{
		return GetPoints();
	}

	internal DataPointCollection Points()
	{
		return GetPoints();
	}

	internal int GetGapWidth()
	{
		return GapWidth;
	}

	internal int GetOverlap()
	{
		return Overlap;
	}

	internal int GetFirstSliceAngle()
	{
		return FirstSliceAngle;
	}

	internal int GetExplosion()
	{
		return Explosion;
	}

	internal bool HasSeriesLines()
	{
		return SeriesLines;
	}

	internal bool HasDropLines()
	{
		return DropLines;
	}

	internal bool HasHighLowLines()
	{
		return HighLowLines;
	}

	internal bool HasUpDownBars()
	{
		return UpDownBars;
	}
}
