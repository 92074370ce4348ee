/// <summary>
/// Print scaling choices. Custom sits at int.MaxValue, away from the presets.
/// </summary>
internal enum PrintScale
{
	Default,
	FitWidth,
	FitHeight,
	FitPage,
	Percent50,
	Percent75,
	Percent150,
	Percent200,
	Custom = 2147483647
}
