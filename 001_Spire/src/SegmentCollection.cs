/*
 * Holds CellRow entries and builds ordered lists of them for the chart data passed in at
 * construction, which is used both to create new rows and to read the settings that steer
 * ordering. GroupSegments and GroupByExtent both split the rows into four lists by ColumnSpan and
 * by a boolean taken from each row's series. They may reverse runs of matching TargetKind and the
 * Secondary lists, then join all four lists in a fixed order. The two Count methods split the same
 * rows by one boolean from each row, so their results always add up to Count.
 */
using System;
using System.Collections;

internal class SegmentCollection : CollectionBase, IItemList
{
    private ChartData2 chartData;

    internal SegmentCollection(ChartData2 chartData) {
        this.chartData = chartData;
    }

    public CellRow this[int index] {
        get {
            return (CellRow) this.List[index];
        }
    }

    /// <summary>
    /// Builds a row from chartData.msb() and the given index, appends it at the end of the
    /// collection and returns it. The index goes to the CellRow constructor and is not the position
    /// the row is stored at.
    /// </summary>
    public ISegmentInfo __n5feceb66ffc86f38d952786c(int index) {
        CellRow item = new CellRow(this.chartData.msb(), index);
        // Writing to InnerList skips CollectionBase's OnValidate and OnInsert callbacks, as Add
        // and InsertAt also do.
        this.InnerList.Add(item);
        return item;
    }

    public int Add(CellRow item) {
        return this.InnerList.Add(item);
    }

    internal int CountLeaves() {
        int num = 0;
        foreach (CellRow item in this.List) {
            if (item.__n4e07408562bedb8b60ce05c1()) {
                continue;
            }
            num = num + 1;
        }
        return num;
    }

    internal int CountRoots() {
        int num = 0;
        foreach (CellRow item in this.List) {
            if (!item.__n4e07408562bedb8b60ce05c1()) {
                continue;
            }
            num = num + 1;
        }
        return num;
    }

    /// <summary>
    /// Joins the four row lists in one list. Primary rows always come before Secondary rows. If the
    /// first series from msc().rea() has the boolean set, the true list comes before the false list
    /// inside each span.
    /// </summary>
    internal ArrayList GroupSegments(bool flag, bool flag1) {
        ArrayList arrayLists = this.GetRows(ColumnSpan.Primary, false);
        ArrayList arrayLists1 = this.GetRows(ColumnSpan.Primary, true);
        ArrayList arrayLists2 = this.GetRows(ColumnSpan.Secondary, false);
        ArrayList arrayLists3 = this.GetRows(ColumnSpan.Secondary, true);
        bool num = this.chartData.mrw().__n2c624232cdd221771294dfbb();
        bool num1 = this.chartData.mse().__n2c624232cdd221771294dfbb();
        bool num2 = true;
        ArrayList seriesList = this.chartData.msc().rea();
        if (seriesList.Count > 0 && ((ChartSeries) seriesList[0]).__n4a44dc15364204a80fe80e90()) {
            num2 = false;
        }
        bool hasKind = false;
        // hasKind is set if the first row of either Primary list has a series of shape or group
        // kind. Only the first row of each list is checked.
        if (arrayLists.Count > 0) {
            ChartSeries firstSeries = ((CellRow) arrayLists[0]).__n5feceb66ffc86f38d952786c();
            if (firstSeries.IsShapeKind() || firstSeries.IsGroupKind()) {
                hasKind = true;
            }
        }
        if (arrayLists1.Count > 0) {
            ChartSeries secondSeries = ((CellRow) arrayLists1[0]).__n5feceb66ffc86f38d952786c();
            if (secondSeries.IsShapeKind() || secondSeries.IsGroupKind()) {
                hasKind = true;
            }
        }
        bool regroup;
        // For example, with flag true and flag1 false, rows are regrouped only when hasKind is
        // true. With flag1 true and hasKind false, they are regrouped only when the mrw() setting
        // is false.
        if (flag1) {
            regroup = hasKind ? num1 && flag : !num && flag;
        }
        else {
            regroup = hasKind && flag;
        }
        if (regroup) {
            arrayLists = this.GroupRuns(arrayLists);
            arrayLists1 = this.GroupRuns(arrayLists1);
            arrayLists2.Reverse();
            arrayLists3.Reverse();
        }
        ArrayList arrayLists4 = new ArrayList();
        if (num2) {
            arrayLists4.AddRange(arrayLists);
            arrayLists4.AddRange(arrayLists1);
            arrayLists4.AddRange(arrayLists2);
            arrayLists4.AddRange(arrayLists3);
        }
        else {
            arrayLists4.AddRange(arrayLists1);
            arrayLists4.AddRange(arrayLists);
            arrayLists4.AddRange(arrayLists3);
            arrayLists4.AddRange(arrayLists2);
        }
        return arrayLists4;
    }

