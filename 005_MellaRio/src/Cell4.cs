/*
 * Holds one spreadsheet cell's formula bytes, its cached value and its dependent cells, and turns
 * those bytes into evaluated results. Deserialize fills AttachedTag with a CellBlock3 that
 * WriteRecord and WriteCell read back. Draw builds a ParseContext2 and calls WriteRecord.
 * WriteRecord either writes the decoded token directly or follows a bounds reference to an anchor
 * cell whose Binding holds shared data. Regions cached in the context let later cells in the same
 * block reuse a decoded token instead of decoding it again. Category marks each cell as idle (0),
 * being evaluated (1) or failed (2).
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell4
{
    #region Fields
    /// <summary>
    /// Together with columnIndex, this is the cell's coordinate pair. It is passed to
    /// GetDependents, and WriteRecord compares it against a cached region's AnchorRow.
    /// </summary>
    private int Column;
    private short columnIndex;
    private RecordTable3 Book;
    /// <summary>
    /// After Deserialize this always holds a CellBlock3. WriteRecord and WriteCell cast it to that
    /// type, so any other content makes those casts throw.
    /// </summary>
    internal object AttachedTag;
    /// <summary>
    /// Created lazily by AddChild, so it stays null until the first accepted child.
    /// </summary>
    internal ArrayList Children;
    #endregion
    // Pulic Methods
    public IEnumerator GetChildEnumerator()
    {
        // Returns null rather than an empty enumerator when no child was ever added, so callers
        // must check for null.
        if (Children == null)
            return null;
        return Children.GetEnumerator();
    }
    // Internal Methods
    internal void AddChild(Cell4 A_0)
    {
        // Null children are ignored, and so is everything while the workbook options do not track
        // dependencies.
        if (A_0 != null && Book.Book.GetData().GetOptions().TracksDependencies())
        {
            // A cell is never recorded as its own child, and the Contains check keeps the list
            // free of duplicates.
            if (A_0 != this)
            {
                if ((Children == null))
                    Children = new ArrayList();
                if (!Children.Contains(A_0))
                {
                    Children.Add(A_0);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing when the list was never created; removing a cell that is not present is also a
    /// no-op.
    /// </summary>
    internal void RemoveChild(Cell4 A_0)
    {
        if ((Children != null))
            Children.Remove(A_0);
    }
    internal void ClearChildren()
    {
        if ((Children != null))
            Children.Clear();
    }
    internal ArrayList CellRange
    {
        // Recomputed on every access by asking the workbook's dependency store with this cell's
        // sheet and coordinates; nothing is cached here.
        get { return Book.Book.GetData().Dependencies.GetDependents(Book.GetWorksheet(), Column, columnIndex); }
    }
    internal void Draw(bool A_0, IExpressionEvaluator A_1, bool A_2)
    {
        ParseContext2 recordRef = new ParseContext2(Book.GetWorksheet());
        recordRef.IsActive = A_2;
        recordRef.SetEvaluator(A_1);
        recordRef.IsModified = A_0;
        // Resetting to 0 clears a 1 or 2 left by an earlier pass. WriteCell only writes cells
        // whose Category is 0 and treats 1 as re-entry.
        Category = 0;
        WriteRecord(recordRef);
    }
    internal void WriteRecord(ParseContext2 A_0)
    {
        // Cells with the style flag are evaluated as a whole block, with every member written at
        // once.
        if (HasStyleFlag())
        {
            WriteCell(A_0, true);
            return;
        }
        InitializeRecord(A_0);
        FormulaDecoder3 binaryStreamReader = new FormulaDecoder3(A_0);
        byte[] formulaRecordBytes = ((CellBlock3)AttachedTag).Data;
        IWorkbookNode token = binaryStreamReader.ReadToken(formulaRecordBytes, 0, -1, true);
        if (token != null)
        {
            WriteTo(token, A_0, false);
            return;
        }
        // When no token decodes directly, the bytes are reloaded and expected to hold exactly one
        // item of type 1 followed by bounds and nothing more. Anything else marks the cell as
        // failed (2).
        RecordReaderBase computedBuffer = binaryStreamReader.TokenSource;
        computedBuffer.Load(formulaRecordBytes, 0, -1);
        if (!computedBuffer.HasMore)
        {
            Category = 2;
            return;
        }
        byte cachedType = formulaRecordBytes[computedBuffer.Position];
        if (cachedType != 1)
        {
            if (ErrorLog.IsEnabled())
                ErrorLog.Write(AppendTo(null, this).Append(RecordTableEnumerator.b("", 6)).Append(cachedType).Append(']').ToString());
            Category = 2;
            return;
        }
        BoundsInfo address = computedBuffer.ReadBounds(A_0);
        if (computedBuffer.HasMore)
        {
            if (ErrorLog.IsEnabled())
                ErrorLog.Write(AppendTo(null, this).Append(RecordTableEnumerator.b("", 6)).ToString());
            Category = 2;
            return;
        }
        object locationKey = A_0.MakeKey(A_0.SheetIndex, address.GetRow(), address.GetColumn());
        CaptureState arrayRecord = (CaptureState)A_0.FindRegionByKey(locationKey);
        // A cached region is reused by shifting its token by this cell's distance from the last
        // anchor. For example, a stored anchor of 5,2 and this cell at 7,3 gives Offset(2,1), and
        // the anchor then moves to 7,3.
        if (arrayRecord != null)
        {
            token = arrayRecord.Token;
            token.Offset(Column - arrayRecord.AnchorRow, columnIndex - arrayRecord.AnchorColumn);
            arrayRecord.AnchorRow = Column;
            arrayRecord.AnchorColumn = columnIndex;
            WriteTo(token, A_0, false);
            return;
        }
        Cell4 destSheet = Book.GetCell(address.GetRow(), address.GetColumn());
        // The referenced cell must exist and must either be this cell or hold a cell value.
        if (destSheet == null || (destSheet != this && !destSheet.HasCellValue()))
        {
            if (ErrorLog.IsEnabled())
                ErrorLog.Write(AppendTo(null, this).Append(RecordTableEnumerator.b("", 6)).ToString());
            Category = 2;
            return;
        }
        ShapeRecord builder = destSheet.Binding;
        if (builder == null)
        {
            if (ErrorLog.IsEnabled())
                ErrorLog.Write(AppendTo(null, this).Append(RecordTableEnumerator.b("", 6)).ToString());
            Category = 2;
            return;
        }
        token = binaryStreamReader.ReadToken(builder.Data, 0, -1, true);
        // Only a binding that spans more than one cell is cached, because only then can other
        // cells share the decoded token.
        if (builder.Bounds.Right > builder.Bounds.Left || builder.Bounds.Bottom > builder.Bounds.Top)
        {
            arrayRecord = new CaptureState(builder.Bounds, token);
            A_0.AddRegion(locationKey, arrayRecord);
        }
        WriteTo(token, A_0, false);
    }

    /// <summary>
    /// With A_1 true, every member of the block is written now; otherwise a multi-cell area, array
    /// or union result is cached and returned as a RecordPointer.
    /// </summary>
    private RecordPointer WriteCell(ParseContext2 A_0, bool A_1)
    {
        InitializeRecord(A_0);
        FormulaDecoder3 decoder = new FormulaDecoder3(A_0);
        RecordReaderBase reader = decoder.TokenSource;
        byte[] formulaBytes = ((CellBlock3)AttachedTag).Data;
        reader.Load(formulaBytes, 0, -1);
        BoundsInfo address = reader.ReadBounds(A_0);
        Cell4 anchor = Book.GetCell(address.GetRow(), address.GetColumn());
        if (anchor == null || !anchor.HasCellValue())
        {
            Category = 2;
            return null;
        }
        RecordTable3 table = Book;
        A_0.Row = address.GetRow();
        A_0.Column = (short)address.GetColumn();
        ShapeRecord binding = anchor.Binding;
        CellBounds bounds = binding.Bounds;
        int startRow = bounds.Left;
        int startColumn = bounds.Top;
        // Block height and width come from the binding bounds; Left 2 and Right 4 give EntryCount
        // 3.
        A_0.EntryCount = bounds.Right - startRow + 1;
        A_0.Level = (short)(bounds.Bottom - startColumn + 1);
        object key = A_0.MakeKey(A_0.Row, A_0.Column, A_0.SheetIndex);
        CaptureBase region = A_0.FindRegionByKey(key);
        RangeBase range = null;
        if (region == null)
        {
            IWorkbookNode token = decoder.ReadToken(binding.Data, 0, -1, true);
            int state = anchor.Category;
            // State 1 means the anchor is already being evaluated further up this call chain. The
            // exception is thrown only when the context is not marked modified; otherwise the
            // error is logged and the anchor is treated as failed.
            if (state == 1)
            {
                if (!A_0.IsModified)
                    throw new FormulaException(ErrorCode3.CalculationFailed, string.Concat(ToText(anchor), anchor == this ? "" : string.Concat(RecordTableEnumerator.b("", 14), FormatPosition())));
                ErrorLog.Write(ToText(anchor));
                state = 2;
            }
            else if (state == 2)
            {
                ErrorLog.Write(string.Concat(RecordTableEnumerator.b("", 14), ToText(anchor), anchor == this ? "" : string.Concat(RecordTableEnumerator.b("", 14), FormatPosition())));
            }
            // A missing token or a failed anchor marks every cell of the block as 2, so none of
            // them is written later.
            if (token == null || state == 2)
            {
                for (int row = 0; row < A_0.EntryCount; row++)
                {
                    CellRow cells = table.GetRows().GetRow(startRow + row);
                    for (int column = 0; column < A_0.Level; column++)
                        cells.GetCell(startColumn + column).Category = 2;
                }
                return null;
            }
            // ReturnToPool and TakeFromPool bracket the evaluation, and Category is set to 1 and
            // back to 0 around it to detect re-entry. Both pairs must stay matched.
            A_0.ReturnToPool(anchor);
            anchor.Category = 1;
            range = token.ToRange(A_0, TextAlignment2.Array);
            // Unwraps single-cell results that are not references by evaluating their inner node.
            // The loop stops if the inner node is null or the same token, which prevents endless
            // looping.
            while (range.IsSingleCell() && range.GetAlignment(A_0) != TextAlignment2.Reference)
            {
                IWorkbookNode inner = range.GetNode(0, 0);
                if (inner == null || inner == token)
                    break;
                token = inner.Evaluate(A_0);
                if (token == null)
                {
                    range = new ElementWrapper((IWorkbookNode)null);
                    break;
                }
                range = token.ToRange(A_0, TextAlignment2.Reference);
            }
            anchor.Category = 0;
            A_0.TakeFromPool();
            switch (range.GetTokenKind())
            {
                case TokenKind3.Area:
                case TokenKind3.Array:
                case TokenKind3.Union:
                    if (!A_1 || A_0.EntryCount > 1 || A_0.Level > 1)
                    {
                        region = new RecordPointer(bounds, range);
                        A_0.AddRegion(key, region);
                    }
                    break;
                default:
                    // Any other result kind forces immediate writing, because no region is cached
                    // for it.
                    A_1 = true;
                    break;
            }
        }
        if (A_1)
        {
            for (int row = 0; row < A_0.EntryCount; row++)
            {
                CellRow cells = table.GetRows().GetRow(startRow + row);
                for (int column = 0; column < A_0.Level; column++)
                {
                    Cell4 cell = cells.GetCell(startColumn + column);
                    // Cells already marked 1 or 2 are skipped.
                    if (cell.Category == 0)
                        cell.WriteTo(ResolveCell(range, A_0, row, column), A_0, false);
                }
            }
            // The region is removed once every cell has been written from it, so a stale range is
            // not reused.
            if (region != null)
                A_0.RemoveRegion(key);
            return null;
        }
        if (region == null)
            return null;
        return (RecordPointer)region;
    }

    private string ToText(Cell4 A_0)
    {
        StringBuilder sb = new StringBuilder();
        return AppendTo(sb.Append(RecordTableEnumerator.b("", 16)), A_0).ToString();
    }

    /// <summary>
    /// Describes the given cell A_1, not this one, as its sheet name, " -&gt; " and its position. A
    /// new builder is created when none is passed in.
    /// </summary>
    private StringBuilder AppendTo(StringBuilder A_0, Cell4 A_1)
    {
        if (A_0 == null)
            A_0 = new StringBuilder();

        A_0.Append(A_1.Book.GetWorksheet().GetName()).Append(" -> ").Append(A_1.FormatPosition());
        return A_0;
    }

    private IWorkbookNode ResolveCell(RangeBase A_0, ParseContext2 A_1, int A_2, int A_3)
    {
        IWorkbookNode builder = FormulaEvaluator7.EvaluateRange(A_0, A_1, TextAlignment2.Reference, A_2, A_3);

        // Keeps evaluating until the element is reference-aligned. A single-cell range that wraps
        // the node itself ends the loop, which prevents endless repetition.
        while (builder != null && builder.GetAlignment(A_1) != TextAlignment2.Reference)
        {
            builder = builder.Evaluate(A_1);
            if (builder == null)
                return null;
            A_0 = builder.ToRange(A_1, TextAlignment2.Reference);
            if (A_0.IsSingleCell() && A_0.GetNode(0, 0) == builder)
                return builder;
            builder = FormulaEvaluator7.EvaluateRange(A_0, A_1, TextAlignment2.Reference, A_2, A_3);
        }

        return builder;
    }
    internal void Export(bool A_0, IExpressionEvaluator A_1)
    {
        // Cells without a value are skipped silently.
        if (HasCellValue())
        {
            try
            {
                ArrayFormulaBuilder binaryFileWriter = new ArrayFormulaBuilder(Book.Book.GetData());
                object location;
                binaryFileWriter.Write(A_0, A_1);
                binaryFileWriter.SetVisibility(VisibilityKind.Visible);
                location = binaryFileWriter.ReadPage(this);
                ApplyValue(location, 2);
            }
            catch (Exception e)
            {
                // With A_0 true, failures are swallowed. Otherwise they are rethrown with the
                // exception description, the cell position and the sheet name.
                if (!A_0)
                    throw new FormulaException(ErrorCode3.CalculationFailed, ErrorLog.DescribeException(e) + "\n" + FormatPosition() + "\n" + Book.GetWorksheet().GetName());
            }
        }
    }
    internal RecordTable3 OwnerSheet
    {
        get { return Book; }
    }
    public Worksheet2 Workbook
    {
        get { return Book.GetWorksheet(); }
    }
    internal void Deserialize(byte[] A_0, BlockKind3 A_1)
    {
        // The first 20 bytes are a header and the rest is copied out as the formula data. Input
        // shorter than 20 bytes makes the array allocation throw.
        int dataCount = A_0.Length - 20;
        byte[] dataBytes = new byte[dataCount];
        Array.Copy(A_0, 20, dataBytes, 0, dataBytes.Length);
        // When header bytes 12 and 13 are both 255, byte 6 selects a special value read from byte
        // 8. A selector of 0 matches no case and leaves AttachedTag unchanged. Otherwise bytes 6
        // to 13 are read as a double.
        if (A_0[12] == 255 && A_0[13] == 255 && A_0[6] <= 3)
        {
            switch (A_0[6])
            {
                case 1:
                    if (A_0[8] != 0)
                        AttachedTag = AngleUnits.TrueValue;
                    else
                        AttachedTag = AngleUnits.FalseValue;
                    break;
                case 2:
                    AttachedTag = CodeConverter.FormatByteKind(A_0[8]);
                    break;
                case 3:
                    AttachedTag = null;
                    break;
            }
        }
        else
        {
            double number = BitConverter.ToDouble(A_0, 6);
            // A zero number is stored as AngleUnits.ZeroValue rather than as a boxed double.
            if (number == 0d)
                AttachedTag = AngleUnits.ZeroValue;
            else
                AttachedTag = number;
        }
        // The decoded value is wrapped together with the data bytes, replacing whatever
        // AttachedTag held before.
        AttachedTag = new CellBlock3((string)null, dataBytes, AttachedTag);
        // Reads the first three data bytes, so data shorter than three bytes throws here.
        if (dataBytes[0] == 5 && dataBytes[1] == 0 && dataBytes[2] == 1)
        {
            int row = 0;
            int column = 0;
            Book.Book.GetReferenceParser().ParseCellAddress(dataBytes, out row, out column);
            Cell4 anchor = Book.GetCell(row, column);
            // The cell is flagged as an array member only when the parsed anchor exists, holds a
            // value and has a hidden binding.
            if (anchor != null && anchor.HasCellValue() && anchor.Binding != null && anchor.Binding.IsHidden)
                ((CellBlock3)AttachedTag).SetArrayMember(true);
        }
    }
}
