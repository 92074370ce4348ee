/*
 * Keeps the charts of one Worksheet2 in a CollectionBase list; each chart is a WorkbookContext2
 * built from a TokenKind5 and registered as a DrawingShape in the host's lqp() container. The
 * creation methods then place the new chart, using the caller's position on most sheets and a
 * fixed 0, 0, 900, 600 box when the host's lon() is SheetKind2.Chart. The walk methods all follow
 * one pattern: for every chart in list order, take each CellRecord3 from rpz() and pass its aukb()
 * value (when it is a byte array) and then the non-null byte arrays of its aukh, aukj and aukm
 * parts to one BinaryCodecHelper routine. The static predicates sort TokenKind5 values into
 * families with switch statements, and they never read the host. KindsMatch and SameKindAs test
 * whether two kinds fall in one family, each using its own grouping.
 */
using System;
using System.Collections;

internal class ShapeCollection2 : CollectionBase
{
    /// <summary>
    /// The sheet passed to the constructor. Only the constructor assigns it. It is read when shapes
    /// are created, removed or pruned, and each decode walk reads loe() from it again for every
    /// call.
    /// </summary>
    private Worksheet2 host;

    /// <summary>
    /// The sheet is stored without a check, so a null sheet only fails later, when a method
    /// dereferences host, for example at host.lqp() in AddShape.
    /// </summary>
    internal ShapeCollection2(Worksheet2 sheet)
    {
        this.host = sheet;
    }

    /// <summary>
    /// Gives other classes the owning sheet, the same object held in host.
    /// </summary>
    internal Worksheet2 Host
    {
        get
        {
            return this.host;
        }
    }

    /// <summary>
    /// Creates a chart of the given kind, appends it to the list, registers its roy() shape with
    /// host.lqp().vzb and then positions it through five calls on Commands().awye(). It returns the
    /// new chart's list index.
    /// </summary>
    public int AddShape(TokenKind5 chartType, int left, int top, int width, int height)
    {
        WorkbookContext2 chart = new WorkbookContext2(this.host, chartType);
        // The chart goes into the list before the shape is registered and placed, so if vzb or a
        // placement call throws, the list still holds the chart.
        this.InnerList.Add(chart);
        this.host.lqp().vzb((DrawingShape)chart.roy());
        // Only a host whose lon() is SheetKind2.Chart ignores the caller's position. Every other
        // sheet kind takes left, top, width and height as given.
        if (this.host.lon() != SheetKind2.Chart)
        {
            // The CellKind7.Default overload of frn runs first, and the int overload then takes
            // top. The calls after it send left to fry, width to frp and height to frz, and this
            // order has to be kept.
            chart.roy().Commands().awye().frn(CellKind7.Default);
            chart.roy().Commands().awye().frn(top);
            chart.roy().Commands().awye().fry(left);
            chart.roy().Commands().awye().frp(width);
            chart.roy().Commands().awye().frz(height);
        }
        else
        {
            // On a chart sheet the same five calls receive fixed values, so any arguments are
            // dropped. For example, AddShape(kind, 10, 20, 300, 200) still yields top 0, left 0,
            // width 900 and height 600.
            chart.roy().Commands().awye().frn(CellKind7.Default);
            chart.roy().Commands().awye().frn(0);
            chart.roy().Commands().awye().fry(0);
            chart.roy().Commands().awye().frp(900);
            chart.roy().Commands().awye().frz(600);
        }
        // The new chart is always last in the list. With two charts already present, Count becomes
        // 3 and the method returns 2.
        return this.Count - 1;
    }

    /// <summary>
    /// Works like AddShape except on non-chart sheets, where roy().SetPlacement receives left, top,
    /// width and height in that order instead of the five awye() calls. Chart sheets get the same
    /// fixed 0, 0, 900, 600 placement.
    /// </summary>
    public int AddPositionedShape(TokenKind5 chartType, int left, int top, int width, int height)
    {
        WorkbookContext2 chart = new WorkbookContext2(this.host, chartType);
        this.InnerList.Add(chart);
        this.host.lqp().vzb((DrawingShape)chart.roy());
        if (this.host.lon() != SheetKind2.Chart)
        {
            // All four values go into one SetPlacement call here, unlike the separate frn, fry,
            // frp and frz calls in AddShape.
            chart.roy().SetPlacement(left, top, width, height);
        }
        else
        {
            chart.roy().Commands().awye().frn(CellKind7.Default);
            chart.roy().Commands().awye().frn(0);
            chart.roy().Commands().awye().fry(0);
            chart.roy().Commands().awye().frp(900);
            chart.roy().Commands().awye().frz(600);
        }
        return this.Count - 1;
    }

    /// <summary>
    /// Returns the chart at a list position by casting the InnerList entry. A bad index throws from
    /// ArrayList, and an entry that is not a WorkbookContext2 throws InvalidCastException.
    /// </summary>
    public WorkbookContext2 this[int index]
    {
        get
        {
            return (WorkbookContext2)this.InnerList[index];
        }
    }

