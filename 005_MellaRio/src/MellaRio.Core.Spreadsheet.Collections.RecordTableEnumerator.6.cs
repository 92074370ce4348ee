/*
 * Resolves sheet and workbook reference prefixes in formula text and converts formula operand
 * values between numbers, dates, Booleans, strings and arrays. The text helpers scan strings while
 * skipping quoted runs, so separators inside quoted names are not treated as delimiters.
 * ResolveReference turns a prefix into an index quadruple, handing workbook-qualified names to
 * ResolveWorkbookReference and ResolveSheetRange, which find or append workbook entries in the
 * context's collection and obtain reference indexes through tci(). The conversion helpers accept
 * scalars, text and jagged arrays, and most pass FormulaToken2 error values through unchanged;
 * many send scalars to ParseNumericText. GetCodeClasses and HasValidFlags classify function codes
 * by the ReferenceKind expected at each argument position.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class FormulaHelper
{
    /// <summary>
    /// Splits text at each separator that lies outside single-quoted runs, and the quotes stay in
    /// the pieces. For "'a,b',c" with ',' the quote loop copies "'a,b'" whole, so the result is
    /// ["'a,b'", "c"]. An unterminated quote copies the rest of the text into the last piece.
    /// </summary>
    internal static string[] SplitOutsideQuotes(string text, char separator)
    {
        // Without any single quote, plain String.Split gives the same pieces.
        if (text.IndexOf('\'') == -1)
            return text.Split(new char[1] { separator });

        char[] chArray = text.ToCharArray();
        ArrayList arrayList = new ArrayList();
        StringBuilder stringBuilder = new StringBuilder(chArray.Length);

        int index1 = 0;
        while (index1 < chArray.Length)
        {
            if (chArray[index1] == separator)
            {
                arrayList.Add((object)stringBuilder.ToString());
                // A fresh builder starts each piece, and the separator itself is not copied into
                // any piece.
                stringBuilder = new StringBuilder(chArray.Length);
            }
            else if (chArray[index1] == '\'')
            {
                // Copies the opening quote, then everything up to and including the closing quote,
                // so separators inside the run are kept as text. After the inner break index1
                // still points at the closing quote, and the shared increment below steps past it.
                stringBuilder.Append(chArray[index1]);
                ++index1;
                while (index1 < chArray.Length)
                {
                    stringBuilder.Append(chArray[index1]);
                    if (chArray[index1] == '\'')
                        break;
                    ++index1;
                }
            }
            else
            {
                stringBuilder.Append(chArray[index1]);
            }
            ++index1;
        }

        // The text after the last separator is always added, so n separators outside quotes yield
        // n+1 pieces, including empty ones for adjacent or trailing separators.
        arrayList.Add((object)stringBuilder.ToString());
        string[] strArray = new string[arrayList.Count];

        for (int index2 = 0; index2 < arrayList.Count; ++index2)
            strArray[index2] = (string)arrayList[index2];

        return strArray;
    }

    /// <summary>
    /// Returns the first position of value that is not inside a single-quoted run, or -1. For
    /// "'a!b'!c" with '!' it returns 5. Because the value test comes before the quote test,
    /// searching for the quote character itself returns the first quote.
    /// </summary>
    internal static int IndexOfOutsideQuotes(string text, char value)
    {
        if (text.IndexOf('\'') == -1)
            return text.IndexOf(value);

        char[] chArray = text.ToCharArray();

        int index1 = 0;
        while (index1 < chArray.Length)
        {
            if (chArray[index1] == value)
                return index1;
            if (chArray[index1] == '\'')
            {
                // Skips to the closing quote, and the increment after the block then moves past
                // it. If no closing quote exists the scan runs off the end and -1 is returned.
                ++index1;
                while (index1 < chArray.Length && chArray[index1] != '\'')
                    ++index1;
            }
            ++index1;
        }

        return -1;
    }

    /// <summary>
    /// Applies one string substitution whose operands come from RecordTableEnumerator.b;
    /// StripEnclosingQuotes applies the same substitution to the inside of a quoted name.
    /// </summary>
    internal static string NormalizeSheetSeparators(string text)
    {
        text = text.Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        return text;
    }

    /// <summary>
    /// Scans backwards for the last occurrence of value outside quoted runs, treating both double
    /// and single quotes as delimiters. On reaching a quote it skips left to the previous quote of
    /// the same kind, so for "a!'x!y'" with '!' it returns 1. An unmatched quote skips everything
    /// before it and the result is -1.
    /// </summary>
    internal static int LastIndexOfOutsideQuotes(string text, char value)
    {
        int index = text.Length - 1;

        while (index >= 0)
        {
            char ch = text[index];
            if (ch == '"' || ch == '\'')
            {
                --index;
                while (index >= 0 && text[index] != ch)
                    --index;
            }
            else if (ch == value)
            {
                return index;
            }
            --index;
        }

        return -1;
    }

    /// <summary>
    /// Removes one pair of surrounding single quotes and then applies the substitution also used by
    /// NormalizeSheetSeparators to the inner text. Text that does not both start and end with a
    /// single quote is returned unchanged. The text must not be empty, because text[0] is read
    /// first.
    /// </summary>
    internal static string StripEnclosingQuotes(string text)
    {
        switch (text[0])
        {
            case '\'':
                if (text[text.Length - 1] == '\'')
                {
                    text = text.Substring(1, text.Length - 2);
                    text = text.Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
                    return text;
                }
                return text;
            default:
                return text;
        }
    }

    /// <summary>
    /// Resolves a reference prefix to { reference index, book index, first sheet, last sheet }. The
    /// sheet values stay -1 unless a cached name or an explicit two-sheet range supplies them, and
    /// the book index starts as the context's own book from tcm() and changes only in the workbook
    /// branches.
    /// </summary>
    internal static int[] ResolveReference(SheetContext3 context, string text)
    {
        // An empty prefix is resolved entirely by the collection returned from tdb().
        if (text.Length == 0)
            return context.tdb().GetReference(context);

        text = StripEnclosingQuotes(text);
        int firstSheet = -1;
        int lastSheet = -1;
        int bookIndex = context.tcm();
        int referenceIndex = -1;
        // The upper-case copy is used for the cache key and the sheet-range split, so those
        // lookups ignore case, while the bracket and separator checks use text as given.
        string upperText = text.ToUpper();

        // Both sides of this comparison come from RecordTableEnumerator.b. On a match, mdp is
        // asked for an entry with both sheet values 65535, and mdq is called only when mdp reports
        // -1; the sheet-range branch below uses the same lookup-then-fallback order.
        if (text == RecordTableEnumerator.b("", 1) || text == RecordTableEnumerator.b("", 1))
        {
            referenceIndex = context.tci().mdp(bookIndex, 65535, 65535);
            if (referenceIndex == -1)
                referenceIndex = context.tci().mdq((ushort)bookIndex, (ushort)65535, (ushort)65535);
        }
        else
        {
            // The cache maps an upper-case name to an int array with a sheet index at [0] and a
            // reference index at [1]. A hit sets both sheet values to that one sheet and skips all
            // parsing.
            object cached = context.tbg()[upperText];
            if (cached != null)
            {
                int[] indexes = (int[])cached;
                firstSheet = lastSheet = indexes[0];
                referenceIndex = indexes[1];
            }
            else
            {
                // A bracket marks a workbook name. For "C:\dir\[Book.xls]Sheet1" the name becomes
                // "C:\dir\Book.xls", the prefix joined with the bracketed part, and the text after
                // "]" becomes "Sheet1". With the bracket at position 0 only the bracketed part is
                // the name. The closing bracket must come after the opening one, or Substring
                // throws.
                int openBracket = text.LastIndexOf('[');
                if (openBracket != -1)
                {
                    string bookName;
                    int closeBracket = text.LastIndexOf(']');
                    if (openBracket == 0)
                        bookName = text.Substring(1, closeBracket - 1);
                    else
                        bookName = text.Substring(0, openBracket) + text.Substring(openBracket + 1, closeBracket - openBracket - 1);
                    text = text.Substring(closeBracket + 1);

                    // The sheet part goes to ResolveWorkbookReference as separate text with
                    // external set, and its { book index, reference index } result replaces the
                    // defaults while the sheet values stay -1.
                    int[] result = ResolveWorkbookReference(context, bookName, text, true);
                    bookIndex = result[0];
                    referenceIndex = result[1];
                }
                else
                {
                    // When the separator string is absent, ends the text, or is followed by a
                    // backslash or slash, the whole text is taken as a workbook name with no sheet
                    // part.
                    int separator = text.IndexOf(RecordTableEnumerator.b("", 1));
                    if (separator == -1 || separator + 1 >= text.Length || text[separator + 1] == '\\' || text[separator + 1] == '/')
                    {
                        int[] result = ResolveWorkbookReference(context, text, (string)null, false);
                        bookIndex = result[0];
                        referenceIndex = result[1];
                    }
                    else
                    {
                        // Otherwise the text must be exactly "First:Last"; more or fewer colon
                        // pieces throw InvalidName.
                        string[] sheetNames = upperText.Split(new char[1] { ':' });
                        if (sheetNames.Length != 2)
                            throw new SpreadsheetException(ErrorCode.InvalidName, RecordTableEnumerator.b("", 1));

                        bool foundFirst = false;
                        bool foundLast = false;
                        // Scans sheets in order: the first name may match at any index, and the
                        // loop stops as soon as the second name matches. When the second name
                        // appears before the first, foundFirst is still false at the break and the
                        // range is rejected. A range naming the same sheet twice only ever hits
                        // the first branch, so it is rejected as well.
                        for (int index = 0; index < context.Count; ++index)
                        {
                            string sheetName = context.tbz(index).lnd().ToUpper();
                            if (sheetName == sheetNames[0])
                            {
                                foundFirst = true;
                                firstSheet = index;
                            }
                            else if (sheetName == sheetNames[1])
                            {
                                foundLast = true;
                                lastSheet = index;
                                break;
                            }
                        }

                        // Also rejects a range whose last sheet comes before its first.
                        if (!foundFirst || !foundLast || lastSheet < firstSheet)
                            throw new SpreadsheetException(ErrorCode.InvalidName, RecordTableEnumerator.b("", 1));

                        referenceIndex = context.tci().mdp(bookIndex, firstSheet, lastSheet);
                        if (referenceIndex == -1)
                            referenceIndex = context.tci().mdq((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
                    }
                }
            }
        }

        return new int[4] { referenceIndex, bookIndex, firstSheet, lastSheet };
    }

    /// <summary>
    /// Finds or adds the workbook named bookName and returns { book index, reference index }. The
    /// lookup order is the context's own name, then a numeric book index, then a case-insensitive
    /// scan of the entries, and only when all of these fail is a new External entry appended.
    /// </summary>
    private static int[] ResolveWorkbookReference(SheetContext3 context, string bookName, string sheetNames, bool external)
    {
        int bookIndex = 0;
        int referenceIndex = 0;
        // books is read before any entry is created, so when the context has no collection the
        // lookups are skipped and one is built further down.
        RecordCollection3 books = context.tdb();

        // When afns() ends with bookName, the name is taken as the context's own book, so a value
        // ending in "Book.xls" matches "Book.xls". mdq is then called with 65534 for both sheet
        // values, and sheetNames is not examined.
        if (context.tby().afns() != null && context.tby().afns().EndsWith(bookName))
        {
            bookIndex = context.tcm();
            referenceIndex = context.tci().mdq(bookIndex, 65534, 65534, true);
            return new int[2] { bookIndex, referenceIndex };
        }

        // The name is replaced by the result of SheetEntry.aoih with WriteOption.None before any
        // comparison, and a new entry stores that result.
        bookName = SheetEntry.aoih(bookName, WriteOption.None);
        bool found = false;
        SheetEntry entry;

        if (books != null)
        {
            // When bbis accepts the name it is parsed with int.Parse as a book index.
            // ResolveSheetRange then receives the entry's own aoiq() value as the name, so its
            // name check compares that value with itself and passes.
            if (TextHelper2.bbis(bookName))
            {
                bookIndex = int.Parse(bookName);
                entry = books.ajxj(bookIndex);
                int[] range = ResolveSheetRange(context, entry, entry.aoiq(), sheetNames, bookIndex);
                found = range != null;
                if (found)
                    referenceIndex = context.tci().mdq(bookIndex, range[0], range[1], true);
            }
            else
            {
                // Entries for which aoip() is false are skipped. The first entry whose name and
                // sheets resolve wins, and the loop stops there.
                for (int index = 0; index < books.Count; ++index)
                {
                    entry = books.ajxj(index);
                    if (!entry.aoip())
                        continue;

                    int[] range = ResolveSheetRange(context, entry, bookName, sheetNames, index);
                    found = range != null;
                    if (found)
                    {
                        bookIndex = index;
                        referenceIndex = context.tci().mdq(index, range[0], range[1], true);
                        break;
                    }
                }
            }
        }

        if (found)
            return new int[2] { bookIndex, referenceIndex };

        // When the context had no collection, an Internal entry is added first, so the External
        // entry created next gets index 1 instead of 0.
        if (context.tdb() == null)
        {
            context.tbd(new RecordCollection3());
            entry = new SheetEntry();
            entry.aoih(CellKind5.Internal);
            context.tdb().AddItem(entry);
        }

        entry = new SheetEntry();
        entry.aoih(CellKind5.External);
        entry.aoin(bookName);
        // The new entry's index is the count before AddItem, which is the same value as the Count
        // - 1 used in the mdq calls below.
        bookIndex = context.tdb().Count;
        context.tdb().AddItem(entry);

        // With no sheet part, the entry's sheet list holds one name from RecordTableEnumerator.b
        // and the reference uses 65534 for both sheets. Otherwise the whole sheet text, even a
        // "First:Last" range, is stored as a single sheet name and the reference uses sheet 0.
        if (sheetNames == null || sheetNames == "")
        {
            entry.aoih(new string[1] { RecordTableEnumerator.b("", 15) });
            referenceIndex = context.tci().mdq((ushort)(context.tdb().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            entry.aoih(new string[1] { sheetNames });
            referenceIndex = context.tci().mdq((ushort)(context.tdb().Count - 1), (ushort)0, (ushort)0);
        }

        return new int[2] { bookIndex, referenceIndex };
    }

    /// <summary>
    /// Matches sheetNames against the sheets of one workbook entry and returns { first, last }
    /// sheet indexes. It returns null when the entry's aoiq() name differs from bookName, ignoring
    /// case. Sheet comparisons upper-case both sides, so sheet names also match regardless of case.
    /// </summary>
    private static int[] ResolveSheetRange(SheetContext3 context, SheetEntry entry, string bookName, string sheetNames, int bookIndex)
    {
        int firstSheet = 0;
        int lastSheet = 0;

        if (string.Compare(entry.aoiq(), bookName, true) != 0)
            return null;

        bool found = false;

        // With no sheet text both values are 65534. The two-argument mdq overload is consulted
        // first, and the three-value mdq call runs only when it returns -1.
        if (sheetNames == null || sheetNames == "")
        {
            if (context.tci().mdq((ushort)bookIndex, 65534) == -1)
                context.tci().mdq((ushort)bookIndex, (ushort)65534, (ushort)65534);
            firstSheet = lastSheet = 65534;
            return new int[2] { firstSheet, lastSheet };
        }

        sheetNames = sheetNames.ToUpper();
        if (sheetNames.IndexOf(':') == -1)
        {
            // A single name sets both indexes to the position of its first match, and the loop
            // stops there.
            for (int index = 0; index < entry.aoij().Length; ++index)
            {
                if (entry.aoij()[index].ToUpper() == sheetNames.ToUpper())
                {
                    firstSheet = lastSheet = index;
                    found = true;
                    break;
                }
            }
        }
        else
        {
            // For a range, pieces [0] and [1] are matched independently over every sheet, so one
            // match alone sets found and the other index stays 0. When a name occurs more than
            // once, its last occurrence wins because the loop never breaks.
            string[] names = sheetNames.Split(new char[1] { ':' });
            for (int index = 0; index < entry.aoij().Length; ++index)
            {
                if (entry.aoij()[index].ToUpper() == names[0].ToUpper())
                {
                    firstSheet = index;
                    found = true;
                }
                if (entry.aoij()[index].ToUpper() == names[1].ToUpper())
                {
                    lastSheet = index;
                    found = true;
                }
            }
        }

        // When nothing matched, the upper-cased text is passed to aoii, firstSheet becomes the
        // last index of aoij() after that call, and lastSheet keeps 0. mdq is then called with the
        // book and those two values.
        if (!found)
        {
            entry.aoii(sheetNames);
            firstSheet = entry.aoij().Length - 1;
            context.tci().mdq((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
        }

        return new int[2] { firstSheet, lastSheet };
    }

    /// <summary>
    /// Returns true as soon as a character from the listed set appears, or when every character is
    /// a digit. "Sheet1" gives false, "My Sheet" gives true at the space, and "123" gives true
    /// because digitCount reaches the length. An empty input also gives true, since 0 equals its
    /// length.
    /// </summary>
    public static bool ContainsSpecialCharacter(string text)
    {
        int digitCount = 0;

        for (int index = 0; index < text.Length; ++index)
        {
            switch (text[index])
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
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    ++digitCount;
                    break;
                default:
                    break;
            }
        }

        return digitCount == text.Length;
    }

    /// <summary>
    /// Decides from the parent node whether state sits in a value position. With no parent the
    /// answer is true, and under a parent that is not a function it is true unless the parent is an
    /// operator.
    /// </summary>
    internal static bool HasValidFlags(DecodeState state)
    {
        DecodeState parent = state.rad();
        if (parent == null)
            return true;

        if (parent.rah() != OperandKind.Function)
            return parent.rah() != OperandKind.Operator;

        // position is the index of state among the parent's children, compared by reference. If
        // state is not found, position equals Count, and when that is at least the class count the
        // last class is used.
        int position = 0;
        while (position < parent.rae().Count && !object.ReferenceEquals(parent.rae()[position], state))
            ++position;

        int code = -1;
        // The first token byte decides where the 16-bit function code is stored. Three token
        // values read it from byte 1 and three others from byte 2, in the machine's byte order,
        // and any other token gives false.
        byte token = parent.rag()[0];
        switch (token)
        {
            case 33:
            case 65:
            case 97:
                code = BitConverter.ToUInt16(parent.rag(), 1);
                break;
            case 34:
            case 66:
            case 98:
                code = BitConverter.ToUInt16(parent.rag(), 2);
                break;
            default:
                return false;
        }

        // Classes come from GetCodeClasses in Normal mode, and an unknown code gives null and
        // therefore false. Positions past the end of the list reuse its last class, so for a list
        // { Reference, Value } the second and every later argument count as Value.
        ReferenceKind[] classes = GetCodeClasses(code, BreakMode.Normal);
        if (classes == null)
            return false;

        if (position < classes.Length)
            return classes[position] == ReferenceKind.Value;

        return classes[classes.Length - 1] == ReferenceKind.Value;
    }

    /// <summary>
    /// Boxes every double into an object array of the same shape, and null rows stay null in the
    /// result.
    /// </summary>
    internal static object[][] ToObjectJaggedArray(double[][] values)
    {
        object[][] objArray = new object[values.Length][];

        for (int index1 = 0; index1 < values.Length; ++index1)
        {
            if (values[index1] != null)
            {
                objArray[index1] = new object[values[index1].Length];
                for (int index2 = 0; index2 < values[index1].Length; ++index2)
                    objArray[index1][index2] = (object)values[index1][index2];
            }
        }

        return objArray;
    }

    /// <summary>
    /// Reduces a value to one double, or passes on an error token. null gives 0, Booleans give 1 or
    /// 0 (or 0 when ignoreText is set), and Int16, Int32 and Double are widened. Dates become
    /// serial numbers through avfc, with workbook.afmz().zpp() as its second argument. Other scalar
    /// types fall through to the array checks and give 0.
    /// </summary>
    internal static object ConvertToNumber(Workbook3 workbook, object value, bool ignoreText)
    {
        if (value == null)
            return 0d;

        if (value is FormulaToken2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Boolean)
        {
            if (ignoreText)
                return 0d;
            return (bool)value ? 1d : 0d;
        }

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return AddressParser.avfc((DateTime)value, workbook.afmz().zpp());
            case TypeCode.String:
            {
                // Text gives 0 when ignoreText is set. Otherwise text accepted by bbit is parsed
                // with double.Parse, and other text is tried as a date only when it matches the
                // regular expression from RecordTableEnumerator.b. No match or a DateTime.Parse
                // failure gives FormulaToken2.Value.
                if (ignoreText)
                    return 0d;

                string text = (string)value;
                if (TextHelper2.bbit(text))
                    return double.Parse(text);

                if (!Regex.IsMatch(text, RecordTableEnumerator.b("", 10), RegexOptions.IgnoreCase))
                    return FormulaToken2.Value;

                try
                {
                    DateTime date = DateTime.Parse(text);
                    return AddressParser.avfc(date, workbook.afmz().zpp());
                }
                catch
                {
                    return FormulaToken2.Value;
                }
            }
        }

        // Jagged double arrays are summed, skipping null rows. The width comes from rows[0], so
        // the first row must be non-null and every other row at least that long. For { {1,2},
        // null, {3,4} } the sum is 10.
        if (value is double[][])
        {
            double sum = 0d;
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            for (int index1 = 0; index1 < rows.Length; ++index1)
            {
                if (rows[index1] == null)
                    continue;
                for (int index2 = 0; index2 < columnCount; ++index2)
                    sum += rows[index1][index2];
            }
            return sum;
        }

        // Any other array is summed over its double items at the top level and one level down.
        // Other item types and deeper nesting are ignored, so { 1.0, "x", { 2.0, true } } totals
        // 3.
        if (!(value is Array))
            return 0d;

        double total = 0d;
        foreach (object item in (Array)value)
        {
            if (item is double)
            {
                total += (double)item;
            }
            else if (item is Array)
            {
                foreach (object inner in (Array)item)
                {
                    if (inner is double)
                        total += (double)inner;
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Shapes a value as a jagged double matrix. A double[][] is returned as the same instance, and
    /// arrays must be non-empty because element 0 decides between the jagged and flat layouts.
    /// </summary>
    internal static double[][] ToDoubleMatrix(object value, bool use1904)
    {
        if (value is double[][])
            return (double[][])value;

        double[][] result;

        if (value is Array)
        {
            // For an array of arrays, the column count comes from the first row, so later rows
            // must be at least that long, and cells that are not doubles stay 0. A flat array
            // becomes one row of the same length.
            object first = ((Array)value).GetValue(0);
            if (first is Array)
            {
                Array rows = (Array)value;
                Array row = (Array)first;
                int rowCount = rows.Length;
                int columnCount = row.Length;
                result = new double[rowCount][];
                for (int index1 = 0; index1 < rowCount; ++index1)
                {
                    result[index1] = new double[columnCount];
                    row = (Array)rows.GetValue(index1);
                    for (int index2 = 0; index2 < columnCount; ++index2)
                    {
                        object item = row.GetValue(index2);
                        if (item is double)
                            result[index1][index2] = (double)item;
                    }
                }
            }
            else
            {
                Array items = (Array)value;
                int count = items.Length;
                result = new double[1][];
                result[0] = new double[count];
                for (int index = 0; index < count; ++index)
                {
                    object item = items.GetValue(index);
                    if (item is double)
                        result[0][index] = (double)item;
                }
            }
            return result;
        }

        // Scalars go through ParseNumericText. When that yields an error token, the result is a
        // 1x1 matrix holding 0 and the token itself is not returned.
        result = new double[1][];
        object number = ParseNumericText(value, use1904);
        if (number is double)
            result[0] = new double[1] { (double)number };
        else
            result[0] = new double[1];
        return result;
    }

    internal static object ToNumericValue(object value, bool use1904)
    {
        if (value == null)
            return null;

        if (value is FormulaToken2)
            return value;

        if (value is double[][])
            return value;

        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            double[][] result;
            // A flat array is cast straight to double[], so it must already be a double[]; any
            // other element type throws InvalidCastException.
            if (!(first is Array))
            {
                result = new double[1][];
                result[0] = (double[])value;
                return result;
            }

            Array rows = (Array)value;
            Array row = (Array)first;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            result = new double[rowCount][];
            for (int index1 = 0; index1 < rowCount; ++index1)
            {
                result[index1] = new double[columnCount];
                row = (Array)rows.GetValue(index1);
                for (int index2 = 0; index2 < columnCount; ++index2)
                {
                    object item = row.GetValue(index2);
                    if (item is double)
                        result[index1][index2] = (double)item;
                }
            }
            return result;
        }

        object number = ParseNumericText(value, use1904);
        if (number is FormulaToken2)
            return number;

        return new double[1][] { new double[1] { (double)number } };
    }

    /// <summary>
    /// Pairs up the numbers of two operands. Each operand is null (result null), an error token
    /// (returned), an object[][], or a scalar wrapped as 1x1. The result is an object[2] holding
    /// two double arrays of equal length.
    /// </summary>
    internal static object CombineArrays(object first, object second, CounterSource source)
    {
        if (first == null)
            return null;

        if (first is FormulaToken2)
            return first;

        object[][] left;
        if (first is object[][])
            left = (object[][])first;
        else
            left = new object[1][] { new object[1] { first } };

        if (second == null)
            return null;

        if (second is FormulaToken2)
            return second;

        object[][] right;
        if (second is object[][])
            right = (object[][])second;
        else
            right = new object[1][] { new object[1] { second } };

        int rowCount = left.Length;
        int columnCount = left[0].Length;

        // A single-row left side accepts a right column by transposing it, so left {1,2,3} with
        // right rows {4},{5},{6} makes right {4,5,6}. Null right rows leave null cells.
        if (rowCount == 1)
        {
            if (right.Length != 1 && right[0].Length == 1)
            {
                object[][] transposed = new object[1][];
                transposed[0] = new object[right.Length];
                for (int index = 0; index < right.Length; ++index)
                {
                    if (right[index] != null)
                        transposed[0][index] = right[index][0];
                }
                right = transposed;
            }
        }
        else if (right.Length == 1 && left[0].Length == 1)
        {
            // A single-column left side accepts a right row by transposing it into a column, but
            // the row length must equal the left row count, or the result is NotAvailable.
            if (right[0].Length != rowCount)
                return FormulaToken2.NotAvailable;

            object[][] transposed = new object[rowCount][];
            for (int index = 0; index < rowCount; ++index)
                transposed[index] = new object[1] { right[0][index] };
            right = transposed;
        }

        // After any transposition the shapes must match exactly, judged by the row count and the
        // length of the first row.
        if (left.Length != right.Length || left[0].Length != right[0].Length)
            return FormulaToken2.NotAvailable;

        ArrayList leftValues = new ArrayList();
        ArrayList rightValues = new ArrayList();

        // Pairs are kept only where both cells are doubles. Null rows or cells are skipped, and
        // the first error token on either side, scanning row by row, ends the call. For the
        // example above the result is {1,2,3} and {4,5,6}.
        for (int index1 = 0; index1 < rowCount; ++index1)
        {
            if (left[index1] == null || right[index1] == null)
                continue;

            for (int index2 = 0; index2 < columnCount; ++index2)
            {
                object leftItem = left[index1][index2];
                object rightItem = right[index1][index2];
                if (leftItem == null || rightItem == null)
                    continue;
                if (leftItem is FormulaToken2)
                    return leftItem;
                if (rightItem is FormulaToken2)
                    return rightItem;
                if (leftItem is double && rightItem is double)
                {
                    leftValues.Add(leftItem);
                    rightValues.Add(rightItem);
                }
            }
        }

        double[] leftNumbers = new double[leftValues.Count];
        double[] rightNumbers = new double[rightValues.Count];
        for (int index = 0; index < leftValues.Count; ++index)
        {
            leftNumbers[index] = (double)leftValues[index];
            rightNumbers[index] = (double)rightValues[index];
        }

        return new object[2] { leftNumbers, rightNumbers };
    }

    /// <summary>
    /// Flattens a value into one double array in row-major order, or returns an error token. A
    /// jagged double array of width w, taken from rows[0], puts cell (r, c) at r*w + c, so cell
    /// (1,2) of a 2x3 matrix lands at 5. Null rows leave zeros.
    /// </summary>
    internal static object ConvertToDoubleArray(object value, Cell5 cell, bool use1904, bool skipErrors)
    {
        if (value is FormulaToken2)
            return value;

        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            double[] result = new double[rows.Length * columnCount];
            for (int index1 = 0; index1 < rows.Length; ++index1)
            {
                if (rows[index1] == null)
                    continue;
                for (int index2 = 0; index2 < rows[index1].Length; ++index2)
                    result[index1 * columnCount + index2] = rows[index1][index2];
            }
            return result;
        }

        // A scalar goes through ParseNumericText and becomes a one-element array unless the result
        // is an error token.
        if (!(value is Array))
        {
            object number = ParseNumericText(value, use1904);
            if (number is FormulaToken2)
                return number;
            return new double[1] { (double)number };
        }

        object first = ((Array)value).GetValue(0);
        // A flat array is cast straight to double[], so it must already be one.
        if (!(first is Array))
            return (double[])value;

        Array outer = (Array)value;
        Array inner = (Array)first;
        int outerLength = outer.Length;
        int innerLength = inner.Length;
        double[] values = new double[outerLength * innerLength];

        // For arrays of arrays the width comes from the first row. Non-double cells stay 0, and an
        // error-token cell ends the call unless skipErrors is set, in which case it also stays 0.
        for (int index1 = 0; index1 < outerLength; ++index1)
        {
            inner = (Array)outer.GetValue(index1);
            for (int index2 = 0; index2 < innerLength; ++index2)
            {
                object item = inner.GetValue(index2);
                if (item is double)
                    values[index1 * innerLength + index2] = (double)item;
                else if (item is FormulaToken2 && !skipErrors)
                    return item;
            }
        }

        return values;
    }

    /// <summary>
    /// Appends the numbers of source to the caller's list and returns null, or returns an error
    /// token. A scalar that parses to an error adds nothing. Jagged double arrays and flat double[]
    /// arrays add every cell, while arrays of arrays add only their double cells.
    /// </summary>
    internal static object CollectArrayValues(ArrayList values, object source, Cell5 cell, bool use1904)
    {
        if (source is FormulaToken2)
            return source;

        if (source is double[][])
        {
            double[][] numArray1 = (double[][])source;
            int length2 = numArray1[0].Length;
            for (int index1 = 0; index1 < numArray1.Length; ++index1)
            {
                if (numArray1[index1] == null)
                    continue;
                for (int index2 = 0; index2 < length2; ++index2)
                    values.Add((object)numArray1[index1][index2]);
            }
            return null;
        }

        if (!(source is Array))
        {
            object number = ParseNumericText(source, use1904);
            if (number is FormulaToken2)
                return number;
            values.Add(number);
            return null;
        }

        object first = ((Array)source).GetValue(0);
        if (!(first is Array))
        {
            double[] numbers = (double[])source;
            for (int index = 0; index < numbers.Length; ++index)
                values.Add((object)numbers[index]);
            return null;
        }

        Array rows = (Array)source;
        Array row = (Array)first;
        int rowCount = rows.Length;
        int columnCount = row.Length;
        for (int index1 = 0; index1 < rowCount; ++index1)
        {
            row = (Array)rows.GetValue(index1);
            for (int index2 = 0; index2 < columnCount; ++index2)
            {
                object item = row.GetValue(index2);
                if (item is double)
                    values.Add(item);
            }
        }

        return null;
    }

    /// <summary>
    /// Handles layouts the same way as CollectArrayValues, but for arrays of arrays each cell is
    /// filtered by the flags. The flags have no effect on the jagged-double, flat and scalar paths.
    /// </summary>
    internal static object CollectNumbers(ArrayList values, object source, Cell5 cell, bool ignoreBooleans, bool ignoreText, bool ignoreEmpty, bool skipErrors, bool use1904, bool continueOnError)
    {
        if (source is FormulaToken2)
            return source;

        if (source is double[][])
        {
            double[][] numArray1 = (double[][])source;
            int length2 = numArray1[0].Length;
            for (int index1 = 0; index1 < numArray1.Length; ++index1)
            {
                if (numArray1[index1] == null)
                    continue;
                for (int index2 = 0; index2 < length2; ++index2)
                    values.Add((object)numArray1[index1][index2]);
            }
            return null;
        }

        if (!(source is Array))
        {
            object number = ParseNumericText(source, use1904);
            if (number is FormulaToken2)
                return number;
            values.Add(number);
            return null;
        }

        object first = ((Array)source).GetValue(0);
        if (!(first is Array))
        {
            double[] numbers = (double[])source;
            for (int index = 0; index < numbers.Length; ++index)
                values.Add((object)numbers[index]);
            return null;
        }

        Array rows = (Array)source;
        Array row = (Array)first;
        int rowCount = rows.Length;
        int columnCount = row.Length;
        for (int index1 = 0; index1 < rowCount; ++index1)
        {
            row = (Array)rows.GetValue(index1);
            // A null row stops the scan and returns the list itself rather than null, and the
            // values gathered so far stay in it.
            if (row == null)
                return values;

            for (int index2 = 0; index2 < columnCount; ++index2)
            {
                object item = row.GetValue(index2);
                // An empty cell adds 0 unless ignoreEmpty is set.
                if (item == null)
                {
                    if (!ignoreEmpty)
                        values.Add((object)0d);
                    continue;
                }

                // An error cell adds 0 unless skipErrors is set, and ends the call with that token
                // unless continueOnError is set. With both flags set the cell is passed over
                // without any effect.
                if (item is FormulaToken2)
                {
                    if (!skipErrors)
                        values.Add((object)0d);
                    if (!continueOnError)
                        return item;
                    continue;
                }

                // Booleans add 1 or 0 unless ignoreBooleans is set. Int32, Double and dates are
                // added as numbers, and text adds 0 unless ignoreText is set. Other types, Int16
                // among them, add nothing.
                switch (Type.GetTypeCode(item.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!ignoreBooleans)
                            values.Add((object)((bool)item ? 1d : 0d));
                        break;
                    case TypeCode.Int32:
                        values.Add((object)(double)(int)item);
                        break;
                    case TypeCode.Double:
                        values.Add(item);
                        break;
                    case TypeCode.DateTime:
                        values.Add((object)AddressParser.avfc((DateTime)item, use1904));
                        break;
                    case TypeCode.String:
                        if (!ignoreText)
                            values.Add((object)0d);
                        break;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Produces a flat DateTime array by mapping each number through avfc with use1904, using the
    /// same row-major layout as ConvertToDoubleArray.
    /// </summary>
    internal static object ConvertToDateArray(object value, Cell5 cell, bool use1904)
    {
        if (value is FormulaToken2)
            return value;

        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            DateTime[] result = new DateTime[rows.Length * columnCount];
            for (int index1 = 0; index1 < rows.Length; ++index1)
            {
                if (rows[index1] == null)
                    continue;
                for (int index2 = 0; index2 < columnCount; ++index2)
                    result[index1 * columnCount + index2] = AddressParser.avfc(rows[index1][index2], use1904);
            }
            return result;
        }

        if (!(value is Array))
        {
            object number = ParseNumericText(value, use1904);
            if (number is FormulaToken2)
                return number;
            return new DateTime[1] { AddressParser.avfc((double)number, use1904) };
        }

        object first = ((Array)value).GetValue(0);
        if (!(first is Array))
        {
            double[] numbers = (double[])value;
            DateTime[] dateTimeArray = new DateTime[numbers.Length];
            for (int index = 0; index < numbers.Length; ++index)
                dateTimeArray[index] = AddressParser.avfc(numbers[index], use1904);
            return dateTimeArray;
        }

        Array outer = (Array)value;
        Array inner = (Array)first;
        int outerLength = outer.Length;
        int innerLength = inner.Length;
        DateTime[] dates = new DateTime[outerLength * innerLength];
        for (int index1 = 0; index1 < outerLength; ++index1)
        {
            inner = (Array)outer.GetValue(index1);
            for (int index2 = 0; index2 < innerLength; ++index2)
            {
                // In this branch every cell goes through ParseNumericText, so text and Booleans
                // become dates too, a null cell is converted from 0, and the first error token
                // ends the call.
                object number = ParseNumericText(inner.GetValue(index2), use1904);
                if (number is FormulaToken2)
                    return number;
                dates[index1 * innerLength + index2] = AddressParser.avfc((double)number, use1904);
            }
        }

        return dates;
    }

    /// <summary>
    /// Splits at commas outside single quotes. Inside a quoted run, a quote ends the run only when
    /// the next character is not also a quote. For "'a,b',c" the result is ["'a,b'", "c"]. When
    /// quotes are present but no comma lies outside them, the result is null rather than a
    /// one-piece array, unlike the quote-free path above, which always returns at least one piece.
    /// </summary>
    internal static string[] SplitCommaOutsideQuotes(string text)
    {
        if (text.IndexOf('\'') == -1)
            return text.Split(new char[1] { ',' });

        ArrayList arrayList = new ArrayList();
        char[] charArray = text.ToCharArray();
        bool flag = false;
        int startIndex = 0;
        int index = 0;

        while (index < charArray.Length)
        {
            char ch = charArray[index];
            switch (ch)
            {
                case '\'':
                    if (!flag || index + 1 >= charArray.Length || charArray[index + 1] != '\'')
                        flag = !flag;
                    break;
                default:
                    if ((int)ch == (int)',' && !flag)
                    {
                        // Each piece runs from just after the previous comma up to, but not
                        // including, this comma.
                        arrayList.Add((object)new string(charArray, startIndex, index - startIndex));
                        startIndex = index + 1;
                        break;
                    }
                    break;
            }
            ++index;
        }

        if (arrayList.Count == 0)
            return (string[])null;

        arrayList.Add((object)new string(charArray, startIndex, charArray.Length - startIndex));
        string[] strArray = new string[arrayList.Count];

        for (int index1 = 0; index1 < arrayList.Count; ++index1)
            strArray[index1] = (string)arrayList[index1];

        return strArray;
    }

    /// <summary>
    /// Booleans are returned as they are, doubles and date serial numbers count as true when
    /// non-zero, null counts as false, and error tokens pass through. Any other type, strings and
    /// integers included, gets the result of the RecordTableEnumerator.b call instead of a Boolean.
    /// </summary>
    internal static object ToBooleanValue(object value, bool use1904)
    {
        if (value == null)
            return false;

        if (value is FormulaToken2)
            return value;

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                return (bool)value;
            case TypeCode.Double:
                return (double)value != 0d;
            case TypeCode.DateTime:
                return AddressParser.avfc((DateTime)value, use1904) != 0d;
            default:
                return RecordTableEnumerator.b("", 13);
        }
    }

    /// <summary>
    /// Returns true only for the values in the first case list. The explicit false list and the
    /// default branch both give false, so only the first list affects the result.
    /// </summary>
    internal static bool IsSymbolCharacter(byte value)
    {
        switch (value)
        {
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 57:
            case 58:
            case 59:
            case 60:
            case 61:
            case 67:
            case 68:
            case 69:
            case 70:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 89:
            case 90:
            case 91:
            case 92:
            case 93:
            case 99:
            case 100:
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
            case 110:
            case 111:
            case 121:
            case 122:
            case 123:
            case 124:
            case 125:
                return true;
            case 48:
            case 49:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
            case 80:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:
            case 86:
            case 87:
            case 88:
            case 94:
            case 95:
            case 96:
            case 97:
            case 98:
            case 112:
            case 113:
            case 114:
            case 115:
            case 116:
            case 117:
            case 118:
            case 119:
            case 120:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Rounds a value down to a whole number, or returns an error token. -2.5 gives -3 and 2.9
    /// gives 2. Booleans give 1 or 0, and dates are floored as serial numbers.
    /// </summary>
    internal static object ToFlooredNumber(object value, bool use1904)
    {
        if (value == null)
            return 0d;

        if (value is FormulaToken2)
            return value;

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                return (bool)value ? 1d : 0d;
            case TypeCode.Double:
                return Math.Floor((double)value);
            case TypeCode.DateTime:
                return Math.Floor(AddressParser.avfc((DateTime)value, use1904));
            // Text must be accepted by bbit and then parse with double.Parse; either failure gives
            // FormulaToken2.Value.
            case TypeCode.String:
            {
                string text = (string)value;
                if (!TextHelper2.bbit(text))
                    return FormulaToken2.Value;

                object result;
                try
                {
                    double number = double.Parse(text);
                    result = Math.Floor(number);
                }
                catch
                {
                    result = FormulaToken2.Value;
                }
                return result;
            }
        }

        // Int16, Int32 and other scalar types missing from the switch reach this check and give
        // FormulaToken2.Value. Arrays are passed to spr6460.afzn with the same use1904 flag.
        if (!(value is Array))
            return FormulaToken2.Value;

        return spr6460.afzn(value, use1904);
    }

    /// <summary>
    /// Succeeds only for a one-element array whose element is itself a one-element array, storing
    /// that inner value in element. The outer element is cast to Array, so a non-array element
    /// throws InvalidCastException. On failure element keeps its previous value.
    /// </summary>
    internal static bool TryGetSingleElement(Array array, ref object element)
    {
        if (array.Length != 1)
            return false;

        Array inner = (Array)array.GetValue(0);
        if (inner.Length != 1)
            return false;

        element = inner.GetValue(0);
        return true;
    }

    /// <summary>
    /// True for every value from 96 to 255.
    /// </summary>
    internal static bool IsLowerCaseAscii(byte value)
    {
        return value >= 96;
    }

    /// <summary>
    /// True for values from 40 up to, but not including, 96.
    /// </summary>
    internal static bool IsAsciiLetterRange(byte value)
    {
        if (value >= 40)
            return value < 96;
        return false;
    }

    /// <summary>
    /// Code 1 maps to Reference and code 252 to Array. Every other code gives Value, whatever the
    /// mode.
    /// </summary>
    internal static ReferenceKind ClassifyCode(int code, BreakMode mode)
    {
        switch (code)
        {
            case 1:
                return ReferenceKind.Reference;
            case 252:
                return ReferenceKind.Array;
            default:
                return ReferenceKind.Value;
        }
    }

    /// <summary>
    /// Returns the argument classes for a function code, one entry per argument position, and
    /// HasValidFlags reuses the last entry for positions beyond the list. Groups of codes share a
    /// list taken from a FormulaToken3 field, codes 1 and 28 depend on the mode, and an unlisted
    /// code gives null.
    /// </summary>
    internal static ReferenceKind[] GetCodeClasses(int code, BreakMode mode)
    {
        switch (code)
        {
            case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 12:
            case 36: case 37: case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47:
            case 75: case 76: case 77: case 105: case 130: case 131: case 169: case 183:
            case 191: case 193: case 194: case 195: case 196: case 199: case 227: case 235: case 269:
            case 318: case 319: case 320: case 321: case 322: case 323: case 347:
            case 360: case 361: case 362: case 363: case 364: case 365: case 366: case 367:
                return FormulaToken3.aknm;
            case 2: case 3: case 13: case 14: case 15: case 16: case 17: case 18:
            case 20: case 21: case 22: case 23: case 24: case 25: case 26: case 27:
            case 30: case 31: case 32: case 33: case 38: case 39: case 48:
            case 56: case 57: case 58: case 59: case 60:
            case 65: case 66: case 67: case 68: case 69: case 70: case 71: case 72: case 73:
            case 82: case 86: case 97: case 98: case 99: case 109:
            case 111: case 112: case 113: case 114: case 115: case 116: case 117: case 118: case 119: case 120: case 121:
            case 124: case 126: case 127: case 128: case 129:
            case 140: case 141: case 142: case 143: case 144: case 148: case 162: case 167: case 168:
            case 184: case 192: case 197: case 198:
            case 204: case 205: case 206: case 207: case 208: case 209: case 210: case 211: case 212: case 213: case 214: case 215:
            case 219: case 220: case 222:
            case 229: case 230: case 231: case 232: case 233: case 234:
            case 244: case 247: case 261:
            case 270: case 271: case 272: case 273: case 274: case 275: case 276: case 277: case 278: case 279: case 280:
            case 281: case 282: case 283: case 284: case 285: case 286: case 287: case 288: case 289: case 290: case 291:
            case 292: case 293: case 294: case 295: case 296: case 297: case 298: case 299: case 300: case 301: case 302:
            case 332: case 336: case 337: case 342: case 343:
            case 350: case 351: case 352: case 353: case 354: case 359:
                return FormulaToken3.aknl;
            case 11: case 64: case 100: case 125: case 344:
                return FormulaToken3.aknr;
            case 29: case 61: case 62: case 78:
            case 324: case 325: case 326: case 327: case 328: case 329: case 331: case 346:
                return FormulaToken3.aknp;
            case 83: case 163: case 164: case 165: case 228: case 252:
            case 303: case 304: case 305: case 306: case 307: case 308:
            case 310: case 311: case 312: case 313: case 314: case 315: case 330:
                return FormulaToken3.aknn;
            // Only in Array mode do codes 1 and 28 get their own two-entry lists. In every other
            // mode they share the list used for code 11 and its group.
            case 1:
                if (mode != BreakMode.Array)
                    return FormulaToken3.aknr;
                return new ReferenceKind[2] { ReferenceKind.Array, ReferenceKind.Reference };
            case 28:
                if (mode != BreakMode.Array)
                    return FormulaToken3.aknr;
                return new ReferenceKind[2] { ReferenceKind.Value, ReferenceKind.Array };
            case 49:
            case 51:
                return new ReferenceKind[3] { ReferenceKind.Reference, ReferenceKind.Reference, ReferenceKind.Value };
            case 50:
            case 52:
                return new ReferenceKind[4] { ReferenceKind.Reference, ReferenceKind.Reference, ReferenceKind.Reference, ReferenceKind.Value };
            case 101:
            case 102:
                return new ReferenceKind[4] { ReferenceKind.Value, ReferenceKind.Reference, ReferenceKind.Reference, ReferenceKind.Value };
            case 216:
                return new ReferenceKind[3] { ReferenceKind.Value, ReferenceKind.Reference, ReferenceKind.Value };
            case 309:
                return new ReferenceKind[2] { ReferenceKind.Value, ReferenceKind.Array };
            case 316:
            case 317:
                return new ReferenceKind[3] { ReferenceKind.Array, ReferenceKind.Array, ReferenceKind.Value };
            case 345:
                return new ReferenceKind[3] { ReferenceKind.Reference, ReferenceKind.Value, ReferenceKind.Reference };
            default:
                return null;
        }
    }

    /// <summary>
    /// Error tokens pass through, non-Boolean values use ToString, and Booleans map to a string
    /// from RecordTableEnumerator.b. A null value throws NullReferenceException, because GetType is
    /// called on it.
    /// </summary>
    internal static object ToStringValue(object value)
    {
        if (value is FormulaToken2)
            return value;

        if (Type.GetTypeCode(value.GetType()) != TypeCode.Boolean)
            return value.ToString();

        return (bool)value ? RecordTableEnumerator.b("", 14) : RecordTableEnumerator.b("", 14);
    }

    /// <summary>
    /// Converts a cell value to a double or an error token, as ParseNumericText does, with two
    /// differences. A German application tries a date parse first. Text that is not a number must
    /// match a regular expression, rather than pass bbip, before DateTime.Parse is tried.
    /// </summary>
    internal static object ParseCellValue(object value, bool use1904, Application application)
    {
        if (value == null)
            return 0d;

        if (value is FormulaToken2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return AddressParser.avfc((DateTime)value, use1904);
            case TypeCode.String:
            {
                string text = (string)value;
                double factor = 1d;

                // A trailing percent sign is removed first and scales the result, so "50%" gives
                // 50 * 0.01 = 0.5. A leading dollar, euro, fullwidth pound or fullwidth yen sign
                // is stripped afterwards, so "$50%" also gives 0.5.
                if (text.Length > 0 && text[text.Length - 1] == '%')
                {
                    text = text.Substring(0, text.Length - 1).Trim();
                    factor = 0.01;
                }

                if (text.Length > 0)
                {
                    char symbol = text[0];
                    if (symbol == '$' || symbol == '\u20AC' || symbol == '\uFFE1' || symbol == '\uFFE5')
                        text = text.Substring(1).Trim();
                }

                // For a German application, text matching the expression is tried as a date first,
                // and a parse failure falls through to the numeric check instead of returning an
                // error.
                if (application == Application.German && Regex.IsMatch(text, RecordTableEnumerator.b("", 6), RegexOptions.IgnoreCase))
                {
                    try
                    {
                        DateTime date = DateTime.Parse(text);
                        return AddressParser.avfc(date, use1904) * factor;
                    }
                    catch
                    {
                    }
                }

                if (TextHelper2.bbit(text))
                    return double.Parse(text) * factor;

                if (!Regex.IsMatch(text, RecordTableEnumerator.b("", 6), RegexOptions.IgnoreCase))
                    return FormulaToken2.Value;

                try
                {
                    DateTime date = DateTime.Parse(text);
                    return AddressParser.avfc(date, use1904) * factor;
                }
                catch
                {
                    return FormulaToken2.Value;
                }
            }
        }

        // A jagged double array must be exactly 1x1; any other shape gives FormulaToken2.Value.
        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            if (rows.Length != 1)
                return FormulaToken2.Value;
            if (rows[0].Length == 1)
                return rows[0][0];
            return FormulaToken2.Value;
        }

        if (!(value is Array))
            return FormulaToken2.Value;

        // Other arrays must hold exactly one element inside one row. That element is converted by
        // ParseNumericText, so the German date rule does not apply to it.
        object element = null;
        if (!TryGetSingleElement((Array)value, ref element))
            return FormulaToken2.Value;

        return ParseNumericText(element, use1904);
    }

    /// <summary>
    /// Converts a scalar, text or single-cell array to a double, or returns an error token. null
    /// gives 0, Booleans give 1 or 0, and dates give their serial number through avfc.
    /// </summary>
    internal static object ParseNumericText(object value, bool use1904)
    {
        if (value == null)
            return 0d;

        if (value is FormulaToken2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return AddressParser.avfc((DateTime)value, use1904);
            case TypeCode.String:
            {
                string text = (string)value;
                double factor = 1d;

                if (text.Length > 0 && text[text.Length - 1] == '%')
                {
                    text = text.Substring(0, text.Length - 1).Trim();
                    factor = 0.01;
                }

                if (text.Length > 0)
                {
                    char symbol = text[0];
                    if (symbol == '$' || symbol == '\u20AC' || symbol == '\uFFE1' || symbol == '\uFFE5')
                        text = text.Substring(1).Trim();
                }

                // Text accepted by bbit is parsed as a number. Otherwise it is tried as a date
                // only when bbip accepts the trimmed text. The percent factor applies to both
                // results, and a DateTime.Parse failure gives FormulaToken2.Value.
                if (TextHelper2.bbit(text))
                    return double.Parse(text) * factor;

                if (!TextHelper2.bbip(text.Trim()))
                    return FormulaToken2.Value;

                try
                {
                    DateTime date = DateTime.Parse(text);
                    return AddressParser.avfc(date, use1904) * factor;
                }
                catch
                {
                    return FormulaToken2.Value;
                }
            }
        }

        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            if (rows.Length != 1)
                return FormulaToken2.Value;
            if (rows[0].Length == 1)
                return rows[0][0];
            return FormulaToken2.Value;
        }

        if (!(value is Array))
            return FormulaToken2.Value;

        // A value wrapped in two one-element arrays is unwrapped and converted recursively;
        // anything else gives FormulaToken2.Value.
        object element = null;
        if (!TryGetSingleElement((Array)value, ref element))
            return FormulaToken2.Value;

        return ParseNumericText(element, use1904);
    }

    /// <summary>
    /// Converts scalars as ParseNumericText does, but without text or array handling. null,
    /// strings, arrays and other types all give 0, while error tokens pass through.
    /// </summary>
    internal static object ConvertToDoubleOrDefault(object value, bool use1904)
    {
        if (value == null)
            return 0d;

        if (value is FormulaToken2)
            return value;

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                return (bool)value ? 1d : 0d;
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return AddressParser.avfc((DateTime)value, use1904);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Converts a value to text. null gives an empty string and error tokens pass through. A jagged
    /// double array yields only its first cell, so { {1.5, 2} } gives "1.5".
    /// </summary>
    internal static object ToStringOrEmpty(object value)
    {
        if (value == null)
            return "";

        if (value is FormulaToken2)
            return value;

        if (value is double[][])
            return ((double[][])value)[0][0].ToString();

        // Other arrays may hold at most one element, and a longer array or a null first element
        // gives FormulaToken2.Value. An empty array has no element 0, so GetValue throws.
        if (value is Array)
        {
            Array array = (Array)value;
            if (array.Length > 1)
                return FormulaToken2.Value;

            value = array.GetValue(0);
            if (value == null)
                return FormulaToken2.Value;
        }

        // Booleans map to a string from RecordTableEnumerator.b. Everything else uses ToString, so
        // a nested array element gives its type name.
        if (Type.GetTypeCode(value.GetType()) != TypeCode.Boolean)
            return value.ToString();

        return (bool)value ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3);
    }

    /// <summary>
    /// Turns a double (through IndexConverter.kbh) or an int into an int, and subtracts 1 when
    /// zeroBased is set, so 3 gives 2. Any other type gives -1, or -2 when zeroBased is set.
    /// </summary>
    internal static int CountDimensions(Workbook3 workbook, object value, bool zeroBased)
    {
        int result = -1;

        if (value is double)
            result = (int)IndexConverter.kbh(value);
        else if (value is int)
            result = (int)value;

        if (zeroBased)
            --result;

        return result;
    }

    /// <summary>
    /// Flattens up to two array levels into values, skipping nulls. Array items are added as
    /// strings through ToString, while a non-array source is added as the original object.
    /// </summary>
    internal static void AddFlattenedValues(ArrayList values, object source)
    {
        if (source == null)
            return;

        if (!(source is Array))
        {
            values.Add(source);
            return;
        }

        Array array = (Array)source;
        for (int index1 = 0; index1 < array.Length; ++index1)
        {
            object item = array.GetValue(index1);
            if (item == null)
                continue;

            if (!(item is Array))
            {
                values.Add((object)item.ToString());
                continue;
            }

            Array inner = (Array)item;
            for (int index2 = 0; index2 < inner.Length; ++index2)
            {
                object innerItem = inner.GetValue(index2);
                if (innerItem != null)
                    values.Add((object)innerItem.ToString());
            }
        }
    }

    /// <summary>
    /// Flattens up to two levels and keeps items as objects, nulls included. The first element
    /// decides the layout, so the array must be non-empty, and in the nested case every row must be
    /// a non-null array.
    /// </summary>
    internal static void AddFlattenedItems(ArrayList values, object source)
    {
        if (source == null)
            return;

        if (!(source is Array))
        {
            values.Add(source);
            return;
        }

        Array array = (Array)source;
        object first = array.GetValue(0);
        if (!(first is Array))
        {
            for (int index = 0; index < array.Length; ++index)
                values.Add(array.GetValue(index));
            return;
        }

        for (int index1 = 0; index1 < array.Length; ++index1)
        {
            Array inner = (Array)array.GetValue(index1);
            for (int index2 = 0; index2 < inner.Length; ++index2)
                values.Add(inner.GetValue(index2));
        }
    }

    /// <summary>
    /// Parses an A1-style address into a zero-based row and column. The text must start with a
    /// letter and end with a digit, and everything after the leading letters must parse as an int.
    /// </summary>
    internal static bool TryParseCellAddress(string text, out int row, out int column)
    {
        row = column = 0;
        if (text == null || text.Length == 0 || !char.IsLetter(text, 0))
            return false;

        if (!char.IsDigit(text, text.Length - 1))
            return false;

        text = text.ToUpper();
        column = 0;
        int index;

        // Letters are read as a base-26 number with A = 1. "AB12" gives 1*26 + 2 = 28 for the
        // column, 27 after the decrement, and row 12 becomes 11. A row of 0 is not decremented, so
        // "A0" gives the same row as "A1".
        for (index = 0; index < text.Length && char.IsLetter(text[index]); ++index)
            column = column * 26 + (int)text[index] - 65 + 1;

        if (column > 0)
            --column;

        // Text such as "A1B2" fails here, because "1B2" does not parse as an int.
        try
        {
            row = int.Parse(text.Substring(index));
            if (row > 0)
                --row;
        }
        catch (Exception)
        {
            return false;
        }

        // The zero-based row may be at most 1048575 and the column at most 16383.
        if (row > 1048575)
            return false;

        return column <= 16383;
    }
}
