/*
 * Keeps a chart series' data points in an ordered list, creating each new point from a number and
 * linking it to this collection as it is added. Points are read by position, with null returned
 * for any out-of-range index. Their Y or X values can be overwritten in bulk by position, and a
 * copy ordered by X can be built.
 */
using System.Collections;

internal partial class DataPointCollection : CollectionBase, INumericArray
{
    private DataSeries series;
    private ChartModel chartModel;
    internal DataPointCollection(ChartModel model, DataSeries dataSeries)
    {
        this.chartModel = model;
        this.series = dataSeries;
    }

    internal DataSeries Chart
    {
        get
        {
            return this.series;
        }
    }

    public CellRecord15 this[int index]
    {
        get
        {
            if (index < 0)
            {
                return null;
            }
            if (index > (base.Count - 1))
            {
                return null;
            }
            return (CellRecord15) this.InnerList[index];
        }
    }

    public DataPoint2 GetPoint(int index)
    {
        if (index < 0)
        {
            return null;
        }
        if (index > (base.Count - 1))
        {
            return null;
        }
        return (DataPoint2) this.InnerList[index];
    }

    internal ChartModel Sheet
    {
        get
        {
            return this.chartModel;
        }
    }

    /// <summary>
    /// The point is stored first, then given this collection as parent, then told it is attached,
    /// so OnAttached sees both; the new position is returned.
    /// </summary>
    private int AddPoint(DataPoint2 point)
    {
        int num = this.InnerList.Add(point);
        point.SetParent(this);
        point.OnAttached();
        return num;
    }

    public void AddRange(params double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            DataPoint2 value = new DataPoint2(this.chartModel, values[i]);
            this.AddPoint(value);
        }
    }

    public CellRecord15 Add(double number)
    {
        DataPoint2 value = new DataPoint2(this.chartModel, number);
        this.AddPoint(value);
        return value;
    }

    /// <summary>
    /// Values pair with points by position and stop at the shorter list, so with 5 points and 3
    /// values only points 0 to 2 change; surplus values are dropped.
    /// </summary>
    public void SetYValues(params double[] values)
    {
        int num = 0;
        while (num < values.Length && this.InnerList.Count > num)
        {
            this[num].SetYValue(values[num]);
            num++;
        }
    }

    public void SetXValues(params double[] values)
    {
        int num = 0;
        while (num < values.Length && this.InnerList.Count > num)
        {
            this[num].SetXValue(values[num]);
            num++;
        }
    }

    internal IList Items
    {
        get
        {
            return this.InnerList;
        }
    }

    /// <summary>
    /// Insertion sort by X ascending into a new list, leaving this collection's order untouched.
    /// Each point goes before the first with a strictly greater X, so ties keep their order: X
    /// values 3, 1, 3 give 1, the first 3, then the second.
    /// </summary>
    internal ArrayList GetSortedCopy()
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            DataPoint2 value = this.GetPoint(i);
            if (i == 0)
            {
                list.Add(value);
                continue;
            }
            bool flag = false;
            int index = 0;
            while (index < list.Count)
            {
                DataPoint2 current = (DataPoint2) list[index];
                if (current.GetXValue() > value.GetXValue())
                {
                    list.Insert(index, value);
                    flag = true;
                    break;
                }
                index++;
            }
            if (!flag)
            {
                list.Add(value);
            }
        }
        return list;
    }
}
