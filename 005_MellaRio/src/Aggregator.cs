/// <summary>
/// Resolves sheet and workbook references for formulas into index arrays, splits and searches text
/// while skipping quoted spans, and converts evaluated operands into numbers, booleans, strings,
/// dates or flat lists. The operands can be null, booleans, numbers, dates, strings, jagged or
/// nested arrays, or CalcError. ResolveCellRange tries a cached name, a bracketed book, a two-sheet
/// range and a bare book name, in that order. For external books it calls ResolveExternalReference,
/// which calls FindCursorRange for each book entry and appends a new entry to the workbook's list
/// when none matches. Most converters return a CalcError input unchanged and use
/// ParseFormattedValue for single values. The class has no fields, so any state lives in the
/// workbook objects passed in, and reference resolution can add entries to them.
/// </summary>
internal class Aggregator {
    public Aggregator() {
    }

    /// <summary>
    /// Splits text at each separator that is not inside an apostrophe-quoted span, and keeps the
    /// quote characters in the parts. Example with ',': "'a,b',c" gives "'a,b'" and "c". Index 0 is
    /// a quote, so the inner loop copies a, comma, b and the closing quote, then stops. The for
    /// increment moves onto the comma, which ends the first part, and "c" becomes the last part.
    /// </summary>
    internal static string[] SplitOutsideQuotes(string text, char separator) {
        char[] chars;
        System.Collections.ArrayList parts;
        System.Text.StringBuilder current;
        int index;
        string[] result;
        int partIndex;
        // With no apostrophe nothing can be quoted, so string.Split gives the same parts, empty
        // ones included: "a,,b" gives three parts.
        if (text.IndexOf('\'') == -1) {
            return text.Split(separator);
        }

        chars = text.ToCharArray();
        parts = new System.Collections.ArrayList();
        current = new System.Text.StringBuilder(chars.Length);
        for (index = 0; index < chars.Length; index++) {
            if (chars[index] == separator) {
                parts.Add(current.ToString());
                // Each part gets a new builder, so the string already added to the list is never
                // changed afterwards.
                current = new System.Text.StringBuilder(chars.Length);
                continue;
            }

            current.Append(chars[index]);
            // An opening apostrophe starts a raw copy that runs up to and including the next
            // apostrophe, and the for increment then steps past it. If the quote is never closed,
            // the rest of the text goes into the last part.
            if (chars[index] == '\'') {
                index++;
                while (index < chars.Length) {
                    current.Append(chars[index]);
                    if (chars[index] == '\'') {
                        break;
                    }

                    index++;
                }
            }
        }

        // The last part is always added, so text that ends with the separator yields an empty
        // final element.
        parts.Add(current.ToString());
        result = new string[parts.Count];
        for (partIndex = 0; partIndex < parts.Count; partIndex++) {
            result[partIndex] = (string)parts[partIndex];
        }

        return result;
    }

