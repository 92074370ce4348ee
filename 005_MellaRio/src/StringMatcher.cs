/// <summary>
/// Wraps string.Compare for culture-sensitive region and case-insensitive whole-string equality
/// tests.
/// </summary>
internal static class StringMatcher
{
	public static bool RegionEquals(string s1, int i1, string s2, int i2, int i3)
	{
		return string.Compare(s1, i1, s2, i2, i3) == 0;
	}

	public static bool EqualsIgnoreCase(string s1, string s2)
	{
		return string.Compare(s1, s2, true) == 0;
	}
}
