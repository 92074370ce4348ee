/*
 * Adds the item's own ItemKind to IItemDescriptor's per-index LookupItem.
 */
using System.Runtime.CompilerServices;

internal interface IKindedItemDescriptor : IItemDescriptor
{
	[SpecialName]
	ItemKind GetKind();
}
