/*
 * Converts ConvertResult and ConvertState values to and from strings that are fetched from
 * RecordTableEnumerator.b on each call. The parse methods compare the input against those strings
 * in order and default to None. The format methods return a string for every enum value.
 */
using System.Data.SqlTypes;

internal partial class CodeConverter {
    internal static ConvertResult ParseResult(string value) {
        string text = default;

        // A null input returns None without calling b.
        if ((text = value) == null) {
            return ConvertResult.None;
        }

        // The checks run in order, so text equal to both candidates yields First.
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
            return ConvertResult.First;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
            return ConvertResult.Second;
        }

        // Text that matches neither candidate maps to None, the same as null.
        return ConvertResult.None;
    }

    internal static string FormatResult(ConvertResult value) {
        switch (value) {
        case ConvertResult.None:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case ConvertResult.First:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case ConvertResult.Second:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        }

        // Reached for values outside the named members, such as a cast integer, so out-of-range
        // values still get a string.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }

    internal static ConvertState ParseState(string value) {
        string text = default;

        // Follows the same null, order and fallback rules as ParseResult.
        if ((text = value) == null) {
            return ConvertState.None;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
            return ConvertState.First;
        }

        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
            return ConvertState.Second;
        }

        return ConvertState.None;
    }

    internal static string FormatState(ConvertState value) {
        switch (value) {
        case ConvertState.None:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        case ConvertState.First:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        case ConvertState.Second:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }

        // Covers unnamed values, as in FormatResult.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    }
}
