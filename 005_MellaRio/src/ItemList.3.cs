/*
 * Wraps an untyped ArrayList of items, created empty on construction.
 */
using System.Collections;

internal partial class ItemList
{
	public ArrayList Items;

	internal ItemList()
	{
		Items = new ArrayList();
	}
}
