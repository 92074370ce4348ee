/*
 * Shape collection with a read-only Count, index access through ShapeAt, lookup by ChartKind,
 * removal by index, and two IObjectList2 links.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface IShapeCollection
{
	[System.Runtime.CompilerServices.SpecialName]
	IObjectList2 Presentation();

	[System.Runtime.CompilerServices.SpecialName]
	IObjectList2 ParentPresentation();

	int Count
	{
		get;
	}

	[System.Runtime.CompilerServices.SpecialName]
	IShape2 ShapeAt(int index);

	IShape2 GetShapesByKind(ChartKind kind);

	void RemoveAt(int index);
}
