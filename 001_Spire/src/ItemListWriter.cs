/// <summary>
/// Writes each item through ValueWriter.ᜀ into a new handle from the source that getter returns;
/// getter is never called for a null or empty array.
/// </summary>
internal class ItemListWriter
{
	public static void WriteItems(ItemSource.ElementGetter getter, ItemValue[] items, sprᲂ context)
	{
		if (items == null)
		{
			return;
		}
		if (items.Length == 0)
		{
			return;
		}
		ItemSource source = getter();
		for (int i = 0; i < items.Length; i++)
		{
			ItemValue item = items[i];
			ItemHandle handle = source.ᜅ().Invoke();
			ValueWriter.ᜀ(handle, item, context);
		}
	}
}
