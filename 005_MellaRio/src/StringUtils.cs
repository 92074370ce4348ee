/// <summary>
/// Null-safe string checks, removal of the XML declaration, and parsing of boolean text.
/// </summary>
internal class StringUtils
{
	internal static string NullToEmpty(string text)
	{
		if (text != null)
		{
			return text;
		}
		return "";
	}

	internal static bool IsNullOrEmptyText(string text)
	{
		// Only null and "" count as empty, so whitespace returns false.
		if (text != null && !("" == text))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drops the declaration plus one following character when that character is a line break.
	/// </summary>
	internal static string StripXmlHeader(string text)
	{
		int index = text.IndexOf("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
		if (index != -1)
		{
			text = text.Remove(index, "<?xml version=\"1.0\" encoding=\"utf-8\"?>".Length);
			if (index < text.Length && (text[index] == '\r' || text[index] == '\n'))
			{
				text = text.Remove(index, 1);
			}
		}
		// Every CRLF pair is removed, but a lone '\n' or '\r' is kept.
		text = text.Replace("\r\n", "");
		return text;
	}

	internal static bool ParseBoolean(string text)
	{
		// Matching is case-sensitive with five accepted spellings, so "TRUE" or "yes" gives false.
		if (!(text == "true") && !(text == "True") && !(text == "1") && !(text == "t") && !(text == "on"))
		{
			return false;
		}
		return true;
	}
}
