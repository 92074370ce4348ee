/*
 * Renders references used in formula text into a StringBuilder and decides whether a name must be
 * quoted. AppendSheetReference looks up a CellAddress by index and passes it to
 * AppendRecordReference. That method writes a local sheet name, or a pair of them, directly; when
 * the address's juq differs from workbook.ssf() it hands off to AppendAddress, which writes a path
 * or bracketed part and sheet names between single quotes. IsValidReferenceText, HasBracketedPart
 * and RequiresQuoting test text for listed characters, digits or a parseable cell reference, using
 * TryParseReference for the last.
 */
using System;
using System.Text;

internal partial class FormulaWriter
{
    public static void AppendRange(CellAddress address, StringBuilder builder)
    {
        string s = "";
        // Appends jur alone when both ends match, otherwise jur followed by jus.
        if (address.jus == address.jur)
        {
            builder.Append(s + address.jur);
        }
        else
        {
            builder.Append(s + address.jur);
            builder.Append(s + address.jus);
        }
    }
    
    public static void AppendSheetReference(FormulaContext context, int index, StringBuilder builder)
    {
        var address = context.gwe().ssb().lwg(index);
        AppendRecordReference(context, address, builder);
    }
    
    public static void AppendRecordReference(FormulaContext context, CellAddress address, StringBuilder builder)
    {
        var workbook = context.gwe();
        var index = address.juq;
        // Any juq other than workbook.ssf() goes to AppendAddress, which uses jur and jus as
        // positions in that cursor's andf() array.
        if (index != workbook.ssf())
        {
            AppendAddress(context, index, address.jur, address.jus, builder);
            return;
        }
        int first = address.jur;
        // The 65535 marker stops output here, so no sheet name or '$' is written.
        if (first == 65535)
        {
            builder.Append("");
            return;
        }
        string s = null;
        // The 65534 marker takes its name from context.gwd().aenn(), with null replaced so later
        // concatenation never sees null.
        if (first == 65534)
        {
            s = context.gwd().aenn();
            if (s == null)
            {
                s = "";
            }
        }
        else
        {
            // This early return ensures srt is never called with an index at or beyond
            // workbook.Count.
            if (first >= workbook.Count)
            {
                builder.Append("");
                return;
            }
            s = workbook.srt(first).lfv();
            // A second name is added only when jus differs from jur and is in range; an
            // out-of-range jus is dropped without error.
            if (first != address.jus && address.jus < workbook.Count)
            {
                s = s + "" + workbook.srt(address.jus).lfv();
            }
        }
        // '$' is written only when the element kind is Formula and the flag is Absolute.
        if (context.gwn() == ElementKind.Formula && context.gvo == RecordFlag.Absolute)
        {
            builder.Append('$');
        }
        builder.Append(context.gwp(s));
    }
    
    public static void AppendAddress(FormulaContext context, int index, int first, int last, StringBuilder builder)
    {
        var workbook = context.gwe();
        var cursor = workbook.sru().aiuv(index);
        if (first == 65535)
        {
            builder.Append("");
            return;
        }
        string sheetName = null;
        // With 65534, sheetName stays null, so the path is written without brackets and no sheet
        // names follow.
        if (first != 65534)
        {
            // A null andf() array or an index past its end returns before the opening quote is
            // written.
            if (cursor.andf() == null || first >= cursor.andf().Length)
            {
                builder.Append("");
                return;
            }
            sheetName = cursor.andf()[first];
        }
        builder.Append('\'');
        // When gwo() is true, the bracketed gwp(index) text replaces the whole path.
        if (context.gwo())
        {
            builder.Append('[');
            builder.Append(context.gwp(index));
            builder.Append(']');
        }
        else
        {
            string path = cursor.andc(workbook.srs());

            // Separators are unified first so LastIndexOf finds the final directory. For example,
            // "C:/dir/book.xls" becomes "C:\dir\book.xls", and the output is "C:\dir\" followed by
            // "[book.xls]" when a sheet name exists.
            path = path.Replace('/', '\\');
            int i = path.LastIndexOf('\\');

            if (i < 0 && path.Length > 2 && path[1] == ':')
            {
                i = 2;
            }
            if (i >= 0)
            {
                // Incrementing i keeps the separator with the directory part and starts the file
                // part after it.
                i++;
                builder.Append(path.Substring(0, i));
                if (sheetName == null)
                {
                    builder.Append(path.Substring(i));
                }
                else
                {
                    builder.Append('[');
                    builder.Append(path.Substring(i));
                    builder.Append(']');
                }
            }
            else if (sheetName == null)
            {
                builder.Append(path);
            }
            else
            {
                builder.Append('[');
                builder.Append(path);
                builder.Append(']');
            }
        }
        if (sheetName != null)
        {
            if (sheetName.IndexOf('\'') != -1)
            {
                sheetName = sheetName.Replace("", "");
            }
            builder.Append(sheetName);
            // A range suffix ":Name" is added only when last differs from first and lies within
            // andf(), so -1 means a single sheet.
            if (first != last && last > -1 && last < cursor.andf().Length)
            {
                builder.Append(':');
                sheetName = cursor.andf()[last];
                if (sheetName.IndexOf('\'') != -1)
                {
                    sheetName = sheetName.Replace("", "");
                }
                builder.Append(sheetName);
            }
        }
        builder.Append('\'');
    }
    
    public static bool IsValidReferenceText(string text, FormulaContext context)
    {
        if (text == null || text.Equals(""))
        {
            return false;
        }
        var chars = text.ToCharArray();

        // A leading digit alone makes the result true, without scanning the rest.
        if (chars[0] >= '0' && chars[0] <= '9')
        {
            return true;
        }
        for (var i = 0; i < chars.Length; i++)
        {
            switch (chars[i])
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
        // With no listed character present, the result depends only on whether the text parses as
        // a cell reference.
        return TryParseReference(context, chars, 0, chars.Length);
    }
    
    public static bool TryParseReference(FormulaContext context, char[] chars, int start, int length)
    {
        CellArea2 area;

        area = ReferenceParser.vqw(context, chars, 0, chars.Length);
        // A result counts only when it is non-null and both acsi() and acsl() are non-negative.
        // vqw is tried first and vqx only if it fails.
        if (area != null && area.acsi() > -1 && area.acsl() > -1)
        {
            return true;
        }
        area = ReferenceParser.vqx(context, chars, 0, chars.Length);
        return area != null && area.acsi() > -1 && area.acsl() > -1;
    }
    
    public static bool ContainsSpace(string text)
    {
        return text.IndexOf(' ') > -1;
    }
    
    public static bool HasBracketedPart(string text, FormulaContext context)
    {
        // Any bracket makes the result true without parsing.
        if (text.IndexOf('[') > -1 || text.IndexOf(']') > -1)
        {
            return true;
        }
        var chars = text.ToCharArray();

        return TryParseReference(context, chars, 0, chars.Length);
    }
    
    public static bool RequiresQuoting(string text)
    {
        var digits = 0;

        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];

            switch (c)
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
                case '\\':
                case '{':
                case '|':
                case '}':
                case '~':
                    return true;
            }
            if (c >= '0' && c <= '9')
            {
                digits++;
            }
        }
        // With no listed character, quoting is needed only if every character is a digit. "2024"
        // gives true and "Q1" gives false. An empty text also gives true because 0 equals the
        // length.
        return digits == text.Length;
    }
    
    public static string NormalizeQuotes(string text)
    {
        return text.Replace("", "");
    }
}
