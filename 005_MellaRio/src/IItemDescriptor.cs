/*
 * Gives an item's name, active state and rank, and an ItemKind per index.
 */
using System.Runtime.CompilerServices;

internal interface IItemDescriptor
{
	[SpecialName]
	string GetName();

	[SpecialName]
	bool GetIsActive();

	[SpecialName]
	int GetRank();

	ItemKind LookupItem(int index);
}
