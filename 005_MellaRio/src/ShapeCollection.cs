/*
 * Keeps an ordered list of ShapeStyle items and draws them by calling autb(context, false) on each
 * in insertion order; AddNew builds each new style from this collection and the template before
 * appending it.
 */
using System.Collections;

internal class ShapeCollection : CollectionBase
{
    private object owner;

    internal ShapeCollection(object owner)
    {
        this.owner = owner;
    }

    public void Draw(RenderContext2 context)
    {
        foreach (ShapeStyle e in base.InnerList)
        {
            e.autb(context, false);
        }
    }

    public int Add(ShapeStyle style)
    {
        return base.InnerList.Add(style);
    }

    public ShapeStyle AddNew(ShapeTemplate template)
    {
        ShapeStyle item = new ShapeStyle(this, template);
        base.InnerList.Add(item);
        return item;
    }

    public ShapeStyle this[int index]
    {
        get
        {
            return (ShapeStyle) base.InnerList[index];
        }
    }
}
