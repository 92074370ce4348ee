/// <summary>
/// Retry levels from 0 to 9 with no member for 2, so a cast value of 2 has no name.
/// </summary>
internal enum RetryLevel
{
	Level0 = 0,
	Level1 = 1,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	Level6 = 6,
	Level7 = 7,
	Level8 = 8,
	Level9 = 9
}
