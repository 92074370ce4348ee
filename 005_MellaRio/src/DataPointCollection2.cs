/// <summary>
/// Holds the data points of one series and chart in insertion order, building each point from a
/// double and binding it to this collection as it is added. Points are read by position, and an
/// out-of-range position yields null instead of throwing. Existing points can be updated in bulk
/// from value arrays, and a sorted copy can be taken by a per-point key.
/// </summary>
internal class DataPointCollection2 : System.Collections.CollectionBase, INumericArray {
    private ChartModel3 chart;
    private ChartModel4 series;

    /// 指定集合的所有者
    internal DataPointCollection2(ChartModel4 series, ChartModel3 chart)
        : base()
    {
        this.series = series;
        this.chart = chart;
    }

    public ChartModel3 Chart
    {
        get
        {
            return this.chart;
        }
    }

    /// 索引器
    public CellRecord15 this[int index]
    {
        get
        {
            // The loop runs at most once, so it acts as a range check: a negative index or one at
            // Count or above returns null.
            while (true)
            {
                if (index < 0)
                {
                    return null;
                }

                if (index <= this.Count - 1)
                {
                    break;
                }

                return null;
            }
            return (DataPoint3)InnerList[index];
        }
    }

    public DataPoint3 GetAt(int index)
    {
        while (true)
        {
            if (index < 0)
            {
                return null;
            }

            if (index <= this.Count - 1)
            {
                break;
            }

            return null;
        }
        return (DataPoint3)InnerList[index];
    }

    public ChartModel4 Series
    {
        get
        {
            return this.series;
        }
    }

    private int AddItem(DataPoint3 point)
    {
        // The point is stored before it is bound, so its position is fixed when yen and yel run;
        // the returned value is that position.
        int r = this.InnerList.Add(point);
        point.yen(this);
        point.yel();
        return r;
    }

    public void AddValues(params double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            DataPoint3 f = new DataPoint3(this.series, values[i]);
            AddItem(f);
        }
    }

    public CellRecord15 Add(double value)
    {
        DataPoint3 f = new DataPoint3(this.series, value);
        AddItem(f);
        return f;
    }

    public void SetValues(params double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            // Only existing points are updated and extra values are ignored. With 3 points and 5
            // values, indexes 0 to 2 are set and the loop stops at 3.
            if (this.InnerList.Count < i + 1)
                break;
            GetAt(i).__n5feceb66ffc86f38d952786c(values[i]);
        }
    }

    public void SetXValues(params double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (this.InnerList.Count < i + 1)
                break;
            GetAt(i).__nd4735e3a265e16eee03f5971(values[i]);
        }
    }

    internal System.Collections.IList Items
    {
        get
        {
            // This is the live inner list, so items added through it skip AddItem and are never
            // bound to this collection.
            return this.InnerList;
        }
    }

    /// 将所有数据点取到arraylist中并按顺序排列后返回
    internal System.Collections.ArrayList GetSortedItems()
    {
        System.Collections.ArrayList alist = new System.Collections.ArrayList();
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            DataPoint3 cell = GetAt(i);
            bool inserted = false;
            for (int j = 0; j < alist.Count; j++)
            {
                DataPoint3 c2 = (DataPoint3)alist[j];
                // Strict greater-than makes this insertion sort stable. Keys 3, 1, 3 become 1,
                // then the first 3, then the second 3, because an equal key never moves ahead.
                if (c2.__n7a61b53701befdae0eeeffae() > cell.__n7a61b53701befdae0eeeffae())
                {
                    alist.Insert(j, cell);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
            {
                //加到最后
                alist.Add(cell);
            }
        }
        return alist;
    }
}
