/*
 * Holds the effect items of one chart series in the base list. Each ShapeEffect is created with
 * the shared chart data and this collection as its parent, then given an alignment and optionally
 * a name. Items are read back by index either as Element2 or as ShapeEffect. GetSortedItems sorts
 * a copy, so the stored order is unchanged.
 */
using Spire.Presentation;
using System;
using System.Collections;

internal class ItemCollection5 : CollectionBase, IItemCollection
{
    private ChartSeries series;
    private ChartData2 data;

    internal ItemCollection5(ChartData2 data, ChartSeries series)
    {
        this.data = data;
        this.series = series;
    }

    internal ChartData2 Owner
    {
        get { return this.data; }
    }

    public ChartSeries DocumentHost
    {
        get { return this.series; }
    }

    public BaseEffect Host
    {
        get { return this.series; }
    }

    public Element2 this[int index]
    {
        get { return (Element2)base.InnerList[index]; }
    }

    internal ShapeEffect GetItem(int index)
    {
        return (ShapeEffect)base.InnerList[index];
    }

    public int Add(Alignment4 alignment)
    {
        ShapeEffect effect = new ShapeEffect(this.data, this);
        effect.SetAlignment(alignment);
        // Returns the new item's index, which is its position in insertion order.
        return base.InnerList.Add(effect);
    }

    internal IList InnerItems
    {
        get { return base.InnerList; }
    }

    public int Add(Alignment4 alignment, string name)
    {
        ShapeEffect effect = new ShapeEffect(this.data, this);
        effect.SetAlignment(alignment);
        effect.SetName(name);
        return base.InnerList.Add(effect);
    }

    public ArrayList GetSortedItems()
    {
        ArrayList items = new ArrayList();
        items.AddRange(base.InnerList);
        items.Sort(new ItemComparer());
        return items;
    }
}
