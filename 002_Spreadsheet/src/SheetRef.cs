/*
 * Pairs a sheet name with an index, which is 1 when only the name is given.
 */
using System;

internal class SheetRef
{
	public int Index = 1;
	public string Name = string.Empty;

	public SheetRef(string name)
	{
		this.Name = name;
		this.Index = 1;
	}

	public SheetRef(string name, int index)
	{
		this.Name = name;
		this.Index = index;
	}
}
