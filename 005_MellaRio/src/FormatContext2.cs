/// <summary>
/// The settings of one formatting call of the number-format sections (the FormatContext2 version): the
/// text a section writes for a value it can't show (a negative date), the locale the call asks for (0: the
/// format's own), and the text an empty value gets.
/// </summary>
internal class FormatContext2
{
	private string overflowText = "#";

	private int localeId;

	private string emptyText = string.Empty;

	internal string GetOverflowText()
	{
		return overflowText;
	}

	internal int GetLocaleId()
	{
		return localeId;
	}

	internal string GetEmptyText()
	{
		return emptyText;
	}
}
