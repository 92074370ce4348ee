/// <summary>
/// Turns a span of characters into a BoundsInfo, in A1 form (optional '$', column letters, row
/// digits) or R1C1 form (row and column letters with absolute numbers or bracketed offsets),
/// returning null when the text is malformed or past the context limits gyr() and gzb(). Parse
/// picks the form from context.gyf. Each form has a core parser and a wrapper that uses the spr3428
/// mode to handle a negative adtv() or adty(): it either rejects the result or fills it in through
/// the shared Set helpers.
/// </summary>
internal class ReferenceParser2
{
    /// <summary>
    /// Dispatches on context.gyf: true selects A1 parsing, false selects R1C1; both apply mode
    /// handling to the result.
    /// </summary>
    public static BoundsInfo Parse(ParseContext2 context, char[] chars, int start, int end, spr3428 mode)
    {
        if (context.gyf)
        {
            return ParseA1(context, chars, start, end, mode);
        }
        return ParseR1C1(context, chars, start, end, mode);
    }

    /// <summary>
    /// Runs the core A1 parser. When adtv() is negative the mode decides: wmn rejects with null,
    /// wmo calls SetRowsToFirst, wmp calls SetRowsToLast, and any other mode returns the bounds
    /// untouched. That case returns at once, so the adty() check below runs only when adtv() is
    /// non-negative.
    /// </summary>
    public static BoundsInfo ParseA1(ParseContext2 context, char[] chars, int start, int end, spr3428 mode)
    {
        BoundsInfo bounds = ParseA1(context, chars, start, end);
        if (bounds == null)
        {
            return null;
        }
        if (bounds.adtv() < 0)
        {
            switch (mode)
            {
            case spr3428.wmn:
                return null;
            case spr3428.wmo:
                SetRowsToFirst(bounds);
                break;
            case spr3428.wmp:
                SetRowsToLast(bounds, context);
                break;
            }
            return bounds;
        }
        if (bounds.adty() < 0)
        {
            switch (mode)
            {
            case spr3428.wmn:
                return null;
            case spr3428.wmo:
                SetColumnsToFirst(bounds);
                break;
            case spr3428.wmp:
                SetColumnsToLast(bounds, context);
                break;
            }
        }
        return bounds;
    }

    private static void SetRowsToFirst(BoundsInfo bounds)
    {
        bounds.adtw(0);
        bounds.adtt(true);
        bounds.adtu(0);
        bounds.adud(true);
    }

    private static void SetColumnsToFirst(BoundsInfo bounds)
    {
        bounds.adtt(0);
        bounds.adua(true);
        bounds.adua(0);
        bounds.adtu(true);
    }

    private static void SetRowsToLast(BoundsInfo bounds, ParseContext2 context)
    {
        bounds.adtw(context.gyr());
        bounds.adtt(true);
        bounds.adtu(bounds.adtv());
        bounds.adud(true);
    }

    private static void SetColumnsToLast(BoundsInfo bounds, ParseContext2 context)
    {
        bounds.adtt(context.gzb());
        bounds.adua(true);
        bounds.adua(bounds.adty());
        bounds.adtu(true);
    }

    /// <summary>
    /// Core A1 parser: reads an optional '$', letters giving a 1-based column, an optional '$',
    /// then digits giving a 1-based row, and stores both zero-based. It needs start &lt; end,
    /// because chars[start] is read before any length check.
    /// </summary>
    public static BoundsInfo ParseA1(ParseContext2 context, char[] chars, int start, int end)
    {
        int column = 0;
        int row = 0;
        bool rowAbsolute;
        bool columnAbsolute = chars[start] == '$';
        if (columnAbsolute)
        {
            start++;
        }
        if (start >= end)
        {
            return null;
        }
        // Column letters are read in bijective base 26, so "AB" gives 1*26 + 2 = 28, later
        // decremented to index 27; the running value is checked against gzb()+1 after each letter,
        // so a long run of letters fails early instead of overflowing.
        int maxColumn = context.gzb() + 1;
        char c = char.ToUpper(chars[start]);
        while (c >= 'A' && c <= 'Z')
        {
            column = column * 26 + c - 'A' + 1;
            if (column > maxColumn)
            {
                return null;
            }
            start++;
            // Text that ends right after the letters gives a column-only result: adtw gets -1, the
            // column index is column - 1, and no digits are needed.
            if (start >= end)
            {
                BoundsInfo wholeColumn = new BoundsInfo();
                wholeColumn.adtw(-1);
                wholeColumn.adtt(column - 1);
                wholeColumn.adua(columnAbsolute);
                wholeColumn.adua(wholeColumn.adty());
                wholeColumn.adtu(columnAbsolute);
                return wholeColumn;
            }
            c = char.ToUpper(chars[start]);
        }
        // Decrementing turns the 1-based count into an index. A result of -1 means no letters were
        // read; any leading '$' was then already consumed and is taken to mark the row, as in
        // "$5".
        column--;
        if (column >= 0)
        {
            rowAbsolute = chars[start] == '$';
            if (rowAbsolute)
            {
                start++;
                if (start >= end)
                {
                    return null;
                }
            }
        }
        else
        {
            rowAbsolute = columnAbsolute;
        }
        int maxRow = context.gyr() + 1;
        c = char.ToUpper(chars[start]);
        while (true)
        {
            if (c < '0' || c > '9')
            {
                return null;
            }
            row = row * 10 + c - '0';
            if (row > maxRow)
            {
                return null;
            }
            start++;
            if (start >= end)
            {
                break;
            }
            c = char.ToUpper(chars[start]);
        }
        // Row 0, as in "A0", is rejected because rows are 1-based in the text; the stored row is
        // row - 1.
        if (row < 1)
        {
            return null;
        }
        BoundsInfo bounds = new BoundsInfo();
        bounds.adtt(column);
        bounds.adua(columnAbsolute);
        bounds.adtw(row - 1);
        bounds.adtt(rowAbsolute);
        bounds.adua(bounds.adty());
        bounds.adtu(columnAbsolute);
        bounds.adtu(bounds.adtv());
        bounds.adud(rowAbsolute);
        return bounds;
    }

