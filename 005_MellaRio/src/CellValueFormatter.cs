/// <summary>
/// Formats one value through the given engine, passing an empty format string on as null.
/// </summary>
internal struct CellValueFormatter
{
    internal static string Format(FormatEngine engine, object value, string format)
    {
        if (format == "")
        {
            format = null;
        }
        CellData data = engine.ᜀ(format, value, false);
        return data.ᜀ(0, true);
    }
}
