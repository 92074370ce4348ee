/*
 * Writes formula references as text into a StringBuilder and tests names against character and
 * range rules. AppendColumnReference resolves an index to a CellPosition and passes it to
 * AppendReference. AppendReference hands positions whose ikr differs from the context's rgp() to
 * AppendSheetReference and writes the rest from the local sheet names. IsValidName and
 * IsExternalReference both end in IsRangeName, which tries two NameResolver lookups in turn.
 */
using System;
using System.Text;

internal class RefWriter
{
    #region Methods

    #region Public

    /// <summary>
    /// Writes iks always and ikt only when it differs, so a single index appears once and a span
    /// shows both ends.
    /// </summary>
    public static void AppendCellPair(CellPosition position, StringBuilder builder)
    {
        builder.Append("");
        builder.Append(position.iks);
        if (position.ikt != position.iks)
        {
            builder.Append("");
            builder.Append(position.ikt);
        }
    }

    public static void AppendColumnReference(FormulaContext context,
                           int index,
                           StringBuilder builder)
    {
        AppendReference(
            context,
            context.fok().rgl().klt(index),
            builder);
    }

    /// <summary>
    /// Positions in another book go out through AppendSheetReference, with iks and ikt as the first
    /// and last sheet. An iks of 0xffff, or one past Count, ends with a fixed marker. An iks of
    /// 0xfffe takes its text from context.foj().adbk() instead of a sheet name, with null turned
    /// into empty text.
    /// </summary>
    public static void AppendReference(
        FormulaContext context, CellPosition position, StringBuilder builder)
    {
        SheetCollection2 _book = context.fok();
        int bookIndex = position.ikr;
        if (bookIndex != _book.rgp())
        {
            AppendSheetReference(context, bookIndex, position.iks, position.ikt, builder);
            return;
        }
        int firstIndex = position.iks;
        if (firstIndex == 0xffff)
        {
            builder.Append("");
            return;
        }
        String ext = null;
        if (firstIndex == 0xfffe)
        {
            ext = context.foj().adbk();
            if (ext == null)
            {
                ext = "";
            }
        }
        else
        {
            // Stops rgd from being called with an index past the collection's Count.
            if (firstIndex >= _book.Count)
            {
                builder.Append("");
                return;
            }
            ext = _book.rgd(firstIndex).jvj();
            // A second name is joined only when ikt differs from iks and is below Count; an
            // out-of-range ikt is dropped and the first name stands alone.
            if (firstIndex != position.ikt && position.ikt < _book.Count)
            {
                ext = ext + "" + _book.rgd(position.ikt).jvj();
            }
        }
        // '$' is put in front only for Reference tokens when fnu is ChartType.Biff8.
        if (context.fou() == TokenKind.Reference && context.fnu == ChartType.Biff8)
        {
            builder.Append('$');
        }
        builder.Append(context.fow(ext));
    }

    /// <summary>
    /// Output is wrapped in single quotes. 0xffff writes the marker and returns, and 0xfffe leaves
    /// sheetName null, so only the book part is written. Any other index must fall inside the
    /// book's alqb() array, or the marker is written instead.
    /// </summary>
    public static void AppendSheetReference(FormulaContext context,
                           int bookIndex,
                           int firstSheet,
                           int lastSheet,
                           StringBuilder builder)
    {
        SheetCollection2 _book = context.fok();
        RangeInfo2 sheet = _book.rge().ahim(bookIndex);
        String sheetName = null;
        if (firstSheet == 0xffff)
        {
            builder.Append("");
            return;
        }
        if (firstSheet != 0xfffe)
        {
            if (sheet.alqb() == null || firstSheet >= sheet.alqb().Length)
            {
                builder.Append("");
                return;
            }
            sheetName = sheet.alqb()[firstSheet];
        }
        builder.Append('\'');
        // When fov() is true, the book is written as its fow(bookIndex) text in brackets instead
        // of as a path.
        if (context.fov())
        {
            builder.Append('[');
            builder.Append(context.fow(bookIndex));
            builder.Append(']');
        }
        else
        {
            String wb = sheet.alpy(_book.rgc());
            // Slashes become backslashes so one LastIndexOf finds where the folder ends. For
            // "C:\dir\Book.xls" lidx is 6, and after the increment "C:\dir\" is written, followed
            // by "Book.xls", which is bracketed only when a sheet name comes after it.
            wb = wb.Replace('/', '\\');
            int lidx = wb.LastIndexOf('\\');
            // With no backslash, a name longer than two characters whose second character is ':'
            // still gets a split point from that colon.
            if (lidx < 0 && wb.Length > 2 && wb[1] == ':')
            {
                lidx = 2;
            }
            if (lidx >= 0)
            {
                lidx++;
                builder.Append(wb.Substring(0, lidx));
                if (sheetName == null)
                {
                    builder.Append(wb.Substring(lidx));
                }
                else
                {
                    builder.Append('[');
                    builder.Append(wb.Substring(lidx));
                    builder.Append(']');
                }
            }
            else if (sheetName == null)
            {
                builder.Append(wb);
            }
            else
            {
                builder.Append('[');
                builder.Append(wb);
                builder.Append(']');
            }
        }
        if (sheetName != null)
        {
            if (sheetName.IndexOf('\'') != -1)
            {
                sheetName = sheetName.Replace(" ", "");
            }
            builder.Append(sheetName);
            // The last sheet is added after ':' only when it differs from the first and lies
            // within alqb(); otherwise the reference names one sheet.
            if (firstSheet != lastSheet && lastSheet > -1 && lastSheet < sheet.alqb().Length)
            {
                builder.Append(':');
                sheetName = sheet.alqb()[lastSheet];
                if (sheetName.IndexOf('\'') != -1)
                {
                    sheetName = sheetName.Replace(" ", "");
                }
                builder.Append(sheetName);
            }
        }
        builder.Append('\'');
    }

