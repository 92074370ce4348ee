/*
 * Holds one reference expression for a sheet of a workbook as a byte token stream with a two-byte
 * length prefix, an optional list of constant values and a result kind. Text is parsed at
 * construction: a brace list becomes constants, a comma list becomes one concatenated token
 * stream, and a single cell, area or name is encoded into tokens, with an unknown sheet prefix
 * sent to external-book encoding. The reading methods walk the stream from index 2, skipping each
 * token by a fixed width for its code, and resolve entry indexes through the workbook's extern
 * sheet table to find book and sheet. Values come from local sheet records, an external book's
 * cache or an evaluated name, and the constants list stands in when a reference can't be read.
 * CopyTokensFrom and CreateArrayFormula move the expression between workbooks and records,
 * remapping entry and name indexes through the supplied maps.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// Derives from CellRange6; CopyTokensFrom accepts either another FormulaExpression or a
/// FormulaRecord and reaches the expression through GetExpression in the second case.
/// </summary>
internal class FormulaExpression : CellRange6
{
    #region Fields

    /// <summary>
    /// Workbook whose extern sheet table, name table and sheets resolve the entry and name indexes
    /// read from tokens; CopyTokensFrom compares it by reference with the source's workbook to
    /// detect a same-book copy.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Owning sheet: its index is the default sheet for references without a prefix, and its local
    /// index scopes the first name lookup in EncodeReference.
    /// </summary>
    private Worksheet2 sheet;
    /// <summary>
    /// Token stream: bytes 0 and 1 hold a ushort body length and tokens start at index 2. Each
    /// token begins with a code byte, and the reference tokens carry a two-byte entry index right
    /// after it, so for the first token that field sits at bytes 3 and 4. Null means the expression
    /// is held as constants only.
    /// </summary>
    private byte[] tokens;
    /// <summary>
    /// Literal or cached values, filled by the brace form of ParseExpression, by CopyTokensFrom or
    /// by SetConstants. The readers fall back to this list when a referenced book or sheet can't be
    /// read.
    /// </summary>
    private ArrayList constants;
    /// <summary>
    /// Kind of expression (Array, Text, Reference, Area, Name, Union or None) chosen by the parsers
    /// and by ResolveValues; it selects the branch in ToFormulaString, CountTokenCells and the row
    /// and column accessors.
    /// </summary>
    private PrintOrientation resultType;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Sets workbook and sheet before parsing because EncodeReference reads the owner sheet index
    /// and the name scope from them. A null or empty formula leaves tokens and constants null. For
    /// a brace list the returned list becomes constants; for references ParseExpression returns
    /// null, so constants stays null and tokens hold the result.
    /// </summary>
    internal FormulaExpression(Workbook2 workbook, Worksheet2 sheet, string formula)
    {
        this.workbook = workbook;
        this.sheet = sheet;
        constants = ParseFormulaText(formula);
    }

    /// <summary>
    /// Leaves tokens and constants null and resultType at its default, for callers that fill the
    /// expression through SetTokenBytes, SetConstants, SetResultType or CopyTokensFrom.
    /// </summary>
    internal FormulaExpression(Workbook2 workbook, Worksheet2 sheet)
    {
        this.workbook = workbook;
        this.sheet = sheet;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Serves as the sheet for references without a prefix, and as the answer of GetSheetRange and
    /// GetTokenSheetIndex when there are no tokens.
    /// </summary>
    private int GetOwnerSheetIndex()
    {
        return sheet.GetIndex();
    }

    internal Worksheet2 Sheet
    {
        get { return sheet; }
    }

    /// <summary>
    /// Swaps the field only; tokens already encoded keep the entry indexes that were resolved for
    /// the previous sheet.
    /// </summary>
    internal void SetSheet(Worksheet2 value)
    {
        sheet = value;
    }

    /// <summary>
    /// Returns false as soon as one token reaches outside this workbook: a name in another book or
    /// one whose reference gives no range, a cell or area whose entry names another book or a sheet
    /// span outside 0..Count-1, or a token with code 60, 61, 92, 93, 124 or 125. Null tokens give
    /// false; a stream with none of these gives true. CountTokenCells uses the answer to decide
    /// whether cached constants win.
    /// </summary>
    public bool IsLocalReference()
    {
        if (tokens == null)
            return false;

        // Skips the two-byte length prefix.
        int position = 2;
        while (position < tokens.Length)
        {
            byte token = tokens[position];
            switch (token)
            {
                // One-byte token.
                case 21:
                    position++;
                    break;
                // Three-byte tokens (code plus a two-byte field), skipped without being inspected.
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    // Layout: entry index at +1 and a one-based name index at +3, seven bytes in
                    // all; the name index is decremented before GetReference.
                    int entryIndex = BitConverter.ToInt16(tokens, position + 1);
                    AddressInfo entry = workbook.GetExternSheets().GetEntry(entryIndex);
                    if (entry.BookIndex != workbook.GetIndex())
                        return false;
                    CellReference4 reference = workbook.GetNames().GetReference(BitConverter.ToInt16(tokens, position + 3) - 1);
                    if (reference != null && reference.ToRange() == null)
                        return false;
                    position += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // Seven-byte cell token: entry index at +1, ushort row at +3 and one-byte
                    // column at +5. Both ends of the entry's sheet span must be valid sheet
                    // positions.
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    AddressInfo entry = workbook.GetExternSheets().GetEntry(entryIndex);
                    if (entry.BookIndex != workbook.GetIndex() || entry.FirstSheet < 0 || entry.FirstSheet >= workbook.Count
                        || entry.LastSheet < 0 || entry.LastSheet >= workbook.Count)
                        return false;
                    position += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    // Eleven-byte area token under the same entry test; its row and column fields
                    // are not read here.
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    AddressInfo entry = workbook.GetExternSheets().GetEntry(entryIndex);
                    if (entry.BookIndex != workbook.GetIndex() || entry.FirstSheet < 0 || entry.FirstSheet >= workbook.Count
                        || entry.LastSheet < 0 || entry.LastSheet >= workbook.Count)
                        return false;
                    position += 11;
                    break;
                }
                // Any of these codes makes the expression non-local outright.
                case 60:
                case 61:
                case 92:
                case 93:
                case 124:
                case 125:
                    return false;
                // An unrecognised code advances one byte, so the walk resumes at the next byte.
                default:
                    position++;
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as a referenced cell has nonzero GetColumnWidth for its row and nonzero
    /// GetColumnUnits for its column. It also returns true when a reference leaves this book or a
    /// name has no range, and when an unreadable sheet or a code 60, 61, 92, 93, 124 or 125 meets a
    /// non-empty constants list. Null tokens give true; a walk that finds none of these gives
    /// false.
    /// </summary>
    public bool IsRangeReference()
    {
        if (tokens == null)
            return true;

        int position = 2;
        // Only the cell and area cases assign bookIndex, so the name case compares against the
        // book of the last such token seen, or against -1 when none came before it.
        int bookIndex = -1;
        int sheetIndex = -1;
        int entryIndex = -1;
        // Holds the record table of whichever range or sheet the current token resolves to.
        RecordTable3 records = null;
        while (position < tokens.Length)
        {
            byte token = tokens[position];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    entryIndex = BitConverter.ToInt16(tokens, position + 1);
                    if (bookIndex != workbook.GetIndex())
                        return true;
                    sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                    CellReference4 reference = workbook.GetNames().GetReference(BitConverter.ToInt16(tokens, position + 3) - 1);
                    if (reference != null)
                    {
                        // A name that resolves to no range counts as true with no further checks.
                        CellRange3 range = reference.ToRange();
                        if (range == null)
                            return true;
                        records = range.Workbook.GetRecords();
                        CellBounds bounds = range.Bounds;
                        int left = bounds.Left;
                        int top = bounds.Top;
                        int right = bounds.Right;
                        int bottom = bounds.Bottom;
                        // Bounds may be stored reversed; swapping makes both loops run from low to
                        // high.
                        if (left > right)
                        {
                            int swap = left;
                            left = right;
                            right = swap;
                        }
                        if (top > bottom)
                        {
                            int swap = top;
                            top = bottom;
                            bottom = swap;
                        }
                        // One-position span from Left to Right: GetColumnWidth of that position is
                        // tested once, then GetColumnUnits across Top..Bottom. Otherwise
                        // GetColumnUnits of Top is tested once, then GetColumnWidth across
                        // Left..Right. Example: Left=Right=2, Top=1, Bottom=3 tests width(2), then
                        // units(1), units(2) and units(3).
                        if (left == right)
                        {
                            if (records.GetColumnWidth(left) != 0d)
                            {
                                for (; top <= bottom; top++)
                                {
                                    if (records.GetColumnUnits(top) != 0d)
                                        return true;
                                }
                            }
                        }
                        else if (records.GetColumnUnits(top) != 0d)
                        {
                            for (; left <= right; left++)
                            {
                                if (records.GetColumnWidth(left) != 0d)
                                    return true;
                            }
                        }
                    }
                    position += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // Book index and sheet index both come from the same extern sheet entry.
                    entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
                    if (bookIndex != workbook.GetIndex())
                        return true;
                    sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                    // Only a sheet inside 0..Count-1 is looked up; any other index falls through
                    // to the constants test below.
                    if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                    {
                        int row = BitConverter.ToUInt16(tokens, position + 3);
                        int column = tokens[position + 5];
                        records = workbook.GetSheet(sheetIndex).GetRecords();
                        // Both lookups must be nonzero for this cell to count.
                        if (records.GetColumnWidth(row) != 0d && records.GetColumnUnits(column) != 0d)
                            return true;
                        position += 7;
                        break;
                    }
                    position += 7;
                    // The position is advanced first, so with no constants the walk carries on to
                    // the next token.
                    if (constants != null && constants.Count > 0)
                        return true;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
                    if (bookIndex != workbook.GetIndex())
                        return true;
                    sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                    if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                    {
                        // Area layout: ushort rows at +3 and +5, one-byte columns at +7 and +9.
                        int firstRow = BitConverter.ToUInt16(tokens, position + 3);
                        int lastRow = BitConverter.ToUInt16(tokens, position + 5);
                        int firstColumn = tokens[position + 7];
                        int lastColumn = tokens[position + 9];
                        if (firstRow > lastRow)
                        {
                            int swap = firstRow;
                            firstRow = lastRow;
                            lastRow = swap;
                        }
                        if (firstColumn > lastColumn)
                        {
                            int swap = firstColumn;
                            firstColumn = lastColumn;
                            lastColumn = swap;
                        }
                        records = workbook.GetSheet(sheetIndex).GetRecords();
                        // Single-row area: needs GetColumnWidth(firstRow) nonzero and then any
                        // column with nonzero GetColumnUnits. Taller area: needs
                        // GetColumnUnits(firstColumn) nonzero and then any row with nonzero
                        // GetColumnWidth, so only the first column is tested.
                        if (firstRow == lastRow)
                        {
                            if (records.GetColumnWidth(firstRow) != 0d)
                            {
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    if (records.GetColumnUnits(column) != 0d)
                                        return true;
                                }
                            }
                        }
                        else if (records.GetColumnUnits(firstColumn) != 0d)
                        {
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                if (records.GetColumnWidth(row) != 0d)
                                    return true;
                            }
                        }
                        position += 11;
                        break;
                    }
                    position += 11;
                    if (constants != null && constants.Count > 0)
                        return true;
                    break;
                }
                case 60:
                case 61:
                case 92:
                case 93:
                case 124:
                case 125:
                    // These codes end the walk; the answer is true only when constants exist to
                    // stand in.
                    return constants != null && constants.Count > 0;
                default:
                    position++;
                    break;
            }
        }
        return false;
    }

    public ArrayList GetConstants()
    {
        return constants;
    }

    /// <summary>
    /// Replaces the list reference; IsLocalReference, CountTokenCells and the Expand methods read
    /// the field directly.
    /// </summary>
    public void SetConstants(ArrayList value)
    {
        constants = value;
    }

    /// <summary>
    /// Returns the array itself, not a copy, so a caller that edits it changes this expression.
    /// </summary>
    public byte[] GetTokenBytes()
    {
        return tokens;
    }

    /// <summary>
    /// Stores the array as given; resultType is not updated here and has to be set separately
    /// through SetResultType.
    /// </summary>
    public void SetTokenBytes(byte[] value)
    {
        tokens = value;
    }

    /// <summary>
    /// Looks only at the first token at index 2, not the whole stream, and returns true when its
    /// code is one of the twelve listed. Null tokens give false.
    /// </summary>
    public bool IsErrorReference()
    {
        if (tokens == null)
            return false;

        const int offset = 2;
        switch (tokens[offset])
        {
            case 42:
            case 43:
            case 60:
            case 61:
            case 74:
            case 75:
            case 92:
            case 93:
            case 106:
            case 107:
            case 124:
            case 125:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Array and Text kinds are joined from constants. Reference, Area and Name kinds are decoded
    /// from tokens by the workbook's formula codec with fixed arguments, and a Union's decoded text
    /// has its first character dropped. Any other kind, None included, gives an empty string.
    /// </summary>
    public string ToFormulaString()
    {
        switch (resultType)
        {
            case PrintOrientation.Array:
            case PrintOrientation.Text:
                return TextParsingHelper.JoinValues(constants);
            case PrintOrientation.Reference:
            case PrintOrientation.Area:
            case PrintOrientation.Name:
                return workbook.GetFormulaCodec().ToFormulaText(-1, -1, tokens, 0, 0, false);
            case PrintOrientation.Union:
            {
                string text = workbook.GetFormulaCodec().ToFormulaText(-1, -1, tokens, 0, 0, false);
                return text.Substring(1, text.Length - 1);
            }
        }
        return "";
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Returns the values of a reference, grouped into one list per column or per row when it is a
    /// two-dimensional area in this workbook. count receives the number of lists returned, or 1
    /// when a flat list comes back. With keepExternal set, cached constants win. Otherwise only a
    /// lone 13-byte stream whose first token has code 59, 91 or 123 gets the grouped treatment;
    /// everything else goes through ExpandRangeCells in text mode.
    /// </summary>
    public ArrayList ExpandValues(bool byColumns, bool keepExternal, ref int count)
    {
        if (keepExternal && constants != null && constants.Count > 0)
            return TextParsingHelper.ParseTable(constants, byColumns, keepExternal, ref count);

        // Reset to 1 so that the flat-list returns below report a single list.
        count = 1;
        bool error = false;
        const int offset = 2;
        // Thirteen bytes is the length prefix plus exactly one eleven-byte area token, the shape
        // EncodeReference builds.
        if (tokens != null && tokens.Length == 13)
        {
            byte token = tokens[offset];
            if (token == 59 || token == 91 || token == 123)
            {
                int entryIndex = BitConverter.ToUInt16(tokens, offset + 1);
                int bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
                int sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                int firstRow = BitConverter.ToUInt16(tokens, offset + 3);
                int lastRow = BitConverter.ToUInt16(tokens, offset + 5);
                int firstColumn = tokens[offset + 7];
                int lastColumn = tokens[offset + 9];
                if (firstRow > lastRow)
                {
                    int swap = firstRow;
                    firstRow = lastRow;
                    lastRow = swap;
                }
                if (firstColumn > lastColumn)
                {
                    int swap = firstColumn;
                    firstColumn = lastColumn;
                    lastColumn = swap;
                }

                // Another book: with no constants the cells are read as text from the external
                // book's cache; with constants, each cached value is wrapped in a CellValue2
                // without parsing.
                if (bookIndex != workbook.GetIndex())
                {
                    if (constants == null || constants.Count == 0)
                    {
                        ArrayList external = new ArrayList();
                        AppendExternalValues(external, false, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex, ref error);
                        return external;
                    }
                    ArrayList cached = new ArrayList();
                    foreach (object item in constants)
                        cached.Add(new CellValue2(item, 0, null));
                    return cached;
                }

                // A sheet index outside this workbook gives null when nothing is cached.
                if (sheetIndex < 0 || sheetIndex >= workbook.Count)
                {
                    if (constants == null || constants.Count == 0)
                        return null;
                    ArrayList cached = new ArrayList();
                    foreach (object item in constants)
                        cached.Add(new CellValue2(item, 0, null));
                    return cached;
                }

                // Only areas that span more than one row and more than one column are grouped; a
                // single row or column falls through to ExpandRangeCells at the end.
                if (firstColumn != lastColumn && firstRow != lastRow)
                {
                    ArrayList lists = new ArrayList();
                    RecordTable3 records = workbook.GetSheet(sheetIndex).GetRecords();
                    // Rows past records.GetCount(0) are clipped off; the column span is not
                    // clipped.
                    if (lastRow > records.GetCount(0))
                        lastRow = records.GetCount(0);

                    bool hasValues = false;
                    bool[] filled;
                    // byColumns gives one list per column, each filled from top to bottom;
                    // otherwise there is one list per row, each filled from left to right.
                    // Example: rows 0..2 and columns 1..3 by columns give three lists of three
                    // values.
                    if (byColumns)
                    {
                        count = lastColumn - firstColumn + 1;
                        filled = new bool[count];
                        for (int i = 0; i < count; i++)
                            lists.Add(new ArrayList());
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                CellValue2 value = AppendCellValue((ArrayList)lists[i], records, row, firstColumn + i, false);
                                if (!value.isBlank)
                                {
                                    filled[i] = true;
                                    hasValues = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        count = lastRow - firstRow + 1;
                        filled = new bool[count];
                        for (int i = 0; i < count; i++)
                            lists.Add(new ArrayList());
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                CellValue2 value = AppendCellValue((ArrayList)lists[i], records, firstRow + i, column, false);
                                if (!value.isBlank)
                                {
                                    filled[i] = true;
                                    hasValues = true;
                                }
                            }
                        }
                    }

                    // When every cell is blank, the first list is returned alone with count 1, so
                    // the caller still receives blanks that carry their style data.
                    if (!hasValues)
                    {
                        count = 1;
                        return (ArrayList)lists[0];
                    }

                    // Drops lists that have no non-blank cell. index follows the position in the
                    // shrinking list: for filled [true, false, true] it removes at 1, then tests
                    // i=2 at index 1, leaving two lists and count 2.
                    int index = 0;
                    for (int i = 0; i < filled.Length; i++, index++)
                    {
                        if (!filled[i])
                        {
                            lists.RemoveAt(index);
                            index--;
                            count--;
                        }
                    }
                    // A lone surviving list is returned unwrapped with count 1, matching the shape
                    // of the flat returns.
                    if (lists.Count != 1)
                        return lists;
                    count = 1;
                    return (ArrayList)lists[0];
                }
            }
        }
        return ExpandRangeCells(false, keepExternal, ref error);
    }

    /// <summary>
    /// Appends CellValue2 entries for a rectangle of an external book. numeric selects 0d in place
    /// of null or text. When the sheet can't be located in the book, constants are parsed instead,
    /// or a single placeholder is added. When the sheet has no cached entries, constants are
    /// parsed, or error is set and nothing is added.
    /// </summary>
    private void AppendExternalValues(ArrayList values, bool numeric, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex, ref bool error)
    {
        FilePath book = workbook.GetExternalBooks().GetBook(bookIndex);
        // A negative sheet index or a book without segments leaves no cache to read from.
        if (sheetIndex < 0 || book.Segments == null || sheetIndex > book.Segments.Length)
        {
            if (constants != null && constants.Count > 0)
            {
                TextParsingHelper.ParseCellValues(constants, values, numeric);
                return;
            }
            if (!numeric)
                values.Add(new CellValue2(null, 0, null));
            else
                values.Add(new CellValue2(0d, 0, null));
            return;
        }

        OrderedEntryList entries = book.GetNode(sheetIndex);
        bool hasItems = entries != null && entries.HasItems();
        if (!hasItems)
        {
            if (constants == null || constants.Count <= 0)
            {
                error = true;
                return;
            }
            TextParsingHelper.ParseCellValues(constants, values, numeric);
            return;
        }

        // BuildValueArray returns a jagged array for the rectangle, which is flattened in
        // outer-then-inner order.
        object[][] data = RangeValueResolver.BuildValueArray(entries, firstRow, firstColumn, lastRow, lastColumn);
        for (int i = 0; i < data.Length; i++)
        {
            for (int j = 0; j < data[i].Length; j++)
            {
                object item = data[i][j];
                // Each item is converted as follows. Null becomes null or 0d. In text mode any
                // other item becomes its ToString. In numeric mode a double is kept and any other
                // item becomes 0d, so a cached "abc" gives 0d.
                if (item == null)
                {
                    if (!numeric)
                        values.Add(new CellValue2(null, 0, null));
                    else
                        values.Add(new CellValue2(0d, 0, null));
                }
                else if (!numeric)
                    values.Add(new CellValue2(item.ToString(), 0, null));
                else if (item is double)
                    values.Add(new CellValue2(item, 0, null));
                else
                    values.Add(new CellValue2(0d, 0, null));
            }
        }
    }

    /// <summary>
    /// Reads the expression through ExpandRangeCells in text mode and returns the Text of the first
    /// value, or an empty string when the read failed or produced nothing.
    /// </summary>
    public string GetFirstValueText()
    {
        bool error = false;
        ArrayList values = ExpandRangeCells(false, false, ref error);
        if (error || values == null || values.Count == 0)
            return "";
        return ((CellValue2)values[0]).Text;
    }

    /// <summary>
    /// Flattens the referenced cells into one list of CellValue2. numeric selects 0d over empty
    /// text for blanks and for external items that are not doubles. error reports a reference that
    /// could not be read; when it is set and constants exist, the partial list is replaced by the
    /// parsed constants. Null tokens with no applicable constants give null rather than an empty
    /// list.
    /// </summary>
    public ArrayList ExpandRangeCells(bool numeric, bool keepExternal, ref bool error)
    {
        error = false;
        ArrayList values = new ArrayList();
        // keepExternal lets any non-empty cache win over the tokens.
        if (keepExternal && constants != null && constants.Count != 0)
        {
            TextParsingHelper.ParseCellValues(constants, values, numeric);
            return values;
        }
        // Array and Text kinds are plain constant lists; an empty list is parsed here too, since
        // only null is excluded.
        if ((resultType == PrintOrientation.Array || resultType == PrintOrientation.Text) && constants != null)
        {
            TextParsingHelper.ParseCellValues(constants, values, numeric);
            return values;
        }
        if (tokens == null)
            return null;

        int position = 2;
        while (position < tokens.Length)
        {
            byte token = tokens[position];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    // The result of GetBookIndex(workbook, entry) is held as a sheet index and is
                    // only tested against workbook.Count later, when nothing else supplies values.
                    int sheetIndex = workbook.GetExternSheets().GetBookIndex(workbook, BitConverter.ToInt16(tokens, position + 1));
                    CellReference4 reference = workbook.GetNames().GetReference(BitConverter.ToInt16(tokens, position + 3) - 1);
                    if (reference == null)
                    {
                        position += 7;
                        break;
                    }

                    // A name without a plain range is evaluated. An array result is flattened row
                    // by row, skipping null rows. A range result on a valid sheet becomes a
                    // CellRange3 over that sheet's records, sized Right-Left+1 by Bottom-Top+1, so
                    // bounds 2..4 give 3.
                    CellRange3 range = reference.ToRange();
                    if (range == null)
                    {
                        ArrayFormulaBuilder builder = new ArrayFormulaBuilder(workbook.GetEngine());
                        RecordNode node = workbook.GetCells().CreateNode(reference, (Cell4)null);
                        object result = builder.Evaluate(node, (Cell4)null);
                        // Once the array values are added the token is finished; the break skips
                        // the range handling below.
                        if (result is Array)
                        {
                            Array rows = (Array)result;
                            for (int i = 0; i < rows.Length; i++)
                            {
                                Array row = (Array)rows.GetValue(i);
                                if (row == null)
                                    continue;
                                for (int j = 0; j < row.Length; j++)
                                    values.Add(new CellValue2(row.GetValue(j), 0, null));
                            }
                            position += 7;
                            break;
                        }
                        if (result is RangeReference)
                        {
                            RangeReference rangeReference = (RangeReference)result;
                            sheetIndex = rangeReference.SheetIndex;
                            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                            {
                                CellBounds area = rangeReference.Bounds;
                                range = new CellRange3(area.Left, area.Top, area.Right - area.Left + 1, area.Bottom - area.Top + 1,
                                    workbook.GetSheet(rangeReference.SheetIndex).GetRecords());
                            }
                        }
                    }

                    // When Left and Right differ, the walk runs Left..Right with Top fixed;
                    // otherwise it runs Top..Bottom with Left fixed, so a two-dimensional range
                    // contributes its first line only. Each position is passed to AppendCellValue
                    // with the first value in the row slot and the second in the column slot.
                    if (range != null)
                    {
                        RecordTable3 records = range.Workbook.GetRecords();
                        CellBounds bounds = range.Bounds;
                        int left = bounds.Left;
                        int top = bounds.Top;
                        int right = bounds.Right;
                        int bottom = bounds.Bottom;
                        if (left > right)
                        {
                            int swap = left;
                            left = right;
                            right = swap;
                        }
                        if (top > bottom)
                        {
                            int swap = top;
                            top = bottom;
                            bottom = swap;
                        }
                        if (left != right)
                        {
                            for (; left <= right; left++)
                                AppendCellValue(values, records, left, top, numeric);
                        }
                        else
                        {
                            for (; top <= bottom; top++)
                                AppendCellValue(values, records, left, top, numeric);
                        }
                        position += 7;
                        break;
                    }

                    // No range at all: the cached constants are appended after any values from
                    // earlier tokens and returned at once, so later tokens are not read.
                    if (constants != null)
                    {
                        foreach (object item in constants)
                            values.Add(new CellValue2(item, 0, null));
                        return values;
                    }
                    // Without constants, an index above workbook.Count sets error and adds a 0d
                    // placeholder; otherwise the token adds nothing.
                    if (sheetIndex > workbook.Count)
                    {
                        error = true;
                        values.Add(new CellValue2(0d, 0, null));
                    }
                    position += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    int bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
                    int sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                    int row = BitConverter.ToUInt16(tokens, position + 3);
                    int column = tokens[position + 5];
                    // Another book reads one cached cell; an invalid local sheet sets error and
                    // adds a 0d placeholder.
                    if (bookIndex != workbook.GetIndex())
                        AppendExternalValues(values, numeric, row, column, row, column, bookIndex, sheetIndex, ref error);
                    else if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                        AppendCellValue(values, workbook.GetSheet(sheetIndex).GetRecords(), row, column, numeric);
                    else
                    {
                        error = true;
                        values.Add(new CellValue2(0d, 0, null));
                    }
                    position += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    int bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
                    int sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
                    int firstRow = BitConverter.ToUInt16(tokens, position + 3);
                    int lastRow = BitConverter.ToUInt16(tokens, position + 5);
                    int firstColumn = tokens[position + 7];
                    int lastColumn = tokens[position + 9];
                    if (firstRow > lastRow)
                    {
                        int swap = firstRow;
                        firstRow = lastRow;
                        lastRow = swap;
                    }
                    if (firstColumn > lastColumn)
                    {
                        int swap = firstColumn;
                        firstColumn = lastColumn;
                        lastColumn = swap;
                    }

                    if (bookIndex != workbook.GetIndex())
                        AppendExternalValues(values, numeric, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex, ref error);
                    else if (sheetIndex < 0 || sheetIndex >= workbook.Count)
                    {
                        error = true;
                        values.Add(new CellValue2(0d, 0, null));
                    }
                    else
                    {
                        RecordTable3 records = workbook.GetSheet(sheetIndex).GetRecords();
                        // A single-row area is read across its columns; a taller area is read down
                        // its rows in the first column only.
                        if (firstRow == lastRow)
                        {
                            for (int column = firstColumn; column <= lastColumn; column++)
                                AppendCellValue(values, records, firstRow, column, numeric);
                        }
                        else
                        {
                            int rowCount = records.GetCount(0);
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                // Rows up to records.GetCount(0) go through AppendCellValue. Later
                                // rows get a blank built in place with the same visibility, blank
                                // and style fields, without a cell lookup.
                                if (row <= rowCount)
                                {
                                    AppendCellValue(values, records, row, firstColumn, numeric);
                                    continue;
                                }

                                CellValue2 blank = new CellValue2();
                                values.Add(blank);
                                if (records.GetColumnWidth(row) == 0d || records.GetColumnUnits(firstColumn) == 0d)
                                    blank.isEnabled = false;
                                blank.isBlank = true;
                                blank.dataType = CellKind6.Blank;
                                CellStyle2 style = TextParsingHelper.FindRecord(records, row, firstColumn);
                                if (!numeric)
                                    blank.value = "";
                                else
                                    blank.value = 0d;
                                if (style != null)
                                {
                                    blank.index = style.GetIndex();
                                    blank.name = style.GetName();
                                    blank.isCustom = style.IsCustom();
                                }
                            }
                        }
                    }
                    position += 11;
                    break;
                }
                // Seven-byte tokens of these codes only set the error flag.
                case 60:
                case 92:
                case 124:
                    error = true;
                    position += 7;
                    break;
                // Eleven-byte tokens of these codes only set the error flag.
                case 61:
                case 93:
                case 125:
                    error = true;
                    position += 11;
                    break;
                default:
                    position++;
                    break;
            }
        }

        // With an error and a constants list, the whole result is rebuilt from the cache, so read
        // values and placeholders are discarded in that case.
        if (!error)
            return values;
        if (constants == null)
            return values;
        values = new ArrayList();
        TextParsingHelper.ParseCellValues(constants, values, numeric);
        return values;
    }

    /// <summary>
    /// Builds one CellValue2 for a cell, appends it to values and also returns it so that
    /// ExpandValues can test isBlank. isEnabled is cleared when the row's GetColumnWidth or the
    /// column's GetColumnUnits is zero; otherwise it keeps the constructor's value.
    /// </summary>
    public CellValue2 AppendCellValue(ArrayList values, RecordTable3 records, int row, int column, bool numeric)
    {
        CellStyle2 style = null;
        Cell4 cell = null;
        CellValue2 result = new CellValue2();
        if (records.GetColumnWidth(row) == 0d || records.GetColumnUnits(column) == 0d)
            result.isEnabled = false;

        cell = records.GetCell(row, column);
        // No stored cell: the result is a blank holding empty text or 0d, with style from
        // TextParsingHelper.FindRecord when a record exists at that position.
        if (cell == null)
        {
            result.isBlank = true;
            result.dataType = CellKind6.Blank;
            style = TextParsingHelper.FindRecord(records, row, column);
            if (!numeric)
                result.value = "";
            else
                result.value = 0d;
            if (style != null)
            {
                result.index = style.GetIndex();
                result.name = style.GetName();
                result.isCustom = style.IsCustom();
            }
            values.Add(result);
            return result;
        }

        result.isBlank = false;
        // A stored cell of Blank kind gets the same value and isBlank as a missing one, but its
        // style still comes through the cell.
        CellKind6 kind = cell.GetKind();
        result.dataType = kind;
        if (kind == CellKind6.Blank)
        {
            result.isBlank = true;
            if (!numeric)
                result.value = "";
            else
                result.value = 0d;
        }
        else
            result.value = GetCellValue(cell);

        // Style comes from ResolveRoot only when IsPositionSet is true. Otherwise name is empty
        // and index is 0, and isCustom is left as it was.
        if (cell.IsPositionSet())
            style = cell.ResolveRoot();
        if (style == null)
        {
            result.name = "";
            result.index = 0;
        }
        else
        {
            result.name = style.GetName();
            result.index = style.GetIndex();
            result.isCustom = style.IsCustom();
        }
        values.Add(result);
        return result;
    }

    /// <summary>
    /// Maps a cell to the object stored in CellValue2.value. Boolean uses the display value, Number
    /// and DateTime become doubles, and String, Blank, Error and Formula use Text. Unlisted kinds
    /// and any exception give a boxed int 0, not a double.
    /// </summary>
    private object GetCellValue(Cell4 cell)
    {
        try
        {
            switch (cell.GetKind())
            {
                case CellKind6.Boolean:
                    return cell.GetDisplayValue();
                case CellKind6.Number:
                case CellKind6.DateTime:
                    return cell.ToDouble();
                case CellKind6.String:
                case CellKind6.Blank:
                case CellKind6.Error:
                case CellKind6.Formula:
                    return cell.Text;
            }
            return 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// With no tokens, answers the owning workbook and sheet. Otherwise reads the entry index at
    /// bytes 3 and 4, the field right after the first token's code, and resolves both indexes
    /// through the extern sheet table without looking at the code.
    /// </summary>
    public void GetSheetRange(out int bookIndex, out int sheetIndex)
    {
        if (tokens == null)
        {
            bookIndex = workbook.GetIndex();
            sheetIndex = GetOwnerSheetIndex();
            return;
        }
        const int offset = 2;
        int entryIndex = BitConverter.ToUInt16(tokens, offset + 1);
        sheetIndex = workbook.GetExternSheets().GetSheetIndex(entryIndex);
        bookIndex = workbook.GetExternSheets().GetBookIndex(entryIndex);
    }

    /// <summary>
    /// Makes the same entry lookup as GetSheetRange but returns only the sheet index.
    /// </summary>
    public int GetTokenSheetIndex()
    {
        if (tokens == null)
            return GetOwnerSheetIndex();
        const int offset = 2;
        int entryIndex = BitConverter.ToUInt16(tokens, offset + 1);
        return workbook.GetExternSheets().GetSheetIndex(entryIndex);
    }

    /// <summary>
    /// Builds one token stream from several reference texts, as produced for a comma list. Each
    /// part is encoded by EncodeReference and its two-byte prefix is dropped. The bodies follow a
    /// three-byte header token 41 whose field holds length-4; a byte 16 follows the second body and
    /// each later one, and byte 21 ends the stream. Example: two seven-byte cells give length
    /// 3+1+1+14 = 19, a 21-byte array and a header field of 15.
    /// </summary>
    private void BuildUnionTokens(string[] parts)
    {
        // Enclosing parentheses are recognised from a '(' at the start of the first part; the last
        // character of the last part is then dropped as its partner.
        if (parts[0][0] == '(')
        {
            parts[0] = parts[0].Substring(1);
            string last = parts[parts.Length - 1];
            parts[parts.Length - 1] = last.Substring(0, last.Length - 1);
        }
        for (int i = 0; i < parts.Length; i++)
            parts[i] = parts[i].Trim();
        // Only the first part can carry the leading '='.
        if (parts.Length > 0 && parts[0][0] == '=')
            parts[0] = parts[0].Substring(1);

        ArrayList encoded = new ArrayList(parts.Length);
        // Three header bytes, one separator for each part after the first, and one closing byte;
        // the body lengths are added below.
        int length = 3 + parts.Length - 1 + 1;
        for (int i = 0; i < parts.Length; i++)
        {
            byte[] reference = EncodeReference(parts[i]);
            byte[] body = new byte[reference.Length - 2];
            Array.Copy(reference, 2, body, 0, body.Length);
            encoded.Add(body);
            length += body.Length;
        }

        // Two more bytes hold the length prefix, which counts everything after itself.
        byte[] result = new byte[length + 2];
        Array.Copy(BitConverter.GetBytes((ushort)length), 0, result, 0, 2);
        int position = 2;
        result[position] = 41;
        // Header field: the length less the header's own three bytes and the closing byte, which
        // is the bodies plus separators.
        Array.Copy(BitConverter.GetBytes((ushort)(length - 4)), 0, result, position + 1, 2);
        position += 3;
        for (int i = 0; i < encoded.Count; i++)
        {
            byte[] body = (byte[])encoded[i];
            Array.Copy(body, 0, result, position, body.Length);
            position += body.Length;
            if (i > 0)
            {
                result[position] = 16;
                position++;
            }
        }
        result[position++] = 21;
        tokens = result;
        // Union makes ToFormulaString and CountTokenCells treat the stream as a list of
        // references.
        resultType = PrintOrientation.Union;
    }

    /// <summary>
    /// Maps the owning workbook's index and a sheet index to the extern sheet entry index that
    /// EncodeReference writes into bytes 3 and 4.
    /// </summary>
    internal int ResolveSheetIndex(int sheetIndex)
    {
        return workbook.GetExternSheets().GetBookIndex(workbook.GetIndex(), sheetIndex);
    }

    /// <summary>
    /// Compares case-insensitively by upper-casing both sides and returns the first matching sheet
    /// position, or -1. EncodeReference relies on -1 to send the prefix down the external path.
    /// </summary>
    internal int FindSheetIndex(string name)
    {
        int result = -1;
        for (int i = 0; i < workbook.Count; i++)
        {
            if (name.ToUpper() == workbook.GetSheet(i).GetName().ToUpper())
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Null and empty text leave the expression empty. Otherwise ParseExpression runs, and its
    /// return value (a list only for the brace form) is both stored and returned.
    /// </summary>
    private ArrayList ParseFormulaText(string formula)
    {
        if (formula == null)
            return null;
        if (formula == "")
            return null;
        constants = ParseExpression(formula);
        return constants;
    }

    /// <summary>
    /// Counts the values the expression stands for. A constants list, even an empty one, wins
    /// whenever IsLocalReference is false, which includes null tokens. Otherwise the count comes
    /// from resultType, and an unlisted kind throws FormulaException.
    /// </summary>
    public int CountTokenCells()
    {
        if (constants != null && !IsLocalReference())
            return constants.Count;

        switch (resultType)
        {
            case PrintOrientation.None:
                return 0;
            case PrintOrientation.Array:
            case PrintOrientation.Text:
                return constants == null ? 0 : constants.Count;
            case PrintOrientation.Reference:
                return 1;
            // Reads the two row fields through GetStartColumn (offset +5) and GetFirstRow (offset
            // +3), so rows 2 and 5 give 4. When they are equal, the bytes read by GetEndRow and
            // GetStartRow (offsets +9 and +7) give the span instead, so columns 1..3 in a single
            // row give 3.
            case PrintOrientation.Area:
            {
                int count = GetStartColumn() - GetFirstRow() + 1;
                if (count != 1)
                    return count;
                return GetEndRow() - GetStartRow() + 1;
            }
            // A name counts the height of its range when the range is one wide, or its width
            // otherwise, so a range 3 wide and 2 tall counts 3.
            case PrintOrientation.Name:
            {
                CellRange3 range = GetTokenRange();
                if (range == null)
                    return 0;
                if (range.Width == 1)
                    return range.Height;
                return range.Width;
            }
            // Walks the union stream. A cell counts 1, a multi-row area counts its rows, a
            // single-row area counts its columns, and tokens of the error codes count 0. Rows 1..3
            // by columns 0..4 add 3.
            case PrintOrientation.Union:
            {
                if (tokens == null)
                    return 0;
                int count = 0;
                int position = 2;
                while (position < tokens.Length)
                {
                    byte token = tokens[position];
                    switch (token)
                    {
                        case 41:
                        case 73:
                        case 105:
                            position += 3;
                            break;
                        case 58:
                        case 90:
                        case 122:
                            count++;
                            position += 7;
                            break;
                        case 59:
                        case 91:
                        case 123:
                        {
                            int firstRow = BitConverter.ToUInt16(tokens, position + 3);
                            int lastRow = BitConverter.ToUInt16(tokens, position + 5);
                            int firstColumn = tokens[position + 7];
                            int lastColumn = tokens[position + 9];
                            if (firstRow > lastRow)
                            {
                                int swap = firstRow;
                                firstRow = lastRow;
                                lastRow = swap;
                            }
                            if (firstColumn > lastColumn)
                            {
                                int swap = firstColumn;
                                firstColumn = lastColumn;
                                lastColumn = swap;
                            }
                            if (firstRow != lastRow)
                                count += lastRow - firstRow + 1;
                            else
                                count += lastColumn - firstColumn + 1;
                            position += 11;
                            break;
                        }
                        case 60:
                        case 92:
                        case 124:
                            position += 7;
                            break;
                        case 61:
                        case 93:
                        case 125:
                            position += 11;
                            break;
                        default:
                            position++;
                            break;
                    }
                }
                return count;
            }
            default:
                throw new FormulaException(ErrorCode3.InvalidArray, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
    }

    /// <summary>
    /// Handles three input forms: a brace list becomes constants, a comma list with more than one
    /// field becomes a union token stream, and anything else is encoded as a single reference or
    /// name. ParseFormulaText filters out empty text before text[0] is read here.
    /// </summary>
    private ArrayList ParseExpression(string text)
    {
        if (text[0] == '{')
        {
            // A brace list must close with '}' and contain something besides whitespace; either
            // failure throws InvalidArray.
            if (text[text.Length - 1] != '}')
                throw new FormulaException(ErrorCode3.InvalidArray, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            string body = text.Substring(1, text.Length - 2).Trim();
            if (body == "")
                throw new FormulaException(ErrorCode3.InvalidArray, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));

            ArrayList values = new ArrayList();
            // Fields are split at every comma, with no quote handling in this form.
            string[] parts = body.Split(new char[] { ',' });
            resultType = PrintOrientation.Array;
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim();
                try
                {
                    // A field is kept as a double when NameValidator takes it as a number, kept as
                    // itself when it is a valid name, or mapped to 1d or 0d by two fixed uppercase
                    // comparisons. The first field that matches none of these switches the whole
                    // list to Text.
                    if (NameValidator.IsNumber(parts[i]))
                        values.Add(CodeTranslator.ParseDouble(parts[i]));
                    else if (CodeConverter.IsValidName(parts[i]))
                        values.Add(parts[i]);
                    else if (parts[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                        values.Add(1d);
                    else if (parts[i].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                        values.Add(0d);
                    else
                    {
                        resultType = PrintOrientation.Text;
                        break;
                    }
                }
                catch (Exception)
                {
                    throw new FormulaException(ErrorCode3.InvalidArray, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                }
            }

            // Text mode rebuilds the list from all fields, including those already converted. A
            // field that starts with a double quote loses its first and last characters and is
            // trimmed again.
            if (resultType == PrintOrientation.Text)
            {
                values.Clear();
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i].Trim();
                    if (part != null && part != "" && part[0] == '"')
                        part = part.Substring(1, part.Length - 2).Trim();
                    values.Add(part);
                }
            }
            return values;
        }

        // SplitQuotedFields decides whether the commas separate fields; a single field falls
        // through to the single-reference path.
        if (text.IndexOf(',') != -1)
        {
            string[] parts = TextParsingHelper.SplitQuotedFields(text);
            if (parts.Length > 1)
            {
                BuildUnionTokens(parts);
                // A union leaves constants null; BuildUnionTokens has already set tokens and
                // resultType.
                return null;
            }
        }

        // One enclosing pair of parentheses is removed from a single reference.
        if (text[0] == '(' && text[text.Length - 1] == ')')
            text = text.Substring(1, text.Length - 2);

        tokens = EncodeReference(text);
        // Names keep the Name kind. Otherwise nine bytes means one seven-byte token and any other
        // length is taken as an area, including a copied name stream returned for a reference
        // without a sheet prefix.
        if (resultType == PrintOrientation.Name || tokens == null)
            return null;
        resultType = tokens.Length == 9 ? PrintOrientation.Reference : PrintOrientation.Area;
        return null;
    }

    /// <summary>
    /// Encodes a reference whose sheet prefix matched no local sheet, by resolving the prefix as a
    /// book location. The reference is tested as an area, then as a single cell, then as an
    /// external name; an unknown name throws UnknownExternalName.
    /// </summary>
    private byte[] EncodeExternalReference(string bookName, string reference)
    {
        Regex areaSeparator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // location[0] is the entry index written at bytes 3 and 4; location[1] is the book index
        // used for the name search.
        int[] location = ValueConverter.ParseSheetLocation(workbook, bookName);
        int entryIndex = location[0];
        int bookIndex = location[1];
        Match match = areaSeparator.Match(reference);
        int row = 0;
        int column = 0;
        byte[] result;
        const int offset = 2;

        if (match.Success)
        {
            resultType = PrintOrientation.Area;
            result = new byte[13];
            result[0] = 11;
            result[offset] = 59;
            // The text before the match is the first corner, and the text from one character past
            // the match start is the second.
            TryParseCell(reference.Substring(0, match.Index).Trim(), true, out row, out column);
            // Rows are stored as ushorts at +3 and +5 and columns as single bytes at +7 and +9;
            // the byte cast keeps only the low eight bits of a column.
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 3, 2);
            result[offset + 7] = (byte)column;
            TryParseCell(reference.Substring(match.Index + 1).Trim(), true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 5, 2);
            result[offset + 9] = (byte)column;
        }
        else if (TryParseCell(reference, false, out row, out column))
        {
            result = new byte[9];
            result[0] = 7;
            result[offset] = 58;
            resultType = PrintOrientation.Reference;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 3, 2);
            result[offset + 5] = (byte)column;
        }
        else
        {
            FilePath book = workbook.GetExternalBooks().GetBook(bookIndex);
            int nameIndex = -1;
            // A linear, case-insensitive search of the book's external names; the first match
            // wins.
            for (int i = 0; i < book.Entries.Count; i++)
            {
                ExternalName name = (ExternalName)book.Entries[i];
                if (name.GetName().ToUpper() == reference.ToUpper())
                {
                    nameIndex = i;
                    break;
                }
            }
            if (nameIndex == -1)
                throw new FormulaException(ErrorCode3.UnknownExternalName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));

            result = new byte[9];
            result[0] = 7;
            result[offset] = 57;
            // The index is stored one-based; the sum is an int, and the first two bytes of its
            // four-byte form are copied.
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, offset + 3, 2);
            resultType = PrintOrientation.Name;
        }

        // Each branch above either sets result or throws, so the entry index is written for all
        // three forms.
        Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, result, 3, 2);
        return result;
    }

    /// <summary>
    /// Turns one reference text into a token stream with its length prefix. A leading '=' is
    /// removed and the text is upper-cased. A sheet prefix, split off by a regex, selects the
    /// sheet, or is handed to EncodeExternalReference when no local sheet has that name. The
    /// remaining text is tried as an area, a fixed keyword, a cell and finally a defined name.
    /// </summary>
    private byte[] EncodeReference(string text)
    {
        if (text[0] == '=')
            text = text.Substring(1).ToUpper();
        else
            text = text.ToUpper();

        Regex sheetSeparator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        Match match = sheetSeparator.Match(text);
        int sheetIndex = GetOwnerSheetIndex();
        bool hasSheet = false;
        if (match.Success)
        {
            hasSheet = true;
            resultType = PrintOrientation.Reference;
            string sheetName = text.Substring(0, match.Index).Trim();
            // Quotes around the sheet name are stripped and a substitution is applied; an empty
            // result throws InvalidSheetName.
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                sheetName = sheetName.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                if (sheetName == null || sheetName == "")
                    throw new FormulaException(ErrorCode3.InvalidSheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            }
            sheetIndex = FindSheetIndex(sheetName);
            // The remainder starts one character past the match start.
            text = text.Substring(match.Index + 1).Trim();
            if (sheetIndex == -1)
                return EncodeExternalReference(sheetName, text);
        }

        Regex areaSeparator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        // Entry index for the chosen sheet, or for the owner sheet when there is no prefix.
        int entryIndex = ResolveSheetIndex(sheetIndex);
        Match areaMatch = areaSeparator.Match(text);
        int row = 0;
        int column = 0;
        byte[] result = null;
        const int offset = 2;

        if (areaMatch.Success)
        {
            resultType = PrintOrientation.Area;
            result = new byte[13];
            result[0] = 11;
            result[offset] = 59;
            TryParseCell(text.Substring(0, areaMatch.Index).Trim(), true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 3, 2);
            result[offset + 7] = (byte)column;
            TryParseCell(text.Substring(areaMatch.Index + 1).Trim(), true, out row, out column);
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 5, 2);
            result[offset + 9] = (byte)column;
        }
        else if (text.ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            result = new byte[9];
            result[0] = 7;
            result[offset] = 60;
        }
        else if (TryParseCell(text, false, out row, out column))
        {
            result = new byte[9];
            result[0] = 7;
            result[offset] = 58;
            resultType = PrintOrientation.Reference;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, offset + 3, 2);
            result[offset + 5] = (byte)column;
        }
        else
        {
            int nameIndex;
            // With a prefix, the name is looked up only in that sheet's scope. Without one, the
            // owner sheet's local scope is tried first, then scope -1.
            if (hasSheet)
                nameIndex = workbook.GetNames().FindName(text, sheetIndex);
            else
            {
                nameIndex = workbook.GetNames().FindName(text, sheet.GetLocalIndex());
                if (nameIndex == -1)
                    nameIndex = workbook.GetNames().FindName(text, -1);
            }
            if (nameIndex == -1)
                throw new FormulaException(ErrorCode3.UnknownName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

            CellReference4 reference = workbook.GetNames().GetReference(nameIndex);
            // Without a prefix, the name's own token bytes are returned as a copy, or null when it
            // has none, and no entry index is written over them.
            if (!hasSheet)
            {
                byte[] nameTokens = reference.GetTokens();
                result = nameTokens;
                if (nameTokens != null)
                {
                    result = new byte[nameTokens.Length];
                    Array.Copy(nameTokens, result, nameTokens.Length);
                }
                return result;
            }

            // With a prefix, a seven-byte name token is built holding the one-based name index.
            result = new byte[9];
            result[0] = 7;
            result[offset] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, offset + 3, 2);
            resultType = PrintOrientation.Name;
        }

        // Bytes 3 and 4 are the entry field of the first token in each locally built form.
        Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, result, 3, 2);
        return result;
    }

    /// <summary>
    /// Wraps CellAddressParser and discards the absolute and relative flags it reports, so only the
    /// row and column reach the tokens.
    /// </summary>
    private bool TryParseCell(string text, bool isRange, out int row, out int column)
    {
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool rowRelative = false;
        bool columnRelative = false;
        return CellAddressParser.TryParseCellAddress(text, out row, out column, isRange, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
    }

    /// <summary>
    /// True only for a 13-byte stream (one area token) whose row fields at +3 and +5 differ; rows
    /// 4..4 give false and rows 4..9 give true.
    /// </summary>
    public bool HasArrayConstants()
    {
        if (tokens == null)
            return false;
        if (tokens.Length != 13)
            return false;
        const int offset = 2;
        return BitConverter.ToUInt16(tokens, offset + 3) != BitConverter.ToUInt16(tokens, offset + 5);
    }

    /// <summary>
    /// Only Name expressions have a range, and the first token decides it. Codes 35, 67 and 99 hold
    /// a one-based name index at +1. Codes 57, 89 and 105 hold an entry at +1 and a one-based name
    /// index at +3, which is used only when the entry gives a book index other than -1. Other
    /// codes, or a name without a range, give null.
    /// </summary>
    public CellRange3 GetTokenRange()
    {
        if (resultType != PrintOrientation.Name)
            return null;

        CellReference4 reference = null;
        const int offset = 2;
        byte token = tokens[offset];
        switch (token)
        {
            case 35:
            case 67:
            case 99:
                reference = workbook.GetNames().GetReference(BitConverter.ToInt16(tokens, offset + 1) - 1);
                break;
            case 57:
            case 89:
            case 105:
            {
                int entryIndex = BitConverter.ToInt16(tokens, offset + 1);
                int bookIndex = workbook.GetExternSheets().GetBookIndex(workbook, entryIndex);
                if (bookIndex != -1)
                    reference = workbook.GetNames().GetReference(BitConverter.ToInt16(tokens, offset + 3) - 1);
                break;
            }
        }
        return reference == null ? null : reference.ToRange();
    }

    /// <summary>
    /// Reads the ushort at +3 whatever the kind; EncodeReference writes the first row field there
    /// for both cells and areas.
    /// </summary>
    public int GetFirstRow()
    {
        if (tokens == null)
            return 0;
        const int offset = 2;
        return BitConverter.ToUInt16(tokens, offset + 3);
    }

    /// <summary>
    /// Reference reads the byte at +5 and Area the byte at +7, which are the column fields
    /// EncodeReference writes; other kinds give 0.
    /// </summary>
    public int GetStartRow()
    {
        if (tokens == null)
            return 0;
        const int offset = 2;
        if (resultType == PrintOrientation.Reference)
            return tokens[offset + 5] & 0xFF;
        if (resultType == PrintOrientation.Area)
            return tokens[offset + 7] & 0xFF;
        return 0;
    }

    /// <summary>
    /// Reference reads the ushort at +3 and Area the ushort at +5, which are the row fields
    /// EncodeReference writes; other kinds give 0.
    /// </summary>
    public int GetStartColumn()
    {
        if (tokens == null)
            return 0;
        const int offset = 2;
        if (resultType == PrintOrientation.Reference)
            return BitConverter.ToUInt16(tokens, offset + 3);
        if (resultType == PrintOrientation.Area)
            return BitConverter.ToUInt16(tokens, offset + 5);
        return 0;
    }

    /// <summary>
    /// Reference reads the byte at +5 and Area the byte at +9; together with GetStartRow this gives
    /// the byte span that CountTokenCells uses.
    /// </summary>
    public int GetEndRow()
    {
        if (tokens == null)
            return 0;
        const int offset = 2;
        if (resultType == PrintOrientation.Reference)
            return tokens[offset + 5] & 0xFF;
        if (resultType == PrintOrientation.Area)
            return tokens[offset + 9] & 0xFF;
        return 0;
    }

    public PrintOrientation GetResultType()
    {
        return resultType;
    }

    /// <summary>
    /// Re-encodes neither tokens nor constants; the readers branch on the new value as given.
    /// </summary>
    public void SetResultType(PrintOrientation value)
    {
        resultType = value;
    }

    /// <summary>
    /// Copies resultType, constants and tokens from a source expression, then rewrites the copied
    /// tokens so that their entry and name indexes fit this workbook. state.KeepReferences skips
    /// the rewrite, as does SameBook mode when both expressions share a workbook. Constants are
    /// copied element by element into a new list, and the tokens go into a fresh array.
    /// </summary>
    public void CopyTokensFrom(CellRange6 source, int index, RenderState state)
    {
        FormulaExpression expression = null;
        if (source is FormulaExpression)
            expression = (FormulaExpression)source;
        else
            expression = ((FormulaRecord)source).GetExpression();

        resultType = expression.resultType;
        if (expression.constants != null)
        {
            constants = new ArrayList(expression.constants.Count);
            for (int i = 0; i < expression.constants.Count; i++)
                constants.Add(expression.constants[i]);
        }

        if (expression.tokens == null)
        {
            tokens = null;
            return;
        }

        tokens = new byte[expression.tokens.Length];
        Array.Copy(expression.tokens, 0, tokens, 0, tokens.Length);
        if (state.KeepReferences)
            return;

        bool sameWorkbook = expression.workbook == workbook;
        if (state.Mode == TableStyle.SameBook && sameWorkbook)
            return;

        // A fallback entry for this book is added, or looked up when AddEntry returns -1; it
        // replaces cell and area entries that can't be resolved below.
        int emptyEntry = workbook.GetExternSheets().AddEntry(workbook.GetIndex(), 65535, 65535);
        if (emptyEntry == -1)
            emptyEntry = workbook.GetExternSheets().GetBookIndex((ushort)workbook.GetIndex(), (ushort)65535, (ushort)65535);

        int position = 2;
        while (position < tokens.Length)
        {
            byte token = tokens[position];
            switch (token)
            {
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 35:
                case 67:
                case 99:
                {
                    // Five-byte name token: the one-based index is mapped through NameMap when the
                    // map holds an entry, and is written back one-based.
                    int nameIndex = BitConverter.ToUInt16(tokens, position + 1) - 1;
                    if (state.NameMap[nameIndex] != null)
                    {
                        nameIndex = (int)state.NameMap[nameIndex];
                        Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, tokens, position + 1, 2);
                    }
                    position += 5;
                    break;
                }
                case 57:
                case 89:
                case 121:
                {
                    // The entry is looked up in the source workbook before it is remapped, and the
                    // name is remapped only when that entry belongs to the source's own book.
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    AddressInfo entry = expression.workbook.GetExternSheets().GetEntry(entryIndex);
                    if (state.ReferenceMap[entryIndex] != null)
                    {
                        entryIndex = (int)state.ReferenceMap[entryIndex];
                        Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, tokens, position + 1, 2);
                    }
                    if (entry.BookIndex == expression.workbook.GetIndex())
                    {
                        int nameIndex = BitConverter.ToUInt16(tokens, position + 3) - 1;
                        if (state.NameMap[nameIndex] != null)
                        {
                            nameIndex = (int)state.NameMap[nameIndex];
                            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, tokens, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;
                }
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                {
                    // Cell and area tokens share the entry rewrite: ReferenceMap is tried first;
                    // failing that, a cross-workbook copy uses ResolveCellIndex, with the fallback
                    // entry when it returns -1. A same-workbook entry with no mapping is left
                    // unchanged.
                    int entryIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (state.ReferenceMap[entryIndex] != null)
                    {
                        entryIndex = (int)state.ReferenceMap[entryIndex];
                        Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, tokens, position + 1, 2);
                    }
                    else if (!sameWorkbook)
                    {
                        entryIndex = RangeValueResolver.ResolveCellIndex(entryIndex, expression.workbook, workbook, state.ReferenceMap, state.BookMap);
                        if (entryIndex == -1)
                            entryIndex = emptyEntry;
                        Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, tokens, position + 1, 2);
                    }
                    // The code sets the width: seven bytes for cells and eleven for areas.
                    if (token == 58 || token == 90 || token == 122)
                        position += 7;
                    else
                        position += 11;
                    break;
                }
                case 60:
                case 92:
                case 124:
                {
                    // Tokens of these codes get an entry from the sheet's workbook for the 65534
                    // pair; no map is consulted.
                    int entryIndex = Sheet.GetWorkbook().GetExternSheets().GetEntry((ushort)Sheet.GetWorkbook().GetIndex(), (ushort)65534, (ushort)65534);
                    Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, tokens, position + 1, 2);
                    position += 7;
                    break;
                }
                case 61:
                case 93:
                case 125:
                {
                    int entryIndex = Sheet.GetWorkbook().GetExternSheets().GetEntry((ushort)Sheet.GetWorkbook().GetIndex(), (ushort)65534, (ushort)65534);
                    Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, tokens, position + 1, 2);
                    position += 11;
                    break;
                }
                default:
                    position++;
                    break;
            }
        }
    }

    /// <summary>
    /// When CheckMarker accepts the tokens, drops them and keeps the expression as constants only.
    /// With no constants, a single 0d becomes the value. Reference-style kinds are retyped to Text
    /// if any constant is a string or bool, and to Array otherwise; Array and Text keep their kind.
    /// Example: constants [1.0, "x"] on an Area become Text.
    /// </summary>
    public void ResolveValues()
    {
        if (tokens == null)
            return;
        if (!BinaryCodecHelper.CheckMarker(tokens, -1, -1, workbook))
            return;

        // Cleared before the remaining checks, so every path past this point leaves tokens null.
        tokens = null;
        if (constants == null)
        {
            constants = new ArrayList();
            constants.Add(0d);
            resultType = PrintOrientation.Array;
            return;
        }

        switch (resultType)
        {
            case PrintOrientation.None:
            case PrintOrientation.Reference:
            case PrintOrientation.Area:
            case PrintOrientation.Name:
            case PrintOrientation.Union:
                break;
            default:
                return;
        }

        foreach (object value in constants)
        {
            if (value != null && (value is string || value is bool))
            {
                resultType = PrintOrientation.Text;
                return;
            }
        }
        resultType = PrintOrientation.Array;
    }

    /// <summary>
    /// Creates a FormulaRecord for the same workbook and sheet that carries this expression's
    /// content: the constants in a list of its own, the tokens decoded by BinaryCodec.Decode, and
    /// resultType. The argument type picks each Assign overload.
    /// </summary>
    internal FormulaRecord CreateArrayFormula()
    {
        FormulaRecord record = new FormulaRecord(workbook, sheet);
        if (constants != null)
        {
            // An empty list is assigned first, then filled from this expression's constants.
            record.Assign(new ArrayList());
            record.GetConstants().AddRange(constants);
        }
        if (tokens != null)
            record.Assign(BinaryCodec.Decode(tokens, -1, 0, 0, false));
        record.Assign(resultType);
        return record;
    }

    #endregion Methods
}
