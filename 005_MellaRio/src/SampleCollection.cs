using System;
using System.Collections;

/// <summary>
/// Represents a collection of data points that belong to a data series.
/// </summary>
internal partial class SampleCollection :
CollectionBase, ISampleList
{
	/// <summary>
	/// Initializes a new instance of the SampleCollection class.
	/// </summary>
	/// <param name="source">Chart model object.</param>
	/// <param name="owner">Owning data series.</param>
	internal SampleCollection(ChartModel2 source, DataSeries owner)
	{
		this.source = source;
		this.owner = owner;
	}

	/// <summary>
	/// Gets the owning data series.
	/// </summary>
	/// <value>The owning data series.</value>
	public DataSeries Owner
	{
		get
		{
			return this.owner;
		}
	}

	/// <summary>
	/// Returns the data point at the specified index, or null when the index is out of range.
	/// </summary>
	public Element2 this[int index]
	{
		get
		{
			if (index < 0)
			{
				return null;
			}
			// An index equal to Count or higher returns null instead of throwing, as does a
			// negative index.
			if (index > this.Count - 1)
			{
				return null;
			}
			return (DataPoint3)this.InnerList[index];
		}
	}

	/// <summary>
	/// Returns the data point at the specified index, or null when the index is out of range.
	/// </summary>
	public DataPoint3 GetSample(int index)
	{
		if (index < 0)
		{
			return null;
		}
		if (index > this.Count - 1)
		{
			return null;
		}
		return (DataPoint3)this.InnerList[index];
	}

	/// <summary>
	/// Gets the chart model object.
	/// </summary>
	/// <value>Chart model object.</value>
	public ChartModel2 Source
	{
		get
		{
			return this.source;
		}
	}

	private int AddSample(DataPoint3 sample)
	{
		int result = this.InnerList.Add(sample);
		// The point is attached to this collection only after it is in the list, so at that moment
		// its own index is already valid.
		sample.yds(this);
		sample.ydq();
		return result;
	}

	/// <summary>
	/// Adds a data point for each of the specified values.
	/// </summary>
	/// <param name="values">Values to add.</param>
	public void AddValues(params double[] values)
	{
		int num = 0;
		// Values become points in array order; an empty array adds nothing.
		while (num < values.Length)
		{
			DataPoint3 sample = new DataPoint3(this.source, values[num]);
			this.AddSample(sample);
			num++;
		}
	}

	/// <summary>
	/// Adds a new data point to the end of the collection.
	/// </summary>
	/// <param name="value">Value of the new data point.</param>
	/// <returns>The new data point.</returns>
	public Element2 Add(double value)
	{
		DataPoint3 sample = new DataPoint3(this.source, value);
		this.AddSample(sample);
		return sample;
	}

	/// <summary>
	/// Sets the values of the existing data points, in order.
	/// </summary>
	/// <param name="values">Values to set.</param>
	public void SetValues(params double[] values)
	{
		int num = 0;
		// Stops at the shorter of the two: extra values are ignored and points beyond the values
		// are left unchanged. For 5 values and 3 points, only 3 are set.
		while (num < values.Length && this.InnerList.Count >= num + 1)
		{
			this[num].__n5feceb66ffc86f38d952786c(values[num]);
			num++;
		}
	}

	/// <summary>
	/// Updates the existing data points with the specified values, in order.
	/// </summary>
	/// <param name="values">Values to apply.</param>
	public void UpdateValues(params double[] values)
	{
		int num = 0;
		// Same bounds as SetValues: no points are added, and surplus values are dropped.
		while (num < values.Length && this.InnerList.Count >= num + 1)
		{
			this[num].__nd4735e3a265e16eee03f5971(values[num]);
			num++;
		}
	}

	/// <summary>
	/// Provides access to the inner list of items.
	/// </summary>
	/// <returns>Inner list.</returns>
	internal IList InnerItems
	{
		get
		{
			return this.InnerList;
		}
	}

	/// <summary>
	/// Returns a new list of the data points ordered by their sort key.
	/// </summary>
	/// <returns>Sorted list of data points.</returns>
	internal ArrayList GetSortedSamples()
	{
		// A new list is built, so reordering it never changes the order of the collection itself;
		// an empty collection gives an empty list.
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (num < this.InnerList.Count)
		{
			DataPoint3 current = this.GetSample(num);
			int num2 = 0;
			bool flag = false;
			while (num2 < arrayList.Count)
			{
				DataPoint3 existing = (DataPoint3)arrayList[num2];
				// Strict greater-than keeps points with equal sort keys in their original order,
				// so the result is a stable insertion sort; cost grows with the square of the
				// count.
				if (existing.__n7a61b53701befdae0eeeffae() > current.__n7a61b53701befdae0eeeffae())
				{
					arrayList.Insert(num2, current);
					flag = true;
					break;
				}
				num2++;
			}
			if (!flag)
			{
				arrayList.Add(current);
			}
			num++;
		}
		return arrayList;
	}

	private DataSeries owner;

	private ChartModel2 source;
}
