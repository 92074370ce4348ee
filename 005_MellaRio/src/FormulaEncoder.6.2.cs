internal partial class FormulaEncoder
{
    /// <summary>
    /// Runs once before any static member is used, so these values hold from the first call on.
    /// </summary>
    static FormulaEncoder()
    {
        Separators = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')' };
        Label = "";
    }

    /// <summary>
    /// Parses an A1-style reference into zero-based row and column, leaving -1 for an absent part;
    /// "$B$3" gives column 1, row 2 and both absolute flags. The ref flags are only ever set true
    /// here.
    /// </summary>
    internal static bool TryParseCellReference(string reference, out int row, out int column, bool allowPartial, ref bool rowAbsolute, ref bool columnAbsolute, ref bool wholeRow, ref bool wholeColumn)
    {
        char[] chars;
        int index, end;
        row = -1;
        column = -1;
        if (reference.Length == 0)
        {
            return false;
        }
        chars = reference.ToUpper().ToCharArray();
        index = 0;
        while (index < chars.Length)
        {
            char current = chars[index];
            // A dollar sign is skipped; the next part checks the preceding character to mark
            // itself absolute.
            if (current == '$')
            {
                index++;
                continue;
            }
            // A leading zero fails; digits with no column before them are accepted only as a whole
            // row.
            if (current >= '1' && current <= '9')
            {
                if (column == -1)
                {
                    if (!allowPartial)
                    {
                        return false;
                    }
                    wholeRow = true;
                }
                if (index != 0 && chars[index - 1] == '$')
                {
                    rowAbsolute = true;
                }
                row = chars[index] - '0';
                index++;
                // Digits run to the end, so any trailing character fails the reference.
                while (index < chars.Length)
                {
                    if (!char.IsDigit(chars[index]))
                    {
                        return false;
                    }
                    row = row * 10 + chars[index] - '0';
                    index++;
                }
                // The limit 1048575 admits rows 1 to 1048576.
                row--;
                if (row > 1048575)
                {
                    return false;
                }
                continue;
            }
            if (current >= 'A' && current <= 'Z')
            {
                if (column != -1)
                {
                    return false;
                }
                end = index + 1;
                while (end < chars.Length && char.IsLetter(chars[end]))
                {
                    end++;
                }
                // Letters ending the string with no row denote a whole column.
                if (end == chars.Length)
                {
                    if (!allowPartial)
                    {
                        return false;
                    }
                    wholeColumn = true;
                }
                if (end - index > 3)
                {
                    return false;
                }
                if (index != 0 && chars[index - 1] == '$')
                {
                    columnAbsolute = true;
                }
                // Base-26 with A as 1: "AB" gives 1*26+2 = 28, then 27 after the decrement; the
                // limit 16383 is "XFD".
                column = chars[index] - 'A' + 1;
                index++;
                while (index < end)
                {
                    column = column * 26 + chars[index] - 'A' + 1;
                    index++;
                }
                column--;
                if (column > 16383)
                {
                    return false;
                }
                continue;
            }
            return false;
        }
        return true;
    }
}
