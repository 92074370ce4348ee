/// <summary>
/// Flag node that cannot be removed and keeps its enabled state in a plain field rather than in the
/// property store that the other element types use.
/// </summary>
internal class FlagElement : NodeScope
{
	private bool enabled;

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind Kind()
	{
		return ElementKind.Flag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsRemovable()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Enabled()
	{
		return enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool value)
	{
		enabled = value;
	}
}
