/// <summary>
/// Four priority levels whose numeric order follows rank, from Lowest (0) to Highest (3).
/// </summary>
internal enum Priority
{
	Lowest = 0,
	Low = 1,
	High = 2,
	Highest = 3
}
