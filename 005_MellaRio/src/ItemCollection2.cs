/*
 * Holds ShapeStyle2 items in insertion order; AddNew creates each item bound to this collection,
 * and ApplyToAll passes one RenderContext to atkj on every item, always with false.
 */
using System.Collections;

internal class ItemCollection2 : CollectionBase
{
	private object owner;

	internal ItemCollection2(object owner)
	{
		this.owner = owner;
	}

	public ShapeStyle2 this[int index]
	{
		get
		{
			return (ShapeStyle2)base.InnerList[index];
		}
	}

	public int AddItem(ShapeStyle2 item)
	{
		return base.InnerList.Add(item);
	}

	public ShapeStyle2 AddNew(BorderKind kind)
	{
		ShapeStyle2 item = new ShapeStyle2(this, kind);
		base.InnerList.Add(item);
		return item;
	}

	public void ApplyToAll(RenderContext context)
	{
		foreach (ShapeStyle2 item in base.InnerList)
		{
			item.atkj(context, false);
		}
	}
}
