/*
 * Holds a chart's series in a CollectionBase list and answers queries over them: lookups and
 * counts by axis group and chart type, the overall value range, and flattened point lists.
 * AddSeries gives a new series its index, category position and data position from the current
 * count before appending it, so these positions follow append order. Order-sensitive queries work
 * on a copy sorted with SeriesComparer and leave the inner list's order untouched. CollectValues
 * reads the series through the owning data source (intPtr.Series) rather than through this list.
 */
using System.Collections;

internal class ChartSeriesCollection : CollectionBase, ISeriesCollection
{
	#region Fields 
	private ChartDataSource intPtr;
	private SeriesStore cat1;
	private SeriesStore cat2;
	private ArrayList seriesListArray;
	private ArrayList tableListArray;
	internal bool IsDirty;
	internal bool hasDirtySeries;
	private ArrayList[] seriesTypeList;
	private ArrayList[] cateTypeList;
	private ArrayList seriesList = new ArrayList();
	#endregion

	#region Contructor
	
	internal ChartSeriesCollection(ChartDataSource intPtr)
	{
		this.intPtr = intPtr;
		cat1 = new SeriesStore(null);
		cat2 = new SeriesStore(null);
		seriesListArray = new ArrayList();
		tableListArray = new ArrayList();
	}

	#endregion

	#region Properties
	public ItemList PrimaryStore
	{
		get
		{
			return cat1;
		}
	}

	public ItemList SecondaryStore
	{
		get
		{
			return cat2;
		}
	}

	public ArrayList Categories
	{
		get {return seriesListArray;}
		set {seriesListArray = value;}
	}

	public ArrayList SeriesNames
	{
		get {return tableListArray;}
		set {tableListArray = value;}
	}

	public ArrayList[] ValueSets
	{
		get {return seriesTypeList;} 
		set {seriesTypeList = value;}
	}

	public ArrayList SeriesList
	{
		get {return seriesList;}
	}

	public ArrayList[] LabelSets
	{
		get {return cateTypeList;}
		set {cateTypeList = value;}
	}

	public ChartItem3 this[int index]
	{
		// Throws InvalidCastException if the stored item is not a ChartSeries.
		get {return (ChartSeries)List[index];}
	}

	internal ArrayList ItemList
	{
		get {return InnerList;}
	}

	internal bool HasItems
	{
		// Builds the whole flattened point list on every call, so the cost grows with the total
		// number of points.
		get {return CollectValues().Count != 0;}
	}

	internal bool HasAnySeries
	{
		get
		{
			if (List == null)
				return false;

			foreach (ChartSeries series in List)
			{
				if (series.HasData)
					return true;
			}

			return false;
		}
	}
	#endregion

	#region Methods 
	internal ChartSeries SeriesAt(int index)
	{
		return (ChartSeries)List[index];
	}