    /// <summary>
    /// Finds a chart by its rpn() name with a linear scan in list order. It returns null when no
    /// name matches.
    /// </summary>
    public WorkbookContext2 this[string name]
    {
        get
        {
            for (int i = 0; i < this.Count; i++)
            {
                WorkbookContext2 chart = this[i];
                string chartName = chart.rpn();
                // The comparison is ordinal and case-sensitive. With duplicate names the lowest
                // index wins. Because a null chart name is skipped, a null argument never matches
                // and always yields null.
                if (chartName != null && chartName == name)
                {
                    return chart;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// For every record of every chart, this calls __nb17ef6d19c7a5b1ee83b907c on each of the aukh,
    /// aukj and aukm parts whose __n4b227777d4dd1fc61c6f884f() result is non-null. Unlike the other
    /// walks, it does not read aukb().
    /// </summary>
    internal void RenderAll()
    {
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                // Both checks are needed: a missing part, or a part whose array is null, is
                // skipped without a call.
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    record.aukh().__nb17ef6d19c7a5b1ee83b907c();
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    record.aukj().__nb17ef6d19c7a5b1ee83b907c();
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    record.aukm().__nb17ef6d19c7a5b1ee83b907c();
                }
            }
        }
    }

    /// <summary>
    /// Sends every byte array in each record to WriteSessionData with the given sheet, flag, row
    /// and column offsets, followed by fixed 0, 0, -1, -1. Per record the order is aukb(), aukh,
    /// aukj, then aukm.
    /// </summary>
    internal void DrawAll(int rowOffset, int columnOffset, Worksheet2 sheet, bool flag)
    {
        // data only carries the current array into the next call. It is never read after the
        // loops.
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                // The is test already rejects null. A non-array aukb() value is skipped, and that
                // record's parts are still processed.
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    BinaryCodecHelper.WriteSessionData(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionData(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                    // After an aukh array is written, and only when that part's
                    // __n4e07408562bedb8b60ce05c1() is non-null and __n5feceb66ffc86f38d952786c()
                    // returns true, the overload taking an ArrayList is called with null.
                    if (record.aukh().__n4e07408562bedb8b60ce05c1() != null && record.aukh().__n5feceb66ffc86f38d952786c())
                    {
                        record.aukh().__n5feceb66ffc86f38d952786c((ArrayList)null);
                    }
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionData(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                    // aukj gets the same follow-up as aukh. The aukm part further down gets none.
                    if (record.aukj().__n4e07408562bedb8b60ce05c1() != null && record.aukj().__n5feceb66ffc86f38d952786c())
                    {
                        record.aukj().__n5feceb66ffc86f38d952786c((ArrayList)null);
                    }
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionData(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
            }
        }
    }

    internal void Refresh(ShapeCollection2 source, int row, int column, int count)
    {
    }

    /// <summary>
    /// Takes the same walk and argument layout as DrawAll but writes through WriteSessionPlain, and
    /// it never makes the __n5feceb66ffc86f38d952786c follow-up calls on aukh or aukj.
    /// </summary>
    internal void DrawPictures(int rowOffset, int columnOffset, Worksheet2 sheet, bool flag)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    // The arguments mirror DrawAll: sheet, flag and offsets, then the fixed 0, 0,
                    // -1, -1, with the array last.
                    BinaryCodecHelper.WriteSessionPlain(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionPlain(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionPlain(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WriteSessionPlain(sheet, flag, rowOffset, columnOffset, 0, 0, -1, -1, data);
                }
            }
        }
    }

    /// <summary>
    /// Writes every record array through WritePhased. The caller's bounds, index, kind, sheet and
    /// flag come first, then the array, then the fixed -1, -1, 0, 0, 0, 0.
    /// </summary>
    internal void RenderTo(CellBounds bounds, int index, ItemKind kind, Worksheet2 sheet, bool flag)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    // Here the array is the sixth argument, not the last one as in the session
                    // writers. Any change to this call list must keep that position.
                    BinaryCodecHelper.WritePhased(bounds, index, kind, sheet, flag, data, -1, -1, 0, 0, 0, 0);
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WritePhased(bounds, index, kind, sheet, flag, data, -1, -1, 0, 0, 0, 0);
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WritePhased(bounds, index, kind, sheet, flag, data, -1, -1, 0, 0, 0, 0);
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.WritePhased(bounds, index, kind, sheet, flag, data, -1, -1, 0, 0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Passes every record array, in the same aukb, aukh, aukj, aukm order, to ReadHashtable with
    /// -1, -1, the caller's table and host.loe(). The method returns nothing itself, so its effect
    /// comes only through those calls.
    /// </summary>
    internal void RenderWithTable(Hashtable table)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    // host.loe() is called again for each array rather than fetched once per walk.
                    BinaryCodecHelper.ReadHashtable(data, -1, -1, table, this.host.loe());
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadHashtable(data, -1, -1, table, this.host.loe());
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadHashtable(data, -1, -1, table, this.host.loe());
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadHashtable(data, -1, -1, table, this.host.loe());
                }
            }
        }
    }

    /// <summary>
    /// Reports whether any record array makes ReadCheckedSized return true for the given index.
    /// Charts are checked in list order, and within a record the order is aukb, aukh, aukj, aukm.
    /// </summary>
    internal bool ContainsShapeAt(int index)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    // The first true result returns at once, so later arrays and charts are not
                    // read at all. An empty collection, or one where every call returns false,
                    // falls through to false.
                    if (BinaryCodecHelper.ReadCheckedSized(data, -1, -1, index, this.host.loe()))
                    {
                        return true;
                    }
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    if (BinaryCodecHelper.ReadCheckedSized(data, -1, -1, index, this.host.loe()))
                    {
                        return true;
                    }
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    if (BinaryCodecHelper.ReadCheckedSized(data, -1, -1, index, this.host.loe()))
                    {
                        return true;
                    }
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    if (BinaryCodecHelper.ReadCheckedSized(data, -1, -1, index, this.host.loe()))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Passes every record array to ReadSorted together with the caller's list and host.loe(). The
    /// return value does not depend on those calls: it is false in every case, so callers can learn
    /// the outcome only through the list.
    /// </summary>
    internal bool ValidateSorted(SortedList list)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    // Each array is read in turn with the same list, so every call after the first
                    // sees whatever the earlier calls left in it.
                    BinaryCodecHelper.ReadSorted(data, -1, -1, list, this.host.loe());
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadSorted(data, -1, -1, list, this.host.loe());
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadSorted(data, -1, -1, list, this.host.loe());
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadSorted(data, -1, -1, list, this.host.loe());
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Follows the ValidateSorted pattern with ReadFlags and the caller's bool array. It also
    /// returns false in every case.
    /// </summary>
    internal bool CheckFlags(bool[] flags)
    {
        byte[] data = null;
        foreach (WorkbookContext2 chart in this)
        {
            foreach (CellRecord3 record in chart.rpz())
            {
                object value = record.aukb();
                if (value != null && value is byte[])
                {
                    data = (byte[])value;
                    BinaryCodecHelper.ReadFlags(data, -1, -1, flags, this.host.loe());
                }
                if (record.aukh() != null && record.aukh().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukh().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadFlags(data, -1, -1, flags, this.host.loe());
                }
                if (record.aukj() != null && record.aukj().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukj().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadFlags(data, -1, -1, flags, this.host.loe());
                }
                if (record.aukm() != null && record.aukm().__n4b227777d4dd1fc61c6f884f() != null)
                {
                    data = record.aukm().__n4b227777d4dd1fc61c6f884f();
                    BinaryCodecHelper.ReadFlags(data, -1, -1, flags, this.host.loe());
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only appends to the list. It neither registers the shape with host.lqp() as AddShape does
    /// nor checks for null or for a chart already in the list.
    /// </summary>
    internal void InsertShape(WorkbookContext2 chart)
    {
        this.InnerList.Add(chart);
    }

    /// <summary>
    /// ArrayList.Remove drops the first entry equal to the chart and does nothing when the chart is
    /// absent. The host's shape container is left untouched.
    /// </summary>
    internal void RemoveShape(WorkbookContext2 chart)
    {
        this.InnerList.Remove(chart);
    }

    /// <summary>
    /// The index is resolved through the indexer first, so an out-of-range index throws before
    /// either branch runs.
    /// </summary>
    public void RemoveShapeAt(int index)
    {
        WorkbookContext2 chart = this[index];
        // On a sheet whose lon() is SheetKind2.Worksheet, the chart's shape is passed to lqp().vzc
        // and the method returns without calling InnerList.RemoveAt. On any other sheet kind, only
        // the list entry is removed.
        if (this.host.lon() == SheetKind2.Worksheet)
        {
            this.host.lqp().vzc((DrawingShape)chart.roy());
            return;
        }
        this.InnerList.RemoveAt(index);
    }

    /// <summary>
    /// Empties the list only. Shapes registered with host.lqp() stay where they are.
    /// </summary>
    internal void ClearShapes()
    {
        this.InnerList.Clear();
    }

    /// <summary>
    /// Clears the chart list and then calls lqp().vyy on each shape in the host's container whose
    /// GetAlignment() is NodeKind.Chart.
    /// </summary>
    public void PruneShapes()
    {
        // When the list is already empty, the host's container is not scanned at all, even if it
        // holds chart-aligned shapes.
        if (this.Count <= 0)
        {
            return;
        }
        this.InnerList.Clear();
        // lqp().Count is read again on each pass, so the bound follows any change vyy makes to the
        // container.
        for (int i = 0; i < this.host.lqp().Count; i++)
        {
            DrawingShape shape = this.host.lqp().vza(i);
            if (shape.GetAlignment() == NodeKind.Chart)
            {
                this.host.lqp().vyy(shape);
                // Stepping i back makes the next pass read the same index again. For example, a
                // match at i = 0 sets i to -1, and the loop increment brings it back to 0.
                i--;
            }
        }
    }

    /// <summary>
    /// True for exactly the 14 kinds whose names end in Stacked_100, across the Area, Bar, Column,
    /// Cone, Cylinder, Line and Pyramid families. Their 3D, bar and marker variants are included.
    /// </summary>
    internal static bool IsTextKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Area_Stacked_100:
            case TokenKind5.Area_3D_Stacked_100:
            case TokenKind5.Bar_Stacked_100:
            case TokenKind5.Bar_Stacked_100_3D:
            case TokenKind5.Column_Stacked_100:
            case TokenKind5.Column_Stacked_100_3D:
            case TokenKind5.Cone_Stacked_100:
            case TokenKind5.Cone_Bar_Stacked_100:
            case TokenKind5.Cylinder_Stacked_100:
            case TokenKind5.Cylinder_Bar_Stacked_100:
            case TokenKind5.Line_Stacked_100:
            case TokenKind5.Line_Markers_Stacked_100:
            case TokenKind5.Pyramid_Stacked_100:
            case TokenKind5.Pyramid_Bar_Stacked_100:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for 39 kinds: every Cone, Cylinder, Pyramid and Surface kind, plus the Area, Bar,
    /// Bubble, Column, Line and Pie kinds whose names contain 3D. SameKindAs throws for any first
    /// argument accepted here unless both arguments are equal.
    /// </summary>
    internal static bool IsAutoShapeKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Area_3D:
            case TokenKind5.Area_3D_Stacked:
            case TokenKind5.Area_3D_Stacked_100:
            case TokenKind5.Bar_Clustered_3D:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Bar_Stacked_100_3D:
            case TokenKind5.Bubble_3D:
            case TokenKind5.Column_3D:
            case TokenKind5.Column_Clustered_3D:
            case TokenKind5.Column_Stacked_3D:
            case TokenKind5.Column_Stacked_100_3D:
            case TokenKind5.Cone_Clustered:
            case TokenKind5.Cone_Stacked:
            case TokenKind5.Cone_Stacked_100:
            case TokenKind5.Cone_Bar_Clustered:
            case TokenKind5.Cone_Bar_Stacked:
            case TokenKind5.Cone_Bar_Stacked_100:
            case TokenKind5.Cone_3D:
            case TokenKind5.Cylinder_Clustered:
            case TokenKind5.Cylinder_Stacked:
            case TokenKind5.Cylinder_Stacked_100:
            case TokenKind5.Cylinder_Bar_Clustered:
            case TokenKind5.Cylinder_Bar_Stacked:
            case TokenKind5.Cylinder_Bar_Stacked_100:
            case TokenKind5.Cylinder_3D:
            case TokenKind5.Line_3D:
            case TokenKind5.Pie_3D:
            case TokenKind5.Pie_Exploded_3D:
            case TokenKind5.Pyramid_Clustered:
            case TokenKind5.Pyramid_Stacked:
            case TokenKind5.Pyramid_Stacked_100:
            case TokenKind5.Pyramid_Bar_Clustered:
            case TokenKind5.Pyramid_Bar_Stacked:
            case TokenKind5.Pyramid_Bar_Stacked_100:
            case TokenKind5.Pyramid_3D:
            case TokenKind5.Surface_3D:
            case TokenKind5.Surface_Contour:
            case TokenKind5.Surface_NoColor_3D:
            case TokenKind5.Surface_NoColor_Contour:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Equal kinds match at once. Otherwise both kinds must fall in the same one of fourteen
    /// disjoint families, and since each inner list repeats its outer list, the test is symmetric.
    /// For example, Bar_Clustered with Bar_Stacked_100_3D gives true, while Bar_Clustered with
    /// Column_Clustered gives false.
    /// </summary>
    internal static bool KindsMatch(TokenKind5 first, TokenKind5 second)
    {
        if (first == second)
        {
            return true;
        }
        // A first kind outside every family, or a second kind outside the first kind's family,
        // reaches a false return.
        switch (first)
        {
            case TokenKind5.Area:
            case TokenKind5.Area_Stacked:
            case TokenKind5.Area_Stacked_100:
            case TokenKind5.Area_3D:
            case TokenKind5.Area_3D_Stacked:
            case TokenKind5.Area_3D_Stacked_100:
                switch (second)
                {
                    case TokenKind5.Area:
                    case TokenKind5.Area_Stacked:
                    case TokenKind5.Area_Stacked_100:
                    case TokenKind5.Area_3D:
                    case TokenKind5.Area_3D_Stacked:
                    case TokenKind5.Area_3D_Stacked_100:
                        return true;
                }
                return false;
            case TokenKind5.Bar_Clustered:
            case TokenKind5.Bar_Stacked:
            case TokenKind5.Bar_Stacked_100:
            case TokenKind5.Bar_Clustered_3D:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Bar_Stacked_100_3D:
                switch (second)
                {
                    case TokenKind5.Bar_Clustered:
                    case TokenKind5.Bar_Stacked:
                    case TokenKind5.Bar_Stacked_100:
                    case TokenKind5.Bar_Clustered_3D:
                    case TokenKind5.Bar_Stacked_3D:
                    case TokenKind5.Bar_Stacked_100_3D:
                        return true;
                }
                return false;
            case TokenKind5.Bubble:
            case TokenKind5.Bubble_3D:
                switch (second)
                {
                    case TokenKind5.Bubble:
                    case TokenKind5.Bubble_3D:
                        return true;
                }
                return false;
            case TokenKind5.Column_Clustered:
            case TokenKind5.Column_Stacked:
            case TokenKind5.Column_Stacked_100:
            case TokenKind5.Column_3D:
            case TokenKind5.Column_Clustered_3D:
            case TokenKind5.Column_Stacked_3D:
            case TokenKind5.Column_Stacked_100_3D:
                switch (second)
                {
                    case TokenKind5.Column_Clustered:
                    case TokenKind5.Column_Stacked:
                    case TokenKind5.Column_Stacked_100:
                    case TokenKind5.Column_3D:
                    case TokenKind5.Column_Clustered_3D:
                    case TokenKind5.Column_Stacked_3D:
                    case TokenKind5.Column_Stacked_100_3D:
                        return true;
                }
                return false;
            case TokenKind5.Cone_Clustered:
            case TokenKind5.Cone_Stacked:
            case TokenKind5.Cone_Stacked_100:
            case TokenKind5.Cone_Bar_Clustered:
            case TokenKind5.Cone_Bar_Stacked:
            case TokenKind5.Cone_Bar_Stacked_100:
            case TokenKind5.Cone_3D:
                switch (second)
                {
                    case TokenKind5.Cone_Clustered:
                    case TokenKind5.Cone_Stacked:
                    case TokenKind5.Cone_Stacked_100:
                    case TokenKind5.Cone_Bar_Clustered:
                    case TokenKind5.Cone_Bar_Stacked:
                    case TokenKind5.Cone_Bar_Stacked_100:
                    case TokenKind5.Cone_3D:
                        return true;
                }
                return false;
            case TokenKind5.Cylinder_Clustered:
            case TokenKind5.Cylinder_Stacked:
            case TokenKind5.Cylinder_Stacked_100:
            case TokenKind5.Cylinder_Bar_Clustered:
            case TokenKind5.Cylinder_Bar_Stacked:
            case TokenKind5.Cylinder_Bar_Stacked_100:
            case TokenKind5.Cylinder_3D:
                switch (second)
                {
                    case TokenKind5.Cylinder_Clustered:
                    case TokenKind5.Cylinder_Stacked:
                    case TokenKind5.Cylinder_Stacked_100:
                    case TokenKind5.Cylinder_Bar_Clustered:
                    case TokenKind5.Cylinder_Bar_Stacked:
                    case TokenKind5.Cylinder_Bar_Stacked_100:
                    case TokenKind5.Cylinder_3D:
                        return true;
                }
                return false;
            case TokenKind5.Doughnut:
            case TokenKind5.Doughnut_Exploded:
                switch (second)
                {
                    case TokenKind5.Doughnut:
                    case TokenKind5.Doughnut_Exploded:
                        return true;
                }
                return false;
            case TokenKind5.Line:
            case TokenKind5.Line_Stacked:
            case TokenKind5.Line_Stacked_100:
            case TokenKind5.Line_Markers:
            case TokenKind5.Line_Markers_Stacked:
            case TokenKind5.Line_Markers_Stacked_100:
            case TokenKind5.Line_3D:
                switch (second)
                {
                    case TokenKind5.Line:
                    case TokenKind5.Line_Stacked:
                    case TokenKind5.Line_Stacked_100:
                    case TokenKind5.Line_Markers:
                    case TokenKind5.Line_Markers_Stacked:
                    case TokenKind5.Line_Markers_Stacked_100:
                    case TokenKind5.Line_3D:
                        return true;
                }
                return false;
            case TokenKind5.Pie:
            case TokenKind5.Pie_3D:
            case TokenKind5.PieOfPie:
            case TokenKind5.Pie_Exploded:
            case TokenKind5.Pie_Exploded_3D:
            case TokenKind5.Pie_Bar:
                switch (second)
                {
                    case TokenKind5.Pie:
                    case TokenKind5.Pie_3D:
                    case TokenKind5.PieOfPie:
                    case TokenKind5.Pie_Exploded:
                    case TokenKind5.Pie_Exploded_3D:
                    case TokenKind5.Pie_Bar:
                        return true;
                }
                return false;
            case TokenKind5.Pyramid_Clustered:
            case TokenKind5.Pyramid_Stacked:
            case TokenKind5.Pyramid_Stacked_100:
            case TokenKind5.Pyramid_Bar_Clustered:
            case TokenKind5.Pyramid_Bar_Stacked:
            case TokenKind5.Pyramid_Bar_Stacked_100:
            case TokenKind5.Pyramid_3D:
                switch (second)
                {
                    case TokenKind5.Pyramid_Clustered:
                    case TokenKind5.Pyramid_Stacked:
                    case TokenKind5.Pyramid_Stacked_100:
                    case TokenKind5.Pyramid_Bar_Clustered:
                    case TokenKind5.Pyramid_Bar_Stacked:
                    case TokenKind5.Pyramid_Bar_Stacked_100:
                    case TokenKind5.Pyramid_3D:
                        return true;
                }
                return false;
            case TokenKind5.Radar:
            case TokenKind5.Radar_Markers:
            case TokenKind5.Radar_Filled:
                switch (second)
                {
                    case TokenKind5.Radar:
                    case TokenKind5.Radar_Markers:
                    case TokenKind5.Radar_Filled:
                        return true;
                }
                return false;
            case TokenKind5.Scatter_Markers:
            case TokenKind5.Scatter_SmoothedLine_Markers:
            case TokenKind5.Scatter_SmoothedLine:
            case TokenKind5.Scatter_Line_Markers:
            case TokenKind5.Scatter_Line:
                switch (second)
                {
                    case TokenKind5.Scatter_Markers:
                    case TokenKind5.Scatter_SmoothedLine_Markers:
                    case TokenKind5.Scatter_SmoothedLine:
                    case TokenKind5.Scatter_Line_Markers:
                    case TokenKind5.Scatter_Line:
                        return true;
                }
                return false;
            case TokenKind5.Stock_HighLowClose:
            case TokenKind5.Stock_OpenHighLowClose:
            case TokenKind5.Stock_VolumeHighLowClose:
            case TokenKind5.Stock_VolumeOpenHighLowClose:
                switch (second)
                {
                    case TokenKind5.Stock_HighLowClose:
                    case TokenKind5.Stock_OpenHighLowClose:
                    case TokenKind5.Stock_VolumeHighLowClose:
                    case TokenKind5.Stock_VolumeOpenHighLowClose:
                        return true;
                }
                return false;
            case TokenKind5.Surface_3D:
            case TokenKind5.Surface_Contour:
            case TokenKind5.Surface_NoColor_3D:
            case TokenKind5.Surface_NoColor_Contour:
                switch (second)
                {
                    case TokenKind5.Surface_3D:
                    case TokenKind5.Surface_Contour:
                    case TokenKind5.Surface_NoColor_3D:
                    case TokenKind5.Surface_NoColor_Contour:
                        return true;
                }
                return false;
        }
        return false;
    }

    /// <summary>
    /// Uses a narrower grouping than KindsMatch. One broad group joins the two-dimensional Area,
    /// Column, Line and Scatter kinds, and smaller groups cover two-dimensional Bar, Doughnut,
    /// plain Pie, and Radar with markers. For example, Line with Scatter_Line gives true here and
    /// false in KindsMatch.
    /// </summary>
    internal static bool SameKindAs(TokenKind5 first, TokenKind5 second)
    {
        if (first == second)
        {
            return true;
        }
        // The equality test comes first, so SameKindAs(Pie_3D, Pie_3D) returns true and does not
        // throw. Only the first argument is checked here: a three-dimensional second kind simply
        // ends in false, because no group below contains one.
        if (IsAutoShapeKind(first))
        {
            throw new ArgumentException("");
        }
        switch (first)
        {
            case TokenKind5.Area:
            case TokenKind5.Area_Stacked:
            case TokenKind5.Area_Stacked_100:
            case TokenKind5.Column_Clustered:
            case TokenKind5.Column_Stacked:
            case TokenKind5.Column_Stacked_100:
            case TokenKind5.Line:
            case TokenKind5.Line_Stacked:
            case TokenKind5.Line_Stacked_100:
            case TokenKind5.Line_Markers:
            case TokenKind5.Line_Markers_Stacked:
            case TokenKind5.Line_Markers_Stacked_100:
            case TokenKind5.Scatter_Markers:
            case TokenKind5.Scatter_SmoothedLine_Markers:
            case TokenKind5.Scatter_SmoothedLine:
            case TokenKind5.Scatter_Line_Markers:
            case TokenKind5.Scatter_Line:
                // This group has 17 members, so any two of them, such as Area_Stacked and
                // Scatter_Markers, count as the same kind.
                switch (second)
                {
                    case TokenKind5.Area:
                    case TokenKind5.Area_Stacked:
                    case TokenKind5.Area_Stacked_100:
                    case TokenKind5.Column_Clustered:
                    case TokenKind5.Column_Stacked:
                    case TokenKind5.Column_Stacked_100:
                    case TokenKind5.Line:
                    case TokenKind5.Line_Stacked:
                    case TokenKind5.Line_Stacked_100:
                    case TokenKind5.Line_Markers:
                    case TokenKind5.Line_Markers_Stacked:
                    case TokenKind5.Line_Markers_Stacked_100:
                    case TokenKind5.Scatter_Markers:
                    case TokenKind5.Scatter_SmoothedLine_Markers:
                    case TokenKind5.Scatter_SmoothedLine:
                    case TokenKind5.Scatter_Line_Markers:
                    case TokenKind5.Scatter_Line:
                        return true;
                }
                return false;
            case TokenKind5.Bar_Clustered:
            case TokenKind5.Bar_Stacked:
            case TokenKind5.Bar_Stacked_100:
                switch (second)
                {
                    case TokenKind5.Bar_Clustered:
                    case TokenKind5.Bar_Stacked:
                    case TokenKind5.Bar_Stacked_100:
                        return true;
                }
                return false;
            case TokenKind5.Doughnut:
            case TokenKind5.Doughnut_Exploded:
                switch (second)
                {
                    case TokenKind5.Doughnut:
                    case TokenKind5.Doughnut_Exploded:
                        return true;
                }
                return false;
            // Pie_Exploded is not in this group and not in the throwing set, so SameKindAs(Pie,
            // Pie_Exploded) and SameKindAs(Pie_Exploded, Pie) both return false.
            case TokenKind5.Pie:
            case TokenKind5.PieOfPie:
            case TokenKind5.Pie_Bar:
                switch (second)
                {
                    case TokenKind5.Pie:
                    case TokenKind5.PieOfPie:
                    case TokenKind5.Pie_Bar:
                        return true;
                }
                return false;
            case TokenKind5.Radar:
            case TokenKind5.Radar_Markers:
                switch (second)
                {
                    case TokenKind5.Radar:
                    case TokenKind5.Radar_Markers:
                        return true;
                }
                return false;
            // Filled radar stands alone: SameKindAs(Radar, Radar_Filled) is false even though both
            // belong to one family in KindsMatch.
            case TokenKind5.Radar_Filled:
                return second == TokenKind5.Radar_Filled;
        }
        // Stock and Bubble kinds, plus Pie_Exploded, reach this false return unless both arguments
        // are equal.
        return false;
    }

    /// <summary>
    /// True for the six Pie family kinds, the same set that KindsMatch groups together.
    /// </summary>
    internal static bool IsGroupKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Pie:
            case TokenKind5.Pie_3D:
            case TokenKind5.PieOfPie:
            case TokenKind5.Pie_Exploded:
            case TokenKind5.Pie_Exploded_3D:
            case TokenKind5.Pie_Bar:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Built the other way round from the other predicates: false for the two Doughnut and six Pie
    /// kinds, and true for every other value, including any TokenKind5 value not named in this
    /// file.
    /// </summary>
    internal static bool IsConnectorKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Doughnut:
            case TokenKind5.Doughnut_Exploded:
            case TokenKind5.Pie:
            case TokenKind5.Pie_3D:
            case TokenKind5.PieOfPie:
            case TokenKind5.Pie_Exploded:
            case TokenKind5.Pie_Exploded_3D:
            case TokenKind5.Pie_Bar:
                return false;
        }
        return true;
    }

    /// <summary>
    /// True for the four Surface kinds only.
    /// </summary>
    internal static bool IsLineKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Surface_3D:
            case TokenKind5.Surface_Contour:
            case TokenKind5.Surface_NoColor_3D:
            case TokenKind5.Surface_NoColor_Contour:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for ten kinds: the six kinds named plainly with 3D (Area_3D, Column_3D, Cone_3D,
    /// Cylinder_3D, Line_3D, Pyramid_3D) and the four Surface kinds. Pie_3D, Bubble_3D and the
    /// clustered or stacked 3D kinds give false.
    /// </summary>
    internal static bool IsPictureKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Area_3D:
            case TokenKind5.Column_3D:
            case TokenKind5.Cone_3D:
            case TokenKind5.Cylinder_3D:
            case TokenKind5.Line_3D:
            case TokenKind5.Pyramid_3D:
            case TokenKind5.Surface_3D:
            case TokenKind5.Surface_Contour:
            case TokenKind5.Surface_NoColor_3D:
            case TokenKind5.Surface_NoColor_Contour:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the six Bar and seven Column kinds, 13 in all. IsBoxKind accepts a subset of these.
    /// </summary>
    internal static bool IsFreeKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Bar_Clustered:
            case TokenKind5.Bar_Stacked:
            case TokenKind5.Bar_Stacked_100:
            case TokenKind5.Bar_Clustered_3D:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Bar_Stacked_100_3D:
            case TokenKind5.Column_Clustered:
            case TokenKind5.Column_Stacked:
            case TokenKind5.Column_Stacked_100:
            case TokenKind5.Column_3D:
            case TokenKind5.Column_Clustered_3D:
            case TokenKind5.Column_Stacked_3D:
            case TokenKind5.Column_Stacked_100_3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the six Bar kinds, each of which IsFreeKind also accepts.
    /// </summary>
    internal static bool IsBoxKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Bar_Clustered:
            case TokenKind5.Bar_Stacked:
            case TokenKind5.Bar_Stacked_100:
            case TokenKind5.Bar_Clustered_3D:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Bar_Stacked_100_3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the 14 kinds stacked without _100, one for each kind IsTextKind accepts. No kind is
    /// accepted by both methods.
    /// </summary>
    internal static bool IsChartKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Area_Stacked:
            case TokenKind5.Area_3D_Stacked:
            case TokenKind5.Bar_Stacked:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Column_Stacked:
            case TokenKind5.Column_Stacked_3D:
            case TokenKind5.Cone_Stacked:
            case TokenKind5.Cone_Bar_Stacked:
            case TokenKind5.Cylinder_Stacked:
            case TokenKind5.Cylinder_Bar_Stacked:
            case TokenKind5.Line_Stacked:
            case TokenKind5.Line_Markers_Stacked:
            case TokenKind5.Pyramid_Stacked:
            case TokenKind5.Pyramid_Bar_Stacked:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for 28 kinds: three Bar 3D kinds, four Column 3D kinds, and all seven kinds each of
    /// Cone, Cylinder and Pyramid.
    /// </summary>
    internal static bool IsCommentKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Bar_Clustered_3D:
            case TokenKind5.Bar_Stacked_3D:
            case TokenKind5.Bar_Stacked_100_3D:
            case TokenKind5.Column_3D:
            case TokenKind5.Column_Clustered_3D:
            case TokenKind5.Column_Stacked_3D:
            case TokenKind5.Column_Stacked_100_3D:
            case TokenKind5.Cone_Clustered:
            case TokenKind5.Cone_Stacked:
            case TokenKind5.Cone_Stacked_100:
            case TokenKind5.Cone_Bar_Clustered:
            case TokenKind5.Cone_Bar_Stacked:
            case TokenKind5.Cone_Bar_Stacked_100:
            case TokenKind5.Cone_3D:
            case TokenKind5.Cylinder_Clustered:
            case TokenKind5.Cylinder_Stacked:
            case TokenKind5.Cylinder_Stacked_100:
            case TokenKind5.Cylinder_Bar_Clustered:
            case TokenKind5.Cylinder_Bar_Stacked:
            case TokenKind5.Cylinder_Bar_Stacked_100:
            case TokenKind5.Cylinder_3D:
            case TokenKind5.Pyramid_Clustered:
            case TokenKind5.Pyramid_Stacked:
            case TokenKind5.Pyramid_Stacked_100:
            case TokenKind5.Pyramid_Bar_Clustered:
            case TokenKind5.Pyramid_Bar_Stacked:
            case TokenKind5.Pyramid_Bar_Stacked_100:
            case TokenKind5.Pyramid_3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the five Scatter kinds, all of which IsFormKind also accepts.
    /// </summary>
    internal static bool IsTableKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Scatter_Markers:
            case TokenKind5.Scatter_SmoothedLine_Markers:
            case TokenKind5.Scatter_SmoothedLine:
            case TokenKind5.Scatter_Line_Markers:
            case TokenKind5.Scatter_Line:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for seven kinds: the two Bubble kinds and the five Scatter kinds.
    /// </summary>
    internal static bool IsFormKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Bubble:
            case TokenKind5.Bubble_3D:
            case TokenKind5.Scatter_Markers:
            case TokenKind5.Scatter_SmoothedLine_Markers:
            case TokenKind5.Scatter_SmoothedLine:
            case TokenKind5.Scatter_Line_Markers:
            case TokenKind5.Scatter_Line:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the two Doughnut kinds. Together with the Pie kinds of IsGroupKind, these are
    /// exactly the kinds IsConnectorKind rejects.
    /// </summary>
    internal static bool IsTitleKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Doughnut:
            case TokenKind5.Doughnut_Exploded:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the seven Line kinds, the same set as the Line family in KindsMatch.
    /// </summary>
    internal static bool IsLabelKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Line:
            case TokenKind5.Line_Stacked:
            case TokenKind5.Line_Stacked_100:
            case TokenKind5.Line_Markers:
            case TokenKind5.Line_Markers_Stacked:
            case TokenKind5.Line_Markers_Stacked_100:
            case TokenKind5.Line_3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for all three Radar kinds, including Radar_Filled, which SameKindAs keeps in a group of
    /// its own.
    /// </summary>
    internal static bool IsArrowKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Radar:
            case TokenKind5.Radar_Markers:
            case TokenKind5.Radar_Filled:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the six Area kinds, both two- and three-dimensional.
    /// </summary>
    internal static bool IsBorderKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Area:
            case TokenKind5.Area_Stacked:
            case TokenKind5.Area_Stacked_100:
            case TokenKind5.Area_3D:
            case TokenKind5.Area_3D_Stacked:
            case TokenKind5.Area_3D_Stacked_100:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for Bubble and Bubble_3D only.
    /// </summary>
    internal static bool IsHiddenKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Bubble:
            case TokenKind5.Bubble_3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the four Stock kinds, the same set as the Stock family in KindsMatch.
    /// </summary>
    internal static bool IsLockedKind(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Stock_HighLowClose:
            case TokenKind5.Stock_OpenHighLowClose:
            case TokenKind5.Stock_VolumeHighLowClose:
            case TokenKind5.Stock_VolumeOpenHighLowClose:
                return true;
        }
        return false;
    }
}
