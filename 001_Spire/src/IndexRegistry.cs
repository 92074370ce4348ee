/// <summary>
/// Maps keys to the one-based indices of the entries created for them.
/// </summary>
internal class IndexRegistry
{
	/// <summary>
	/// Key to index map.
	/// </summary>
	private global::System.Collections.Hashtable indexMap = new global::System.Collections.Hashtable();
	/// <summary>
	/// Created entries in index order.
	/// </summary>
	private global::System.Collections.ArrayList entries = new global::System.Collections.ArrayList();
	/// <summary>
	/// Gets the index of the key, creating a new entry when the key is unknown.
	/// </summary>
	/// <param name="part">The part that creates the entry.</param>
	/// <param name="key">The key.</param>
	/// <param name="data">The entry data.</param>
	/// <param name="value1">The first entry value.</param>
	/// <param name="value2">The second entry value.</param>
	/// <param name="value3">The third entry value.</param>
	/// <param name="entry">The found or created entry.</param>
	/// <returns>The index.</returns>
	public int GetOrAdd(sprᶹ part, object key, byte[] data, string value1, string value2, string value3, out ky entry)
	{
	object existing = indexMap[key];
	if (existing != null)
	{
	int index = (int)existing;
	entry = (ky)entries[index - 1];
	return index;
	}
	entry = part.ᜀ(entries.Count + 1, data, value1, value2, value3);
	entries.Add(entry);
	indexMap[key] = entries.Count;
	return entries.Count;
	}
	/// <summary>
	/// Gets the index of the key.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <returns>The index, or -1 when the key is unknown.</returns>
	public int IndexOf(object key)
	{
	if (indexMap[key] != null)
	{
	return (int)indexMap[key];
	}
	return -1;
	}
}
