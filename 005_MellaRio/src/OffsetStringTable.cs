/*
 * Maps a fixed list of names to consecutive integers starting at an offset and back again, using a
 * hashtable built once in the constructor.
 */
using System;
using System.Collections;

internal class OffsetStringTable
{
	private int offset;

	internal string[] names;

	private Hashtable indexByName;

	public OffsetStringTable(params string[] names)
		: this(0, names)
	{
	}

	public OffsetStringTable(int offset, params string[] names)
	{
		this.offset = offset;
		this.names = names;
		indexByName = new Hashtable(names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			// A duplicate name makes Add throw; with offset 10, names "a","b" map to 10 and 11.
			indexByName.Add(names[i], i + offset);
		}
	}

	public int this[string name]
	{
		get
		{
			// An unknown name yields null, so the unboxing cast throws.
			return (int)indexByName[name];
		}
	}

	public string this[int index]
	{
		get
		{
			return names[index - offset];
		}
	}

	public int FirstIndex
	{
		get
		{
			return offset;
		}
	}

	public int LastIndex
	{
		get
		{
			// With no names this is offset minus one, below FirstIndex.
			return offset + names.Length - 1;
		}
	}

	public bool ContainsName(string name)
	{
		return indexByName.Contains(name);
	}
}
