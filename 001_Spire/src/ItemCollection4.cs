/*
 * Keeps BackgroundStyle entries in the inner list, tied to the PrintLayout owner and ChartSeries2
 * source given at construction. Each AddItem builds an entry from the owner and this collection,
 * passes it the arguments, appends it and returns its index.
 */
using System.Collections;
using System.Reflection;

#pragma warning disable
[DefaultMember("Item")]
internal class ItemCollection4 : CollectionBase, IItemCollection
{
	private ChartSeries2 source;
	private PrintLayout owner;

	internal ItemCollection4(PrintLayout owner, ChartSeries2 source)
	{
		this.owner = owner;
		this.source = source;
	}

	internal PrintLayout Owner()
	{
		return owner;
	}

	public ChartSeries2 Source()
	{
		return this.source;
	}

	public BaseEffect Parent()
	{
		return this.source;
	}

	/// <summary>
	/// Reads InnerList directly, so an index outside 0 to Count minus 1 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Element2 GetItem(int index)
	{
		return (BackgroundStyle)InnerList[index];
	}

	internal BackgroundStyle GetEntry(int index)
	{
		return (BackgroundStyle)InnerList[index];
	}

	public int AddItem(Alignment4 alignment)
	{
		BackgroundStyle style = new BackgroundStyle(owner, this);
		style.__n5feceb66ffc86f38d952786c(alignment);
		return base.InnerList.Add(style);
	}

	/// <summary>
	/// Applies the alignment before the text, then appends.
	/// </summary>
	public int AddItem(Alignment4 alignment, string text)
	{
		BackgroundStyle style = new BackgroundStyle(owner, this);
		style.__n5feceb66ffc86f38d952786c(alignment);
		style.__n5feceb66ffc86f38d952786c(text);
		return base.InnerList.Add(style);
	}
}
