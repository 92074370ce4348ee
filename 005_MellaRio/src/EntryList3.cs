/*
 * A list of FormatEntry items whose AddItem appends through the base Add and keeps duplicates.
 */
using System.Collections.Generic;

internal class EntryList3 : List<FormatEntry>
{
	public EntryList3()
	{
	}
	
	public void AddItem(FormatEntry item)
	{
		Add(item);
	}
}
