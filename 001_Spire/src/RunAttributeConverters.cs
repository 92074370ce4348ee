// The converters of a text run's underline (u), strike (strike) and caps (cap) attributes between their DrawingML
// values and the enums: written from their one caller, XmlPropertySerializer (Convert both ways). The values are the
// schema's (ST_TextUnderlineType, ST_TextStrikeType, ST_TextCapsType); a value not in the list reads as UnDefined.
using Spire.Presentation;

internal static class UnderlineConverter
{
    private static readonly string[] Names = { "none", "dash", "dotDash", "dotDotDash", "dotted", "dbl", "wavyDbl", "heavy",
        "dashHeavy", "dotDashHeavy", "dotDotDashHeavy", "dottedHeavy", "dashLongHeavy", "wavyHeavy", "dashLong", "sng", "wavy", "words" };

    internal static TextUnderlineType Convert(string value)
    {
        int index = System.Array.IndexOf(Names, value);
        return index < 0 ? TextUnderlineType.UnDefined : (TextUnderlineType)index;
    }

    internal static string Convert(TextUnderlineType value)
    {
        return RunAttributeNames.Name(Names, (int)value);
    }
}

internal static class StrikeConverter
{
    private static readonly string[] Names = { "noStrike", "sngStrike", "dblStrike" };

    internal static TextStrikethroughType Convert(string value)
    {
        int index = System.Array.IndexOf(Names, value);
        return index < 0 ? TextStrikethroughType.UnDefined : (TextStrikethroughType)index;
    }

    internal static string Convert(TextStrikethroughType value)
    {
        return RunAttributeNames.Name(Names, (int)value);
    }
}

internal static class CapConverter
{
    private static readonly string[] Names = { "none", "small", "all" };

    internal static TextCapType Convert(string value)
    {
        int index = System.Array.IndexOf(Names, value);
        return index < 0 ? TextCapType.UnDefined : (TextCapType)index;
    }

    internal static string Convert(TextCapType value)
    {
        return RunAttributeNames.Name(Names, (int)value);
    }
}

internal static class RunAttributeNames
{
    // An UnDefined value has no schema name: it is written as the first (none).
    internal static string Name(string[] names, int index)
    {
        return index >= 0 && index < names.Length ? names[index] : names[0];
    }
}
