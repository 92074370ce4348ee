using System.Collections;

/// <summary>
/// A chart's series, in their order; the items are DataSeries. An index outside the list gives null, as in the
/// chart's point collections. Written from its callers (the chart layouts split a chart's series into the
/// primary and secondary axis groups through it).
/// </summary>
internal partial class SeriesCollection : CollectionBase
{
	private readonly ChartModel chart;

	internal SeriesCollection(ChartModel chart)
	{
		this.chart = chart;
	}

	internal ChartModel GetChart()
	{
		return chart;
	}

	/// <summary>Adds a series; a series keeps the first collection it was added to (its chart's).</summary>
	internal int Add(DataSeries series)
	{
		if (series.GetSeriesCollection() == null)
		{
			series.SetCollection(this);
		}
		return InnerList.Add(series);
	}

	internal int IndexOf(DataSeries series)
	{
		return InnerList.IndexOf(series);
	}

	internal DataSeries GetSeries(int index)
	{
		if (index < 0 || index > Count - 1)
		{
			return null;
		}
		return (DataSeries)InnerList[index];
	}

	internal DataSeries GetItem(int index)
	{
		return GetSeries(index);
	}

	internal DataSeries GetAt(int index)
	{
		return GetSeries(index);
	}

	internal DataSeries GetSeriesAt(int index)
	{
		return GetSeries(index);
	}

	internal IList GetItems()
	{
		return InnerList;
	}

	internal IList GetSeriesList()
	{
		return InnerList;
	}
}
