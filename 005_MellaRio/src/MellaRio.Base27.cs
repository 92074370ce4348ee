/*
 * Lookup giving the owning IShape2, IAxisOptions by index, and int positions found by a
 * MessageKind2 kind, optionally together with a name.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface IShapeLookup
{
	[System.Runtime.CompilerServices.SpecialName]
	IShape2 Shapes();

	[System.Runtime.CompilerServices.SpecialName]
	IAxisOptions AxisAt(int index);

	int IndexOfKind(MessageKind2 kind);

	int IndexOfName(MessageKind2 kind, string name);
}