    /// <summary>
    /// Returns false for null or empty text. Returns true when the name starts with a digit or
    /// holds any listed character. A name made only of other characters is true only if IsRangeName
    /// resolves it.
    /// </summary>
    public static bool IsValidName(String name, FormulaContext context)
    {
        if (name == null)
        {
            return false;
        }
        if (name.Equals(""))
        {
            return false;
        }
        char[] ca = name.ToCharArray();
        if (ca[0] >= '0' && ca[0] <= '9')
        {
            return true;
        }
        for (int i = 0; i < ca.Length; i++)
        {
            switch (ca[i])
            {
                case ' ':
                case '!':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '+':
                case ',':
                case '-':
                case '/':
                case '<':
                case '=':
                case '>':
                case '\\':
                case '{':
                case '|':
                case '}':
                case '~':
                    return true;
            }
        }
        return IsRangeName(context, ca, 0, ca.Length);
    }

    /// <summary>
    /// Tries NameResolver.ufn and then ufo over the whole array. A result counts only when it is
    /// non-null and both abfm() and abfp() are 0 or more.
    /// </summary>
    public static bool IsRangeName(
        FormulaContext context, char[] chars, int start, int end)
    {
        CellRange cri = NameResolver.ufn(context, chars, 0, chars.Length);
        if ((cri != null) && cri.abfm() > -1 && cri.abfp() > -1)
        {
            return true;
        }
        cri = NameResolver.ufo(context, chars, 0, chars.Length);
        return (cri != null) && cri.abfm() > -1 && cri.abfp() > -1;
    }

    public static bool ContainsSpace(String text)
    {
        return text.IndexOf(' ') > -1;
    }

    /// <summary>
    /// Any '[' or ']' returns true at once; otherwise the answer comes from IsRangeName.
    /// </summary>
    public static bool IsExternalReference(String name, FormulaContext context)
    {
        if (name.IndexOf('[') > -1)
        {
            return true;
        }
        if (name.IndexOf(']') > -1)
        {
            return true;
        }
        char[] ca = name.ToCharArray();
        return IsRangeName(context, ca, 0, ca.Length);
    }

    /// <summary>
    /// Any listed punctuation, any character from '{' to '~', or a backslash returns true at once.
    /// The skipped characters and letters pass without effect, and digits are counted. Without an
    /// early return the result is true only when every character is a digit: "123" gives 3 of 3,
    /// "1.5" gives 2 of 3, and empty text gives 0 of 0, which is true.
    /// </summary>
    public static bool IsSimpleReference(String name)
    {
        int cnt = 0;
        for (int idx = 0; idx < name.Length; idx++)
        {
            char ch = name[idx];
            switch (ch)
            {
                case ' ':
                case '!':
                case '#':
                case '$':
                case '%':
                case '&':
                case '\'':
                case '(':
                case ')':
                case '+':
                case ',':
                case '-':
                case '<':
                case '=':
                case '>':
                case '@':
                    return true;
                case '"':
                case '*':
                case '.':
                case '/':
                case ':':
                case ';':
                case '?':
                    continue;
                default:
                    if (ch >= '0' && ch <= '9')
                    {
                        cnt++;
                        continue;
                    }

                    if (ch >= '{' && ch <= '~')
                    {
                        return true;
                    }

                    if (ch == '\\')
                    {
                        return true;
                    }
                    // Letters and other unlisted characters leave the switch here, and the loop
                    // goes on without counting them.
                    break;
            }
        }
        return cnt == name.Length;
    }

    public static String EscapeQuotes(String text)
    {
        return text.Replace("", "");
    }

    #endregion Public

    #endregion Methods
}
