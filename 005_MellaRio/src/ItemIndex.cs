/// <summary>
/// Holds a ColorKind context with an integer index; the empty constructor leaves both at defaults.
/// </summary>
internal class ItemIndex
{
	internal ColorKind context;

	internal int index;

	internal ItemIndex(ColorKind context, int index)
	{
		this.context = context;
		this.index = index;
	}

	internal ItemIndex()
	{
	}
}
