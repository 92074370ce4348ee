/// <summary>
/// Wraps string.Compare to return booleans, either for a culture-sensitive comparison of substring
/// ranges or for whole strings ignoring case.
/// </summary>
internal class StringCompareHelper
{
    private StringCompareHelper()
    {
    }

    public static bool EqualsRange(string strA, int indexA, string strB, int indexB, int length)
    {
        return string.Compare(strA, indexA, strB, indexB, length) == 0;
    }

    public static bool EqualsIgnoreCase(string strA, string strB)
    {
        return string.Compare(strA, strB, true) == 0;
    }
}
