/*
 * Handles one literal character in a number format string. ScanLiteral consumes either the
 * Delimiter character itself or a backslash followed by the Delimiter, and stores that character
 * as text in the inherited ejz field. FormatNumber and FormatString then return that stored text,
 * so a successful scan must come before any formatting call.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class FormatToken2 : FormatToken
{
    public abstract char Delimiter { get; }

    public FormatToken2()
    {
    }

    /// <summary>
    /// Returns the index just past the consumed literal, or the unchanged index when nothing
    /// matched; e.g. with Delimiter '"', a format of backslash then quote at index 0 stores the
    /// quote and returns 2.
    /// </summary>
    public override int ScanLiteral(string format, int index)
    {
        int key = 12;
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("Ⱗ暛䈝匟", key));
        }
        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("Ȣ晾Ԁ䴂圄儆劈", key), RecordTableEnumerator.b("Ⱗ暛䈝匟", key));
        }
        // The index must fall inside the string, so format[index] below can always be read.
        if (index < 0 || index > length - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("Ĭ晌Ԏ婐尒偔刖", key), RecordTableEnumerator.b("ą時Ԍ婈届偀劂剔争䴖㌘浚捜㈞嬠ೢ", key));
        }
        char current = format[index];
        if (current == Delimiter)
        {
            index++;
            ejz = current.ToString();
            return index;
        }
        if (format[index] != '\\')
        {
            return index;
        }
        // A trailing backslash, or one followed by any character other than the Delimiter, is left
        // unconsumed.
        if (index + 1 >= length || format[index + 1] != Delimiter)
        {
            return index;
        }
        FormatToken2 token = this;
        char next = format[index + 1];
        token.ejz = next.ToString();
        index += 2;
        return index;
    }

    /// <summary>
    /// The value, culture and context are ignored; the result is whatever the last successful
    /// ScanLiteral stored.
    /// </summary>
    public override string FormatNumber(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatContext context)
    {
        return ejz;
    }

    public override string FormatString(string value, bool showHiddenSymbols)
    {
        return ejz;
    }
}
