/*
 * Provides the static helpers that formula parsing and evaluation share. It finds separators in
 * formula text while skipping quoted sheet or book names, and turns sheet and external-book
 * references into reference indexes through the workbook's tables. Those lookups can add new
 * external books, sheet names and reference entries as a side effect. It also maps function ids to
 * their per-argument classes and converts evaluated operands (scalars, flat arrays, nested arrays
 * and double[][] matrices) into doubles, dates, booleans or text. Most of the scalar conversions
 * go through ParseFormattedValue, so a change there reaches the array helpers that call it.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class SpreadsheetFormulaHelpers
{
    /// <summary>
    /// Splits text on separator, but keeps a separator inside an apostrophe-quoted segment as part
    /// of that segment. For example, "'a!b'!C1" split on '!' gives "'a!b'" and "C1". The result
    /// always has at least one element, and a trailing separator yields a trailing empty string.
    /// </summary>
    internal static string[] SplitOutsideQuotes(string text, char separator)
    {
        // With no apostrophe nothing can be quoted, so the plain String.Split result matches what
        // the loop below would build.
        if (text.IndexOf('\'') == -1)
        {
            return text.Split(new char[] { separator });
        }
        char[] chars = text.ToCharArray();
        ArrayList parts = new ArrayList();
        StringBuilder current = new StringBuilder(chars.Length);
        int index = 0;
        while (index < chars.Length)
        {
            if (chars[index] == separator)
            {
                parts.Add(current.ToString());
                current = new StringBuilder(chars.Length);
            }
            else if (chars[index] == '\'')
            {
                // Copies the opening quote, then copies characters verbatim up to and including
                // the closing quote, so separators in between never end a part; an unterminated
                // quote runs to the end of the text.
                current.Append(chars[index]);
                index++;
                while (index < chars.Length)
                {
                    current.Append(chars[index]);
                    if (chars[index] == '\'')
                    {
                        // Stops on the closing quote without advancing; the shared index++ at the
                        // bottom of the outer loop then steps past it.
                        break;
                    }
                    index++;
                }
            }
            else
            {
                current.Append(chars[index]);
            }
            index++;
        }
        // Adds the final part here because the loop only adds a part when it meets a separator.
        parts.Add(current.ToString());
        string[] result = new string[parts.Count];
        for (int i = 0; i < parts.Count; i++)
        {
            result[i] = (string)parts[i];
        }
        return result;
    }

    /// <summary>
    /// Returns the first index of value that is not inside an apostrophe-quoted segment, or -1. For
    /// "'a:b'!A1:B2" and ':' the colon at 2 is skipped as quoted and 8 is returned.
    /// </summary>
    internal static int IndexOfOutsideQuotes(string text, char value)
    {
        if (text.IndexOf('\'') == -1)
        {
            return text.IndexOf(value);
        }
        char[] chars = text.ToCharArray();
        int index = 0;
        while (index < chars.Length)
        {
            // The match test runs before the quote test, so when value is itself an apostrophe the
            // first apostrophe is returned.
            if (chars[index] == value)
            {
                return index;
            }
            // Jumps to the closing apostrophe; the index++ below then moves past it, so nothing
            // between the quotes is compared.
            if (chars[index] == '\'')
            {
                index++;
                while (index < chars.Length && chars[index] != '\'')
                {
                    index++;
                }
            }
            index++;
        }
        return -1;
    }

    internal static string NormalizeQuoteEscapes(string text)
    {
        // Both the search string and the replacement come from RecordTableEnumerator.b; the method
        // returns the text after that one replacement.
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        return text;
    }

    /// <summary>
    /// Scans from the end and returns the last index of value outside quotes, or -1. Unlike the two
    /// forward helpers it skips segments in double quotes as well as apostrophes and has no fast
    /// path. For "'a!b'!A1" and '!' it returns 5. An unmatched quote skips everything before it,
    /// which gives -1.
    /// </summary>
    internal static int LastIndexOfOutsideQuotes(string text, char value)
    {
        int index = text.Length - 1;
        while (index >= 0)
        {
            char current = text[index];
            // Walks back to the matching quote of the same kind; the index-- below then steps past
            // the opening quote.
            if (current == '"' || current == '\'')
            {
                index--;
                while (index >= 0 && text[index] != current)
                {
                    index--;
                }
            }
            else if (text[index] == value)
            {
                return index;
            }
            index--;
        }
        return -1;
    }

    /// <summary>
    /// Removes one enclosing pair of apostrophes and then applies a replacement whose strings come
    /// from RecordTableEnumerator.b. The text must not be empty, because text[0] throws
    /// IndexOutOfRangeException on an empty string; ResolveCellRange checks for that before
    /// calling.
    /// </summary>
    internal static string UnquoteText(string text)
    {
        if (text[0] == '\'' && text[text.Length - 1] == '\'')
        {
            text = text.Substring(1, text.Length - 2);
            text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        return text;
    }

    /// <summary>
    /// Resolves a sheet, sheet-range or external-book reference into an array {refIndex, bookIndex,
    /// firstSheet, lastSheet}. It tries a fixed marker string, then the cache in workbook.seq(),
    /// then bracketed book syntax, and finally plain sheet or range names. New reference entries
    /// are created through sft().lkz whenever sft().lky finds none. The sheet fields stay -1 on the
    /// bracketed and book-only paths.
    /// </summary>
    internal static int[] ResolveCellRange(WorkbookContext workbook, string reference)
    {
        // An empty reference is answered directly by sgm().aigs(workbook), before UnquoteText,
        // which would fail on an empty string.
        if (reference.Length == 0)
        {
            return workbook.sgm().aigs(workbook);
        }
        reference = UnquoteText(reference);
        int firstSheet = -1;
        int lastSheet = -1;
        int bookIndex = workbook.sfx();
        int refIndex = -1;
        string upperReference = reference.ToUpper();
        // The whole reference equal to the RecordTableEnumerator.b(…, 1) string resolves against
        // the current book with both sheet indexes 65535. The existing entry is looked up first
        // and created only if lky returns -1.
        if (reference == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            firstSheet = lastSheet = -1;
            refIndex = workbook.sft().lky(bookIndex, 65535, 65535);
            if (refIndex == -1)
            {
                refIndex = workbook.sft().lkz((ushort)bookIndex, (ushort)65535, (ushort)65535);
            }
        }
        else
        {
            // The cache is keyed by the upper-cased reference and holds int[] {sheetIndex,
            // refIndex}; a hit gives a single-sheet range with both ends equal.
            object cached = workbook.seq()[upperReference];
            if (cached != null)
            {
                int[] entry = (int[])cached;
                firstSheet = lastSheet = entry[0];
                refIndex = entry[1];
            }
            else
            {
                // Handles "[Book]Sheet" and "path[Book]Sheet". The text before the bracket is
                // joined to the bracket contents, so "C:\dir\[Book.xls]Sheet1" gives book name
                // "C:\dir\Book.xls" and sheet "Sheet1".
                int bracketStart = reference.LastIndexOf('[');
                if (bracketStart != -1)
                {
                    string bookName;
                    int bracketEnd = reference.LastIndexOf(']');
                    if (bracketStart == 0)
                    {
                        bookName = reference.Substring(1, bracketEnd - 1);
                    }
                    else
                    {
                        bookName = reference.Substring(0, bracketStart) + reference.Substring(bracketStart + 1, bracketEnd - bracketStart - 1);
                    }
                    // Only the text after the closing bracket is kept as the sheet part passed on
                    // to ResolveSheetReference.
                    reference = reference.Substring(bracketEnd + 1);
                    int[] result = ResolveSheetReference(workbook, bookName, reference, true);
                    bookIndex = result[0];
                    refIndex = result[1];
                }
                else
                {
                    // Finds the RecordTableEnumerator.b(…, 1) separator to tell a bare name from a
                    // sheet range.
                    int separator = reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    firstSheet = lastSheet = -1;
                    // No separator, a separator at the end, or one followed by a backslash or
                    // slash means the text is treated as a book name with no sheet, not as a
                    // range.
                    if (separator == -1 || separator + 1 >= reference.Length || reference[separator + 1] == '\\' || reference[separator + 1] == '/')
                    {
                        int[] result = ResolveSheetReference(workbook, reference, null, false);
                        bookIndex = result[0];
                        refIndex = result[1];
                    }
                    else
                    {
                        // The upper-cased text must split on ':' into exactly two sheet names; any
                        // other count throws InvalidReference.
                        string[] sheetNames = upperReference.Split(new char[] { ':' });
                        if (sheetNames.Length != 2)
                        {
                            throw new FormulaException(ErrorCode2.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                        }
                        bool foundFirst = false;
                        bool foundLast = false;
                        // Compares names case-insensitively through ToUpper and stops as soon as
                        // the second name is found, so a last sheet placed before the first one
                        // leaves foundFirst false.
                        for (int i = 0; i < workbook.Count; i++)
                        {
                            string sheetName = workbook.sfk(i).kuo().ToUpper();
                            if (sheetName == sheetNames[0])
                            {
                                foundFirst = true;
                                firstSheet = i;
                            }
                            else if (sheetName == sheetNames[1])
                            {
                                foundLast = true;
                                lastSheet = i;
                                break;
                            }
                        }
                        // Both ends must exist and be in order; otherwise InvalidReference is
                        // thrown and no reference entry is created.
                        if (!foundFirst || !foundLast || lastSheet < firstSheet)
                        {
                            throw new FormulaException(ErrorCode2.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                        }
                        // A lookup followed by a create on a miss, the same pattern as above, so
                        // resolving the same range twice reuses one entry.
                        refIndex = workbook.sft().lky(bookIndex, firstSheet, lastSheet);
                        if (refIndex == -1)
                        {
                            refIndex = workbook.sft().lkz((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
                        }
                    }
                }
            }
        }
        // Callers depend on this element order: refIndex first, then bookIndex, then the two sheet
        // indexes.
        return new int[] { refIndex, bookIndex, firstSheet, lastSheet };
    }

    /// <summary>
    /// Returns {bookIndex, refIndex} for a book name with an optional sheet name. It tries, in
    /// order, the current workbook's own name, a numeric book index, and a scan of the known books.
    /// If none matches, it registers a new external book. It can create workbook.sgm() and can add
    /// books, sheet names and reference entries.
    /// </summary>
    private static int[] ResolveSheetReference(WorkbookContext workbook, string bookName, string sheetName, bool isExternal)
    {
        int bookIndex = 0;
        int refIndex = 0;
        CellCollection books = workbook.sgm();
        // A book name that the workbook's own adzs() string ends with is taken as the current
        // book. Its reference uses sheet pair 65534/65534 and does not depend on sheetName.
        if (workbook.sfj().adzs() != null && workbook.sfj().adzs().EndsWith(bookName))
        {
            bookIndex = workbook.sfx();
            refIndex = workbook.sft().lkz(bookIndex, 65534, 65534, true);
            return new int[] { bookIndex, refIndex };
        }
        // The name is normalized through ElementBuilder.amoh before the numeric test and the name
        // comparisons, so later matching uses the normalized form.
        bookName = ElementBuilder.amoh(bookName, LookupFlags.None);
        bool found = false;
        if (books != null)
        {
            // When azjv accepts the name it is parsed as an index into the book collection, and
            // the book's own amoq() name is passed on, so the name comparison in
            // FindReferenceInSheet always succeeds.
            if (BoundsValidator.azjv(bookName))
            {
                bookIndex = int.Parse(bookName);
                ElementBuilder book = books.aigs(bookIndex);
                int[] position = FindReferenceInSheet(workbook, book, book.amoq(), sheetName, bookIndex);
                found = position != null;
                if (found)
                {
                    refIndex = workbook.sft().lkz(bookIndex, position[0], position[1], true);
                }
            }
            else
            {
                // Only books for which amop() is true are searched. The first one whose name and
                // sheet resolve wins, and the loop index becomes bookIndex.
                for (int i = 0; i < books.Count; i++)
                {
                    ElementBuilder book = books.aigs(i);
                    if (!book.amop())
                    {
                        continue;
                    }
                    int[] position = FindReferenceInSheet(workbook, book, bookName, sheetName, i);
                    found = position != null;
                    if (found)
                    {
                        bookIndex = i;
                        refIndex = workbook.sft().lkz(i, position[0], position[1], true);
                        break;
                    }
                }
            }
        }
        if (found)
        {
            return new int[] { bookIndex, refIndex };
        }
        // The collection is created on first use with a leading Internal entry. Because of that
        // entry a newly added external book never gets index 0.
        if (workbook.sgm() == null)
        {
            workbook.sen(new CellCollection());
            ElementBuilder selfReference = new ElementBuilder();
            selfReference.amoh(ValueKind5.Internal);
            workbook.sgm().aigs(selfReference);
        }
        // On a miss a new External book is appended. bookIndex is the count before Add, which
        // equals the Count - 1 used in the lkz calls below.
        ElementBuilder added = new ElementBuilder();
        added.amoh(ValueKind5.External);
        added.amon(bookName);
        bookIndex = workbook.sgm().Count;
        workbook.sgm().aigs(added);
        // With no sheet name the new book gets the single name from RecordTableEnumerator.b(…, 14)
        // and sheet pair 65534/65534. Otherwise it gets the given sheet name and sheet pair 0/0.
        if (sheetName == null || sheetName == "")
        {
            added.amoh(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) });
            refIndex = workbook.sft().lkz((ushort)(workbook.sgm().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            added.amoh(new string[] { sheetName });
            refIndex = workbook.sft().lkz((ushort)(workbook.sgm().Count - 1), (ushort)0, (ushort)0);
        }
        return new int[] { bookIndex, refIndex };
    }

    /// <summary>
    /// Returns {firstSheet, lastSheet} within book when its amoq() name matches bookName
    /// case-insensitively, or null when the names differ. A sheet name that is not found is
    /// registered on the book through amoi, so once the book name matches the result is never null.
    /// </summary>
    private static int[] FindReferenceInSheet(WorkbookContext workbook, ElementBuilder book, string bookName, string sheetName, int bookIndex)
    {
        int firstSheet = 0;
        int lastSheet = 0;
        if (string.Compare(book.amoq(), bookName, true) != 0)
        {
            return null;
        }
        bool found = false;
        // With no sheet name the pair is always 65534/65534. The two-argument lkz lookup runs
        // first, and the three-argument lkz runs only when it returns -1; that result is not used.
        if (sheetName == null || sheetName == "")
        {
            int refIndex = workbook.sft().lkz((int)(ushort)bookIndex, 65534);
            if (refIndex == -1)
            {
                workbook.sft().lkz((ushort)bookIndex, (ushort)65534, (ushort)65534);
            }
            firstSheet = lastSheet = 65534;
            return new int[] { firstSheet, lastSheet };
        }
        // The name is upper-cased here, so the upper-cased form is what amoi receives below when
        // the sheet is missing.
        sheetName = sheetName.ToUpper();
        if (sheetName.IndexOf(':') == -1)
        {
            for (int i = 0; i < book.amoj().Length; i++)
            {
                if (book.amoj()[i].ToUpper() == sheetName.ToUpper())
                {
                    firstSheet = lastSheet = i;
                    found = true;
                    break;
                }
            }
        }
        else
        {
            // For "First:Last" each end is matched on its own without breaking, so a later
            // duplicate name wins. Finding either end sets found, and an end that is never matched
            // keeps 0.
            string[] names = sheetName.Split(new char[] { ':' });
            for (int i = 0; i < book.amoj().Length; i++)
            {
                if (book.amoj()[i].ToUpper() == names[0].ToUpper())
                {
                    firstSheet = i;
                    found = true;
                }
                if (book.amoj()[i].ToUpper() == names[1].ToUpper())
                {
                    lastSheet = i;
                    found = true;
                }
            }
        }
        // After amoi, firstSheet is taken as the last index of amoj(), and a reference entry is
        // created for the book and sheet pair.
        if (!found)
        {
            book.amoi(sheetName);
            firstSheet = book.amoj().Length - 1;
            workbook.sft().lkz((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
        }
        return new int[] { firstSheet, lastSheet };
    }

    /// <summary>
    /// Returns true when text contains any listed punctuation or a space, or when every character
    /// is an ASCII digit. "My Sheet" and "123" give true and "Sheet1" gives false. An empty string
    /// also gives true, because 0 digits equals length 0.
    /// </summary>
    public static bool ContainsSpecialCharacter(string text)
    {
        int digitCount = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char current = text[i];
            switch (current)
            {
                case ' ': case '!': case '#': case '$': case '%': case '&': case '\'': case '(': case ')':
                case '+': case ',': case '-': case '<': case '=': case '>': case '@': case '\\':
                case '{': case '|': case '}': case '~':
                    return true;
            }
            if (current >= '0' && current <= '9')
            {
                digitCount++;
            }
        }
        return digitCount == text.Length;
    }

    /// <summary>
    /// Decides from a token's parent whether the token is in an argument slot classed as Reference.
    /// With no parent the answer is true. Under any parent that is not a function the answer is
    /// true unless the parent is an operator.
    /// </summary>
    internal static bool HasFlaggedBiffRecord(BiffRecord2 record)
    {
        BiffRecord2 parent = record.qfc();
        if (parent == null)
        {
            return true;
        }
        if (parent.qfg() != BiffRecordType.Function)
        {
            return parent.qfg() != BiffRecordType.Operator;
        }
        // Finds this record among the parent's children by identity. If it is absent the index
        // ends at Count and falls into the last-entry rule below.
        int argumentIndex = 0;
        while (argumentIndex < parent.qfd().Count && !ReferenceEquals(parent.qfd()[argumentIndex], record))
        {
            argumentIndex++;
        }
        int functionId = -1;
        // The first token byte selects where the function id is stored. Tokens 0x21, 0x41 and 0x61
        // keep it at offset 1, tokens 0x22, 0x42 and 0x62 one byte later at offset 2, and any
        // other token gives false.
        byte token = parent.qff()[0];
        switch (token)
        {
            case 0x21:
            case 0x41:
            case 0x61:
                functionId = BitConverter.ToUInt16(parent.qff(), 1);
                break;
            case 0x22:
            case 0x42:
            case 0x62:
                functionId = BitConverter.ToUInt16(parent.qff(), 2);
                break;
            default:
                return false;
        }
        // An id that GetBorderStyles does not list returns null, and this method answers false.
        BorderStyle[] styles = GetBorderStyles(functionId, CellBorderMode.Standard);
        if (styles == null)
        {
            return false;
        }
        if (argumentIndex < styles.Length)
        {
            return styles[argumentIndex] == BorderStyle.Reference;
        }
        // Arguments past the end of the list reuse its last class. For id 49, {Value, Value,
        // Reference}, argument 5 maps to Reference and gives true.
        return styles[styles.Length - 1] == BorderStyle.Reference;
    }

    /// <summary>
    /// Boxes each double into a same-shaped object[][]. A null row stays null in the result rather
    /// than becoming an empty row.
    /// </summary>
    internal static object[][] ToObjectJaggedArray(double[][] values)
    {
        object[][] result = new object[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == null)
            {
                continue;
            }
            result[i] = new object[values[i].Length];
            for (int j = 0; j < values[i].Length; j++)
            {
                result[i][j] = values[i][j];
            }
        }
        return result;
    }

    /// <summary>
    /// Converts one evaluated operand to a double, or passes through an ErrorCode. Dates go through
    /// atin with the flag from styles.adyz().yhg(). Arrays are summed instead of being converted
    /// one to one, and types it does not handle give 0.
    /// </summary>
    internal static object CoerceToNumber(StyleSheet styles, object value, bool ignoreTextAndBooleans)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        // double[][] and other arrays have TypeCode.Object, so they fall through the switch to the
        // array branches below.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
                // With ignoreTextAndBooleans set, a Boolean counts as 0 instead of 1 or 0.
                if (ignoreTextAndBooleans)
                {
                    return 0d;
                }
                return (bool)value ? 1d : 0d;
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return CellReferenceParser2.atin((DateTime)value, styles.adyz().yhg());
            case TypeCode.String:
                if (ignoreTextAndBooleans)
                {
                    return 0d;
                }
                string text = (string)value;
                // Numeric text accepted by azjw is parsed directly. Other text is tried as a date
                // only if it matches the pattern from RecordTableEnumerator.b(…, 3).
                if (BoundsValidator.azjw(text))
                {
                    return double.Parse(text);
                }
                string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                if (Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
                {
                    // DateTime.Parse uses the current culture. A parse failure is swallowed and
                    // the text ends as ErrorCode.Value.
                    try
                    {
                        DateTime date = DateTime.Parse(text);
                        return CellReferenceParser2.atin(date, styles.adyz().yhg());
                    }
                    catch
                    {
                    }
                }
                return ErrorCode.Value;
        }
        // Sums a double[][] using the first row's length for every row and skipping null rows. For
        // {{1,2},{3,4}} the result is 10.
        if (value is double[][])
        {
            double sum = 0d;
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < columnCount; j++)
                {
                    sum += rows[i][j];
                }
            }
            return sum;
        }
        // Other arrays sum only the double items at the top level and one level down; text,
        // booleans and errors inside the array are ignored.
        if (value is Array)
        {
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
                        {
                            total += (double)inner;
                        }
                    }
                }
            }
            return total;
        }
        return 0d;
    }

    /// <summary>
    /// Returns a double[][] for any operand. An existing double[][] is returned as the same
    /// instance, nested arrays are copied, a flat array becomes one row and a scalar becomes a 1x1
    /// matrix. Cells that are not doubles stay 0.
    /// </summary>
    internal static double[][] ToDoubleJaggedArray(object value, bool use1904DateSystem)
    {
        if (value is double[][])
        {
            return (double[][])value;
        }
        double[][] result;
        if (value is Array)
        {
            // The shape is judged by element 0 alone, so an empty array throws
            // IndexOutOfRangeException here.
            object first = ((Array)value).GetValue(0);
            if (first is Array)
            {
                Array rows = (Array)value;
                Array row = (Array)first;
                int rowCount = rows.Length;
                // Every row is read with the first row's column count.
                int columnCount = row.Length;
                result = new double[rowCount][];
                for (int i = 0; i < rowCount; i++)
                {
                    result[i] = new double[columnCount];
                    row = (Array)rows.GetValue(i);
                    for (int j = 0; j < columnCount; j++)
                    {
                        object item = row.GetValue(j);
                        if (item is double)
                        {
                            result[i][j] = (double)item;
                        }
                    }
                }
                return result;
            }
            Array items = (Array)value;
            int count = items.Length;
            result = new double[1][];
            result[0] = new double[count];
            for (int i = 0; i < count; i++)
            {
                object item = items.GetValue(i);
                if (item is double)
                {
                    result[0][i] = (double)item;
                }
            }
            return result;
        }
        // A scalar that ParseFormattedValue cannot turn into a double, such as an error, yields a
        // single 0 cell and no error.
        result = new double[1][];
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is double)
        {
            result[0] = new double[] { (double)parsed };
        }
        else
        {
            result[0] = new double[1];
        }
        return result;
    }

    internal static object CoerceArrayElements(object value, bool use1904DateSystem)
    {
        if (value == null)
        {
            return null;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        if (value is double[][])
        {
            return value;
        }
        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            if (!(first is Array))
            {
                double[][] single = new double[1][];
                // The flat array is not copied, so the one row shares its storage with the input.
                single[0] = (double[])value;
                return single;
            }
            Array rows = (Array)value;
            Array row = (Array)first;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            double[][] result = new double[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                result[i] = new double[columnCount];
                row = (Array)rows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object item = row.GetValue(j);
                    if (item is double)
                    {
                        result[i][j] = (double)item;
                    }
                }
            }
            return result;
        }
        // A scalar goes through ParseFormattedValue, and an error from it is returned instead of
        // being wrapped.
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is ErrorCode)
        {
            return parsed;
        }
        double[][] wrapped = new double[1][];
        wrapped[0] = new double[] { (double)parsed };
        return wrapped;
    }

    /// <summary>
    /// Lines up two operands cell by cell and returns object[] {leftNumbers, rightNumbers} as
    /// parallel double arrays. A mismatch in shape returns ErrorCode.NotAvailable. A null operand
    /// returns null, and the first ErrorCode found, in an operand or in a paired cell, is returned
    /// as is.
    /// </summary>
    internal static object BroadcastArrayOperands(object left, object right, EvaluationOptions options)
    {
        if (left == null)
        {
            return null;
        }
        if (left is ErrorCode)
        {
            return left;
        }
        object[][] leftRows;
        if (left is object[][])
        {
            leftRows = (object[][])left;
        }
        else
        {
            // A scalar becomes a 1x1 matrix so that both operands can be handled as object[][].
            leftRows = new object[][] { new object[] { left } };
        }
        if (right == null)
        {
            return null;
        }
        if (right is ErrorCode)
        {
            return right;
        }
        object[][] rightRows;
        if (right is object[][])
        {
            rightRows = (object[][])right;
        }
        else
        {
            rightRows = new object[][] { new object[] { right } };
        }
        int rowCount = leftRows.Length;
        int columnCount = leftRows[0].Length;
        if (rowCount == 1)
        {
            // A single-row left side with a column-shaped right side has the right side turned
            // into one row. A left {1,2,3} against a right {4;5;6} pairs (1,4), (2,5) and (3,6).
            if (rightRows.Length != 1 && rightRows[0].Length == 1)
            {
                object[][] transposed = new object[1][];
                transposed[0] = new object[rightRows.Length];
                for (int i = 0; i < rightRows.Length; i++)
                {
                    if (rightRows[i] != null)
                    {
                        transposed[0][i] = rightRows[i][0];
                    }
                }
                rightRows = transposed;
            }
        }
        else if (rightRows.Length == 1 && leftRows[0].Length == 1)
        {
            // A single-column left side with a single-row right side has that row turned into a
            // column, which must have as many cells as the left side has rows.
            if (rightRows[0].Length != rowCount)
            {
                return ErrorCode.NotAvailable;
            }
            object[][] transposed = new object[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                transposed[i] = new object[] { rightRows[0][i] };
            }
            rightRows = transposed;
        }
        // After reshaping the shapes must match exactly. No value is repeated, so a 1x3 left
        // against a 1x1 right gives NotAvailable.
        if (leftRows.Length != rightRows.Length)
        {
            return ErrorCode.NotAvailable;
        }
        if (leftRows[0].Length != rightRows[0].Length)
        {
            return ErrorCode.NotAvailable;
        }
        ArrayList leftValues = new ArrayList();
        ArrayList rightValues = new ArrayList();
        for (int row = 0; row < rowCount; row++)
        {
            if (leftRows[row] == null || rightRows[row] == null)
            {
                continue;
            }
            for (int column = 0; column < columnCount; column++)
            {
                // A cell whose partner is null is skipped, and so is a row that is null on either
                // side, so the two arrays stay in step.
                if (leftRows[row][column] == null || rightRows[row][column] == null)
                {
                    continue;
                }
                object leftValue = leftRows[row][column];
                object rightValue = rightRows[row][column];
                // Errors are checked for each visited pair in row-major order; the left error wins
                // when both cells of a pair are errors.
                if (leftValue is ErrorCode)
                {
                    return leftValue;
                }
                if (rightValue is ErrorCode)
                {
                    return rightValue;
                }
                // Only pairs in which both cells are doubles are kept; a pair with text or a
                // Boolean is dropped from both lists.
                if (leftValue is double && rightValue is double)
                {
                    leftValues.Add(leftValue);
                    rightValues.Add(rightValue);
                }
            }
        }
        double[] leftNumbers = new double[leftValues.Count];
        double[] rightNumbers = new double[rightValues.Count];
        for (int i = 0; i < leftValues.Count; i++)
        {
            leftNumbers[i] = (double)leftValues[i];
            rightNumbers[i] = (double)rightValues[i];
        }
        return new object[] { leftNumbers, rightNumbers };
    }

    /// <summary>
    /// Flattens an operand into a row-major double[], or returns an ErrorCode. Cell (i, j) lands at
    /// i * columnCount + j, so in a 3-column matrix row 1, column 2 goes to index 5.
    /// </summary>
    internal static object BuildDoubleMatrix(object value, Cell2 cell, bool use1904DateSystem, bool skipErrors)
    {
        if (value is ErrorCode)
        {
            return value;
        }
        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            // The size comes from the first row's length. A null row leaves its slots at 0.
            double[] flattened = new double[rows.Length * columnCount];
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < rows[i].Length; j++)
                {
                    flattened[i * columnCount + j] = rows[i][j];
                }
            }
            return flattened;
        }
        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            // A flat array is returned as the same double[] instance, without a copy.
            if (!(first is Array))
            {
                return (double[])value;
            }
            Array outer = (Array)value;
            Array inner = (Array)first;
            int rowCount = outer.Length;
            int columnCount = inner.Length;
            double[] result = new double[rowCount * columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                inner = (Array)outer.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    // A cell that is not a double stays 0. An error cell ends the whole call and
                    // is returned unless skipErrors is set.
                    object item = inner.GetValue(j);
                    if (item is double)
                    {
                        result[i * columnCount + j] = (double)item;
                    }
                    else if (item is ErrorCode && !skipErrors)
                    {
                        return item;
                    }
                }
            }
            return result;
        }
        // A scalar becomes a one-element array, and a parse error is returned instead.
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is ErrorCode)
        {
            return parsed;
        }
        return new double[] { (double)parsed };
    }

    /// <summary>
    /// Appends an operand's numbers to the caller's values list. It returns null on success or an
    /// ErrorCode. Unlike BuildDoubleMatrix, cells of a nested array that are not doubles are
    /// skipped rather than stored as 0.
    /// </summary>
    internal static object CollectArrayValues(ArrayList values, object value, Cell2 cell, bool use1904DateSystem)
    {
        if (value is ErrorCode)
        {
            return value;
        }
        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < columnCount; j++)
                {
                    values.Add(rows[i][j]);
                }
            }
            // Null means success here. An error is only found before anything is appended, so a
            // failed call never leaves partial values in the list.
            return null;
        }
        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            if (!(first is Array))
            {
                double[] numbers = (double[])value;
                for (int i = 0; i < numbers.Length; i++)
                {
                    values.Add(numbers[i]);
                }
                return null;
            }
            Array outer = (Array)value;
            Array inner = (Array)first;
            int rowCount = outer.Length;
            int columnCount = inner.Length;
            for (int i = 0; i < rowCount; i++)
            {
                inner = (Array)outer.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object item = inner.GetValue(j);
                    if (item is double)
                    {
                        values.Add(item);
                    }
                }
            }
            return null;
        }
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is ErrorCode)
        {
            return parsed;
        }
        values.Add(parsed);
        return null;
    }

    /// <summary>
    /// Appends an operand's values to the caller's list, with flags that control how cells of
    /// nested arrays are treated. double[][] and flat arrays skip the flags and add every number.
    /// The return value is null on success, an ErrorCode on failure, or the list itself when a null
    /// row is met.
    /// </summary>
    internal static object AppendEvaluatedValues(ArrayList values, object value, Cell2 cell, bool ignoreBooleans, bool ignoreText, bool ignoreEmpty, bool ignoreErrors, bool use1904DateSystem, bool skipErrors)
    {
        if (value is ErrorCode)
        {
            return value;
        }
        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < columnCount; j++)
                {
                    values.Add(rows[i][j]);
                }
            }
            return null;
        }
        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            if (!(first is Array))
            {
                double[] numbers = (double[])value;
                for (int i = 0; i < numbers.Length; i++)
                {
                    values.Add(numbers[i]);
                }
                return null;
            }
            Array outer = (Array)value;
            Array inner = (Array)first;
            int rowCount = outer.Length;
            int columnCount = inner.Length;
            for (int i = 0; i < rowCount; i++)
            {
                inner = (Array)outer.GetValue(i);
                // A null row stops the walk and returns the list itself instead of null, so
                // callers must treat a non-ErrorCode result as success.
                if (inner == null)
                {
                    return values;
                }
                for (int j = 0; j < columnCount; j++)
                {
                    object item = inner.GetValue(j);
                    // An empty cell counts as 0 unless ignoreEmpty is set.
                    if (item == null)
                    {
                        if (!ignoreEmpty)
                        {
                            values.Add(0d);
                        }
                        continue;
                    }
                    // An error cell adds 0 unless ignoreErrors is set. It then ends the call with
                    // the error unless skipErrors is set, and values appended before it stay in
                    // the list.
                    if (item is ErrorCode)
                    {
                        if (!ignoreErrors)
                        {
                            values.Add(0d);
                        }
                        if (!skipErrors)
                        {
                            return item;
                        }
                        continue;
                    }
                    // A Boolean adds 1 or 0 unless ignoreBooleans is set, and an Int32 is widened
                    // to double.
                    TypeCode typeCode = Type.GetTypeCode(item.GetType());
                    if (typeCode == TypeCode.Boolean)
                    {
                        if (!ignoreBooleans)
                        {
                            values.Add((bool)item ? 1d : 0d);
                        }
                        continue;
                    }
                    if (typeCode == TypeCode.Int32)
                    {
                        values.Add((double)(int)item);
                        continue;
                    }
                    // A DateTime adds its serial value from atin. A string adds 0 unless
                    // ignoreText is set. Any other type, Int16 included, adds nothing.
                    switch (typeCode)
                    {
                        case TypeCode.Double:
                            values.Add(item);
                            break;
                        case TypeCode.DateTime:
                            values.Add(CellReferenceParser2.atin((DateTime)item, use1904DateSystem));
                            break;
                        case TypeCode.String:
                            if (!ignoreText)
                            {
                                values.Add(0d);
                            }
                            break;
                    }
                }
            }
            return null;
        }
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is ErrorCode)
        {
            return parsed;
        }
        values.Add(parsed);
        return null;
    }

    /// <summary>
    /// Converts an operand to a row-major DateTime[] through atin, or returns an ErrorCode. A null
    /// row of a double[][] leaves default(DateTime) in its slots.
    /// </summary>
    internal static object ToDateMatrix(object value, Cell2 cell, bool use1904DateSystem)
    {
        if (value is ErrorCode)
        {
            return value;
        }
        if (value is double[][])
        {
            double[][] rows = (double[][])value;
            int columnCount = rows[0].Length;
            DateTime[] dates = new DateTime[rows.Length * columnCount];
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < columnCount; j++)
                {
                    dates[i * columnCount + j] = CellReferenceParser2.atin(rows[i][j], use1904DateSystem);
                }
            }
            return dates;
        }
        if (value is Array)
        {
            object first = ((Array)value).GetValue(0);
            DateTime[] result;
            if (!(first is Array))
            {
                double[] numbers = (double[])value;
                result = new DateTime[numbers.Length];
                for (int i = 0; i < numbers.Length; i++)
                {
                    result[i] = CellReferenceParser2.atin(numbers[i], use1904DateSystem);
                }
                return result;
            }
            Array outer = (Array)value;
            Array inner = (Array)first;
            int rowCount = outer.Length;
            int columnCount = inner.Length;
            result = new DateTime[rowCount * columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                inner = (Array)outer.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    // Cells of a nested array go through ParseFormattedValue first, so numeric
                    // text, dates and booleans are accepted, and the first error ends the call.
                    object parsedItem = ParseFormattedValue(inner.GetValue(j), use1904DateSystem);
                    if (parsedItem is ErrorCode)
                    {
                        return parsedItem;
                    }
                    result[i * columnCount + j] = CellReferenceParser2.atin((double)parsedItem, use1904DateSystem);
                }
            }
            return result;
        }
        object parsed = ParseFormattedValue(value, use1904DateSystem);
        if (parsed is ErrorCode)
        {
            return parsed;
        }
        return new DateTime[] { CellReferenceParser2.atin((double)parsed, use1904DateSystem) };
    }

    /// <summary>
    /// Splits on commas that are not inside apostrophe quotes; a doubled apostrophe inside quotes
    /// is read as a literal. "'it''s',1" gives "'it''s'" and "1".
    /// </summary>
    internal static string[] SplitTopLevelCommas(string text)
    {
        // Without apostrophes a plain split is returned, which always has at least one element.
        if (text.IndexOf('\'') == -1)
        {
            return text.Split(new char[] { ',' });
        }
        ArrayList parts = new ArrayList();
        char[] chars = text.ToCharArray();
        bool inQuotes = false;
        int start = 0;
        for (int index = 0; index < chars.Length; index++)
        {
            char current = chars[index];
            if (current == '\'')
            {
                // Skips the second apostrophe of a doubled pair so that the quoted state does not
                // flip twice.
                if (inQuotes && index + 1 < chars.Length && chars[index + 1] == '\'')
                {
                    index++;
                    continue;
                }
                inQuotes = !inQuotes;
            }
            if (!inQuotes && current == ',')
            {
                parts.Add(new string(chars, start, index - start));
                start = index + 1;
            }
        }
        // When quotes are present but no top-level comma is found the result is null, not a
        // one-element array, so callers must check for null on this path.
        if (parts.Count == 0)
        {
            return null;
        }
        parts.Add(new string(chars, start, chars.Length - start));
        string[] result = new string[parts.Count];
        for (int i = 0; i < parts.Count; i++)
        {
            result[i] = (string)parts[i];
        }
        return result;
    }

    /// <summary>
    /// Converts an operand to a bool: null gives false, a number or a date serial is true when it
    /// is not 0, and an ErrorCode passes through. Any other type returns the
    /// RecordTableEnumerator.b(…, 9) value instead of a bool.
    /// </summary>
    internal static object ToBooleanValue(object value, bool use1904DateSystem)
    {
        if (value == null)
        {
            return false;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value != 0d;
            case TypeCode.DateTime:
                return CellReferenceParser2.atin((DateTime)value, use1904DateSystem) != 0d;
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
    }

    /// <summary>
    /// True only for bytes in six ranges: 0x23–0x2F, 0x39–0x3D, 0x43–0x4F, 0x59–0x5D, 0x63–0x6F and
    /// 0x79–0x7D. For example 0x25 gives true and 0x30 gives false.
    /// </summary>
    internal static bool IsIdentifierByte(byte value)
    {
        return (value >= 0x23 && value <= 0x2F)
            || (value >= 0x39 && value <= 0x3D)
            || (value >= 0x43 && value <= 0x4F)
            || (value >= 0x59 && value <= 0x5D)
            || (value >= 0x63 && value <= 0x6F)
            || (value >= 0x79 && value <= 0x7D);
    }

    /// <summary>
    /// Converts an operand to a number rounded toward negative infinity, so -2.5 gives -3. Unlike
    /// ParseFormattedValue it has no Int16 or Int32 case, so those types end at ErrorCode.Value.
    /// </summary>
    internal static object ToFlooredNumber(object value, bool use1904DateSystem)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value ? 1d : 0d;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Floor((double)value);
            case TypeCode.DateTime:
                return Math.Floor(CellReferenceParser2.atin((DateTime)value, use1904DateSystem));
            case TypeCode.String:
                string text = (string)value;
                // Text must pass azjw before parsing; otherwise, or when double.Parse still fails,
                // the result is ErrorCode.Value.
                if (!BoundsValidator.azjw(text))
                {
                    return ErrorCode.Value;
                }
                object result;
                try
                {
                    double number = double.Parse(text);
                    result = Math.Floor(number);
                }
                catch
                {
                    result = ErrorCode.Value;
                }
                return result;
        }
        // Arrays are handed to ValueAggregator.aeln, and any other type is an error.
        if (!(value is Array))
        {
            return ErrorCode.Value;
        }
        return ValueAggregator.aeln(value, use1904DateSystem);
    }

    /// <summary>
    /// Returns true and sets element only when values holds exactly one inner array with exactly
    /// one item. Element 0 must itself be an Array, otherwise the cast throws. On false, element is
    /// left unchanged.
    /// </summary>
    internal static bool TryGetSingleElement(Array values, ref object element)
    {
        if (values.Length != 1)
        {
            return false;
        }
        Array inner = (Array)values.GetValue(0);
        if (inner.Length != 1)
        {
            return false;
        }
        element = inner.GetValue(0);
        return true;
    }

    /// <summary>
    /// True for every byte from 96 up, including bytes above 127.
    /// </summary>
    internal static bool IsLowercaseByte(byte value)
    {
        return value >= 96;
    }

    /// <summary>
    /// True for bytes from 40 to 95 inclusive.
    /// </summary>
    internal static bool IsMidRangeByte(byte value)
    {
        if (value >= 40)
        {
            return value < 96;
        }
        return false;
    }

    /// <summary>
    /// Picks one class for a function id: id 1 gives Value, id 252 gives Array and every other id
    /// gives Reference.
    /// </summary>
    internal static BorderStyle GetBorderStyle(int functionId, CellBorderMode mode)
    {
        if (functionId == 1)
        {
            return BorderStyle.Value;
        }
        if (functionId == 252)
        {
            return BorderStyle.Array;
        }
        return BorderStyle.Reference;
    }

    /// <summary>
    /// Maps a function id to the classes of its arguments, in argument order. HasFlaggedBiffRecord
    /// reuses the last entry for any later argument. Most ids share one of the BorderStyleSets
    /// lists, a few get their own array, and ids 1 and 28 depend on mode. An unlisted id gives
    /// null.
    /// </summary>
    internal static BorderStyle[] GetBorderStyles(int functionId, CellBorderMode mode)
    {
        switch (functionId)
        {
            case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 12: case 36: case 37:
            case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47: case 75: case 76:
            case 77: case 105: case 130: case 131: case 169: case 183: case 191: case 193: case 194: case 195:
            case 196: case 199: case 227: case 235: case 269: case 318: case 319: case 320: case 321: case 322:
            case 323: case 347: case 360: case 361: case 362: case 363: case 364: case 365: case 366: case 367:
                return BorderStyleSets.aiwt;
            case 2: case 3: case 13: case 14: case 15: case 16: case 17: case 18: case 20: case 21:
            case 22: case 23: case 24: case 25: case 26: case 27: case 30: case 31: case 32: case 33:
            case 38: case 39: case 48: case 56: case 57: case 58: case 59: case 60: case 65: case 66:
            case 67: case 68: case 69: case 70: case 71: case 72: case 73: case 82: case 86: case 97:
            case 98: case 99: case 109: case 111: case 112: case 113: case 114: case 115: case 116: case 117:
            case 118: case 119: case 120: case 121: case 124: case 126: case 127: case 128: case 129: case 140:
            case 141: case 142: case 143: case 144: case 148: case 162: case 167: case 168: case 184: case 192:
            case 197: case 198: case 204: case 205: case 206: case 207: case 208: case 209: case 210: case 211:
            case 212: case 213: case 214: case 215: case 219: case 220: case 222: case 229: case 230: case 231:
            case 232: case 233: case 234: case 244: case 247: case 261: case 270: case 271: case 272: case 273:
            case 274: case 275: case 276: case 277: case 278: case 279: case 280: case 281: case 282: case 283:
            case 284: case 285: case 286: case 287: case 288: case 289: case 290: case 291: case 292: case 293:
            case 294: case 295: case 296: case 297: case 298: case 299: case 300: case 301: case 302: case 332:
            case 336: case 337: case 342: case 343: case 350: case 351: case 352: case 353: case 354: case 359:
                return BorderStyleSets.aiws;
            case 29: case 61: case 62: case 78: case 324: case 325: case 326: case 327: case 328: case 329:
            case 331: case 346:
                return BorderStyleSets.aiww;
            case 83: case 163: case 164: case 165: case 228: case 252: case 303: case 304: case 305: case 306:
            case 307: case 308: case 310: case 311: case 312: case 313: case 314: case 315: case 330:
                return BorderStyleSets.aiwu;
            case 11: case 64: case 100: case 125: case 344:
                return BorderStyleSets.aiwy;
            // Only Extended mode gives ids 1 and 28 their own two-entry lists; any other mode
            // returns the aiwy set.
            case 1:
                if (mode != CellBorderMode.Extended)
                {
                    return BorderStyleSets.aiwy;
                }
                return new BorderStyle[] { BorderStyle.Array, BorderStyle.Value };
            case 28:
                if (mode != CellBorderMode.Extended)
                {
                    return BorderStyleSets.aiwy;
                }
                return new BorderStyle[] { BorderStyle.Reference, BorderStyle.Array };
            case 49:
            case 51:
                return new BorderStyle[] { BorderStyle.Value, BorderStyle.Value, BorderStyle.Reference };
            case 50:
            case 52:
                return new BorderStyle[] { BorderStyle.Value, BorderStyle.Value, BorderStyle.Value, BorderStyle.Reference };
            case 101:
            case 102:
                return new BorderStyle[] { BorderStyle.Reference, BorderStyle.Value, BorderStyle.Value, BorderStyle.Reference };
            case 216:
                return new BorderStyle[] { BorderStyle.Reference, BorderStyle.Value, BorderStyle.Reference };
            case 309:
                return new BorderStyle[] { BorderStyle.Reference, BorderStyle.Array };
            case 316:
            case 317:
                return new BorderStyle[] { BorderStyle.Array, BorderStyle.Array, BorderStyle.Reference };
            case 345:
                return new BorderStyle[] { BorderStyle.Value, BorderStyle.Reference, BorderStyle.Value };
        }
        return null;
    }

    /// <summary>
    /// Converts a non-null operand to text: ErrorCode passes through, a Boolean gives the
    /// RecordTableEnumerator.b(…, 3) string and anything else uses ToString(). A null value throws
    /// at GetType().
    /// </summary>
    internal static object ToTextValue(object value)
    {
        if (value is ErrorCode)
        {
            return value;
        }
        if (Type.GetTypeCode(value.GetType()) != TypeCode.Boolean)
        {
            return value.ToString();
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
    }

    /// <summary>
    /// ParseFormattedValue with one addition: when format is Date, text is tried as a date before
    /// it is tried as a number. Text that is not numeric must match the RecordTableEnumerator.b(…,
    /// 11) pattern before DateTime.Parse is tried.
    /// </summary>
    internal static object ParseFormattedNumber(object value, bool use1904DateSystem, ValueFormat format)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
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
                return CellReferenceParser2.atin((DateTime)value, use1904DateSystem);
            case TypeCode.String:
                string text = (string)value;
                double factor = 1d;
                // The trailing percent sign is removed first, then a leading currency sign. So
                // "$5%" becomes "5" with factor 0.01, which gives 0.05, and "25 %" gives 0.25.
                if (text.Length > 0 && text[text.Length - 1] == '%')
                {
                    text = text.Substring(0, text.Length - 1).Trim();
                    factor = 0.01;
                }
                if (text.Length > 0)
                {
                    char first = text[0];
                    if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
                    {
                        text = text.Substring(1).Trim();
                    }
                }
                // The date attempt comes first only in Date mode. A failed parse falls through to
                // the numeric test rather than returning an error.
                if (format == ValueFormat.Date)
                {
                    string datePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    if (Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
                    {
                        try
                        {
                            DateTime date = DateTime.Parse(text);
                            return CellReferenceParser2.atin(date, use1904DateSystem) * factor;
                        }
                        catch
                        {
                        }
                    }
                }
                if (BoundsValidator.azjw(text))
                {
                    return double.Parse(text) * factor;
                }
                string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
                {
                    return ErrorCode.Value;
                }
                try
                {
                    DateTime parsedDate = DateTime.Parse(text);
                    return CellReferenceParser2.atin(parsedDate, use1904DateSystem) * factor;
                }
                catch
                {
                    return ErrorCode.Value;
                }
        }
        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            if (matrix.Length != 1 || matrix[0].Length != 1)
            {
                return ErrorCode.Value;
            }
            return matrix[0][0];
        }
        if (value is Array)
        {
            object single = null;
            // A single-element array is unwrapped through ParseFormattedValue, not this method, so
            // the Date format is not applied to it.
            if (TryGetSingleElement((Array)value, ref single))
            {
                return ParseFormattedValue(single, use1904DateSystem);
            }
        }
        return ErrorCode.Value;
    }

    /// <summary>
    /// Converts one operand to a double or an ErrorCode. Null gives 0, a Boolean gives 1 or 0,
    /// integers and doubles are widened, and a DateTime gives its serial through atin. Text goes
    /// through the percent and currency handling, then the numeric test, then a date parse. A 1x1
    /// matrix or nested array is unwrapped, and other arrays give Value.
    /// </summary>
    internal static object ParseFormattedValue(object value, bool use1904DateSystem)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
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
                return CellReferenceParser2.atin((DateTime)value, use1904DateSystem);
            case TypeCode.String:
                string text = (string)value;
                double factor = 1d;
                if (text.Length > 0 && text[text.Length - 1] == '%')
                {
                    text = text.Substring(0, text.Length - 1).Trim();
                    factor = 0.01;
                }
                if (text.Length > 0)
                {
                    char first = text[0];
                    if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
                    {
                        text = text.Substring(1).Trim();
                    }
                }
                // Numeric text is parsed and scaled. "12%" gives 0.12 and "$3" gives 3.
                if (BoundsValidator.azjw(text))
                {
                    return double.Parse(text) * factor;
                }
                // Text is tried as a date only when azjs accepts its trimmed form; otherwise the
                // result is ErrorCode.Value.
                if (!BoundsValidator.azjs(text.Trim()))
                {
                    return ErrorCode.Value;
                }
                // DateTime.Parse uses the current culture, and any parse exception becomes
                // ErrorCode.Value.
                try
                {
                    DateTime date = DateTime.Parse(text);
                    return CellReferenceParser2.atin(date, use1904DateSystem) * factor;
                }
                catch
                {
                    return ErrorCode.Value;
                }
        }
        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            if (matrix.Length != 1 || matrix[0].Length != 1)
            {
                return ErrorCode.Value;
            }
            return matrix[0][0];
        }
        // Unwraps a one-element nested array and converts that element recursively.
        if (value is Array)
        {
            object single = null;
            if (TryGetSingleElement((Array)value, ref single))
            {
                return ParseFormattedValue(single, use1904DateSystem);
            }
        }
        return ErrorCode.Value;
    }

    /// <summary>
    /// Like ParseFormattedValue without the text and array handling: null gives 0, errors pass
    /// through, Booleans, integers, doubles and dates convert, and everything else gives 0.
    /// </summary>
    internal static object ToDoubleValue(object value, bool use1904DateSystem)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorCode)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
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
                return CellReferenceParser2.atin((DateTime)value, use1904DateSystem);
        }
        return 0d;
    }

    /// <summary>
    /// Converts an operand to display text. Null gives an empty string and a double[][] gives only
    /// its first cell. A nested array must hold exactly one non-null item, otherwise the result is
    /// Value. A Boolean gives the RecordTableEnumerator.b(…, 0) string.
    /// </summary>
    internal static object ToDisplayString(object value)
    {
        if (value == null)
        {
            return "";
        }
        if (value is ErrorCode)
        {
            return value;
        }
        // Only the first cell is used; other cells of the matrix do not affect the result.
        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            return matrix[0][0].ToString();
        }
        if (value is Array)
        {
            Array values = (Array)value;
            // Both the outer length and the inner length must be at most 1, and element 0 must be
            // an Array, or the cast throws.
            if (values.Length > 1)
            {
                return ErrorCode.Value;
            }
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
            {
                return ErrorCode.Value;
            }
            value = values.GetValue(0);
            if (value == null)
            {
                return ErrorCode.Value;
            }
        }
        if (Type.GetTypeCode(value.GetType()) != TypeCode.Boolean)
        {
            return value.ToString();
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    }

    /// <summary>
    /// Converts a double or an int to an int index. A double is truncated toward zero, so 3.9 gives
    /// 3 and -1.5 gives -1. Any other type gives -1.
    /// </summary>
    internal static int ToIntegerValue(StyleSheet styles, object value, bool zeroBased)
    {
        int result = -1;
        if (value is double)
        {
            result = (int)ValueConverter2.ToDouble(value);
        }
        else if (value is int)
        {
            result = (int)value;
        }
        // zeroBased subtracts one after conversion: 5 gives 4, and a value that is neither double
        // nor int gives -2.
        if (zeroBased)
        {
            result--;
        }
        return result;
    }

    /// <summary>
    /// Adds a non-array value to the list as is. Elements of an array, to one level of nesting, are
    /// added as their ToString() text, and null elements are skipped.
    /// </summary>
    internal static void FlattenToList(ArrayList values, object value)
    {
        if (value == null)
        {
            return;
        }
        if (!(value is Array))
        {
            values.Add(value);
            return;
        }
        Array items = (Array)value;
        for (int i = 0; i < items.Length; i++)
        {
            object item = items.GetValue(i);
            if (item == null)
            {
                continue;
            }
            // A top-level item that is not an array is added as text, and an inner array's items
            // are also added as text.
            if (!(item is Array))
            {
                values.Add(item.ToString());
                continue;
            }
            Array inner = (Array)item;
            for (int j = 0; j < inner.Length; j++)
            {
                object innerItem = inner.GetValue(j);
                if (innerItem != null)
                {
                    values.Add(innerItem.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Adds a value's elements to the list as the original objects, nulls included, flattening at
    /// most one level. Whether to flatten is decided by element 0, so an empty array throws, and in
    /// nested mode every element must be an Array.
    /// </summary>
    internal static void AddFlattenedElements(ArrayList values, object value)
    {
        if (value == null)
        {
            return;
        }
        if (!(value is Array))
        {
            values.Add(value);
            return;
        }
        Array items = (Array)value;
        object first = items.GetValue(0);
        if (!(first is Array))
        {
            for (int i = 0; i < items.Length; i++)
            {
                values.Add(items.GetValue(i));
            }
            return;
        }
        for (int i = 0; i < items.Length; i++)
        {
            Array inner = (Array)items.GetValue(i);
            for (int j = 0; j < inner.Length; j++)
            {
                values.Add(inner.GetValue(j));
            }
        }
    }

    /// <summary>
    /// Parses an A1-style reference into zero-based row and column. "B3" gives column 1 and row 2,
    /// and "AA10" gives column 26 (1*26+1, minus 1) and row 9. It returns false for null, for text
    /// that does not start with a letter or end with a digit, for a malformed row, or when the
    /// result exceeds row 1048575 or column 16383.
    /// </summary>
    internal static bool TryParseCellReference(string reference, out int row, out int column)
    {
        row = column = 0;
        if (reference == null)
        {
            return false;
        }
        // The first and last characters are tested before any parsing. A null check comes earlier,
        // but an empty string throws here.
        if (!char.IsLetter(reference, 0))
        {
            return false;
        }
        if (!char.IsDigit(reference, reference.Length - 1))
        {
            return false;
        }
        reference = reference.ToUpper();
        column = 0;
        int index = 0;
        // Letters are read as base-26 digits where A is 1, so "AB" gives 1*26+2 = 28 before the
        // shift to zero-based.
        while (index < reference.Length && char.IsLetter(reference[index]))
        {
            column = column * 26 + reference[index] - 65 + 1;
            index++;
        }
        if (column > 0)
        {
            column--;
        }
        // The rest of the text must be a whole integer. Text like "A1B2" passes the end-digit test
        // but fails here and returns false.
        try
        {
            row = int.Parse(reference.Substring(index));
            // A row of 0 is not decremented, so "A0" and "A1" both give row 0.
            if (row > 0)
            {
                row--;
            }
        }
        catch (Exception)
        {
            return false;
        }
        if (row > 1048575)
        {
            return false;
        }
        return column <= 16383;
    }
}
