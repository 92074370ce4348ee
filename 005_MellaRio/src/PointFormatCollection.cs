/*
 * Stores PointFormat entries for the chart's DataPointSet and finds them by point index with a
 * linear scan. The indexer creates and appends a format when no entry has that index, so reading
 * through it can grow the list.
 */
using System.Collections;

internal class PointFormatCollection : CollectionBase
{
	private ChartModel2 chart;

	internal PointFormatCollection(ChartModel2 chart)
	{
		this.chart = chart;
	}

	public PointFormat this[int pointIndex]
	{
		get
		{
			PointFormat format = FindByPointIndex(pointIndex);
			if (format == null)
			{
				format = new PointFormat(chart.DataPointSet, pointIndex);
				InnerList.Add(format);
			}
			return format;
		}
	}

	internal void RemoveByPointIndex(int pointIndex)
	{
		// Only the first entry with a matching index is removed, and returning right after the
		// removal stops the enumeration over the changed list.
		foreach (PointFormat format in List)
		{
			if (format.GetPointIndex() == pointIndex)
			{
				List.Remove(format);
				return;
			}
		}
	}

	internal PointFormat FindByPointIndex(int pointIndex)
	{
		foreach (PointFormat format in List)
		{
			if (format.GetPointIndex() == pointIndex)
			{
				return format;
			}
		}
		return null;
	}

	internal PointFormat GetAt(int index)
	{
		return (PointFormat)InnerList[index];
	}

	internal bool HasValidFormat(int pointIndex)
	{
		FontRecord format = GetPointFormat(pointIndex);
		if (format == null)
		{
			// A point with no entry or no resolved format counts as valid, and one with a format
			// counts as invalid when the series has no surface. Otherwise the format key must
			// match the surface's key.
			return true;
		}
		if (chart.DataPointSet.ExistingSurface() == null)
		{
			return false;
		}
		return format.GetFormatKey() == chart.DataPointSet.BuildSurface().GetFormatKey();
	}

	internal FontRecord GetPointFormat(int pointIndex)
	{
		PointFormat format = FindByPointIndex(pointIndex);
		if (format == null)
		{
			return null;
		}
		return format.FindFormat();
	}

	internal void CopyFrom(PointFormatCollection source)
	{
		// Items are rebuilt against this collection's DataPointSet, keeping the same point
		// indexes.
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			PointFormat item = new PointFormat(chart.DataPointSet, source.GetAt(i).GetPointIndex());
			item.CopyFrom(source.GetAt(i));
			InnerList.Add(item);
		}
	}
}
