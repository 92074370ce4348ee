/// <summary>
/// Leaf node that reports itself as neither removable nor hidden; it overrides only those two
/// checks and its kind.
/// </summary>
internal class LeafElement : NodeScope
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Leaf;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsRemovable()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}
}
