/*
 * Converts between style enum values and their text forms: LoadMode, BorderStyle2, FillPattern3,
 * HorizontalAlignment2, ValueKind2, FormatCode and BitFormat. Every text form comes from
 * RecordTableEnumerator.b, called with an empty string and a key that is fixed for each method.
 * Parse methods compare the input against those strings and return the first match or a fixed
 * default. All parse methods except ParseFlagValue and ParseColorIndex lowercase the input first.
 * Format methods switch on the enum value and return one b result per case, with a default branch
 * for unlisted values. ParseBorderStyle alone uses a dictionary, built on its first call and
 * cached in the static LookupTables.bcul.
 */
using Spire.License;
using LanvoDex;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HeaderFooter;
using MellaRio.Core.Spreadsheet.Page;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.WriteExcel;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class StyleConverter
{
    /// <summary>
    /// Picks the text for a LoadMode with a switch; every branch, including the default for values
    /// outside the three listed, returns the result of b called with key 6.
    /// </summary>
    internal static string FormatLoadMode(LoadMode value)
    {
        int key = 6;
        switch (value)
        {
            case LoadMode.DocumentPath:
                return RecordTableEnumerator.b("", key);
            case LoadMode.StartupPath:
                return RecordTableEnumerator.b("", key);
            case LoadMode.ExecutablePath:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static LoadMode ParseLoadMode(string text)
    {
        int key = 17;
        // Lowercasing before comparing makes the match case-insensitive, so mixed-case input
        // compares equal to the same word in lowercase.
        string lowered = text.ToLower();
        if (lowered == null)
        {
            return LoadMode.DocumentPath;
        }
        // Branches are tested top to bottom and the first equal string wins, so their order
        // decides the result whenever two b results are equal; no match falls back to
        // DocumentPath.
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return LoadMode.DocumentPath;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return LoadMode.StartupPath;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return LoadMode.ExecutablePath;
        }
        return LoadMode.DocumentPath;
    }

    internal static BorderStyle2 ParseBorderStyle(string text)
    {
        int key = 8;
        string lowered = text.ToLower();
        if (lowered == null)
        {
            return BorderStyle2.None;
        }
        // The lookup is built only once: the first call fills it and stores it in the static
        // LookupTables.bcul, and later calls go straight to TryGetValue while it stays set.
        if (LookupTables.bcul == null)
        {
            // Capacity 8 matches the eight entries added below; Dictionary.Add throws
            // ArgumentException on a repeated key, so the eight strings from b must all differ.
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            // The int stored with each string is only an index for the switch below, not a
            // BorderStyle2 value; for example, the entry added with 3 yields Thin and the one
            // added with 6 yields None.
            table.Add(RecordTableEnumerator.b("", key), 0);
            table.Add(RecordTableEnumerator.b("", key), 1);
            table.Add(RecordTableEnumerator.b("", key), 2);
            table.Add(RecordTableEnumerator.b("", key), 3);
            table.Add(RecordTableEnumerator.b("", key), 4);
            table.Add(RecordTableEnumerator.b("", key), 5);
            table.Add(RecordTableEnumerator.b("", key), 6);
            table.Add(RecordTableEnumerator.b("", key), 7);
            LookupTables.bcul = table;
        }
        int index;
        // Text absent from the table returns None without reaching the switch.
        if (!LookupTables.bcul.TryGetValue(lowered, out index))
        {
            return BorderStyle2.None;
        }
        // The default branch is reached only if a stored index lies outside 0 to 7, and the eight
        // entries above store none outside that range.
        switch (index)
        {
            case 0:
                return BorderStyle2.Medium;
            case 1:
                return BorderStyle2.Dashed;
            case 2:
                return BorderStyle2.Double;
            case 3:
                return BorderStyle2.Thin;
            case 4:
                return BorderStyle2.Thick;
            case 5:
                return BorderStyle2.Hair;
            case 6:
                return BorderStyle2.None;
            case 7:
                return BorderStyle2.Dotted;
            default:
                return BorderStyle2.None;
        }
    }

    /// <summary>
    /// Has one case, each calling b with key 0, for each of the eight styles ParseBorderStyle can
    /// return; the default branch handles any other BorderStyle2 value.
    /// </summary>
    internal static string FormatBorderStyle(BorderStyle2 value)
    {
        int key = 0;
        switch (value)
        {
            case BorderStyle2.None:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Thin:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Medium:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Dashed:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Dotted:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Thick:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Double:
                return RecordTableEnumerator.b("", key);
            case BorderStyle2.Hair:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static FillPattern3 ParseFillPattern(string text)
    {
        int key = 14;
        // Uses the same ordered, lowercased matching as ParseLoadMode, with key 14; text matching
        // none of the four strings returns Pattern.
        string lowered = text.ToLower();
        if (lowered == null)
        {
            return FillPattern3.Pattern;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return FillPattern3.None;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return FillPattern3.Solid;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return FillPattern3.Gradient;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return FillPattern3.Picture;
        }
        return FillPattern3.Pattern;
    }

    internal static string FormatFillPattern(FillPattern3 value)
    {
        int key = 1;
        switch (value)
        {
            case FillPattern3.None:
                return RecordTableEnumerator.b("", key);
            case FillPattern3.Solid:
                return RecordTableEnumerator.b("", key);
            case FillPattern3.Gradient:
                return RecordTableEnumerator.b("", key);
            case FillPattern3.Picture:
                return RecordTableEnumerator.b("", key);
            // Pattern has no case of its own and shares the default branch with any unlisted
            // FillPattern3 value.
            case FillPattern3.Pattern:
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static HorizontalAlignment2 ParseHorizontalAlignment(string text)
    {
        int key = 19;
        // Uses key 19, the same key FormatHorizontalAlignment passes to b; text matching none of
        // the three strings returns General.
        string lowered = text.ToLower();
        if (lowered == null)
        {
            return HorizontalAlignment2.General;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return HorizontalAlignment2.Left;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return HorizontalAlignment2.Center;
        }
        if (lowered == RecordTableEnumerator.b("", key))
        {
            return HorizontalAlignment2.Right;
        }
        return HorizontalAlignment2.General;
    }

    internal static string FormatHorizontalAlignment(HorizontalAlignment2 value)
    {
        int key = 19;
        switch (value)
        {
            case HorizontalAlignment2.Left:
                return RecordTableEnumerator.b("", key);
            case HorizontalAlignment2.Center:
                return RecordTableEnumerator.b("", key);
            case HorizontalAlignment2.Right:
                return RecordTableEnumerator.b("", key);
            // General shares the default branch, so it and any unlisted value get the same text.
            case HorizontalAlignment2.General:
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static ValueKind2 ParseFlagValue(string text)
    {
        int key = 10;
        // Unlike the lowercasing parsers, this checks null before using the text and compares it
        // exactly, so case matters; null and every non-matching string give Off.
        if (text == null)
        {
            return ValueKind2.Off;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return ValueKind2.On;
        }
        return ValueKind2.Off;
    }

    internal static string FormatFlagValue(ValueKind2 value)
    {
        int key = 6;
        // Only On gets the first string; Off and any other ValueKind2 value fall through to the
        // second b call.
        if (value == ValueKind2.On)
        {
            return RecordTableEnumerator.b("", key);
        }
        return RecordTableEnumerator.b("", key);
    }

    internal static FormatCode ParseColorIndex(string text)
    {
        int key = 19;
        // Checks null first and compares case-sensitively; null, a match on the third string and
        // any unmatched text all give Automatic, and no input yields Rgb.
        if (text == null)
        {
            return FormatCode.Automatic;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return FormatCode.Indexed;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return FormatCode.Theme;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return FormatCode.Automatic;
        }
        return FormatCode.Automatic;
    }

    internal static string FormatColorIndex(FormatCode value)
    {
        int key = 17;
        switch (value)
        {
            case FormatCode.Indexed:
                return RecordTableEnumerator.b("", key);
            case FormatCode.Theme:
                return RecordTableEnumerator.b("", key);
            case FormatCode.Automatic:
                return RecordTableEnumerator.b("", key);
            // Rgb, which ParseColorIndex never returns, shares the default branch with unlisted
            // FormatCode values.
            case FormatCode.Rgb:
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Maps each BitFormat unit to the string b returns with key 11; Points has no case of its own
    /// and shares the default branch with unlisted values.
    /// </summary>
    internal static string FormatMeasureUnit(BitFormat value)
    {
        int key = 11;
        switch (value)
        {
            case BitFormat.Pixels:
                return RecordTableEnumerator.b("", key);
            case BitFormat.Inches:
                return RecordTableEnumerator.b("", key);
            case BitFormat.Centimeters:
                return RecordTableEnumerator.b("", key);
            case BitFormat.Millimeters:
                return RecordTableEnumerator.b("", key);
            case BitFormat.Emus:
                return RecordTableEnumerator.b("", key);
            case BitFormat.Points:
            default:
                return RecordTableEnumerator.b("", key);
        }
    }
}
