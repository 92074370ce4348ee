/// <summary>
/// Text counts as a formula only when it is non-null, at least two characters long and starts with
/// '='; a lone "=" fails.
/// </summary>
class FormulaValidator
{
    internal static bool IsFormula(string text)
    {
        if (null == text)
        {
            return false;
        }
        if (text.Length < 2)
        {
            return false;
        }
        if (text[0] != '=')
        {
            return false;
        }
        return true;
    }
}
