/*
 * Maps a fixed list of names to consecutive integers starting at a base index and back, e.g. base
 * 5 with names "a","b" gives IndexOf("b") = 6, NameAt(6) = "b" and LastIndex = 6.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class IndexedNames
{
	private int baseIndex;

	internal string[] names;

	private Hashtable indices;

	public IndexedNames(params string[] items)
		: this(0, items)
	{
	}

	public IndexedNames(int startIndex, params string[] items)
	{
		baseIndex = startIndex;
		names = items;
		// Hashtable.Add throws ArgumentException on a duplicate name, so every name must be
		// distinct.
		indices = new Hashtable(items.Length);
		for (int i = 0; i < items.Length; i++)
		{
			indices.Add(items[i], i + startIndex);
		}
	}

	public int IndexOf(string name)
	{
		// An unknown name makes the indexer return null, and unboxing that to int throws.
		return (int)indices[name];
	}

	public string NameAt(int index)
	{
		return names[index - baseIndex];
	}

	public int BaseIndex
	{
		get
		{
			return baseIndex;
		}
	}

	public int LastIndex
	{
		get
		{
			return baseIndex + names.Length - 1;
		}
	}

	public bool ContainsName(string name)
	{
		return indices.Contains(name);
	}
}
