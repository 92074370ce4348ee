internal partial class ArrayHelper
{
    /// <summary>
    /// Both flag values are plain constants here; the flags byte passed to BuildPacketAlt elsewhere
    /// in this class is given literal values (0, 1, or the caller's flags) rather than these names.
    /// </summary>
    internal const byte TextFormulaFlag = 1;
    internal const byte ArrayFormulaFlag = 2;
    private Workbook2 workbook;
    private ProtocolDispatcher dispatcher;
    private FormulaParser5 parser;
    private LegacyFormulaBuilder legacyBuilder;
    private RecordReader recordReader;

    internal ProtocolDispatcher Compiler
    {
        get { return dispatcher; }
    }

    /// <summary>
    /// Copies formula tokens from one workbook to another, converting them only when the two
    /// workbooks' format versions differ. Equal versions give a byte-for-byte copy. Legacy to
    /// Extended goes through BinaryCodec.SerializeTable with the index, row and column. Extended to
    /// Legacy goes through RecordEncoder.Encode with the index only. Any other pair of versions
    /// falls out of the switch and returns null, as does a null token array.
    /// </summary>
    internal static byte[] CloneFormulaTokens(Workbook2 source, Workbook2 target, byte[] tokens, int index, int row, int column)
    {
        if (tokens == null)
            return null;
        byte[] result = null;
        if (source.GetSettings().GetVersion() == target.GetSettings().GetVersion())
        {
            result = new byte[tokens.Length];
            System.Array.Copy(tokens, 0, result, 0, tokens.Length);
            return result;
        }
        switch (source.GetSettings().GetVersion())
        {
            case PrintPhase.Legacy:
                if (target.GetSettings().GetVersion() == PrintPhase.Extended)
                    result = BinaryCodec.SerializeTable(tokens, index, row, column, false);
                break;
            case PrintPhase.Extended:
                if (target.GetSettings().GetVersion() == PrintPhase.Legacy)
                    result = RecordEncoder.Encode(tokens, index);
                break;
        }
        return result;
    }

    internal ArrayHelper(Workbook2 workbook)
    {
        // The parser, dispatcher, legacy builder and record reader all share this one workbook, so
        // every compile and decode path here uses the same workbook settings.
        this.workbook = workbook;
        parser = new FormulaParser5(this.workbook);
        dispatcher = new ProtocolDispatcher(this.workbook);
        legacyBuilder = new LegacyFormulaBuilder(this.workbook);
        recordReader = new RecordReader(this.workbook);
    }

    /// <summary>
    /// Compiles a text formula whose root must be a function call into a user-function record,
    /// returning the function's name through the out parameter. A formula without a leading '=' or
    /// with any other root kind throws before anything is compiled.
    /// </summary>
    internal byte[] WriteFormulaRecord(string formula, out string name, Cell4 cell)
    {
        if (formula[0] != '=')
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        RecordNode node = ParseFormula(formula);
        if (node.Kind != OperandKind2.Function)
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        // The node kind is switched before compiling so the dispatcher emits it as a user function
        // rather than an ordinary built-in call.
        node.Kind = OperandKind2.UserFunction;
        name = node.Name;
        byte[] tokens = dispatcher.BuildPacketAlt(node, workbook, cell, 0, 0, 0, TextAlignment2.Relative, CalcOption.Cell, false);
        // The first two token bytes are skipped and the rest is shifted to offset 7, with byte 0
        // set to 57 and bytes 1 to 6 left zero. For example, 10 token bytes give a 15-byte record
        // whose bytes 7 to 14 hold token bytes 2 to 9.
        byte[] record = new byte[tokens.Length + 5];
        record[0] = 57;
        System.Array.Copy(tokens, 2, record, 7, tokens.Length - 2);
        return record;
    }

    internal bool IsVolatile
    {
        get { return dispatcher.IsExtended(); }
    }

    /// <summary>
    /// Compiles free text at an explicit row and column, passing 1 as the flags when isArray is set
    /// and 0 otherwise. Any failure, whether from parsing or compiling, is rethrown as an
    /// InvalidFormula error whose message ends with the formula text.
    /// </summary>
    internal byte[] CompileFormulaText(string formula, int row, int column, CalcOption option, TextAlignment2 alignment, bool isArray, bool strict)
    {
        try
        {
            RecordNode node = ParseFormula(formula);
            return dispatcher.BuildPacketAlt(node, workbook, null, row, column, isArray ? 1 : 0, alignment, option, strict);
        }
        catch (System.Exception ex)
        {
            throw new FormulaException(ErrorCode3.InvalidFormula, ex.Message + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + formula + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
    }

    /// <summary>
    /// Produces a compact form of the formula text without its first character, which is normally
    /// the '='. Line breaks are kept only inside quoted names or strings. Outside them, a space
    /// survives only when neither neighbour is one of the separator characters. For example, "=A1 +
    /// B1" becomes "A1+B1", while "=A1:A2 B1:B2" keeps its middle space.
    /// </summary>
    internal static string NormalizeFormulaText(string formula)
    {
        const string separators = " %&()*+,-/:<=>^";
        System.Text.StringBuilder builder = new System.Text.StringBuilder(formula.Length);
        bool inQuotedName = false;
        bool inString = false;
        for (int index = 1; index < formula.Length; index++)
        {
            char current = formula[index];
            switch (current)
            {
                case '\n':
                case '\r':
                    // Line breaks outside string literals and quoted names are dropped entirely,
                    // not turned into spaces.
                    if (inQuotedName || inString)
                        builder.Append(current);
                    break;
                case ' ':
                    if (inQuotedName || inString)
                    {
                        builder.Append(current);
                    }
                    else if (index != 0 && index != formula.Length - 1
                        && separators.IndexOf(formula[index - 1]) < 0
                        && separators.IndexOf(formula[index + 1]) < 0)
                    {
                        builder.Append(' ');
                    }
                    break;
                case '"':
                    if (!inString)
                    {
                        inString = true;
                        builder.Append('"');
                    }
                    else if (index >= formula.Length - 1)
                    {
                        builder.Append('"');
                    }
                    else if (formula[index + 1] == '"')
                    {
                        builder.Append('"');
                        index++;
                        builder.Append('"');
                    }
                    else
                    {
                        inString = false;
                        builder.Append('"');
                    }
                    break;
                case '\'':
                    // An apostrophe inside a string literal is ordinary text and does not toggle
                    // the quoted-name state.
                    if (!inString)
                        inQuotedName = !inQuotedName;
                    builder.Append('\'');
                    break;
                default:
                    builder.Append(current);
                    break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Compiles a formula in place on the cell, passing the cell's column and row as the position.
    /// On success the cell takes a new block holding the text and tokens, with the block's name
    /// cleared unless keepName is set.
    /// </summary>
    internal void StoreFormulaCell(Cell4 cell, string formula, byte flags, bool keepName)
    {
        int offset = formula[0] == '=' ? 1 : 0;
        try
        {
            // A leading '=' is optional here, unlike CompileFormulaBytes and the Set methods,
            // which reject text without it.
            RecordNode node = parser.Parse(formula, offset);
            byte[] tokens = dispatcher.BuildPacketAlt(node, workbook, cell, cell.GetColumn(), cell.GetRow(), flags, TextAlignment2.Relative, CalcOption.Cell, true);
            CellBlock3 block = new CellBlock3(formula, tokens, null);
            if (!keepName)
                block.Name = null;
            cell.AssignState(block);
        }
        catch (System.Exception e)
        {
            // Before rethrowing, the cell still receives a block with the formula text and null
            // tokens, so a failed formula leaves its text on the cell instead of the previous
            // state.
            CellBlock3 failed = new CellBlock3(formula, null, null);
            cell.StoreValue(failed);
            string[] parts = new string[7];
            parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            parts[1] = cell.FormatPosition();
            parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            parts[3] = e.Message;
            parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            parts[5] = cell.DisplayText2();
            parts[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat(parts));
        }
    }

    /// <summary>
    /// Same compile as StoreFormulaCell, except the tokens are returned to the caller and the
    /// cell's state is not changed. Missing '=' and compile failures both surface as
    /// InvalidFormula.
    /// </summary>
    internal byte[] CompileFormulaBytes(Cell4 cell, string formula, byte flags)
    {
        if (formula[0] != '=')
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.DisplayText2() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        try
        {
            RecordNode node = ParseFormula(formula);
            return dispatcher.BuildPacketAlt(node, workbook, cell, cell.GetColumn(), cell.GetRow(), flags, TextAlignment2.Relative, CalcOption.Cell, true);
        }
        catch (System.Exception b)
        {
            string[] parts = new string[7];
            parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            parts[1] = cell.FormatPosition();
            parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            parts[3] = b.Message;
            parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            parts[5] = cell.DisplayText2();
            parts[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat(parts));
        }
    }

    /// <summary>
    /// Stores an array formula anchored at the cell over columnCount by rowCount cells. Errors from
    /// parsing or compiling propagate unwrapped, because there is no try block here.
    /// </summary>
    internal void SetArrayFormula(Cell4 cell, string formula, int columnCount, int rowCount)
    {
        if (formula[0] != '=')
        {
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + formula + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        RecordNode node = ParseFormula(formula);
        // The full tokens are compiled with the Array option at position 0,0 and kept in the range
        // record. The cell itself then gets only the short header from BuildHeader, pointing at
        // the anchor column and row.
        byte[] tokens = dispatcher.BuildPacketAlt(node, workbook, cell, 0, 0, 0, TextAlignment2.Relative, CalcOption.Array, true);
        // For example, an anchor at column 2, row 3 with 2 columns and 4 rows gives Left 2, Right
        // 3, Top 3, Bottom 6. Counts of 1 give a range of just the anchor cell.
        ShapeRecord range = new ShapeRecord(new CellBounds() { Left = cell.GetColumn(), Top = cell.GetRow(), Right = cell.GetColumn() + columnCount - 1, Bottom = cell.GetRow() + rowCount - 1 }, true, tokens);
        tokens = dispatcher.BuildHeader(1, cell.GetColumn(), cell.GetRow());
        CellBlock3 block = new CellBlock3(formula, tokens, null);
        block.SetRange(range);
        cell.AssignState(block);
    }

    /// <summary>
    /// Strips a leading '=' by starting the parse at offset 1. An empty string throws
    /// IndexOutOfRangeException at formula[0] before the parser runs.
    /// </summary>
    internal RecordNode ParseFormula(string formula)
    {
        return parser.Parse(formula, formula[0] == '=' ? 1 : 0);
    }

    /// <summary>
    /// Builds the same range and header layout as SetArrayFormula, with three differences. The
    /// tokens are compiled at the anchor's own column and row with flags 1. The range record's flag
    /// is false instead of true. Failures are wrapped with the formula text.
    /// </summary>
    internal void SetSharedFormula(Cell4 cell, string formula, int columnCount, int rowCount)
    {
        if (formula[0] != '=')
            throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + formula + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        try
        {
            RecordNode node = ParseFormula(formula);
            byte[] tokens = dispatcher.BuildPacketAlt(node, workbook, cell, cell.GetColumn(), cell.GetRow(), 1, TextAlignment2.Relative, CalcOption.Cell, true);
            ShapeRecord range = new ShapeRecord(new CellBounds() { Left = cell.GetColumn(), Top = cell.GetRow(), Right = cell.GetColumn() + columnCount - 1, Bottom = cell.GetRow() + rowCount - 1 }, false, tokens);
            tokens = dispatcher.BuildHeader(1, cell.GetColumn(), cell.GetRow());
            CellBlock3 block = new CellBlock3(formula, tokens, null);
            block.SetRange(range);
            cell.AssignState(block);
        }
        catch (System.Exception g)
        {
            string[] parts = new string[7];
            parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            parts[1] = cell.FormatPosition();
            parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            parts[3] = g.Message;
            parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            parts[5] = formula;
            parts[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat(parts));
        }
    }

    /// <summary>
    /// Prefers already compiled tokens on the reference, decoding them with offset -1. Otherwise it
    /// parses the text and runs BuildPacketAlt with the Name option, discarding the bytes and
    /// returning only the parsed node.
    /// </summary>
    internal RecordNode BuildFormula(CellReference4 reference, Cell4 cell)
    {
        if (reference.GetTokens() != null)
        {
            return this.CreateFormula(cell, reference.GetTokens(), -1);
        }
        RecordNode node = ParseFormula(reference.GetFormulaText());
        dispatcher.BuildPacketAlt(node, workbook, null, 0, 0, 0, TextAlignment2.Relative, CalcOption.Name, true);
        return node;
    }

    /// <summary>
    /// Decodes only when the cell carries record bytes, passing null data so CreateFormula gets
    /// just the cell. A cell without record bytes throws an error built from its position and
    /// display text.
    /// </summary>
    internal RecordNode ParseCellFormula(Cell4 cell)
    {
        if (cell.GetRecordBytes() != null)
        {
            return this.CreateFormula(cell, null, -1);
        }
        string[] parts = new string[5];
        parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        parts[1] = cell.FormatPosition();
        parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        parts[3] = cell.DisplayText2();
        parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat(parts));
    }

    /// <summary>
    /// Chooses the decoder from the workbook format: RecordReader for the extended format,
    /// LegacyFormulaBuilder otherwise.
    /// </summary>
    internal RecordNode CreateFormula(Cell4 cell, byte[] data, int offset)
    {
        if (workbook.GetSettings().IsExtendedFormat())
        {
            return recordReader.ReadRecord(cell, data, offset);
        }
        return legacyBuilder.Read(cell, data, offset);
    }

    /// <summary>
    /// Reports the decoding flag of whichever reader CreateFormula would pick for the current
    /// workbook format.
    /// </summary>
    internal bool UseModernFormulas
    {
        get
        {
            if (workbook.GetSettings().IsExtendedFormat())
            {
                return recordReader.needsDecoding;
            }
            return legacyBuilder.NeedsDecoding;
        }
    }

    /// <summary>
    /// Checks a raw record's type and kind. In the extended layout, the first four bytes read as an
    /// Int32 must equal 7 and byte 4 must equal kind. In the legacy layout, byte 0 must be 5 and
    /// byte 2 must be kind.
    /// </summary>
    internal bool MatchesFormulaRecord(byte kind, byte[] data)
    {
        if (workbook.GetSettings().IsExtendedFormat())
        {
            // BitConverter uses the machine's byte order, so the type test depends on that order
            // matching how the data was written.
            int recordType = System.BitConverter.ToInt32(data, 0);
            if (recordType != 7)
                return false;
            return data[4] == kind;
        }
        if (data[0] != 5)
            return false;
        return data[2] == kind;
    }

    /// <summary>
    /// Reads the anchor position using the same two layouts as MatchesFormulaRecord. The legacy
    /// layout limits rows to 0 to 65535 (a UInt16 at bytes 3 and 4) and columns to 0 to 255 (byte
    /// 5).
    /// </summary>
    internal void ReadFormulaPosition(byte[] data, out int row, out int column)
    {
        if (workbook.GetSettings().IsExtendedFormat())
        {
            row = System.BitConverter.ToInt32(data, 5);
            column = ValueCodec.ReadShortRef(data, 9);
            return;
        }
        row = System.BitConverter.ToUInt16(data, 3);
        column = data[5];
    }

    /// <summary>
    /// Spreads a computed value over the cell's bound range. A null value fills every cell with
    /// NotAvailable. A non-array value is copied into every cell. An array is read column-first:
    /// the outer index is the column and the inner index is the row.
    /// </summary>
    internal static void WriteArrayValues(object value, Cell4 cell)
    {
        CellBounds bounds = cell.Binding().Bounds();
        RecordTable3 sheet = cell.OwnerSheet();
        Cell4 target = null;
        if (value == null)
        {
            for (int column = bounds.Left; column <= bounds.Right; column++)
            {
                for (int row = bounds.Top; row <= bounds.Bottom; row++)
                {
                    target = sheet.GetCell(column, row, false);
                    target.ApplyValue(ErrorValue.NotAvailable, 2);
                }
            }
            return;
        }
        if (!(value is System.Array))
        {
            for (int column = bounds.Left; column <= bounds.Right; column++)
            {
                for (int row = bounds.Top; row <= bounds.Bottom; row++)
                {
                    target = sheet.GetCell(column, row, false);
                    target.ApplyValue(value, 2);
                }
            }
            return;
        }
        System.Array columns = (System.Array)value;
        // Elements beyond the range are ignored, and columns or rows the array does not reach get
        // NotAvailable. For example, bounds of 3 columns by 2 rows with {{1,2},{3}} give 1 and 2
        // in the first column, then 3 and NotAvailable in the second, then NotAvailable twice in
        // the third.
        for (int index = 0; index < columns.Length && bounds.Left + index <= bounds.Right; index++)
        {
            int column = bounds.Left + index;
            object item = columns.GetValue(index);
            if (item == null)
            {
                for (int row = bounds.Top; row <= bounds.Bottom; row++)
                {
                    target = sheet.GetCell(column, row, false);
                    target.ApplyValue(ErrorValue.NotAvailable, 2);
                }
            }
            else if (item is System.Array)
            {
                System.Array rows = (System.Array)item;
                for (int offset = 0; offset < rows.Length && bounds.Top + offset <= bounds.Bottom; offset++)
                {
                    target = sheet.GetCell(column, bounds.Top + offset, false);
                    object element = rows.GetValue(offset);
                    target.ApplyValue(element, 2);
                }
                if (bounds.Bottom - bounds.Top + 1 > rows.Length)
                {
                    for (int row = bounds.Top + rows.Length; row <= bounds.Bottom; row++)
                    {
                        target = sheet.GetCell(column, row, false);
                        target.ApplyValue(ErrorValue.NotAvailable, 2);
                    }
                }
            }
        }
        if (columns.Length < bounds.Right - bounds.Left + 1)
        {
            for (int column = bounds.Left + columns.Length; column <= bounds.Right; column++)
            {
                for (int row = bounds.Top; row <= bounds.Bottom; row++)
                {
                    target = sheet.GetCell(column, row, false);
                    target.ApplyValue(ErrorValue.NotAvailable, 2);
                }
            }
        }
    }
}
