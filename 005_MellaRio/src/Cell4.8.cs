/*
 * Reads, writes and converts the formula of a spreadsheet cell, kept in a CellBlock3 held in
 * AttachedTag as encoded bytes (FormulaData) and/or cached text (FormulaString). Most members
 * first check HasCellValue and then cast AttachedTag to CellBlock3. When the bytes start with
 * token 1 or 2, they point at another cell: ReadReference or the reader's bounds give its column
 * and row, and that cell holds the shared binding or the table record. LoadFormula, HasFormula,
 * GetRange, ResolveReference and Recalculate follow that pointer. SetRangeText and InitializeRange
 * fill a block of cells, giving the top-left cell the real content and every other cell its own
 * copy of the same bytes.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class Cell4
{
    /// <summary>
    /// Decodes the cell's own bytes first. If that yields nothing, it rereads them expecting
    /// exactly one token 1 or 2 followed by bounds and nothing more. Token 1 decodes the Binding
    /// data of the referenced cell. Token 2 builds a function node from that cell's Locator. Every
    /// failed step returns null, and A_1 is passed through to each ReadToken call.
    /// </summary>
    private IWorkbookNode LoadFormula(ParseContext2 A_0, bool A_1)
    {
        FormulaDecoder3 decoder;
        byte[] data;
        IWorkbookNode node;
        RecordReaderBase reader;
        byte token;
        BoundsInfo bounds;
        Cell4 cell;
        ShapeRecord formula;
        CellProperties table;
        ArgumentList expression;
        IWorkbookNode[] arguments;
        CellBlock3 cellDetail;
        if (!this.HasCellValue())
        {
            return null;
        }
        cellDetail = (CellBlock3)AttachedTag;
        decoder = new FormulaDecoder3(A_0);
        data = cellDetail.FormulaData;
        node = decoder.ReadToken(data, 0, -1, A_1);
        if (node != null)
        {
            return node;
        }
        reader = decoder.TokenSource();
        reader.Reset(data, 0, -1);
        if (!reader.HasMore())
        {
            return null;
        }
        // The byte at the reader's current position chooses between the two cases; any other value
        // means the bytes are not a lone reference.
        token = data[reader.Position()];
        if (token != 1 && token != 2)
        {
            return null;
        }
        bounds = reader.ReadBounds(A_0);
        // Leftover bytes after the bounds mean the formula is more than a single reference, so no
        // node is built from it.
        if (reader.HasMore())
        {
            return null;
        }
        cell = this.Book.FindCell(bounds.GetColumn(), bounds.GetRow());
        if (cell == null)
        {
            return null;
        }
        if (token == 1)
        {
            if (!cell.HasCellValue())
            {
                return null;
            }
            formula = cell.Binding();
            if (formula == null)
            {
                return null;
            }
            return decoder.ReadToken(formula.Data(), 0, -1, A_1);
        }
        table = cell.Locator();
        if (table == null)
        {
            return null;
        }
        expression = new ArgumentList(FunctionDefinition.FromName(RecordTableEnumerator.b("", 19)));
        // There are always two slots, and a slot stays null when the table lacks that input. For
        // example, a table with only a column input yields [null, operand].
        arguments = new IWorkbookNode[2];
        if (table.HasRowInput())
        {
            arguments[0] = new StringOperand(table.RowInputCell());
        }
        if (table.HasColumnInput())
        {
            arguments[1] = new StringOperand(table.ColumnInputCell());
        }
        expression.SetArguments(arguments);
        return expression;
    }
    internal string FormulaText()
    {
        return this.RenderFormula(new ParseContext2(this.Book.ParseOptions()));
    }
    /// <summary>
    /// Runs InitializeRecord with the same context before decoding. It returns null when
    /// LoadFormula finds nothing; otherwise the text starts with '='. Function nodes whose target
    /// name equals the fixed name string are also wrapped in braces.
    /// </summary>
    internal string RenderFormula(ParseContext2 A_0)
    {
        StringBuilder builder;
        IWorkbookNode node;
        this.InitializeRecord(A_0);
        node = this.LoadFormula(A_0, false);
        if (node != null)
        {
            builder = new StringBuilder();
            builder.Append('=');
            // The cast to ArgumentList below is only reached for Function nodes, which this kind
            // check guarantees.
            if (node.GetKind() != TokenKind3.Function)
            {
                node.AppendTo(builder, A_0);
            }
            else
            {
                if (!RecordTableEnumerator.b("", 10).Equals(((ArgumentList)node).GetTarget().GetName()))
                {
                    node.AppendTo(builder, A_0);
                }
                else
                {
                    builder.Append('{');
                    node.AppendTo(builder, A_0);
                    builder.Append('}');
                }
            }
            return builder.ToString();
        }
        return null;
    }
    /// <summary>
    /// Caches generated text in FormulaString. Both null and empty trigger regeneration through
    /// FormulaWriter, so an empty cache is never returned while the cell has a value.
    /// </summary>
    public string DisplayText2()
    {
        CellBlock3 cellDetail;
        if (this.HasCellValue())
        {
            this.Book.Book().CalcEngine().EnsureInitialized();
            cellDetail = (CellBlock3)AttachedTag;
            if (cellDetail.FormulaString == null)
            {
                cellDetail.FormulaString = this.Book.Book().FormulaWriter().ToText(this);
            }
            else if (cellDetail.FormulaString == "")
            {
                cellDetail.FormulaString = this.Book.Book().FormulaWriter().ToText(this);
            }
            return cellDetail.FormulaString;
        }
        return null;
    }
    /// <summary>
    /// Clears the value first, so null or empty input leaves the cell cleared. Other text is
    /// trimmed and parsed with the flag set to true. The dependency registration below runs
    /// whenever tracking is on, even for empty input.
    /// </summary>
    public void ApplyText(string A_0)
    {
        this.ClearValue();
        if (A_0 != null && A_0 != "")
        {
            this.Book.Book().FormulaParser().Parse(this, A_0.Trim(), (byte)0, true);
        }
        if (this.Book.Book().CalcEngine().IsTracking)
        {
            this.Book.Book().CalcEngine().Dependencies.Register(this);
        }
    }
    /// <summary>
    /// Regenerates the text from the bytes when there are any. Otherwise it returns the stored
    /// FormulaString, which is what SetRawText leaves when formula parsing is off.
    /// </summary>
    internal string RawText()
    {
        CellBlock3 cellDetail;
        if (this.HasCellValue())
        {
            cellDetail = (CellBlock3)AttachedTag;
            if (cellDetail.FormulaData != null)
            {
                return this.Book.Book().FormulaWriter().ToText(this);
            }
            return cellDetail.FormulaString;
        }
        return null;
    }
    /// <summary>
    /// Neither clears the old value nor registers dependencies, unlike ApplyText. With parsing on,
    /// A_0 is trimmed and parsed with the flag set to false. With parsing off, AttachedTag is
    /// replaced by a new CellBlock3 holding a fixed prefix plus the raw text and no bytes.
    /// </summary>
    internal void SetRawText(string A_0)
    {
        CellBlock3 cellDetail;
        if (this.Book.Book().CalcEngine().Options().ParseFormulas())
        {
            this.Book.Book().FormulaParser().Parse(this, A_0.Trim(), (byte)0, false);
        }
        else
        {
            cellDetail = new CellBlock3();
            cellDetail.FormulaString = RecordTableEnumerator.b("", 17) + A_0;
            AttachedTag = cellDetail;
        }
    }
    public string FormatDisplay()
    {
        if (this.HasCellValue())
        {
            this.Book.Book().CalcEngine().EnsureInitialized();
            return TokenSplitter.FormatCell(this);
        }
        return null;
    }
    /// <summary>
    /// Translates the text relative to this cell's Column and columnIndex before storing it through
    /// ApplyText.
    /// </summary>
    public void Value(string A_0)
    {
        this.ApplyText(TokenSplitter.Translate(A_0, this.Column, this.columnIndex));
    }
    /// <summary>
    /// Parses like ApplyText, but without clearing or dependency registration. Null or empty input
    /// changes nothing, so the existing value stays.
    /// </summary>
    internal void StoreText(string A_0)
    {
        if ((A_0 == null) || !(A_0 != ""))
        {
            return;
        }
        this.Book.Book().FormulaParser().Parse(this, A_0.Trim(), (byte)0, true);
    }
    /// <summary>
    /// If the bytes do not start with token 1, the marker check runs on the cell's own bytes.
    /// Otherwise it follows the reference and checks the Binding data of the referenced cell,
    /// returning false when that cell does not exist.
    /// </summary>
    public bool HasFormula()
    {
        byte[] bytes = null;
        Cell4 cell = null;
        ShapeRecord formula;
        byte[] data;
        int row;
        int col;
        if (!this.HasCellValue())
        {
            return false;
        }
        this.Book.Book().CalcEngine().EnsureInitialized();
        bytes = this.GetRecordBytes();
        if (!this.Book.Book().FormulaParser().StartsWithToken(1, bytes))
        {
            return BinaryCodecHelper.CheckMarker(bytes, -1, -1, this.Book.Book());
        }
        col = 0;
        row = 0;
        this.Book.Book().FormulaParser().ReadReference(bytes, out col, out row);
        cell = this.Book.FindCell(col, row);
        if (cell == null)
        {
            return false;
        }
        formula = cell.Binding();
        data = formula.Data();
        return BinaryCodecHelper.CheckMarker(data, -1, -1, this.Book.Book());
    }
    /// <summary>
    /// Decodes the cell's bytes into a new RuleCollection, using the cell's position and the list
    /// separator from the book's parse options. It returns null when the cell has no value.
    /// </summary>
    internal RuleCollection ExportFormula()
    {
        byte[] data;
        RuleCollection rules;
        if (!this.HasCellValue())
        {
            return null;
        }
        this.Book.Book().CalcEngine().EnsureInitialized();
        data = this.GetRecordBytes();
        rules = new RuleCollection();
        BinaryCodecHelper.ReadHeaderOptions(data, -1, -1, this.Column, this.columnIndex, this.Book.Book(), this.Book, rules, false, null, this.Book.ParseOptions().ListSeparator());
        return rules;
    }
    public Cell4[] GetNeighbors(bool A_0)
    {
        return this.Book.CollectMatches(A_0, this.Column, this.columnIndex);
    }
    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller that changes it changes this cell.
    /// The block-filling methods copy it before giving it to other cells.
    /// </summary>
    internal byte[] GetRecordBytes()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).FormulaData;
        }
        return null;
    }
    /// <summary>
    /// Creates the CellBlock3 when it is missing. FormulaString is nulled so DisplayText2
    /// regenerates the text from the new bytes instead of returning stale text.
    /// </summary>
    internal void SetRecordBytes(byte[] A_0)
    {
        CellBlock3 cellDetail;
        if (!this.HasCellValue())
        {
            AttachedTag = new CellBlock3();
        }
        cellDetail = (CellBlock3)AttachedTag;
        cellDetail.FormulaString = null;
        cellDetail.FormulaData = A_0;
    }
    /// <summary>
    /// Maps the layout produced by BuildSerialized back to the stored one. With byte 0 equal to 5
    /// and byte 4 equal to 1 or 2, it builds 15 bytes with byte 0 set to 7, copying bytes 5..8 to
    /// 5..8 and bytes 13..14 to 9..10. Input of that shape must be at least 15 bytes long; any
    /// other input is stored unchanged.
    /// </summary>
    internal void SetEncodedBytes(byte[] A_0)
    {
        byte[] converted;
        if (A_0 == null)
        {
            return;
        }
        if ((A_0[0] == 5) && (A_0[4] == 1 || A_0[4] == 2))
        {
            converted = new byte[15];
            converted[0] = 7;
            converted[4] = A_0[4];
            Array.Copy(A_0, 5, converted, 5, 4);
            Array.Copy(A_0, 13, converted, 9, 2);
            this.SetRecordBytes(converted);
            return;
        }
        this.SetRecordBytes(A_0);
    }
    /// <summary>
    /// Returns the width that TextUtilities2 measures for the cell's text in the font of the style
    /// from NewEmptyNode; no checksum is computed here.
    /// </summary>
    public int ComputeChecksum()
    {
        CellStyle2 style = this.NewEmptyNode();
        return TextUtilities2.MeasureStyledTextWidth(this.Text(), style.GetFont());
    }
    /// <summary>
    /// Returns the stored array itself unless it starts with token 1. In that case it returns a new
    /// 17-byte array: byte 0 is 5, byte 4 is 1, data bytes 5..8 go to 5..8, byte 9 is 4, and data
    /// bytes 9..10 go to 13..14, with all other bytes zero. SetEncodedBytes reverses this, except
    /// that byte 0 becomes 7.
    /// </summary>
    internal byte[] BuildSerialized()
    {
        byte[] converted;
        byte[] data;
        data = this.GetRecordBytes();
        if (data == null)
        {
            return null;
        }
        if (!this.Book.Book().FormulaParser().StartsWithToken(1, data))
        {
            return data;
        }
        converted = new byte[17];
        converted[0] = 5;
        converted[4] = 1;
        Array.Copy(data, 5, converted, 5, 4);
        converted[9] = 4;
        Array.Copy(data, 9, converted, 13, 2);
        return converted;
    }
    internal bool HasValue()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).HasValue();
        }
        return false;
    }
    /// <summary>
    /// Returns default bounds when the style flag is unset. Otherwise it uses the cell's own
    /// record, or follows the reference in FormulaData to the anchor cell and uses that cell's
    /// record.
    /// </summary>
    internal CellBounds GetRange()
    {
        CellBlock3 cellDetail;
        byte[] data;
        int column, row;
        Cell4 targetCell;
        if (!this.HasStyleFlag())
        {
            return default(CellBounds);
        }
        cellDetail = (CellBlock3)AttachedTag;
        if (cellDetail.GetRecord() != null)
        {
            return cellDetail.GetRecord().Bounds();
        }
        data = cellDetail.FormulaData;
        this.Book.Book().FormulaParser().ReadReference(data, out column, out row);
        targetCell = this.Book.GetCell(column, row, false);
        cellDetail = (CellBlock3)targetCell.AttachedTag;
        return cellDetail.GetRecord().Bounds();
    }
    internal bool HasExtendedFlag()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).HasExtendedFlag();
        }
        return false;
    }
    internal bool HasStyleFlag()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).HasStyleFlag();
        }
        return false;
    }
    internal bool HasSharedFormula()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).HasSharedFormula(this.Book);
        }
        return false;
    }
    public bool IsInRange()
    {
        if (this.HasCellValue())
        {
            return ((CellBlock3)AttachedTag).IsInRange(this.Book);
        }
        return false;
    }
    /// <summary>
    /// Reads the reference from the cell's bytes without checking the leading token, then fetches
    /// the cell with GetCell(..., false).
    /// </summary>
    internal Cell4 GetSourceCell()
    {
        int column, row;
        this.Book.Book().FormulaParser().ReadReference(this.GetRecordBytes(), out column, out row);
        return this.Book.GetCell(column, row, false);
    }
    /// <summary>
    /// Acts only when the bytes start with token 1 and the referenced cell exists, has a value and
    /// has a record that is not hidden. CopyContent is then called on that referenced cell, not on
    /// this one.
    /// </summary>
    internal void ResolveReference()
    {
        CellBlock3 cellDetail;
        byte[] data;
        int column, row;
        Cell4 targetCell;
        if (!this.HasCellValue())
        {
            return;
        }
        cellDetail = (CellBlock3)AttachedTag;
        data = cellDetail.FormulaData;
        if (!this.Book.Book().FormulaParser().StartsWithToken(1, data))
        {
            return;
        }
        column = 0;
        row = 0;
        this.Book.Book().FormulaParser().ReadReference(data, out column, out row);
        targetCell = this.Book.FindCell(column, row);
        if (targetCell == null || !targetCell.HasCellValue())
        {
            return;
        }
        cellDetail = (CellBlock3)targetCell.AttachedTag;
        if (cellDetail.GetRecord() == null || cellDetail.GetRecord().IsHidden())
        {
            return;
        }
        targetCell.CopyContent();
    }
    /// <summary>
    /// A_1 is the column count and A_2 the row count, and both must be at least 1. The bottom-right
    /// corner is validated first. For example, Column 3 with A_1 = 2 gives a last column of 4.
    /// ParseArray writes this cell, and the loop then fills the rest of the block.
    /// </summary>
    internal void SetRangeText(string A_0, int A_1, int A_2)
    {
        string text;
        byte[] data;
        byte[] bytes;
        int column, row;
        Cell4 cell;
        if (A_1 <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (A_2 <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        NameValidator.ValidateCell(this.Column + A_1 - 1, this.columnIndex + A_2 - 1);
        this.ClearValue();
        text = A_0.Trim();
        this.Book.Book().FormulaParser().ParseArray(this, text, A_1, A_2);
        data = ((CellBlock3)AttachedTag).FormulaData;
        ((CellBlock3)AttachedTag).SetArrayFlag(true);
        // For a 2x2 block at (3,5), this fills (3,6), (4,5) and (4,6), and skips (3,5) because
        // ParseArray already wrote it.
        for (column = this.Column; column < this.Column + A_1; column++)
        {
            for (row = this.columnIndex; row < this.columnIndex + A_2; row++)
            {
                if (column == this.Column && row == this.columnIndex)
                {
                    continue;
                }
                cell = this.Book.GetCell(column, row, false);
                cell.ClearValue();
                // Each cell gets its own copy, so changing one cell's bytes through GetRecordBytes
                // does not change the others.
                bytes = new byte[data.Length];
                Array.Copy(data, bytes, data.Length);
                cell.AttachedTag = new CellBlock3(text, bytes, null);
                ((CellBlock3)cell.AttachedTag).SetArrayFlag(true);
                if (cell.Book.Book().CalcEngine().IsTracking)
                {
                    cell.Book.Book().CalcEngine().Dependencies.Register(cell);
                }
            }
        }
    }
    /// <summary>
    /// Builds a table of A_0 columns by A_1 rows anchored at this cell. The anchor holds a token-2
    /// reference to itself plus the CellProperties record. Every other cell gets a copy of the same
    /// reference bytes and no record, so it resolves back to the anchor. A_6 and A_7 set the two
    /// calculation flags on the record.
    /// </summary>
    internal void InitializeRange(int A_0, int A_1, bool A_2, bool A_3, string A_4, string A_5, bool A_6, bool A_7)
    {
        int column, row;
        byte[] data;
        CellBlock3 cellDetail;
        CellProperties table;
        CellBounds bounds;
        byte[] bytes;
        Cell4 cell;

        this.ClearValue();
        // Token 2 is the value LoadFormula's table branch handles, so decoding any cell in the
        // block reaches the anchor's Locator.
        data = this.Book.Book().FormulaParser().Encoder().EncodeReference(2, this.Column, this.columnIndex);
        cellDetail = new CellBlock3(null, data, null);
        this.AttachedTag = cellDetail;
        table = new CellProperties();
        bounds = new CellBounds();
        bounds.Left = this.Column;
        bounds.Right = this.Column + A_0 - 1;
        bounds.Top = this.columnIndex;
        bounds.Bottom = this.columnIndex + A_1 - 1;
        table.Range = bounds;
        cellDetail.SetRecord(table);
        table.SetAlwaysCalculate(A_6);
        table.SetCalculateOnLoad(A_7);
        // When A_2 is true the table takes two inputs, A_4 first and A_5 second. Otherwise only
        // A_4 is stored, as the second input cell, and the HasColumnInput value written is the
        // opposite of the one just read from the new table.
        if (!A_2)
        {
            if (!table.HasColumnInput())
            {
                table.SetTwoVariable(false);
                table.SetHasColumnInput(true);
                table.SetSecondInputCell(A_4);
            }
            else
            {
                table.SetTwoVariable(false);
                table.SetHasColumnInput(false);
                table.SetSecondInputCell(A_4);
            }
        }
        else
        {
            table.SetTwoVariable(true);
            table.SetFirstInputCell(A_4);
            table.SetSecondInputCell(A_5);
        }
        for (column = this.Column; column < this.Column + A_0; column++)
        {
            for (row = this.columnIndex; row < this.columnIndex + A_1; row++)
            {
                if (column == this.Column && row == this.columnIndex)
                {
                    continue;
                }
                cell = this.Book.GetCell(column, row, false);
                cell.ClearValue();
                bytes = new byte[data.Length];
                Array.Copy(data, bytes, data.Length);
                cell.AttachedTag = new CellBlock3(null, bytes, null);
                if (cell.Book.Book().CalcEngine().IsTracking)
                {
                    cell.Book.Book().CalcEngine().Dependencies.Register(cell);
                }
            }
        }
    }
    /// <summary>
    /// Finds the record on this cell, or on the anchor named by the reference in its bytes, then
    /// walks the record's bounds. With A_0 true, each populated cell loses its record and array
    /// flag and receives the record's Data bytes. With A_0 false, each cell's text is reset from
    /// its display value through SetRawText.
    /// </summary>
    public void Recalculate(bool A_0)
    {
        ShapeRecord formula;
        CellBlock3 cellDetail;
        CellBounds bounds;
        int column;
        CellRow cellRow;
        int row;
        Cell4 cell;
        byte[] bytes;
        int sourceColumn, sourceRow;
        Cell4 source;
        if (!this.HasStyleFlag())
        {
            return;
        }
        formula = null;
        cellDetail = (CellBlock3)AttachedTag;
        if (cellDetail.GetRecord() != null)
        {
            formula = cellDetail.GetRecord();
        }
        else
        {
            bytes = cellDetail.FormulaData;
            this.Book.Book().FormulaParser().ReadReference(bytes, out sourceColumn, out sourceRow);
            source = this.Book.GetCell(sourceColumn, sourceRow, false);
            cellDetail = (CellBlock3)source.AttachedTag;
            formula = cellDetail.GetRecord();
        }
        if (formula == null)
        {
            return;
        }
        bounds = formula.Bounds();
        for (column = bounds.Left; column <= bounds.Right; column++)
        {
            // Missing rows and cells, and cells without a value, are skipped. The formula variable
            // keeps the record even after the anchor's own record is cleared during the walk, so
            // later cells still receive its data.
            cellRow = this.Book.Rows().GetRow(column, true, true);
            if (cellRow == null)
            {
                continue;
            }
            for (row = bounds.Top; row <= bounds.Bottom; row++)
            {
                cell = cellRow.GetCell(row, true, true);
                if (cell == null || !cell.HasCellValue())
                {
                    continue;
                }
                if (A_0)
                {
                    cellDetail = (CellBlock3)cell.AttachedTag;
                    cellDetail.SetRecord((ShapeRecord)null);
                    cellDetail.SetArrayFlag(false);
                    cellDetail.FormulaData = formula.Data();
                }
                else
                {
                    cell.SetRawText(cell.GetDisplayValue());
                }
            }
        }
    }
}