    /// <summary>
    /// Returns the position of the first value that lies outside apostrophe-quoted spans, or -1.
    /// Example with '!': in "'a!b'!C1" the quote at 0 makes the scan skip to the closing quote at
    /// 4, and the next step finds '!' at 5. The value is compared before the quote, so searching
    /// for '\'' returns the first apostrophe.
    /// </summary>
    internal static int IndexOfOutsideQuotes(string text, char value) {
        char[] chars;
        int index;
        // Without apostrophes the plain IndexOf result is the same.
        if (text.IndexOf('\'') == -1) {
            return text.IndexOf(value);
        }

        chars = text.ToCharArray();
        for (index = 0; index < chars.Length; index++) {
            if (chars[index] == value) {
                return index;
            }

            // An unclosed quote makes the inner loop run to the end, and the method then returns
            // -1.
            if (chars[index] == '\'') {
                index++;
                while (index < chars.Length && chars[index] != '\'') {
                    index++;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Applies one string Replace to the text and returns the new string.
    /// </summary>
    internal static string NormalizeQuotes(string text) {
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        return text;
    }

    /// <summary>
    /// Scans from the end for the last value outside quotes, and treats both double quotes and
    /// apostrophes as quotes, unlike the forward helpers above. Example with '!': in "Sheet1!'x!y'"
    /// the quote at 11 jumps back to its partner at 7, and the next step finds '!' at 6.
    /// </summary>
    internal static int LastIndexOfOutsideQuotes(string text, char value) {
        int index = text.Length - 1;
        while (index >= 0) {
            char current = text[index];
            // A closing quote moves the index back to the previous quote of the same kind. If
            // there is none, the scan runs past the start and returns -1.
            if (current == '"' || current == '\'') {
                char quote = current;
                index--;
                while (index >= 0 && text[index] != quote) {
                    index--;
                }
            } else if (current == value) {
                return index;
            }

            index--;
        }

        return -1;
    }

    /// <summary>
    /// Removes one enclosing pair of apostrophes and applies a Replace to the inner text. Names
    /// without both quotes come back unchanged. The name must not be empty, and ResolveCellRange
    /// checks for that before calling.
    /// </summary>
    internal static string UnquoteName(string name) {
        if (name[0] == '\'' && name[name.Length - 1] == '\'') {
            name = name.Substring(1, name.Length - 2);
            name = name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }

        return name;
    }

    /// <summary>
    /// Turns a sheet or book reference into { refIndex, bookIndex, firstSheet, lastSheet }. Both
    /// sheet numbers stay -1 unless the cache or the two-sheet branch sets them. The reference
    /// indexes come from workbook.ssb(): lwg is tried first, and when it returns -1, lwf is called
    /// with the same values narrowed to ushort.
    /// </summary>
    internal static int[] ResolveCellRange(Workbook2 workbook, string name) {
        int firstSheet;
        int lastSheet;
        int bookIndex;
        int refIndex;
        string upperName;
        // An empty name returns the array from workbook.sru().aiuv(workbook) directly, without any
        // of the lookups below.
        if (name.Length == 0) {
            return workbook.sru().aiuv(workbook);
        }

        name = UnquoteName(name);
        firstSheet = -1;
        lastSheet = -1;
        bookIndex = workbook.ssf();
        refIndex = -1;
        // The upper-cased copy is the cache key and is also used for sheet comparisons, so sheet
        // matching ignores case.
        upperName = name.ToUpper();
        // For the special name tested here, the reference uses the current book with 65535 in both
        // sheet slots, and firstSheet and lastSheet stay -1.
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            firstSheet = lastSheet = -1;
            refIndex = workbook.ssb().lwg(bookIndex, 65535, 65535);
            if (refIndex == -1) {
                refIndex = workbook.ssb().lwf((ushort)bookIndex, (ushort)65535, (ushort)65535);
            }
        } else {
            // The cache from workbook.src() maps an upper-cased name to an int[] holding { sheet,
            // refIndex }. That one sheet fills both firstSheet and lastSheet.
            object cached = workbook.src()[(object)upperName];
            if (cached != null) {
                int[] pair = (int[])cached;
                firstSheet = lastSheet = pair[0];
                refIndex = pair[1];
            } else {
                // Bracketed book form. "[Book1]Sheet1" gives book "Book1" and sheet "Sheet1". For
                // "C:\dir\[Book1.xls]Sheet1" the bracket is at 7 and the close at 17, so the path
                // prefix "C:\dir\" is joined to "Book1.xls" and the sheet is the text after index
                // 17.
                int open = name.LastIndexOf('[');
                if (open != -1) {
                    string bookName = null;
                    int close = name.LastIndexOf(']');
                    if (open == 0) {
                        bookName = name.Substring(1, close - 1);
                    } else {
                        bookName = name.Substring(0, open) + name.Substring(open + 1, close - open - 1);
                    }

                    name = name.Substring(close + 1);
                    // On this branch the sheet numbers stay -1; only the book and reference
                    // indexes come back from ResolveExternalReference.
                    int[] result = ResolveExternalReference(workbook, bookName, name, true);
                    bookIndex = result[0];
                    refIndex = result[1];
                } else {
                    int separator = name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    // When the separator is missing, is last, or is followed by a backslash or
                    // slash, the whole name is treated as a book with no sheet.
                    if (separator == -1 || separator + 1 >= name.Length || name[separator + 1] == '\\' || name[separator + 1] == '/') {
                        int[] result = ResolveExternalReference(workbook, name, (string)null, false);
                        bookIndex = result[0];
                        refIndex = result[1];
                    } else {
                        string[] sheetNames = upperName.Split(new char[] { ':' });
                        // The sheet part must split on ':' into exactly two names; "A:B:C" or a
                        // name without a colon throws BadReference.
                        if (sheetNames.Length != 2) {
                            throw new FormulaException(ErrorCode2.BadReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                        }

                        bool firstFound = false;
                        bool lastFound = false;
                        // Walks the sheets in workbook order and stops at the last name. If the
                        // last name comes before the first in that order, the loop stops before
                        // firstFound is set, and the check below throws.
                        for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++) {
                            string sheetName = workbook.srt(sheetIndex).lfv().ToUpper();
                            if (sheetName == sheetNames[0]) {
                                firstFound = true;
                                firstSheet = sheetIndex;
                            } else if (sheetName == sheetNames[1]) {
                                lastFound = true;
                                lastSheet = sheetIndex;
                                break;
                            }
                        }

                        if (!firstFound || !lastFound || lastSheet < firstSheet) {
                            throw new FormulaException(ErrorCode2.BadReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                        }

                        // Sheet range within the current book. The sheet numbers here are at least
                        // 0, because the check above throws otherwise, so the ushort casts keep
                        // their values.
                        refIndex = workbook.ssb().lwg(bookIndex, firstSheet, lastSheet);
                        if (refIndex == -1) {
                            refIndex = workbook.ssb().lwf((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
                        }
                    }
                }
            }
        }

        // The reference index comes first here, while ResolveExternalReference returns {
        // bookIndex, refIndex }.
        return new int[] { refIndex, bookIndex, firstSheet, lastSheet };
    }

    /// <summary>
    /// Finds or adds the book entry named bookName, and returns { bookIndex, refIndex } for the
    /// given sheet or sheet range. A null or empty sheet means the whole book, which uses 65534 in
    /// both sheet slots.
    /// </summary>
    private static int[] ResolveExternalReference(Workbook2 workbook, string bookName, string sheetName, bool fromBrackets) {
        int bookIndex = 0;
        int refIndex = 0;
        ChartList books = workbook.sru();
        bool found;
        // If workbook.srs().aenn() ends with the book name, the reference is taken as pointing to
        // this workbook, and lwg is called with 65534 in both sheet slots.
        if (workbook.srs().aenn() != null && workbook.srs().aenn().EndsWith(bookName)) {
            bookIndex = workbook.ssf();
            refIndex = workbook.ssb().lwg(bookIndex, 65534, 65534, true);
            return new int[] { bookIndex, refIndex };
        }

        bookName = CellCursor.andc(bookName, ParseFlags.None);
        found = false;
        if (books != null) {
            // When AddressValidator.azzq accepts the name, it is parsed as an integer and used as
            // the book index. The cursor's own andg() value is passed as the name, so the name
            // check in FindCursorRange matches.
            if (AddressValidator.azzq(bookName)) {
                bookIndex = int.Parse(bookName);
                CellCursor cursor = books.aiuv(bookIndex);
                int[] range = FindCursorRange(workbook, cursor, cursor.andg(), sheetName, bookIndex);
                found = range != null;
                if (found) {
                    refIndex = workbook.ssb().lwg(bookIndex, range[0], range[1], true);
                }
            } else {
                // Otherwise each book entry whose andk() is true is tried in order, and the first
                // one that FindCursorRange accepts wins.
                for (int index = 0; index < books.Count; index++) {
                    CellCursor cursor = books.aiuv(index);
                    if (!cursor.andk()) {
                        continue;
                    }

                    int[] range = FindCursorRange(workbook, cursor, bookName, sheetName, index);
                    found = range != null;
                    if (found) {
                        bookIndex = index;
                        refIndex = workbook.ssb().lwg(index, range[0], range[1], true);
                        break;
                    }
                }
            }
        }

        if (found) {
            return new int[] { bookIndex, refIndex };
        }

        // If the workbook has no book list, one is created with a SelfBook entry first, so the new
        // external entry never gets index 0.
        if (workbook.sru() == null) {
            workbook.sqz(new ChartList());
            CellCursor selfCursor = new CellCursor();
            selfCursor.andc(ItemKind.SelfBook);
            workbook.sru().aiuw(selfCursor);
        }

        CellCursor newCursor = new CellCursor();
        newCursor.andc(ItemKind.ExternalBook);
        newCursor.andj(bookName);
        // Count is read before the add, so bookIndex is the new entry's index. Count - 1 after the
        // add gives the same value. Example: with entries 0 and 1, both give 2.
        bookIndex = workbook.sru().Count;
        workbook.sru().aiuw(newCursor);
        // A whole-book reference stores a single placeholder sheet name and passes 65534 in both
        // sheet slots. A named sheet becomes the only sheet and uses slots 0 and 0.
        if (sheetName == null || sheetName == "") {
            newCursor.andc(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) });
            refIndex = workbook.ssb().lwf((ushort)(workbook.sru().Count - 1), (ushort)65534, (ushort)65534);
        } else {
            newCursor.andc(new string[] { sheetName });
            refIndex = workbook.ssb().lwf((ushort)(workbook.sru().Count - 1), (ushort)0, (ushort)0);
        }

        return new int[] { bookIndex, refIndex };
    }

    /// <summary>
    /// Returns { first, last } sheet positions in the cursor's andf() list, or null when the
    /// cursor's andg() differs from bookName ignoring case. Example: andf() = { Sheet1, Sheet2,
    /// Sheet3 } and "Sheet1:Sheet3" gives { 0, 2 }.
    /// </summary>
    private static int[] FindCursorRange(Workbook2 workbook, CellCursor cursor, string bookName, string sheetName, int bookIndex) {
        int first = 0;
        int last = 0;
        bool found;
        if (string.Compare(cursor.andg(), bookName, true) != 0) {
            return null;
        }

        found = false;
        // A whole-book reference first asks the two-argument lwf for book and 65534. When that
        // gives -1, it calls the three-argument lwf. Either way it returns 65534 for both ends.
        if (sheetName == null || sheetName == "") {
            int refIndex = workbook.ssb().lwf((int)(ushort)bookIndex, 65534);
            if (refIndex == -1) {
                workbook.ssb().lwf((ushort)bookIndex, (ushort)65534, (ushort)65534);
            }

            first = last = 65534;
            return new int[] { first, last };
        }

        sheetName = sheetName.ToUpper();
        // A single sheet takes the first position whose name matches ignoring case.
        if (sheetName.IndexOf(':') == -1) {
            for (int index = 0; index < cursor.andf().Length; index++) {
                if (cursor.andf()[index].ToUpper() == sheetName.ToUpper()) {
                    first = last = index;
                    found = true;
                    break;
                }
            }
        } else {
            // In the range form, each end is set independently, so a later duplicate name
            // overrides an earlier one. Matching either end counts as found, and an end that was
            // not matched stays 0.
            string[] parts = sheetName.Split(new char[] { ':' });
            for (int index = 0; index < cursor.andf().Length; index++) {
                if (cursor.andf()[index].ToUpper() == parts[0].ToUpper()) {
                    first = index;
                    found = true;
                }

                if (cursor.andf()[index].ToUpper() == parts[1].ToUpper()) {
                    last = index;
                    found = true;
                }
            }
        }

        // When nothing matched, the upper-cased sheet name goes to cursor.ande. first becomes the
        // last index of andf() after that call, and lwf is called with those positions.
        if (!found) {
            cursor.ande(sheetName);
            first = cursor.andf().Length - 1;
            workbook.ssb().lwf((ushort)bookIndex, (ushort)first, (ushort)last);
        }

        return new int[] { first, last };
    }

    /// <summary>
    /// Returns true as soon as any character from the listed set appears. Otherwise it returns true
    /// only when every character is an ASCII digit. "Sheet 1" is true because of the space, "123"
    /// is true, and "Sheet1" is false because 1 digit is not 6 characters. An empty string is true,
    /// since 0 equals 0.
    /// </summary>
    public static bool IsPlainIdentifier(string text) {
        int digitCount = 0;
        for (int index = 0; index < text.Length; index++) {
            char current = text[index];
            switch (current) {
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
                digitCount++;
                break;
            }
        }

        return digitCount == text.Length;
    }

    /// <summary>
    /// Decides whether a node sits in an argument slot that GetTokenKinds marks as Reference. A
    /// node with no parent, or whose parent is neither a function nor an operator, gives true. A
    /// node under an operator gives false.
    /// </summary>
    internal static bool IsBooleanRecord(FormulaNode2 node) {
        FormulaNode2 parent = node.qqt();
        int index;
        int functionIndex;
        BindingOptions[] kinds;
        if (parent == null) {
            return true;
        }

        if (parent.qqv() != FormulaTokenKind.Function) {
            if (parent.qqv() != FormulaTokenKind.Operator) {
                return true;
            }

            return false;
        }

        // Finds the node's argument position by reference identity. If the node is not found,
        // index ends equal to the argument count.
        for (index = 0; index < parent.qqu().Count; index++) {
            if (parent.qqu()[index] == (object)node) {
                break;
            }
        }

        // The first byte of the parent's qqs() data decides where the 16-bit function number is
        // read. It is read at offset 1 for 33, 65 and 97, and at offset 2 for 34, 66 and 98. Any
        // other first byte gives false. BitConverter uses the machine's byte order.
        switch (parent.qqs()[0]) {
        case 33:
        case 65:
        case 97:
            functionIndex = System.BitConverter.ToUInt16(parent.qqs(), 1);
            break;
        case 34:
        case 66:
        case 98:
            functionIndex = System.BitConverter.ToUInt16(parent.qqs(), 2);
            break;
        default:
            return false;
        }

        kinds = GetTokenKinds(functionIndex, EncodeContext.Cell);
        if (kinds == null) {
            return false;
        }

        // Arguments past the end of the kinds list reuse the last entry. Example: function 216 has
        // kinds { Reference, Value, Reference }. Argument 1 is Value, so the result is false;
        // argument 4 uses the last entry, so the result is true.
        if (index < kinds.Length) {
            return kinds[index] == BindingOptions.Reference;
        }

        return kinds[kinds.Length - 1] == BindingOptions.Reference;
    }

    /// <summary>
    /// Boxes each double into an object array of the same jagged shape. Null rows stay null, and
    /// each row keeps its own length.
    /// </summary>
    internal static object[][] CopyJaggedArray(double[][] source) {
        object[][] result = new object[source.Length][];
        for (int row = 0; row < source.Length; row++) {
            if (source[row] == null) {
                continue;
            }

            result[row] = new object[source[row].Length];
            for (int column = 0; column < source[row].Length; column++) {
                result[row][column] = source[row][column];
            }
        }

        return result;
    }

    /// <summary>
    /// Reduces one operand to a single double, or to a CalcError. null gives 0, and true or false
    /// give 1 or 0 unless skipTextAndBooleans is set, in which case they give 0. Dates use
    /// DateConverter.atxy with workbook.aems().yuf(). Arrays are summed. Type codes not listed
    /// below, such as Int64 or Decimal, give 0.
    /// </summary>
    internal static object ToNumericValue(Workbook3 workbook, object value, bool skipTextAndBooleans) {
        System.TypeCode code;
        if (value == null) {
            return 0d;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            if (skipTextAndBooleans) {
                return 0d;
            }

            return (bool)value ? 1d : 0d;
        }

        switch (code) {
        case System.TypeCode.Int16:
            return (double)(short)value;
        case System.TypeCode.Int32:
            return (double)(int)value;
        case System.TypeCode.Double:
            return (double)value;
        case System.TypeCode.DateTime:
            return DateConverter.atxy((System.DateTime)value, workbook.aems().yuf());
        case System.TypeCode.String:
            if (skipTextAndBooleans) {
                return 0d;
            }

            string text = (string)value;
            // Text accepted by AddressValidator.azzr goes through double.Parse. Other text must
            // match the pattern and parse with DateTime.Parse under the current culture, or the
            // result is CalcError.Value.
            if (AddressValidator.azzr(text)) {
                return double.Parse(text);
            }

            string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            if (!System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
                return CalcError.Value;
            }

            try {
                System.DateTime date = System.DateTime.Parse(text);
                return DateConverter.atxy(date, workbook.aems().yuf());
            } catch {
                return CalcError.Value;
            }
        }

        // Sums every cell, reading each non-null row up to the width of row 0. Example:
        // {{1,2},{3,4}} gives 10. This check runs before the general array branch because
        // double[][] is also an Array.
        if (value is double[][]) {
            double total = 0d;
            double[][] rows = (double[][])value;
            int width = rows[0].Length;
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] == null) {
                    continue;
                }

                for (int column = 0; column < width; column++) {
                    total += rows[row][column];
                }
            }

            return total;
        }

        if (!(value is System.Array)) {
            return 0d;
        }

        // Other arrays add doubles at the top level and one level down. Strings, booleans and
        // errors inside are ignored.
        double sum = 0d;
        foreach (object item in (System.Array)value) {
            if (item is double) {
                sum += (double)item;
            } else if (item is System.Array) {
                foreach (object inner in (System.Array)item) {
                    if (inner is double) {
                        sum += (double)inner;
                    }
                }
            }
        }

        return sum;
    }

    /// <summary>
    /// Forces a value into a double[][]. A double[][] input is returned as the same instance. A
    /// non-double cell becomes 0, so errors inside arrays are lost. The array must have at least
    /// one element, and its row count and column count come from the first row.
    /// </summary>
    internal static double[][] ToNumericMatrix(object value, bool date1904) {
        double[][] result;
        if (value is double[][]) {
            return (double[][])value;
        }

        if (!(value is System.Array)) {
            result = new double[1][];
            // A scalar that does not parse to a double, such as a CalcError, becomes a single cell
            // holding 0.
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is double) {
                result[0] = new double[] { (double)parsed };
            } else {
                result[0] = new double[1];
            }

            return result;
        }

        object firstItem = ((System.Array)value).GetValue(0);
        // A flat array becomes one row of the same length, with 0 where the item is not a double.
        if (!(firstItem is System.Array)) {
            System.Array items = (System.Array)value;
            int count = items.Length;
            result = new double[1][];
            result[0] = new double[count];
            for (int index = 0; index < count; index++) {
                object item = items.GetValue(index);
                if (item is double) {
                    result[0][index] = (double)item;
                }
            }

            return result;
        }

        System.Array rows = (System.Array)value;
        System.Array row = (System.Array)firstItem;
        int rowCount = rows.Length;
        int columnCount = row.Length;
        result = new double[rowCount][];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            result[rowIndex] = new double[columnCount];
            row = (System.Array)rows.GetValue(rowIndex);
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                object item = row.GetValue(columnIndex);
                if (item is double) {
                    result[rowIndex][columnIndex] = (double)item;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Like ToNumericMatrix, but null stays null and CalcError inputs come back unchanged. A scalar
    /// parse error is also returned instead of becoming 0.
    /// </summary>
    internal static object ToNumericArray(object value, bool date1904) {
        double[][] result;
        if (value == null) {
            return null;
        }

        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            return value;
        }

        if (!(value is System.Array)) {
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is CalcError) {
                return parsed;
            }

            result = new double[1][];
            result[0] = new double[] { (double)parsed };
            return result;
        }

        object firstItem = ((System.Array)value).GetValue(0);
        // A flat array must be a double[], and it becomes the single row without being copied.
        if (!(firstItem is System.Array)) {
            result = new double[1][];
            result[0] = (double[])value;
            return result;
        }

        System.Array rows = (System.Array)value;
        System.Array row = (System.Array)firstItem;
        int rowCount = rows.Length;
        int columnCount = row.Length;
        result = new double[rowCount][];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            result[rowIndex] = new double[columnCount];
            row = (System.Array)rows.GetValue(rowIndex);
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                object item = row.GetValue(columnIndex);
                if (item is double) {
                    result[rowIndex][columnIndex] = (double)item;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Lines up two operands cell by cell and returns object[] { leftNumbers, rightNumbers }. Only
    /// cells where both sides are doubles are kept, so the two arrays always have the same length.
    /// A null operand gives null. A CalcError operand, or the first CalcError met in row-major
    /// order (left before right), is returned instead.
    /// </summary>
    internal static object PairArrayElements(object first, object second, ExpressionParser parser) {
        object[][] left;
        object[][] right;
        int rowCount;
        int columnCount;
        if (first == null) {
            return null;
        }

        if (first is CalcError) {
            return first;
        }

        if (first is object[][]) {
            left = (object[][])first;
        } else {
            left = new object[1][];
            left[0] = new object[] { first };
        }

        if (second == null) {
            return null;
        }

        if (second is CalcError) {
            return second;
        }

        if (second is object[][]) {
            right = (object[][])second;
        } else {
            right = new object[1][];
            right[0] = new object[] { second };
        }

        rowCount = left.Length;
        columnCount = left[0].Length;
        // If the left side is a single row and the right side is a column, the right side is
        // turned into a row. Example: {{1,2,3}} paired with {{4},{5},{6}} pairs 1-4, 2-5 and 3-6.
        if (rowCount == 1) {
            if (right.Length != 1 && right[0].Length == 1) {
                object[][] singleRow = new object[1][];
                singleRow[0] = new object[right.Length];
                for (int index = 0; index < right.Length; index++) {
                    if (right[index] != null) {
                        singleRow[0][index] = right[index][0];
                    }
                }

                right = singleRow;
            }
        } else if (right.Length == 1 && left[0].Length == 1) {
            if (right[0].Length != rowCount) {
                return CalcError.NotAvailable;
            }

            object[][] singleColumn = new object[rowCount][];
            for (int index = 0; index < rowCount; index++) {
                singleColumn[index] = new object[] { right[0][index] };
            }

            right = singleColumn;
        }

        // Only the row counts and the widths of row 0 are compared, so any other mismatch gives
        // NotAvailable.
        if (left.Length != right.Length || left[0].Length != right[0].Length) {
            return CalcError.NotAvailable;
        }

        System.Collections.ArrayList leftValues = new System.Collections.ArrayList();
        System.Collections.ArrayList rightValues = new System.Collections.ArrayList();
        for (int row = 0; row < rowCount; row++) {
            if (left[row] == null || right[row] == null) {
                continue;
            }

            for (int column = 0; column < columnCount; column++) {
                // A cell that is null on either side is skipped, and so is its partner, which
                // keeps the pairs aligned.
                if (left[row][column] == null || right[row][column] == null) {
                    continue;
                }

                if (left[row][column] is CalcError) {
                    return left[row][column];
                }

                if (right[row][column] is CalcError) {
                    return right[row][column];
                }

                if (left[row][column] is double && right[row][column] is double) {
                    leftValues.Add(left[row][column]);
                    rightValues.Add(right[row][column]);
                }
            }
        }

        double[] leftNumbers = new double[leftValues.Count];
        double[] rightNumbers = new double[rightValues.Count];
        for (int index = 0; index < leftValues.Count; index++) {
            leftNumbers[index] = (double)leftValues[index];
            rightNumbers[index] = (double)rightValues[index];
        }

        return new object[] { leftNumbers, rightNumbers };
    }

    /// <summary>
    /// Flattens a value into a row-major double[]. The cell at (row, column) lands at row * width +
    /// column, so {{1,2},{3,4}} gives [1,2,3,4] and cell (1,0) goes to index 2. A scalar becomes a
    /// one-element array, or its parse error is returned.
    /// </summary>
    internal static object ApplyNumericArray(object value, CellRecord3 record, bool date1904, bool skipErrors) {
        double[] result;
        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            // The width comes from row 0. A null row leaves its slots at 0.
            int width = rows[0].Length;
            double[] flat = new double[rows.Length * width];
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] == null) {
                    continue;
                }

                for (int column = 0; column < rows[row].Length; column++) {
                    flat[row * width + column] = rows[row][column];
                }
            }

