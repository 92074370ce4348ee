/*
 * Maps names to consecutive indices starting at startIndex, with lookups in both directions.
 * Duplicate names make Hashtable.Add throw. IndexOf throws for an unknown name because the null
 * lookup result is unboxed.
 */
using System;
using System.Collections;

internal partial class NameTable
{
	private int baseIndex;

	internal string[] Names;

	private Hashtable indexByName;

	public NameTable(params string[] names)
		: this(0, names)
	{
	}

	public NameTable(int startIndex, params string[] names)
	{
		baseIndex = startIndex;
		Names = names;
		indexByName = new Hashtable(names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			indexByName.Add(names[i], i + startIndex);
		}
	}

	public int IndexOf(string name)
	{
		return (int)indexByName[name];
	}

	public string NameAt(int index)
	{
		return Names[index - baseIndex];
	}

	public int GetBaseIndex()
	{
		return baseIndex;
	}

	public int GetLastIndex()
	{
		// An empty table returns baseIndex − 1.
		return baseIndex + Names.Length - 1;
	}

	public bool Contains(string name)
	{
		return indexByName.Contains(name);
	}
}
