/// <summary>
/// Print scaling modes: none, fit to page, or a custom scale.
/// </summary>
internal enum PrintScaling
{
	None,
	FitToPage,
	Custom
}
