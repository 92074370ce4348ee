/*
 * Keeps an ordered list of DataPoint items on top of CollectionBase, bound to the ChartData2 and
 * ChartSeries2 given at construction. Points enter through AddItem, existing points are updated
 * pairwise from value arrays, and GetSortedSeries returns a separate ordered copy while the stored
 * order stays unchanged.
 */
using System;
using System.Collections;

internal class SeriesCollection2 : CollectionBase, ISeriesCollection
{
    private ChartSeries2 chart;
    private ChartData2 workbook;

    internal SeriesCollection2(ChartData2 data, ChartSeries2 series)
    {
        workbook = data;
        chart = series;
    }

    public ChartSeries2 Chart
    {
        get
        {
            return chart;
        }
    }

    public DataPoint2 this[int index]
    {
        get
        {
            // Out-of-range indexes, negative ones included, return null instead of throwing;
            // GetSeries follows the same rule.
            if (index < 0 || index > Count - 1)
            {
                return null;
            }
            return (DataPoint)InnerList[index];
        }
    }

    public DataPoint GetSeries(int index)
    {
        if (index < 0 || index > Count - 1)
        {
            return null;
        }
        return (DataPoint)InnerList[index];
    }

    public ChartData2 Workbook
    {
        get
        {
            return workbook;
        }
    }

    private int AddItem(DataPoint point)
    {
        // The point is added to the list first, then handed this collection through wvm, and only
        // then does wvk run.
        int result = InnerList.Add(point);
        point.wvm(this);
        point.wvk();
        return result;
    }

    public void AddValues(params double[] values)
    {
        int i = 0;
        while (i < values.Length)
        {
            DataPoint point = new DataPoint(workbook, values[i]);
            this.AddItem(point);
            i++;
        }
    }

    public DataPoint2 Add(double value)
    {
        DataPoint point = new DataPoint(workbook, value);
        this.AddItem(point);
        return point;
    }

    public void ExtendValues(params double[] values)
    {
        int i = 0;
        // Only existing points are updated: values beyond Count are ignored and no points are
        // created, so three values on a two-point collection change just the first two.
        while (i < values.Length && InnerList.Count >= i + 1)
        {
            this[i].__n5feceb66ffc86f38d952786c(values[i]);
            i++;
        }
    }

    public void ExtendSeriesValues(params double[] values)
    {
        int i = 0;
        while (i < values.Length && InnerList.Count >= i + 1)
        {
            this[i].__nd4735e3a265e16eee03f5971(values[i]);
            i++;
        }
    }

    internal IList Items
    {
        get
        {
            // Returns the live inner list, not a copy; items added through it skip the wvm and wvk
            // calls made by AddItem.
            return InnerList;
        }
    }

    internal ArrayList GetSortedSeries()
    {
        // Insertion sort into a new list by __n7a61b53701befdae0eeeffae: each point goes before
        // the first entry with a strictly greater key, so equal keys keep their original order.
        // Keys 3, 1, 3 give [3], then [1, 3], then the second 3 is appended: [1, 3, 3].
        ArrayList sorted = new ArrayList();
        int index = 0;
        while (index < InnerList.Count)
        {
            DataPoint point = this.GetSeries(index);
            if (index == 0)
            {
                sorted.Add(point);
            }
            else
            {
                bool inserted = false;
                int position = 0;
                while (position < sorted.Count)
                {
                    DataPoint existing = (DataPoint)sorted[position];
                    if (existing.__n7a61b53701befdae0eeeffae() > point.__n7a61b53701befdae0eeeffae())
                    {
                        sorted.Insert(position, point);
                        inserted = true;
                        break;
                    }
                    position++;
                }
                if (!inserted)
                {
                    sorted.Add(point);
                }
            }
            index++;
        }
        return sorted;
    }
}
