/// <summary>
/// Treats null and empty strings as blank, but whitespace as not blank.
/// </summary>
internal class TextHelper
{
	public static bool IsBlank(string text)
	{
		if (text == null)
		{
			return true;
		}
		else
		{
			return(text.Length == 0);	
		}
	}
}
