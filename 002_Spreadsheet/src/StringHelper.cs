/// <summary>
/// Reports true for a null string or one of zero length, otherwise false.
/// </summary>
internal class StringHelper
{
	public static bool IsNullOrEmpty(string value)
	{
		if (value == null)
		{
			return true;
		}
		if (value.Length == 0)
		{
			return true;
		}
		return false;
	}
}
