/// <summary>
/// Three values starting at 1950, so they run 1950 through 1952.
/// </summary>
internal enum Level
{
	Rank1950 = 1950,
	Rank1951,
	Rank1952
}
