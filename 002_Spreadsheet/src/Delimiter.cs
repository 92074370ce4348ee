/// <summary>
/// The marks a formula tree is printed with: a node's children stand in parentheses after it, and
/// each level of the indented form is one space deeper.
/// </summary>
internal static class Delimiter
{
    internal const string SpaceDelimiter = " ";

    internal static string OpenBraces()
    {
        return " (";
    }

    internal static string CloseBrace()
    {
        return " )";
    }
}
