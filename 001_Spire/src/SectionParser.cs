/*
 * Parses a semicolon-separated list of name: value declarations into a case-insensitive table and
 * wraps the result for lookup. The list is stored as a string attribute on the newest lookup
 * entry. ResolveTables reads that string and hands it to ParseLine. ParseLine relies on
 * SkipCharacter and IsHexDigit to step over backslash escapes while it scans names.
 */
using System.Collections.Generic;
using System.Collections;

internal partial class SectionParser
{
    /// <summary>
    /// Shared zero-length array, so entries without the attribute get a result whose lookups return
    /// null or false without a new allocation.
    /// </summary>
    private static IDictionary[] EmptyTables = new IDictionary[0];

    public LookupResult ResolveTables(ArrayList entries, ArrayList history)
    {
        LookupEntry entry;
        string style;
        int keyId = 12;
        // Only the last entry in the list is read.
        entry = (LookupEntry)entries[entries.Count - 1];
        style = (string)entry.Table[(object)Spire.Presentation.Collections.TextLineFormatCollection.b("", keyId)];
        if (style != null)
        {
            IDictionary[] tables = new IDictionary[1];
            tables[0] = ParseLine(style, 0, style.Length);
            return new LookupResult(tables);
        }
        return new LookupResult(EmptyTables);
    }

    internal static Hashtable ParseLine(string text, int start, int end)
    {
        // Keys compare case-insensitively under the invariant culture, so a later declaration
        // differing only in case overwrites an earlier one.
        Hashtable table = new Hashtable((IHashCodeProvider)CaseInsensitiveHashCodeProvider.DefaultInvariant, (IComparer)CaseInsensitiveComparer.DefaultInvariant);
        int pos = start;
        while (pos < end)
        {
            // Any character at or below a space, including control characters, counts as
            // whitespace here.
            while (pos < end && text[pos] <= ' ')
            {
                pos++;
            }

            int nameStart = pos;
            char quote = '\0';
            // The name ends at the first ':' or ';' outside single or double quotes. A quote opens
            // only when none is open, and closes only on the same character.
            while (pos < end)
            {
                char ch = text[pos];
                if (quote == '\0' && (ch == ':' || ch == ';'))
                {
                    break;
                }
                if (ch == '\'' || ch == '"')
                {
                    if (quote == '\0')
                    {
                        quote = ch;
                    }
                    else if (quote == ch)
                    {
                        quote = '\0';
                    }
                }
                pos = SkipCharacter(text, pos, end);
            }

            // Text that ends without a separator, such as a trailing name with no colon, is
            // dropped.
            if (pos >= end)
            {
                break;
            }
            // A segment with no colon, like x in "x; a: b", is skipped.
            if (text[pos] == ';')
            {
                pos++;
                continue;
            }

            int nameEnd = pos;
            while (nameStart < nameEnd && text[nameEnd - 1] <= ' ')
            {
                nameEnd--;
            }

            pos++;
            while (pos < end && text[pos] <= ' ')
            {
                pos++;
            }

            // The value runs to the next ';' with no quote handling, so a quoted ';' inside a
            // value splits it.
            int valueStart = pos;
            while (pos < end && text[pos] != ';')
            {
                pos++;
            }

            int valueEnd = pos;
            while (valueStart < valueEnd && text[valueEnd - 1] <= ' ')
            {
                valueEnd--;
            }

            // Empty names or values are dropped. Example: " Color : red ;font:" yields only Color
            // -> red.
            if (nameStart < nameEnd && valueStart < valueEnd)
            {
                table[(object)text.Substring(nameStart, nameEnd - nameStart)] = (object)text.Substring(valueStart, valueEnd - valueStart);
            }
            pos++;
        }
        return table;
    }

    /// <summary>
    /// A backslash, with any following run of 0-9 or A-F and one optional space, is stepped over as
    /// one unit, so those characters are never checked as quotes or separators. Any other character
    /// advances by one.
    /// </summary>
    private static int SkipCharacter(string text, int pos, int end)
    {
        if (text[pos] != '\\')
        {
            return pos + 1;
        }
        pos++;
        while (pos < end && IsHexDigit(text[pos]))
        {
            pos++;
        }
        if (pos < end && text[pos] == ' ')
        {
            pos++;
        }
        return pos;
    }

    private static bool IsHexDigit(char ch)
    {
        // Only uppercase A-F count, so a lowercase hex digit ends an escape.
        return (ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F');
    }
}
