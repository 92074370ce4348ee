/*
 * An indexed list of IListItem entries. Append takes one object and returns an IListItem, while
 * AddRange takes several objects and returns nothing.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal interface IObjectList2
{
	[SpecialName]
	IListItem get_Item(int index);

	int Count { get; }

	IListItem Append(object objectId);

	void AddRange(params object[] objectIds);
}
