/*
 * Holds one ArrayList reference, read and replaced through the overloaded Items pair.
 */
using System.Collections;

internal class ItemBuffer
{
	private ArrayList items;

	internal ArrayList Items()
	{
		return items;
	}

	internal void Items(ArrayList value)
	{
		items = value;
	}
}
