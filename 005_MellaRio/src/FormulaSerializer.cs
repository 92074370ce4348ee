/*
 * Turns formula text into encoded token bytes and stores them on cells as plain, shared or array
 * formulas, and decodes stored bytes back into formula trees. Text goes through ParseFormula, or
 * straight to the parser in SetCellFormula, to a FormulaNode2 tree, which the calculator's
 * CreateAddNameRPNRawData turns into raw bytes. Shared and array formulas keep those bytes in a
 * CellFormat4 over the target range, and the anchor cell holds only the token from CreateExpToken.
 * Decoding, tag checks and index reads choose a byte layout by the workbook's IsOpenXml setting.
 * TransformBytes converts byte data between two workbooks' versions, and WriteArrayValues spreads
 * a computed result over an array formula's bounds.
 */
using System;
using System.Text;

internal class FormulaSerializer
{
    internal const byte FlagOne = 1;
    internal const byte FlagTwo = 2;

    #region Fields

    /// <summary>
    /// Workbook given to the constructor; its Settings pick the encoding in SupportsArrayFormulas,
    /// CreateFormula, MatchesFormulaTag and ReadReferenceIndices.
    /// </summary>
    private Workbook2 m_book;
    private FormulaCalculator m_calculator;
    private FormulaParser m_parser;
    /// <summary>
    /// Used when IsOpenXml is false; m_arrayEncoder is used when it is true.
    /// </summary>
    private CellEncoder m_cellEncoder;
    private ArrayEncoder m_arrayEncoder;

    #endregion

    #region Properties

    internal FormulaCalculator Calculator
    {
        get { return m_calculator; }
    }

    internal bool IsCalculationEnabled
    {
        get { return m_calculator.IsEnabled; }
    }

    internal bool SupportsArrayFormulas
    {
        get
        {
            if (m_book.Settings.IsOpenXml)
                return m_arrayEncoder.SupportsArrays;
            return m_cellEncoder.SupportsArrays;
        }
    }

    #endregion

    /// <summary>
    /// The constructor is the only place the helper fields are set, and all four are bound to the
    /// same workbook.
    /// </summary>
    internal FormulaSerializer(Workbook2 book)
    {
        m_book = book;
        m_parser = new FormulaParser(m_book);
        m_calculator = new FormulaCalculator(m_book);
        m_cellEncoder = new CellEncoder(m_book);
        m_arrayEncoder = new ArrayEncoder(m_book);
    }

    /// <summary>
    /// Returns null for null data, and a separate copy of equal length when both versions match, so
    /// the result can change without touching the source. Binary to OpenXml goes through
    /// ByteEncoder.Encode with the full cell position and sheet index, while OpenXml to Binary uses
    /// only the row. Any other pair of different versions leaves the result null.
    /// </summary>
    internal static byte[] TransformBytes(Workbook2 source, Workbook2 target, byte[] data, int row, int column, int sheetIndex)
    {
        if (data == null)
            return null;

        byte[] result = null;
        Phase sourcePhase = source.Settings.Version;
        Phase targetPhase = target.Settings.Version;
        if (sourcePhase == targetPhase)
        {
            result = new byte[data.Length];
            Array.Copy(data, 0, result, 0, data.Length);
            return result;
        }

        if (sourcePhase == Phase.Binary)
        {
            if (targetPhase == Phase.OpenXml)
                result = ByteEncoder.Encode(data, row, column, sheetIndex, false);
        }
        else if (sourcePhase == Phase.OpenXml)
        {
            if (targetPhase == Phase.Binary)
                result = RecordPacker.BuildPayload(data, row);
        }
        return result;
    }

    /// <summary>
    /// Text must start with '=' and parse to a Name node. Empty text fails on the index. The node
    /// is retagged ExternalName before encoding, and its StringValue is returned through the out
    /// parameter.
    /// </summary>
    internal byte[] GetFormulaBytes(string strFormula, out string strSharedFormula, CellRecord3 cell)
    {
        if (strFormula[0] != '=')
            throw new FormulaException(ErrorCode2.InvalidFormula, "");

        FormulaNode2 fe = ParseFormula(strFormula);
        if (fe.ElementType != FormulaTokenKind.Name)
            throw new FormulaException(ErrorCode2.InvalidFormula, "");

        fe.ElementType = FormulaTokenKind.ExternalName;
        strSharedFormula = fe.StringValue;
        byte[] res = m_calculator.CreateAddNameRPNRawData(fe, m_book, cell, 0, 0, 0,
            BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.UnknownVersion, false);
        // The buffer is five bytes longer than res, so copying res from index 2 to offset 7 ends
        // exactly at the end. For example, 10 bytes of res give a 15-byte buffer with 8 bytes at
        // indices 7 to 14. Bytes 1 to 6 stay zero.
        byte[] buf = new byte[res.Length + 5];
        buf[0] = 0x39;
        Array.Copy(res, 2, buf, 7, res.Length - 2);
        return buf;
    }

