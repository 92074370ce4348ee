internal partial class CodeMapper
{
    /// <summary>
    /// Maps a text value to a CellType by comparing it, in order, against five strings, each
    /// fetched from RecordTableEnumerator.b with key 14, and returning on the first one that is
    /// equal. The comparison uses string ==, so it is ordinal and case-sensitive, with no trimming
    /// or case folding.
    /// </summary>
    internal static CellType ParseValueKind3(string value)
    {
        int key = 14;
        // A null value skips every comparison and reaches the throw below, so null is rejected in
        // the same way as unrecognised text.
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return CellType.String;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return CellType.Boolean;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return CellType.Formula;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return CellType.Error;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return CellType.Number;
            }
        }
        // Reached for null or for any text that matches none of the five candidates; the message
        // comes from the same b call with the same key.
        throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Turns an Alignment4 into its text form, with one string per named member, all fetched with
    /// key 12. ParseAlignment does the reverse lookup with its own key, 1.
    /// </summary>
    internal static string FormatAlignment(Alignment4 value)
    {
        int key = 12;
        switch (value)
        {
            case Alignment4.Left:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case Alignment4.Center:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case Alignment4.Right:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case Alignment4.Justify:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            // Any value outside the four listed members, such as an integer cast to Alignment4,
            // throws FormulaException with InvalidValue instead of returning a default.
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Reverse of FormatAlignment: tries the four candidates in the order Left, Center, Right,
    /// Justify and returns the first equal one; null or unmatched text throws.
    /// </summary>
    internal static Alignment4 ParseAlignment(string value)
    {
        int key = 1;
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment4.Left;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment4.Center;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment4.Right;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment4.Justify;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Text form of BorderStyle6 for its four members None, Thin, Medium and Thick, fetched with
    /// key 0, while ParseBorderStyle3 fetches its candidates with key 1.
    /// </summary>
    internal static string FormatBorderStyle(BorderStyle6 value)
    {
        int key = 0;
        switch (value)
        {
            case BorderStyle6.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case BorderStyle6.Thin:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case BorderStyle6.Medium:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case BorderStyle6.Thick:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            // Any BorderStyle6 value other than the four listed throws FormulaException with
            // InvalidValue.
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Reverse lookup for BorderStyle6 by ordinal equality in the order None, Thin, Medium, Thick;
    /// null or unmatched input throws FormulaException with InvalidValue.
    /// </summary>
    internal static BorderStyle6 ParseBorderStyle3(string value)
    {
        int key = 1;
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return BorderStyle6.None;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return BorderStyle6.Thin;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return BorderStyle6.Medium;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return BorderStyle6.Thick;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Produces text only for Alignment2.Near and Alignment2.Center; every other Alignment2 value,
    /// Far included, goes to the default branch and throws.
    /// </summary>
    internal static string FormatPattern(Alignment2 value)
    {
        int key = 16;
        switch (value)
        {
            case Alignment2.Near:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case Alignment2.Center:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Accepts three candidate strings and maps them to Near, Center and Far in that order; null or
    /// any other text throws.
    /// </summary>
    internal static Alignment2 ParsePattern(string value)
    {
        int key = 13;
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment2.Near;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment2.Center;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return Alignment2.Far;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Text form of ColorMode for Automatic, Indexed and Rgb, fetched with key 2; any other value
    /// throws. FormatOrientationLabel maps the same three members with key 8 but never throws.
    /// </summary>
    internal static string FormatOrientation(ColorMode value)
    {
        int key = 2;
        switch (value)
        {
            case ColorMode.Automatic:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ColorMode.Indexed:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ColorMode.Rgb:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Strict reverse lookup for ColorMode: unlike ParseOrientationCode, null or unmatched input
    /// raises FormulaException instead of falling back to a default.
    /// </summary>
    internal static ColorMode ParseOrientation(string value)
    {
        int key = 11;
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Automatic;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Indexed;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Rgb;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Lenient counterpart of FormatOrientation: unlisted ColorMode values get a fallback string
    /// from the default branch instead of an exception, so callers always receive text back.
    /// </summary>
    internal static string FormatOrientationLabel(ColorMode value)
    {
        int key = 8;
        switch (value)
        {
            case ColorMode.Automatic:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ColorMode.Indexed:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ColorMode.Rgb:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Lenient reverse lookup: compares the input against three candidates fetched with key 10 and
    /// returns the matching ColorMode.
    /// </summary>
    internal static ColorMode ParseOrientationCode(string value)
    {
        int key = 10;
        if (value != null)
        {
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Automatic;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Indexed;
            }
            if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                return ColorMode.Rgb;
            }
        }
        // Null and unmatched text both fall through to Automatic, so this method never throws. A
        // caller cannot tell a recognised Automatic value from a failed match.
        return ColorMode.Automatic;
    }

    /// <summary>
    /// Text form of UnderlineKind for its four members, fetched with key 10; unlisted values throw
    /// FormulaException with InvalidValue.
    /// </summary>
    internal static string FormatTrend(UnderlineKind value)
    {
        int key = 10;
        switch (value)
        {
            case UnderlineKind.Hairline:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case UnderlineKind.Thin:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case UnderlineKind.Medium:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case UnderlineKind.Thick:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Classifies the value numerically rather than by text comparison. It parses the value as an
    /// integer with ParseInvariantInt and compares it against three ascending thresholds using
    /// strict less-than. The checks run from the smallest bound upward, so each bound acts only as
    /// an upper limit for its kind.
    /// </summary>
    internal static UnderlineKind ParseTrend(string value)
    {
        int width = ParseInvariantInt(value);
        // Example: 3175 gives Hairline, 3176 gives Thin, 12700 gives Thin, 12701 gives Medium,
        // 25400 gives Medium, and 25401 or more gives Thick. Zero and negative widths give
        // Hairline.
        if (width < 3176)
        {
            return UnderlineKind.Hairline;
        }
        if (width < 12701)
        {
            return UnderlineKind.Thin;
        }
        if (width < 25401)
        {
            return UnderlineKind.Medium;
        }
        // Nothing in this method after the parse throws, so every integer that ParseInvariantInt
        // returns maps to one of the four kinds.
        return UnderlineKind.Thick;
    }

    /// <summary>
    /// Text form of a TokenKind chart type, fetched with key 19. It has nineteen case labels across
    /// seventeen return statements, because two pairs of labels share a return.
    /// </summary>
    internal static string FormatChartType(TokenKind value)
    {
        int key = 19;
        switch (value)
        {
            case TokenKind.Area:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            // Bar and Column fall through to one shared return, so both get the text of that
            // single b call; Bar3D and Column3D below share a return in the same way.
            case TokenKind.Bar:
            case TokenKind.Column:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Bar3D:
            case TokenKind.Column3D:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Line:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Line3D:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Pie:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Pie3D:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Doughnut:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Scatter:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Radar:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Bubble:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Stock:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Surface:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Surface3D:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Area3D:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.OfPie:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TokenKind.Cone:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            // Any TokenKind not listed above, including integers cast to TokenKind, throws
            // FormulaException with InvalidValue.
            default:
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
    }
}