	/// <summary>
	/// Count is read before the add, so the first series gets position 0, the second 1, and so on.
	/// The series is added to InnerList directly, which bypasses CollectionBase's OnInsert and
	/// OnInsertComplete hooks.
	/// </summary>
	public ChartItem3 AddSeries(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
	{
		ChartSeries result = new ChartSeries(this.intPtr, this, chartType);

		result.UpdateIndex(Count);
		result.SetCateChartPosition(Count);
		result.SetSeriesDataPos(Count);

		InnerList.Add(result);

		return result;
	}

	internal int Attach(ChartSeries value)
	{
		// The collection becomes the parent only when none is set yet; the data source is passed
		// on every call. Unlike AddSeries, no index or position is assigned here.
		if (value.ChartParent == null)
			value.UpdateParent(this);
		value.UpdateParent(intPtr);

		return InnerList.Add(value);
	}

	public void InsertSeries(int index, ChartSeries series)
	{
		if (series.ChartParent == null)
			series.UpdateParent(this);
		series.UpdateParent(intPtr);
		
		// The series is inserted without renumbering, so any index it already holds is kept.
		InnerList.Insert(index, series);
	}

	/// <summary>
	/// Sorts the per-series value counts in ascending order and takes the last one. For example,
	/// counts 3, 7 and 5 give 7. There must be at least one series; with none, seriesArray[-1]
	/// throws.
	/// </summary>
	internal int MaxPointCount()
	{
		ArrayList seriesArray = new ArrayList();
		for (int i = 0; i < this.Count; i++)
		{
			seriesArray.Add(this[i].Values.Count);
		}
		
		seriesArray.Sort();
		return (int)seriesArray[seriesArray.Count-1]; 
	}

	internal void GetValueRange(out double min, out double max)
	{
		// Both bounds start at 0, so the range always includes zero. For example, values 5 and 9
		// give min 0 and max 9, and values -2 and -8 give min -8 and max 0. Hidden series are
		// included.
		min = 0;
		max = 0;

		DataPointList values = null;
		
		for (int i = 0; i < Count; i++)
		{
			values = this.SeriesAt(i).Values; 

			double newVal;

			for(int j = 0; j < values.Count; j++)
			{
				newVal = values[j].Number;
				
				if(newVal < min)
				{
					min = newVal;
				}
				if(newVal > max)
				{
					max = newVal;
				}	
			}

		}
	}

	/// <summary>
	/// Returns the first visible series on the group in list order, or null if there is none.
	/// </summary>
	internal ChartSeries FindSeriesByAxis(ChartGrouping axisGroup)
	{
		ChartSeries result = null;

		foreach(ChartSeries series in this)
		{
			if (series.IsVisible && series.AxisGroup == axisGroup)
			{
				result = series;
				break;
			}
		}

		return result;
	}

	internal int CountByAxis(ChartGrouping axisGroup)
	{
		int result = 0;

		foreach(ChartSeries series in this)
		{
			if (series.IsVisible && series.AxisGroup == axisGroup)
			{
				result++;
			}
		}

		return result;
	}

	/// <summary>
	/// Unlike FindSeriesByAxis, this ignores visibility and also matches on ChartType.
	/// </summary>
	internal ChartSeries FindSeriesByAxisAndType(ChartGrouping axisGroup, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
	{
		ChartSeries result = null;

		foreach(ChartSeries series in this)
		{
			if (series.ChartType == chartType && series.AxisGroup == axisGroup)
			{
				result = series;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Compares SeriesType, not ChartType as the axis lookups do.
	/// </summary>
	internal ChartSeries FindSeriesByType(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
	{
		ChartSeries result = null;

		foreach(ChartSeries series in this)
		{
			if (series.SeriesType == chartType)
			{
				result = series;
				break;
			}
		}

		return result;
	}

	internal int CountByAxisAndType(ChartGrouping axisGroup, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
	{
		int result = 0;

		foreach(ChartSeries series in this)
		{
			if (series.ChartType == chartType && series.AxisGroup == axisGroup)
			{
				result++;
			}
		}

		return result;
	}

	internal bool HasSecondaryAxisSeries()
	{
		foreach(ChartSeries series in this)
		{
			// Hidden series also count here.
			if(series.AxisGroup == ChartGrouping.Secondary)
			{
				return true;					
			}
		}
		
		return false;
	}

	internal ArrayList GetSortedCopy()
	{
		ArrayList array = new ArrayList();
		array.AddRange(InnerList);
		
		SeriesComparer comparer = new SeriesComparer();
		array.Sort(comparer);
		return array;
	}

	internal IList GetSeriesByAxisAndTypes(ChartGrouping axisGroup, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] chartTypes)
	{
		// Filtering the sorted copy makes the result follow SeriesComparer order, not insertion
		// order.
		IList series_list = GetSortedCopy();
		ArrayList whatList = new ArrayList();

		foreach (ChartSeries ser in series_list)
		{
			if (!ser.IsOfType(chartTypes))
			{
				continue;
			}

			if (ser.AxisGroup != axisGroup)
			{
				continue;
			}

			whatList.Add(ser);
		}
	
		return whatList;
	}
	
	internal ChartSeries FindSeriesAtIndex(int index, ChartGrouping axisGroup, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] chartTypes)
	{
		IList list = GetSeriesByAxisAndTypes(axisGroup, chartTypes);	
		// The index must be non-negative, because a negative value passes this check and then
		// throws. An index past the end returns null.
		if (list.Count > index)
		{
			return (ChartSeries)list[index];
		}
		return null;
	}

	internal int IndexOfSeries(ChartSeries series, ChartGrouping axisGroup, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] chartTypes)
	{
		// Filters by comparing ChartType with each listed type instead of calling IsOfType, sorts
		// with SeriesComparer, then returns the series' position in that order. It returns -1 when
		// the series is not in the filtered set.
		ArrayList arrayList = new ArrayList();

		foreach (ChartSeries xy in this)
		{
			if (xy.AxisGroup != axisGroup)
			{
				continue;
			}

			foreach (Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart type in chartTypes)
			{
				if (xy.ChartType == type && xy.AxisGroup == axisGroup)
				{
					arrayList.Add(xy);
					break;
				}
			}
		}

		if (arrayList.Count > 0)
		{
			SeriesComparer comparer = new SeriesComparer();
			arrayList.Sort(comparer);

			for (int i = 0; i < arrayList.Count; i++)
			{
				if (series.Equals(arrayList[i]))
				{
					return i;
				}
			}
		}

		return -1;
	}

	internal ArrayList CollectValues()
	{
		ArrayList result = new ArrayList();
		// Points are appended series by series in SeriesComparer order, taken from the data
		// source's collection.
		ArrayList sorted = intPtr.Series.GetSortedCopy();
		
		for (int i = 0; i < sorted.Count; i++)
		{
			ChartSeries series = (ChartSeries)sorted[i];
			result.AddRange(series.Points.Items);					
		}
		
	   	return result;				
	}

	internal ArrayList CollectSeriesValues()
	{
		ArrayList result = new ArrayList();
		
		for (int i = 0; i < List.Count; i++)
		{
			ChartSeries series = SeriesAt(i);
			// This method and CollectSeriesItems split the points between them: this one skips
			// series with error bars, and the other takes only those series.
			if (series.HasErrorBars)
			{
				continue;
			}

			for (int j = 0; j < series.Points.Count; j++)
			{
				result.Add(series.Points[j]);					
			}
		}
	   	return result;				
	}

	internal ArrayList CollectSeriesItems()
	{
		ArrayList result = new ArrayList();
		
		for (int i = 0; i < List.Count; i++)
		{
			ChartSeries series = SeriesAt(i);
			if (!series.HasErrorBars)
			{
				continue;
			}

			for (int j = 0; j < series.Points.Count; j++)
			{
				result.Add(series.Points[j]);
			}
		}
		
	   	return result;				
	}

	#endregion
}