            return flat;
        }

        if (!(value is System.Array)) {
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is CalcError) {
                return parsed;
            }

            return new double[] { (double)parsed };
        }

        object firstItem = ((System.Array)value).GetValue(0);
        // A flat array must already be a double[], and it is returned without being copied.
        if (!(firstItem is System.Array)) {
            result = (double[])value;
            return result;
        }

        System.Array rowsArray = (System.Array)value;
        System.Array rowArray = (System.Array)firstItem;
        int rowCount = rowsArray.Length;
        int columnCount = rowArray.Length;
        result = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            rowArray = (System.Array)rowsArray.GetValue(rowIndex);
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                object item = rowArray.GetValue(columnIndex);
                if (item is double) {
                    result[rowIndex * columnCount + columnIndex] = (double)item;
                } else if (item is CalcError && !skipErrors) {
                    return item;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Appends the numbers in a value to the caller's list. It returns null on success, or the
    /// CalcError that stopped it; values already appended stay in the list. Nested arrays add only
    /// their double cells, so text, booleans and error cells there are skipped silently.
    /// </summary>
    internal static object CollectNumericValues(System.Collections.ArrayList values, object value, CellRecord3 record, bool date1904) {
        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            int width = rows[0].Length;
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] == null) {
                    continue;
                }

                for (int column = 0; column < width; column++) {
                    values.Add((object)rows[row][column]);
                }
            }

            return null;
        }

        // A scalar goes through ParseFormattedValue, so text that parses becomes a number and a
        // parse error is returned.
        if (!(value is System.Array)) {
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is CalcError) {
                return parsed;
            }

            values.Add(parsed);
            return null;
        }

        object firstItem = ((System.Array)value).GetValue(0);
        if (!(firstItem is System.Array)) {
            double[] numbers = (double[])value;
            for (int index = 0; index < numbers.Length; index++) {
                values.Add((object)numbers[index]);
            }

            return null;
        }

        System.Array rowsArray = (System.Array)value;
        System.Array rowArray = (System.Array)firstItem;
        int rowCount = rowsArray.Length;
        int columnCount = rowArray.Length;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            rowArray = (System.Array)rowsArray.GetValue(rowIndex);
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                object item = rowArray.GetValue(columnIndex);
                if (item is double) {
                    values.Add(item);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Appends numbers to the caller's list under flag control, and returns null on success or a
    /// CalcError. Doubles, flat double[] arrays and single values go in as they are, or as parsed
    /// by ParseFormattedValue. The flags only change how cells of nested arrays are handled.
    /// </summary>
    internal static object CollectValues(System.Collections.ArrayList values, object value, CellRecord3 record, bool skipBooleans, bool skipStrings, bool skipEmpty, bool omitErrorPlaceholder, bool date1904, bool skipErrors) {
        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            int width = rows[0].Length;
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] == null) {
                    continue;
                }

                for (int column = 0; column < width; column++) {
                    values.Add((object)rows[row][column]);
                }
            }

            return null;
        }

        if (!(value is System.Array)) {
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is CalcError) {
                return parsed;
            }

            values.Add(parsed);
            return null;
        }

        object firstItem = ((System.Array)value).GetValue(0);
        if (!(firstItem is System.Array)) {
            double[] numbers = (double[])value;
            for (int index = 0; index < numbers.Length; index++) {
                values.Add((object)numbers[index]);
            }

            return null;
        }

        System.Array rowsArray = (System.Array)value;
        System.Array rowArray = (System.Array)firstItem;
        int rowCount = rowsArray.Length;
        int columnCount = rowArray.Length;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            rowArray = (System.Array)rowsArray.GetValue(rowIndex);
            if (rowArray == null) {
                return values;
            }

            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                object item = rowArray.GetValue(columnIndex);
                // An empty cell adds 0 unless skipEmpty is set.
                if (item == null) {
                    if (!skipEmpty) {
                        values.Add((object)0d);
                    }

                    continue;
                }

                // An error cell adds a 0 placeholder unless omitErrorPlaceholder is set. That
                // happens before the error is returned, so the list can already hold the 0 when
                // the caller sees the error.
                if (item is CalcError) {
                    if (!omitErrorPlaceholder) {
                        values.Add((object)0d);
                    }

                    if (!skipErrors) {
                        return item;
                    }

                    continue;
                }

                System.TypeCode code = System.Type.GetTypeCode(item.GetType());
                // Booleans become 1 or 0 unless skipBooleans is set, and Int32 values are widened
                // to double. Example: the row { true, "x", null } with all flags false adds 1, 0,
                // 0.
                if (code == System.TypeCode.Boolean) {
                    if (!skipBooleans) {
                        values.Add((object)((bool)item ? 1d : 0d));
                    }

                    continue;
                }

                if (code == System.TypeCode.Int32) {
                    values.Add((object)(double)(int)item);
                    continue;
                }

                switch (code) {
                case System.TypeCode.Double:
                    values.Add(item);
                    break;
                case System.TypeCode.DateTime:
                    values.Add((object)DateConverter.atxy((System.DateTime)item, date1904));
                    break;
                // Text is never parsed here; it only adds a 0 unless skipStrings is set. Type
                // codes not listed, such as Int16, add nothing.
                case System.TypeCode.String:
                    if (!skipStrings) {
                        values.Add((object)0d);
                    }

                    break;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Converts a value into a flat, row-major DateTime[] by passing each number to
    /// DateConverter.atxy with the date1904 setting. A CalcError input, or a scalar or nested cell
    /// that fails to parse, is returned instead.
    /// </summary>
    internal static object ConvertToDateArray(object value, CellRecord3 record, bool date1904) {
        System.DateTime[] result;
        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            int width = rows[0].Length;
            System.DateTime[] dates = new System.DateTime[rows.Length * width];
            for (int row = 0; row < rows.Length; row++) {
                // A null row leaves its slots at default(DateTime).
                if (rows[row] == null) {
                    continue;
                }

                for (int column = 0; column < width; column++) {
                    dates[row * width + column] = DateConverter.atxy(rows[row][column], date1904);
                }
            }

            return dates;
        }

        if (!(value is System.Array)) {
            object parsed = ParseFormattedValue(value, date1904);
            if (parsed is CalcError) {
                return parsed;
            }

            return new System.DateTime[] { DateConverter.atxy((double)parsed, date1904) };
        }

        object firstItem = ((System.Array)value).GetValue(0);
        if (!(firstItem is System.Array)) {
            double[] numbers = (double[])value;
            result = new System.DateTime[numbers.Length];
            for (int index = 0; index < numbers.Length; index++) {
                result[index] = DateConverter.atxy(numbers[index], date1904);
            }

            return result;
        }

        System.Array rowsArray = (System.Array)value;
        System.Array rowArray = (System.Array)firstItem;
        int rowCount = rowsArray.Length;
        int columnCount = rowArray.Length;
        result = new System.DateTime[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            rowArray = (System.Array)rowsArray.GetValue(rowIndex);
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                // Unlike the numeric flatteners, each nested cell is parsed, so text and booleans
                // are converted, and null becomes serial 0 before the date conversion.
                object parsed = ParseFormattedValue(rowArray.GetValue(columnIndex), date1904);
                if (parsed is CalcError) {
                    return parsed;
                }

                result[rowIndex * columnCount + columnIndex] = DateConverter.atxy((double)parsed, date1904);
            }
        }

        return result;
    }

    /// <summary>
    /// Splits at commas that are outside apostrophe quotes. Inside quotes, a doubled apostrophe
    /// counts as one escaped quote, not as the end of the quote. Example: "'a,b',c" gives "'a,b'"
    /// and "c".
    /// </summary>
    internal static string[] SplitCommaList(string text) {
        System.Collections.ArrayList parts;
        char[] chars;
        bool inQuotes;
        int start;
        string[] result;
        // Text without apostrophes uses string.Split and always returns at least one element.
        if (text.IndexOf('\'') == -1) {
            return text.Split(new char[] { ',' });
        }

        parts = new System.Collections.ArrayList();
        chars = text.ToCharArray();
        inQuotes = false;
        start = 0;
        for (int index = 0; index < chars.Length; index++) {
            char current = chars[index];
            if (current == '\'') {
                if (inQuotes && index + 1 < chars.Length && chars[index + 1] == '\'') {
                    index++;
                    continue;
                }

                inQuotes = !inQuotes;
            } else if (!inQuotes && current == ',') {
                parts.Add((object)new string(chars, start, index - start));
                start = index + 1;
            }
        }

        // In the quoted path, no comma outside quotes gives null, not a one-element array.
        // Example: "'it''s'" has an escaped quote at 3 and 4, and its only apostrophe pairs are
        // balanced, so it returns null.
        if (parts.Count == 0) {
            return null;
        }

        parts.Add((object)new string(chars, start, chars.Length - start));
        result = new string[parts.Count];
        for (int index = 0; index < parts.Count; index++) {
            result[index] = (string)parts[index];
        }

        return result;
    }

    /// <summary>
    /// Converts a value to a boolean. null gives false and a CalcError is returned unchanged. A
    /// number or a date serial gives true when it is not 0.
    /// </summary>
    internal static object ToBooleanValue(object value, bool date1904) {
        System.TypeCode code;
        if (value == null) {
            return false;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            return (bool)value;
        }

        switch (code) {
        case System.TypeCode.Double:
            return (double)value != 0d;
        case System.TypeCode.DateTime:
            return DateConverter.atxy((System.DateTime)value, date1904) != 0d;
        case System.TypeCode.String:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    }

    /// <summary>
    /// Returns true for byte values in six ranges: 35–47, 57–61, 67–79, 89–93, 99–111 and 121–125.
    /// The ranges repeat every 32 values, so 35, 67 and 99 start matching ranges. Example: 36 is
    /// true and 56 is false.
    /// </summary>
    internal static bool IsFormulaSymbolByte(byte value) {
        return (value >= 35 && value <= 47)
            || (value >= 57 && value <= 61)
            || (value >= 67 && value <= 79)
            || (value >= 89 && value <= 93)
            || (value >= 99 && value <= 111)
            || (value >= 121 && value <= 125);
    }

    /// <summary>
    /// Rounds a value down to a whole number with Math.Floor, so -1.5 gives -2 and 2.9 gives 2.
    /// true and false give 1 and 0. Only Boolean, Double, DateTime and String values are handled
    /// directly. Any other value that is not an array gives CalcError.Value, and arrays are passed
    /// to ValueConverter3.aezf.
    /// </summary>
    internal static object ToRoundedNumber(object value, bool date1904) {
        System.TypeCode code;
        if (value == null) {
            return 0d;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            return (bool)value ? 1d : 0d;
        }

        switch (code) {
        case System.TypeCode.Double:
            return System.Math.Floor((double)value);
        case System.TypeCode.DateTime:
            return System.Math.Floor(DateConverter.atxy((System.DateTime)value, date1904));
        case System.TypeCode.String:
            string text = (string)value;
            // Text must be accepted by AddressValidator.azzr before parsing, and a double.Parse
            // failure is caught and turned into CalcError.Value.
            if (!AddressValidator.azzr(text)) {
                return CalcError.Value;
            }

            object result;
            try {
                double number = double.Parse(text);
                result = System.Math.Floor(number);
            } catch {
                result = CalcError.Value;
            }

            return result;
        }

        if (!(value is System.Array)) {
            return CalcError.Value;
        }

        return ValueConverter3.aezf(value, date1904);
    }

    /// <summary>
    /// Succeeds only for a one-element outer array whose single element is itself a one-element
    /// array, and returns that inner value through element. Element 0 must be an Array for the cast
    /// to succeed. On failure, element is left as it was.
    /// </summary>
    internal static bool TryGetSingleElement(System.Array array, ref object element) {
        if (array.Length != 1) {
            return false;
        }

        System.Array inner = (System.Array)array.GetValue(0);
        if (inner.Length != 1) {
            return false;
        }

        element = inner.GetValue(0);
        return true;
    }

    /// <summary>
    /// True for every byte value from 96 to 255.
    /// </summary>
    internal static bool IsLowerCaseByte(byte value) {
        return value >= 96;
    }

    /// <summary>
    /// True for byte values from 40 to 95 inclusive.
    /// </summary>
    internal static bool IsTokenByte(byte value) {
        if (value >= 40) {
            return value < 96;
        }

        return false;
    }

    /// <summary>
    /// Gives Value for code 1, Array for code 252, and Reference for every other code.
    /// </summary>
    internal static BindingOptions GetTokenKind(int tokenCode, EncodeContext context) {
        if (tokenCode == 1) {
            return BindingOptions.Value;
        }

        if (tokenCode == 252) {
            return BindingOptions.Array;
        }

        return BindingOptions.Reference;
    }

    /// <summary>
    /// Maps a function number to the binding kind of each argument, and returns null for numbers
    /// not listed. Most groups return an EmptyRefs array shared by the group. The explicit arrays
    /// list one kind per argument, and IsBooleanRecord reuses the last kind for any extra
    /// arguments. Example: 49 gives { Value, Value, Reference }.
    /// </summary>
    internal static BindingOptions[] GetTokenKinds(int functionIndex, EncodeContext context) {
        switch (functionIndex) {
        case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 12:
        case 36: case 37: case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47:
        case 75: case 76: case 77: case 105: case 130: case 131: case 169: case 183: case 191:
        case 193: case 194: case 195: case 196: case 199: case 227: case 235: case 269:
        case 318: case 319: case 320: case 321: case 322: case 323: case 347:
        case 360: case 361: case 362: case 363: case 364: case 365: case 366: case 367:
            return EmptyRefs.ajky;
        case 2: case 3: case 13: case 14: case 15: case 16: case 17: case 18:
        case 20: case 21: case 22: case 23: case 24: case 25: case 26: case 27:
        case 30: case 31: case 32: case 33: case 38: case 39: case 48:
        case 56: case 57: case 58: case 59: case 60:
        case 65: case 66: case 67: case 68: case 69: case 70: case 71: case 72: case 73:
        case 82: case 86: case 97: case 98: case 99: case 109:
        case 111: case 112: case 113: case 114: case 115: case 116: case 117: case 118: case 119: case 120: case 121:
        case 124: case 126: case 127: case 128: case 129:
        case 140: case 141: case 142: case 143: case 144: case 148: case 162: case 167: case 168: case 184:
        case 192: case 197: case 198:
        case 204: case 205: case 206: case 207: case 208: case 209: case 210: case 211: case 212: case 213: case 214: case 215:
        case 219: case 220: case 222: case 229: case 230: case 231: case 232: case 233: case 234:
        case 244: case 247: case 261:
        case 270: case 271: case 272: case 273: case 274: case 275: case 276: case 277: case 278: case 279:
        case 280: case 281: case 282: case 283: case 284: case 285: case 286: case 287: case 288: case 289:
        case 290: case 291: case 292: case 293: case 294: case 295: case 296: case 297: case 298: case 299:
        case 300: case 301: case 302:
        case 332: case 336: case 337: case 342: case 343:
        case 350: case 351: case 352: case 353: case 354: case 359:
            return EmptyRefs.ajkx;
        case 83: case 163: case 164: case 165: case 228: case 252:
        case 303: case 304: case 305: case 306: case 307: case 308:
        case 310: case 311: case 312: case 313: case 314: case 315: case 330:
            return EmptyRefs.ajkz;
        case 29: case 61: case 62: case 78:
        case 324: case 325: case 326: case 327: case 328: case 329: case 331: case 346:
            return EmptyRefs.ajlb;
        case 11: case 64: case 100: case 125: case 344:
            return EmptyRefs.ajld;
        case 1:
            // Functions 1 and 28 get their two-entry lists only in the Array context; in any other
            // context they share the ajld group.
            if (context != EncodeContext.Array) {
                return EmptyRefs.ajld;
            }

            return new BindingOptions[] { BindingOptions.Array, BindingOptions.Value };
        case 28:
            if (context != EncodeContext.Array) {
                return EmptyRefs.ajld;
            }

            return new BindingOptions[] { BindingOptions.Reference, BindingOptions.Array };
        case 49: case 51:
            return new BindingOptions[] { BindingOptions.Value, BindingOptions.Value, BindingOptions.Reference };
        case 50: case 52:
            return new BindingOptions[] { BindingOptions.Value, BindingOptions.Value, BindingOptions.Value, BindingOptions.Reference };
        case 101: case 102:
            return new BindingOptions[] { BindingOptions.Reference, BindingOptions.Value, BindingOptions.Value, BindingOptions.Reference };
        case 216:
            return new BindingOptions[] { BindingOptions.Reference, BindingOptions.Value, BindingOptions.Reference };
        case 309:
            return new BindingOptions[] { BindingOptions.Reference, BindingOptions.Array };
        case 316: case 317:
            return new BindingOptions[] { BindingOptions.Array, BindingOptions.Array, BindingOptions.Reference };
        case 345:
            return new BindingOptions[] { BindingOptions.Value, BindingOptions.Reference, BindingOptions.Value };
        }

        return null;
    }

    /// <summary>
    /// Converts a value to text. A CalcError is returned unchanged, and other non-boolean values
    /// use their own ToString, so doubles follow the current culture. The value must not be null,
    /// because GetType is called on it.
    /// </summary>
    internal static object ToStringValue(object value) {
        System.TypeCode code;
        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code != System.TypeCode.Boolean) {
            return value.ToString();
        }

        if ((bool)value) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
    }

    /// <summary>
    /// Converts a single value to a double, or to CalcError.Value, the way ParseFormattedValue
    /// does. The difference is in text: with DateValue, date-like text is tried as a date before
    /// the numeric check. In both cases a trailing '%' and one leading currency sign are removed
    /// first.
    /// </summary>
    internal static object ConvertFormattedValue(object value, bool date1904, ConversionOptions options) {
        System.TypeCode code;
        if (value == null) {
            return 0d;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            return (bool)value ? 1d : 0d;
        }

        switch (code) {
        case System.TypeCode.Int16:
            return (double)(short)value;
        case System.TypeCode.Int32:
            return (double)(int)value;
        case System.TypeCode.Double:
            return (double)value;
        case System.TypeCode.DateTime:
            return DateConverter.atxy((System.DateTime)value, date1904);
        case System.TypeCode.String:
            string text = (string)value;
            double factor = 1d;
            // The '%' is removed before the currency sign, so "$5%" becomes "$5" and then "5",
            // which gives 0.05 if the number check accepts it. The factor multiplies both numeric
            // and date results.
            if (text.Length > 0 && text[text.Length - 1] == '%') {
                text = text.Substring(0, text.Length - 1).Trim();
                factor = 0.01;
            }

            if (text.Length > 0) {
                char first = text[0];
                // The signs removed are the dollar sign, the euro sign, the fullwidth pound sign
                // U+FFE1 and the fullwidth yen sign U+FFE5. Only one leading sign is removed, and
                // the rest is trimmed.
                if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5') {
                    text = text.Substring(1).Trim();
                }
            }

            if (options == ConversionOptions.DateValue) {
                string datePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                if (System.Text.RegularExpressions.Regex.IsMatch(text, datePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
                    // A failed date parse here does not stop the method; it goes on to the numeric
                    // check below.
                    try {
                        System.DateTime date = System.DateTime.Parse(text);
                        return DateConverter.atxy(date, date1904) * factor;
                    } catch {
                    }
                }
            }

            if (AddressValidator.azzr(text)) {
                return double.Parse(text) * factor;
            }

            string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            if (!System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
                return CalcError.Value;
            }

            try {
                System.DateTime date = System.DateTime.Parse(text);
                return DateConverter.atxy(date, date1904) * factor;
            } catch {
                return CalcError.Value;
            }
        }

        // A 1 by 1 double[][] gives its cell without any factor. Any other shape gives
        // CalcError.Value.
        if (value is double[][]) {
            double[][] rows = (double[][])value;
            if (rows.Length != 1 || rows[0].Length != 1) {
                return CalcError.Value;
            }

            return rows[0][0];
        }

        if (!(value is System.Array)) {
            return CalcError.Value;
        }

        object element = null;
        if (!TryGetSingleElement((System.Array)value, ref element)) {
            return CalcError.Value;
        }

        // Nested single elements are passed to ParseFormattedValue, so the options setting does
        // not apply to them.
        return ParseFormattedValue(element, date1904);
    }

    /// <summary>
    /// Converts one value to a double, or to CalcError.Value, and several converters above use it
    /// for single values. null gives 0, booleans give 1 or 0, Int16, Int32 and Double are widened,
    /// and dates become serial numbers. Arrays count only when they hold exactly one value.
    /// </summary>
    internal static object ParseFormattedValue(object value, bool date1904) {
        System.TypeCode code;
        if (value == null) {
            return 0d;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            return (bool)value ? 1d : 0d;
        }

        switch (code) {
        case System.TypeCode.Int16:
            return (double)(short)value;
        case System.TypeCode.Int32:
            return (double)(int)value;
        case System.TypeCode.Double:
            return (double)value;
        case System.TypeCode.DateTime:
            return DateConverter.atxy((System.DateTime)value, date1904);
        case System.TypeCode.String:
            string text = (string)value;
            double factor = 1d;
            // Example: "50%" keeps "50" with factor 0.01, which gives 0.5 if AddressValidator.azzr
            // accepts it. "$ 12" loses the sign and the space and becomes "12".
            if (text.Length > 0 && text[text.Length - 1] == '%') {
                text = text.Substring(0, text.Length - 1).Trim();
                factor = 0.01;
            }

            if (text.Length > 0) {
                char first = text[0];
                if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5') {
                    text = text.Substring(1).Trim();
                }
            }

            if (AddressValidator.azzr(text)) {
                return double.Parse(text) * factor;
            }

            // Text that is not numeric must be accepted by AddressValidator.azzn after trimming
            // before DateTime.Parse is tried. A parse failure is caught and gives CalcError.Value.
            if (!AddressValidator.azzn(text.Trim())) {
                return CalcError.Value;
            }

            try {
                System.DateTime date = System.DateTime.Parse(text);
                return DateConverter.atxy(date, date1904) * factor;
            } catch {
                return CalcError.Value;
            }
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            if (rows.Length != 1 || rows[0].Length != 1) {
                return CalcError.Value;
            }

            return rows[0][0];
        }

        if (!(value is System.Array)) {
            return CalcError.Value;
        }

        // Nested arrays are unwrapped one level at a time through TryGetSingleElement, and the
        // recursion ends at the first value that is not an array.
        object element = null;
        if (!TryGetSingleElement((System.Array)value, ref element)) {
            return CalcError.Value;
        }

        return ParseFormattedValue(element, date1904);
    }

    /// <summary>
    /// Like ParseFormattedValue, but without any text or array handling. Strings, arrays and every
    /// unlisted type quietly give 0 instead of an error.
    /// </summary>
    internal static object ToNumberValue(object value, bool date1904) {
        System.TypeCode code;
        if (value == null) {
            return 0d;
        }

        if (value is CalcError) {
            return value;
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code == System.TypeCode.Boolean) {
            return (bool)value ? 1d : 0d;
        }

        switch (code) {
        case System.TypeCode.Int16:
            return (double)(short)value;
        case System.TypeCode.Int32:
            return (double)(int)value;
        case System.TypeCode.Double:
            return (double)value;
        case System.TypeCode.DateTime:
            return DateConverter.atxy((System.DateTime)value, date1904);
        }

        return 0d;
    }

    /// <summary>
    /// Converts a value to display text. null gives "" and a CalcError is returned unchanged. A
    /// double[][] shows only its first cell and its shape is not checked. Other arrays must hold at
    /// most one value: {{5}} gives "5", while {{1,2}}, an empty inner array or a null element gives
    /// CalcError.Value.
    /// </summary>
    internal static object ToDisplayString(object value) {
        System.TypeCode code;
        if (value == null) {
            return "";
        }

        if (value is CalcError) {
            return value;
        }

        if (value is double[][]) {
            double[][] rows = (double[][])value;
            return rows[0][0].ToString();
        }

        if (value is System.Array) {
            System.Array array = (System.Array)value;
            if (array.Length > 1) {
                return CalcError.Value;
            }

            // The single outer element must be an Array for this cast.
            array = (System.Array)array.GetValue(0);
            if (array.Length > 1) {
                return CalcError.Value;
            }

            value = array.Length == 0 ? null : array.GetValue(0);
            if (value == null) {
                return CalcError.Value;
            }
        }

        code = System.Type.GetTypeCode(value.GetType());
        if (code != System.TypeCode.Boolean) {
            return value.ToString();
        }

        if ((bool)value) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
    }

    /// <summary>
    /// Reads an integer position from a double, through ValueConverter.jtv, or from an int. Any
    /// other value gives -1 before the adjustment. zeroBased subtracts 1, so the int 3 becomes 2,
    /// and an unreadable value becomes -2.
    /// </summary>
    internal static int GetTypeOrder(Workbook3 workbook, object value, bool zeroBased) {
        int order = -1;
        if (value is double) {
            order = (int)ValueConverter.jtv(value);
        } else if (value is int) {
            order = (int)value;
        }

        if (zeroBased) {
            order--;
        }

        return order;
    }

    /// <summary>
    /// Adds a single non-array value to the list as it is, without converting it to text. Items of
    /// arrays nested up to two levels deep are added as ToString() text. Null items at either level
    /// are skipped.
    /// </summary>
    internal static void AddStringValues(System.Collections.ArrayList values, object value) {
        if (value == null) {
            return;
        }

        if (!(value is System.Array)) {
            values.Add(value);
            return;
        }

        System.Array items = (System.Array)value;
        for (int index = 0; index < items.Length; index++) {
            object item = items.GetValue(index);
            if (item == null) {
                continue;
            }

            if (!(item is System.Array)) {
                values.Add((object)item.ToString());
                continue;
            }

            System.Array innerItems = (System.Array)item;
            for (int innerIndex = 0; innerIndex < innerItems.Length; innerIndex++) {
                object innerItem = innerItems.GetValue(innerIndex);
                if (innerItem != null) {
                    values.Add((object)innerItem.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Adds raw values without conversion, and null cells are included. Whether the array is flat
    /// or nested is decided from its first element: if that is an array, every element is cast to
    /// Array. The array must not be empty.
    /// </summary>
    internal static void AddValues(System.Collections.ArrayList values, object value) {
        if (value == null) {
            return;
        }

        if (!(value is System.Array)) {
            values.Add(value);
            return;
        }

        System.Array items = (System.Array)value;
        object firstItem = items.GetValue(0);
        if (!(firstItem is System.Array)) {
            for (int index = 0; index < items.Length; index++) {
                values.Add(items.GetValue(index));
            }

            return;
        }

        for (int index = 0; index < items.Length; index++) {
            System.Array innerItems = (System.Array)items.GetValue(index);
            for (int innerIndex = 0; innerIndex < innerItems.Length; innerIndex++) {
                values.Add(innerItems.GetValue(innerIndex));
            }
        }
    }

    /// <summary>
    /// Parses an address in letters-then-digits form into zero-based row and column numbers. Both
    /// are 0 when it returns false. Example: "AB10" gives column 1*26+2 = 28, stored as 27, and row
    /// 10, stored as 9. The address must not be empty: the first character must be a letter and the
    /// last a digit.
    /// </summary>
    internal static bool TryParseCellAddress(string address, out int row, out int column) {
        int index;
        row = column = 0;
        if (address == null) {
            return false;
        }

        if (!char.IsLetter(address, 0)) {
            return false;
        }

        if (!char.IsDigit(address, address.Length - 1)) {
            return false;
        }

        address = address.ToUpper();
        column = 0;
        index = 0;
        // Letters are read as base 26 with A = 1, after upper-casing. "A1B2" stops at '1' and then
        // fails in int.Parse on "1B2".
        while (index < address.Length && char.IsLetter(address[index])) {
            column = column * 26 + address[index] - 65 + 1;
            index++;
        }

        if (column > 0) {
            column = column - 1;
        }

        // A digit string too long for int makes int.Parse throw an OverflowException, which is
        // caught and returns false.
        try {
            row = int.Parse(address.Substring(index));
            if (row > 0) {
                row = row - 1;
            }
        } catch (System.Exception) {
            return false;
        }

        // The largest zero-based row is 1048575, which allows 1,048,576 rows. The largest column
        // is 16383, which is XFD: X=24, F=6 and D=4, so 24*676 + 6*26 + 4 = 16384, stored as
        // 16383.
        if (row > 1048575) {
            return false;
        }

        return column <= 16383;
    }
}
