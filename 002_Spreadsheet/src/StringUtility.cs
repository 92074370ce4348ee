/// <summary>
/// Returns true for a null or zero-length string, otherwise false.
/// </summary>
internal class StringUtility
{
	public static bool IsNullOrEmpty(string value)
	{
		if (value != null)
		{
			return value.Length == 0;
		}
		return true;
	}
}