    internal CellRow FindFirst(int i) {
        foreach (CellRow item in this.InnerList) {
            if (item.__nd4735e3a265e16eee03f5971() != i) {
                continue;
            }
            CellRow item1 = item;
            return item1;
        }
        return null;
    }

    /// <summary>
    /// Works like GroupSegments but always puts false lists before true lists. The series argument
    /// is used only when there are no Primary rows with the flag false, so in that case it must not
    /// be null.
    /// </summary>
    internal ArrayList GroupByExtent(bool flag, bool flag1, ChartSeries series) {
        ArrayList arrayLists = this.GetRows(ColumnSpan.Primary, false);
        ArrayList arrayLists1 = this.GetRows(ColumnSpan.Primary, true);
        ArrayList arrayLists2 = this.GetRows(ColumnSpan.Secondary, false);
        ArrayList arrayLists3 = this.GetRows(ColumnSpan.Secondary, true);
        bool num = this.chartData.mrw().__n2c624232cdd221771294dfbb();
        bool num1 = this.chartData.mse().__n2c624232cdd221771294dfbb();
        if (arrayLists.Count > 0) {
            series = ((CellRow) arrayLists[0]).__n5feceb66ffc86f38d952786c();
        }
        bool hasKind = series.IsShapeKind() || series.IsGroupKind();
        bool regroup;
        if (flag1) {
            regroup = hasKind ? num1 && flag : !num && flag;
        }
        else {
            regroup = hasKind && flag;
        }
        if (regroup) {
            arrayLists = this.GroupRuns(arrayLists);
            arrayLists1 = this.GroupRuns(arrayLists1);
            arrayLists2.Reverse();
            arrayLists3.Reverse();
        }
        ArrayList arrayLists4 = new ArrayList();
        arrayLists4.AddRange(arrayLists);
        arrayLists4.AddRange(arrayLists1);
        arrayLists4.AddRange(arrayLists2);
        arrayLists4.AddRange(arrayLists3);
        return arrayLists4;
    }

    /// <summary>
    /// Cuts the list into runs of consecutive rows whose series share the first row's TargetKind,
    /// reverses each run and joins the runs back in their old order. For example, kinds A, A, B, A
    /// give rows 1, 0, 2, 3. An empty list is returned as the same instance.
    /// </summary>
    private ArrayList GroupRuns(ArrayList arrayLists) {
        int num;
        CellRow item;
        ChartSeries series = null;
        ArrayList arrayLists1 = new ArrayList();
        if (arrayLists.Count <= 0) {
            return arrayLists;
        }
        series = ((CellRow) arrayLists[0]).__n5feceb66ffc86f38d952786c();
        ArrayList arrayLists4 = new ArrayList();
        arrayLists4.Add(arrayLists[0]);
        arrayLists1.Add(arrayLists4);
        for (num = 1; num < arrayLists.Count; num++) {
            item = (CellRow) arrayLists[num];
            if (item.__n5feceb66ffc86f38d952786c().TargetKind() == series.TargetKind()) {
                ArrayList item1 = (ArrayList) arrayLists1[arrayLists1.Count - 1];
                item1.Add(arrayLists[num]);
            }
            else {
                series = item.__n5feceb66ffc86f38d952786c();
                ArrayList arrayLists5 = new ArrayList();
                arrayLists5.Add(arrayLists[num]);
                arrayLists1.Add(arrayLists5);
            }
        }
        arrayLists = new ArrayList();
        for (int i = 0; i < arrayLists1.Count; i++) {
            ArrayList item2 = (ArrayList) arrayLists1[i];
            item2.Reverse();
            arrayLists.AddRange(item2);
        }
        return arrayLists;
    }

    /// <summary>
    /// Picks rows with the given span whose series boolean equals flag. The rows keep their
    /// collection order.
    /// </summary>
    private ArrayList GetRows(ColumnSpan span, bool flag) {
        ArrayList arrayLists = new ArrayList();
        for (int i = 0; i < this.Count; i++) {
            CellRow item = this[i];
            if (item.ohh() != span) {
                continue;
            }
            if (item.__n5feceb66ffc86f38d952786c().__n4a44dc15364204a80fe80e90() != flag) {
                continue;
            }
            arrayLists.Add(item);
        }
        return arrayLists;
    }

    public void InsertAt(int index, CellRow item) {
        // Throws ArgumentOutOfRangeException unless index is between 0 and Count inclusive.
        this.InnerList.Insert(index, item);
    }

    /// <summary>
    /// Returns true at the first Secondary row, or at the first Primary row whose series is
    /// enabled. An empty collection gives false.
    /// </summary>
    internal bool HasMatch() {
        if (this.List == null) {
            return false;
        }
        bool num = false;
        foreach (CellRow item in this.List) {
            if (item.ohh() == ColumnSpan.Secondary) {
                num = true;
                return num;
            }
            if (item.ohh() != ColumnSpan.Primary || !item.__n5feceb66ffc86f38d952786c().IsEnabled()) {
                continue;
            }
            num = true;
            return num;
        }
        return num;
    }
}
