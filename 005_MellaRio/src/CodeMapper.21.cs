internal partial class CodeMapper
{
    /// <summary>
    /// Compares text with strings from RecordTableEnumerator.b using string ==, which is ordinal
    /// and case-sensitive, so different casing or extra spaces fall through to None; the checks run
    /// in order and the first match wins.
    /// </summary>
    internal static ValidationStatus ParseStatus(string text)
    {
        // Null is handled before any comparison and gives the same None result as unrecognized
        // text.
        if (text == null)
        {
            return ValidationStatus.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            return ValidationStatus.Valid;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            return ValidationStatus.Invalid;
        }
        return ValidationStatus.None;
    }

    /// <summary>
    /// Maps a status to display text from RecordTableEnumerator.b; None and any value cast from an
    /// undefined number take the default branch.
    /// </summary>
    internal static string DescribeStatus(ValidationStatus status)
    {
        switch (status)
        {
            case ValidationStatus.Valid:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            case ValidationStatus.Invalid:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        }
    }

    /// <summary>
    /// Same ordinal, first-match scheme as ParseStatus; null and unmatched text both give Default.
    /// </summary>
    internal static ValidationMode ParseMode2(string text)
    {
        if (text == null)
        {
            return ValidationMode.Default;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return ValidationMode.Lax;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return ValidationMode.Strict;
        }
        return ValidationMode.Default;
    }

    /// <summary>
    /// Modes other than Lax or Strict, including undefined cast values, take the default branch.
    /// </summary>
    internal static string DescribeMode(ValidationMode mode)
    {
        switch (mode)
        {
            case ValidationMode.Lax:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case ValidationMode.Strict:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }
    }
}