    /// <summary>
    /// Same mode handling as the A1 wrapper except for wmn: instead of returning null, it writes 0
    /// and the context's gyr() (or gzb() in the column case) with true flags.
    /// </summary>
    public static BoundsInfo ParseR1C1(ParseContext2 context, char[] chars, int start, int end, spr3428 mode)
    {
        BoundsInfo bounds = ParseR1C1(context, chars, start, end);
        if (bounds == null)
        {
            return null;
        }
        if (bounds.adtv() < 0)
        {
            switch (mode)
            {
            case spr3428.wmn:
                bounds.adtw(0);
                bounds.adtt(true);
                bounds.adtu(context.gyr());
                bounds.adud(true);
                break;
            case spr3428.wmo:
                SetRowsToFirst(bounds);
                break;
            case spr3428.wmp:
                SetRowsToLast(bounds, context);
                break;
            }
            return bounds;
        }
        if (bounds.adty() < 0)
        {
            switch (mode)
            {
            case spr3428.wmn:
                bounds.adtt(0);
                bounds.adua(true);
                bounds.adua(context.gzb());
                bounds.adtu(true);
                break;
            case spr3428.wmo:
                SetColumnsToFirst(bounds);
                break;
            case spr3428.wmp:
                SetColumnsToLast(bounds, context);
                break;
            }
        }
        return bounds;
    }

    /// <summary>
    /// Core R1C1 parser: row and column stay -1 until set. A single number, sign and absolute state
    /// is used first for the row part, then reset at the column letter and reused for the column
    /// part.
    /// </summary>
    public static BoundsInfo ParseR1C1(ParseContext2 context, char[] chars, int start, int end)
    {
        int row = -1;
        int column = -1;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool hasColumn = false;
        bool hasRow = false;
        bool absolute = true;
        bool negative = false;
        int number = 0;
        bool noDigits = true;
        char rowChar;
        char columnChar;
        // When gyv() is true, Z and S replace R and C; the letters of the other pair are rejected
        // rather than accepted.
        if (context.gyv())
        {
            rowChar = 'Z';
            columnChar = 'S';
        }
        else
        {
            rowChar = 'R';
            columnChar = 'C';
        }
        for (int pos = start; pos < end; pos++)
        {
            char c = char.ToUpper(chars[pos]);
            if (c >= '0' && c <= '9')
            {
                number = number * 10 + c - '0';
                noDigits = false;
            }
            else if (c == '-')
            {
                negative = true;
            }
            else if (c == '[')
            {
                absolute = false;
            }
            else if (c == 'R' || c == 'Z')
            {
                if (c != rowChar || hasColumn)
                {
                    return null;
                }
                hasRow = true;
            }
            else if (c == 'C' || c == 'S')
            {
                if (c != columnChar)
                {
                    return null;
                }
                // Reaching the column letter closes the row part. With no digits the row is
                // relative with offset 0, i.e. the current row gyi. Otherwise plain numbers are
                // 1-based and bracketed ones are offsets from gyi, e.g. "R[-2]C3" with gyi 10
                // gives row 8.
                if (hasRow)
                {
                    if (noDigits)
                    {
                        absolute = false;
                    }
                    rowAbsolute = absolute;
                    row = absolute ? number - 1 : context.gyi + (negative ? -number : number);
                    if (row < 0 || row > context.gyr())
                    {
                        return null;
                    }
                    absolute = true;
                    number = 0;
                    negative = false;
                    noDigits = true;
                }
                hasColumn = true;
            }
            else if (c != ']')
            {
                return null;
            }
        }
        // Digits left after the loop belong to the column if a column letter was seen, otherwise
        // to the row; "C3" alone gives column 2, with row left at -1.
        if (noDigits)
        {
            absolute = false;
        }
        if (hasColumn)
        {
            columnAbsolute = absolute;
            column = absolute ? number - 1 : context.gyj + (negative ? -number : number);
            if (column < 0 || column > context.gzb())
            {
                return null;
            }
        }
        else
        {
            if (!hasRow)
            {
                return null;
            }
            rowAbsolute = absolute;
            row = absolute ? number - 1 : context.gyi + (negative ? -number : number);
            if (row < 0 || row > context.gyr())
            {
                return null;
            }
        }
        BoundsInfo bounds = new BoundsInfo();
        bounds.adtw(row);
        // The paired setters run only for the parts that were present; a missing part is written
        // as -1.
        if (hasRow)
        {
            bounds.adtt(rowAbsolute);
            bounds.adtu(row);
            bounds.adud(rowAbsolute);
        }
        bounds.adtt(column);
        if (hasColumn)
        {
            bounds.adua(columnAbsolute);
            bounds.adua(column);
            bounds.adtu(columnAbsolute);
        }
        return bounds;
    }
}
