/*
 * Members for reading and trimming a list: first, last, count, typed value, removal by index.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface IEntryList
{
	EntryItem FirstEntry();

	EntryItem LastEntry();

	int Count { get; }

	EntryValue GetEntryValue(CellType type);

	void RemoveAt(int index);
}
