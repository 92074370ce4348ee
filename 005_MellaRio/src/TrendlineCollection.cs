/*
 * Keeps an ordered list of Trendline2 objects for one series. Each add builds a trendline bound to
 * that series, appends it and returns its index, which is Count - 1. The indexed and named adds
 * also give the trendline the chart's current sheetIndex as its PointOffset and then advance that
 * counter. AddTrendline and AppendTrendline assign no offset.
 */
using System;
using System.Collections;

internal class TrendlineCollection : CollectionBase
{
	private ChartSeries4 series;

	internal TrendlineCollection(ChartSeries4 series)
	{
		this.series = series;
	}

	public int AddTrendline(TrendKind trendlineType)
	{
		Trendline2 trendline = new Trendline2(series, trendlineType);
		InnerList.Add(trendline);
		return Count - 1;
	}

	internal int AddIndexedTrendline(TrendKind trendlineType)
	{
		Trendline2 trendline = new Trendline2(series, trendlineType);
		// Post-increment: if sheetIndex is 3, the trendline gets offset 3 and the chart's counter
		// becomes 4.
		trendline.PointOffset = series.method_17().method_25().sheetIndex++;
		InnerList.Add(trendline);
		return Count - 1;
	}

	public int AddNamedTrendline(TrendKind trendlineType, string name)
	{
		// A null or empty name falls back to AddTrendline, so no offset is assigned. A name over
		// 255 characters throws before anything is added.
		if (name != null && name != "")
		{
			if (name.Length > 255)
			{
				throw new ArgumentException("Too long name.");
			}
			Trendline2 trendline = new Trendline2(series, trendlineType, name);
			ChartModel2 chart = series.method_17().method_25();
			trendline.PointOffset = chart.sheetIndex++;
			InnerList.Add(trendline);
			return Count - 1;
		}
		return AddTrendline(trendlineType);
	}

	public Trendline2 this[int index]
	{
		get
		{
			return (Trendline2)InnerList[index];
		}
	}

	internal void AppendTrendline(Trendline2 trendline)
	{
		InnerList.Add(trendline);
	}

	internal void CopyFrom(TrendlineCollection source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			// Each copy is built from the source's type and name, added, and then given its
			// settings. Its PointOffset stays 0, because CopyFrom does not copy it.
			Trendline2 trendline = new Trendline2(series, source[i].TrendlineType, source[i].Name);
			InnerList.Add(trendline);
			trendline.CopyFrom(source[i]);
		}
	}
}
