/*
 * A list of KeyedEntry objects with no behavior beyond List<KeyedEntry>.
 */
using System.Collections.Generic;

internal class KeyedEntryList : List<KeyedEntry>
{
	public KeyedEntryList()
	{
	}
}
