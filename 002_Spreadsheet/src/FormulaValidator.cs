/// <summary>
/// Text counts as a formula only if '=' starts it and more characters follow.
/// </summary>
internal class FormulaValidator
{
	internal static bool IsFormula(string text)
	{
		if (text == null)
		{
			return false;
		}
		if (text.Length <= 1)
		{
			return false;
		}
		return text[0] == '=';
	}
}
