/*
 * Describes one shared string table entry built from a cell style, holding formatting runs when
 * the style's apck check is true and plain text otherwise. Two entries are compared by both parts,
 * so callers can reuse an existing index.
 */
using System;
internal class SharedStringEntry 
{
    internal int Index;

    internal UnicodeString Text;

    internal FormattingRuns Formatting;

    internal static SharedStringEntry FromCell(CellStyle4 style)
    {
        SharedStringEntry entry = new SharedStringEntry();
        if (style.apck())
        {
            entry.Formatting = FormattingRuns.apqe(style);
            return entry;
        }
        entry.Text = UnicodeString.aeyx(style);
        return entry;
    }

    internal static bool IsSameEntry(SharedStringEntry first, SharedStringEntry second)
    {
        if (first != null)
        {
            if (second != null)
            {
                return UnicodeString.aeyx(first.Text, second.Text) && FormattingRuns.apqe(first.Formatting, second.Formatting);
            }
            return false;
        }
        // Two null entries count as the same, and a null against a non-null never does.
        return second == null;
    }
}
