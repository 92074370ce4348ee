/// <summary>
/// Holds active and visible flags, both true when created and copyable from another instance.
/// </summary>
internal class ViewState
{
	#region Fields

	public bool IsActive;

	public bool IsVisible;

	#endregion

	internal ViewState()
	{
		IsVisible = true;
		IsActive = true;
	}

	internal void CopyStateFrom(ViewState source)
	{
		IsVisible = source.IsVisible;
		IsActive = source.IsActive;
	}
}