    /// <summary>
    /// No cell is passed, and shared becomes 1 or 0 for the calculator. Any parse or encode
    /// exception is rethrown as InvalidFormula with the original message and the formula text.
    /// </summary>
    internal byte[] CalculateFormulaBytes(string str, int row, int col, EncodeContext excelType,
        BindingOptions saveType, bool shared, bool bNeedDetectArrays)
    {
        FormulaNode2 root;
        byte[] res;
        try
        {
            root = ParseFormula(str);
            res = m_calculator.CreateAddNameRPNRawData(root, m_book, null, row, col,
                shared ? 1 : 0, saveType, excelType, bNeedDetectArrays);
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, ex.Message + "" + str + "");
        }
        return res;
    }

    /// <summary>
    /// Index 0 is always skipped, whatever that character is. Outside a quoted name ('...') or a
    /// string ("..."), CR and LF are dropped. A space outside them is kept only when neither
    /// neighbour is in separators and it is not the last character. For example, "=1 + 2" gives
    /// "1+2".
    /// </summary>
    internal static string EscapeQuotedString(string strFormula)
    {
        const string separators = " %&()*+,-/:<=>^";
        StringBuilder buffer = new StringBuilder(strFormula.Length);
        bool isInName = false;
        bool isInString = false;

        for (int i = 1; i < strFormula.Length; i++)
        {
            char ch = strFormula[i];
            switch (ch)
            {
                case '\n':
                case '\r':
                    if (isInName || isInString)
                        buffer.Append(ch);
                    break;
                case ' ':
                    if (isInName || isInString)
                        buffer.Append(ch);
                    else if (i < strFormula.Length - 1
                        && separators.IndexOf(strFormula[i - 1]) < 0
                        && separators.IndexOf(strFormula[i + 1]) < 0)
                        buffer.Append(' ');
                    break;
                case '"':
                    // A doubled quote inside a string is written as two quotes and skipped without
                    // leaving the string.
                    if (isInString && i < strFormula.Length - 1 && strFormula[i + 1] == '"')
                    {
                        buffer.Append('"');
                        i++;
                    }
                    else
                        isInString = !isInString;
                    buffer.Append('"');
                    break;
                // Apostrophes toggle name state only outside strings, so a ' inside "..." does not
                // protect later spaces.
                case '\'':
                    if (!isInString)
                        isInName = !isInName;
                    buffer.Append('\'');
                    break;
                default:
                    buffer.Append(ch);
                    break;
            }
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Unlike ComputeFormulaBytes, text without '=' is accepted and parsed from index 0. The
    /// formula is encoded at the cell's own position with the final flag true. When keepValue is
    /// false, CachedValue is cleared before the data is stored.
    /// </summary>
    internal void SetCellFormula(CellRecord3 cell, string strFormula, byte shared, bool keepValue)
    {
        int startIndex = 1;
        if (strFormula[0] != '=')
            startIndex = 0;

        try
        {
            FormulaNode2 root = m_parser.Parse(strFormula, startIndex);
            byte[] rawData = m_calculator.CreateAddNameRPNRawData(root, m_book, cell, cell.RowIndex, cell.ColumnIndex,
                shared, BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.UnknownVersion, true);
            CellData data = new CellData(strFormula, rawData, null);
            if (!keepValue)
                data.CachedValue = null;
            cell.SetFormulaData(data);
        }
        catch (Exception ex)
        {
            // On failure the cell is first given a CellData holding only the text, with no raw
            // bytes, and then the FormulaException is thrown.
            CellData errorData = new CellData(strFormula, null, null);
            cell.SetValue(errorData);
            throw new FormulaException(ErrorCode2.InvalidFormula,
                "" + cell.GetAddress() + "" + ex.Message + "" + cell.GetFormula() + "");
        }
    }

    /// <summary>
    /// Encodes like SetCellFormula but requires '=' and returns the bytes without storing them on
    /// the cell itself.
    /// </summary>
    internal byte[] ComputeFormulaBytes(CellRecord3 cell, string strFormula, byte shared)
    {
        if (strFormula[0] != '=')
            throw new FormulaException(ErrorCode2.InvalidFormula, "" + cell.GetFormula() + "");

        byte[] rawData;
        try
        {
            FormulaNode2 root = ParseFormula(strFormula);
            rawData = m_calculator.CreateAddNameRPNRawData(root, m_book, cell, cell.RowIndex, cell.ColumnIndex,
                shared, BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.UnknownVersion, true);
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula,
                "" + cell.GetAddress() + "" + ex.Message + "" + cell.GetFormula() + "");
        }
        return rawData;
    }

    /// <summary>
    /// The range bytes are encoded at position 0,0 with shared 0 and the SharedFormula context.
    /// SetArrayFormula encodes at the anchor's position with shared 1. There is no try block, so
    /// parse errors propagate unwrapped.
    /// </summary>
    internal void SetSharedFormula(CellRecord3 cell, string strFormula, int rowCount, int columnCount)
    {
        if (strFormula[0] != '=')
            throw new FormulaException(ErrorCode2.InvalidFormula, "" + strFormula + "");

        FormulaNode2 root = ParseFormula(strFormula);
        byte[] rawData = m_calculator.CreateAddNameRPNRawData(root, m_book, cell, 0, 0, 0,
            BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.SharedFormula, true);
        CellBounds bounds = new CellBounds();
        bounds.FirstRow = cell.RowIndex;
        bounds.FirstColumn = cell.ColumnIndex;
        // The last index is first plus count minus 1. For example, an anchor at row 4 with
        // rowCount 3 covers rows 4 to 6.
        bounds.LastRow = cell.RowIndex + rowCount - 1;
        bounds.LastColumn = cell.ColumnIndex + columnCount - 1;
        CellFormat4 format = new CellFormat4(bounds, true, rawData);
        // The cell's own raw data is replaced by the token pointing at the anchor, and the encoded
        // formula lives only in the range format.
        rawData = m_calculator.CreateExpToken(1, cell.RowIndex, cell.ColumnIndex);
        CellData data = new CellData(strFormula, rawData, null);
        data.SetFormulaRange(format);
        cell.SetFormulaData(data);
    }

    /// <summary>
    /// Skips a leading '=' if present. An empty string throws on the index.
    /// </summary>
    internal FormulaNode2 ParseFormula(string strFormula)
    {
        int startIndex = 1;
        if (strFormula[0] != '=')
            startIndex = 0;
        return m_parser.Parse(strFormula, startIndex);
    }

    /// <summary>
    /// The CellFormat4 flag is false here and true in SetSharedFormula. Failures anywhere in the
    /// block, including range setup, are wrapped with the formula text.
    /// </summary>
    internal void SetArrayFormula(CellRecord3 cell, string strFormula, int rowCount, int columnCount)
    {
        if (strFormula[0] != '=')
            throw new FormulaException(ErrorCode2.InvalidFormula, "" + strFormula + "");

        try
        {
            FormulaNode2 root = ParseFormula(strFormula);
            byte[] rawData = m_calculator.CreateAddNameRPNRawData(root, m_book, cell, cell.RowIndex, cell.ColumnIndex, 1,
                BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.UnknownVersion, true);
            CellBounds bounds = new CellBounds();
            bounds.FirstRow = cell.RowIndex;
            bounds.FirstColumn = cell.ColumnIndex;
            bounds.LastRow = cell.RowIndex + rowCount - 1;
            bounds.LastColumn = cell.ColumnIndex + columnCount - 1;
            CellFormat4 format = new CellFormat4(bounds, false, rawData);
            rawData = m_calculator.CreateExpToken(1, cell.RowIndex, cell.ColumnIndex);
            CellData data = new CellData(strFormula, rawData, null);
            data.SetFormulaRange(format);
            cell.SetFormulaData(data);
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula,
                "" + cell.GetAddress() + "" + ex.Message + "" + strFormula + "");
        }
    }

    /// <summary>
    /// Stored raw bytes win and are decoded with index -1. Otherwise the text is parsed and encoded
    /// with the DefinedName context, no cell, and position 0,0. The encoded bytes are discarded,
    /// and the tree is returned.
    /// </summary>
    internal FormulaNode2 ResolveFormulaReference(CellRef2 reference, CellRecord3 cell)
    {
        if (reference.GetRawBytes() != null)
            return CreateFormula(cell, reference.GetRawBytes(), -1);

        FormulaNode2 root = ParseFormula(reference.GetFormulaText());
        m_calculator.CreateAddNameRPNRawData(root, m_book, null, 0, 0, 0,
            BindingOptions.RPN_ARRAY_TOKENS, EncodeContext.DefinedName, true);
        return root;
    }

    /// <summary>
    /// Only cells holding raw bytes can be decoded; null data and index -1 are passed on to
    /// CreateFormula. Other cells cause an InvalidFormula error naming the address and formula.
    /// </summary>
    internal FormulaNode2 ParseCellFormula(CellRecord3 cell)
    {
        if (cell.GetRawBytes() != null)
            return CreateFormula(cell, null, -1);

        throw new FormulaException(ErrorCode2.InvalidFormula,
            "" + cell.GetAddress() + "" + cell.GetFormula() + "");
    }

    internal FormulaNode2 CreateFormula(CellRecord3 cell, byte[] data, int index)
    {
        if (m_book.Settings.IsOpenXml)
            return m_arrayEncoder.Decode(cell, data, index);
        return m_cellEncoder.Decode(cell, data, index);
    }

    /// <summary>
    /// With IsOpenXml, the first four bytes read as an Int32 must equal 7 and the tag is at byte 4.
    /// Otherwise byte 0 must be 5 and the tag is at byte 2. Data shorter than those offsets throws.
    /// </summary>
    internal bool MatchesFormulaTag(byte tag, byte[] data)
    {
        if (m_book.Settings.IsOpenXml)
        {
            int type = BitConverter.ToInt32(data, 0);
            if (type != 7)
                return false;
            return data[4] == tag;
        }
        if (data[0] != 5)
            return false;
        return data[2] == tag;
    }

    /// <summary>
    /// With IsOpenXml, the row is an Int32 at bytes 5 to 8 and the column is read by ReadUInt14 at
    /// offset 9. Otherwise the row is a UInt16 at bytes 3 to 4 and the column is the single byte 5,
    /// so it stays within 0 to 255.
    /// </summary>
    internal void ReadReferenceIndices(byte[] data, out int row, out int column)
    {
        if (m_book.Settings.IsOpenXml)
        {
            row = BitConverter.ToInt32(data, 5);
            column = ExcelBinaryCodec.ReadUInt14(data, 9);
            return;
        }
        row = BitConverter.ToUInt16(data, 3);
        column = data[5];
    }

    /// <summary>
    /// Writes into every cell of the array formula's bounds. A null value fills all of them with
    /// NotAvailable, and a non-array value repeats in each cell. An array is read as rows of column
    /// values: extra rows or columns beyond the bounds are ignored and missing ones get
    /// NotAvailable. For example, 3x3 bounds with {{1,2},{3}} give 1,2,N/A / 3,N/A,N/A /
    /// N/A,N/A,N/A. A row element that is neither null nor an array writes nothing to that row.
    /// </summary>
    internal static void WriteArrayValues(object value, CellRecord3 cell)
    {
        CellBounds bounds = cell.GetArrayFormula().GetBounds();
        Worksheet2 sheet = cell.Sheet;
        CellRecord3 target = null;

        if (value == null)
        {
            for (int row = bounds.FirstRow; row <= bounds.LastRow; row++)
            {
                for (int column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
                {
                    target = sheet.GetCellRecord(row, column, false);
                    target.StoreValue(CalcError.NotAvailable, 2);
                }
            }
            return;
        }

        if (!(value is Array))
        {
            for (int row = bounds.FirstRow; row <= bounds.LastRow; row++)
            {
                for (int column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
                {
                    target = sheet.GetCellRecord(row, column, false);
                    target.StoreValue(value, 2);
                }
            }
            return;
        }

        Array rows = (Array)value;
        // The loop stops at whichever ends first, the supplied rows or the bounds.
        for (int i = 0; i < rows.Length && bounds.FirstRow + i <= bounds.LastRow; i++)
        {
            int row = bounds.FirstRow + i;
            object rowValue = rows.GetValue(i);
            if (rowValue == null)
            {
                for (int column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
                {
                    target = sheet.GetCellRecord(row, column, false);
                    target.StoreValue(CalcError.NotAvailable, 2);
                }
            }
            else if (rowValue is Array)
            {
                Array columns = (Array)rowValue;
                for (int j = 0; j < columns.Length && bounds.FirstColumn + j <= bounds.LastColumn; j++)
                {
                    target = sheet.GetCellRecord(row, bounds.FirstColumn + j, false);
                    target.StoreValue(columns.GetValue(j), 2);
                }
                // Pads a short row out to LastColumn.
                if (bounds.LastColumn - bounds.FirstColumn + 1 > columns.Length)
                {
                    for (int column = bounds.FirstColumn + columns.Length; column <= bounds.LastColumn; column++)
                    {
                        target = sheet.GetCellRecord(row, column, false);
                        target.StoreValue(CalcError.NotAvailable, 2);
                    }
                }
            }
        }

        // Pads the rows below the supplied ones down to LastRow.
        if (rows.Length < bounds.LastRow - bounds.FirstRow + 1)
        {
            for (int row = bounds.FirstRow + rows.Length; row <= bounds.LastRow; row++)
            {
                for (int column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
                {
                    target = sheet.GetCellRecord(row, column, false);
                    target.StoreValue(CalcError.NotAvailable, 2);
                }
            }
        }
    }
}
