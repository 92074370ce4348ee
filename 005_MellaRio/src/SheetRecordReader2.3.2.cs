/*
 * Reads a sheet's record stream and then settles the sheet-wide state it leaves behind.
 * ReadSheetData takes the bounds from the first record, then loops over 16-bit record types.
 * Records of type 4125 choose the current sink that later records write into, and the loop tracks
 * begin and end records to know when the block closes. FinalizeSheet derives a combined token kind
 * from the counts of cell records and windows, resets formulas, realigns shapes and applies border
 * or style data to columns. It then calls AssignColumnIndices when depth is nonzero. The remaining
 * helpers check embedded data lengths, compare colours and look up formats and entries by index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2
{
    private void FinalizeSheet()
    {
        // When no rows are pending, the page setup is marked loaded and the sheet options are
        // hidden.
        if (!hasPendingRows)
        {
            Context.GetWorksheet().GetPageSetup().SetState(LoadState.Loaded);
            Context.GetWorksheet().GetOptions().SetVisible(false);
        }

        // The kind starts as the active window's kind. It changes only when the cell record count
        // and window layout match one of the patterns below; otherwise it is stored unchanged.
        TokenKind3 kind = Context.GetWindows().GetActive(false).GetTokenKind();
        int windowCount = Context.GetWindows().Count;

        // For example, 3 cell records, a single window of kind Normal and an enabled first view
        // setting give NormalLocked.
        if (Context.GetCellRecords().Count == 3 && windowCount == 1 && kind == TokenKind3.Normal)
        {
            if (Context.ViewSettings.GetAt(0).IsEnabled())
            {
                kind = TokenKind3.NormalLocked;
            }
        }
        else if (Context.GetCellRecords().Count == 4)
        {
            // With 4 records, one frozen Normal window gives NormalFrozen. Two windows where only
            // the second is split, the active kind is Split and the second window is Normal give
            // SplitNormal.
            if (windowCount == 1)
            {
                if (kind == TokenKind3.Normal && Context.GetWindows().GetAt(0).IsFrozen())
                {
                    kind = TokenKind3.NormalFrozen;
                }
            }
            else if (windowCount == 2
                && !Context.GetWindows().GetAt(0).IsSplit()
                && Context.GetWindows().GetAt(1).IsSplit()
                && kind == TokenKind3.Split
                && Context.GetWindows().GetAt(1).GetTokenKind() == TokenKind3.Normal)
            {
                kind = TokenKind3.SplitNormal;
            }
        }
        else if (Context.GetCellRecords().Count == 5
            && windowCount == 2
            && !Context.GetWindows().GetAt(0).IsSplit()
            && Context.GetWindows().GetAt(1).IsSplit()
            && kind == TokenKind3.Split
            && Context.GetWindows().GetAt(1).GetTokenKind() == TokenKind3.Normal
            && Context.GetWindows().GetAt(1).IsFrozen())
        {
            // Five records need the same two-window pattern as SplitNormal, with the second window
            // also frozen.
            kind = TokenKind3.SplitFrozen;
        }

        Context.SetTokenKind(kind);

        foreach (CellRecord4 record in Context.GetCellRecords())
        {
            // Only records that have both a block and a formula get their formula reset.
            if (record.GetBlock() != null && record.GetFormula() != null)
            {
                record.GetFormula().Reset();
            }
        }

        // Shapes are visited only when the drawings collection is non-null and non-empty. Each
        // shape whose alignment is not Start has its host text frame set to Start and is then laid
        // out with Center2.
        if (Context.GetDrawings() != null && Context.GetDrawings().Count != 0)
        {
            foreach (ShapeObject shape in Context.GetShapes())
            {
                if (shape.GetAlignment() != DirectionKind.Start)
                {
                    shape.GetHost().GetTextFrame().SetDirection(DirectionKind.Start);
                    shape.ArrangeLayout(DirectionKind.Center2);
                }
            }
        }

        // The column style pass runs when a root node exists or any bit of currentFlags is set.
        if (RootNode != null || currentFlags != 0)
        {
            // The node starts as RootNode. Each non-null entry of FormatTable at 0 and 1 either
            // ORs its mask into the node or becomes the node. When RootNode is null, entry 1's
            // mask is therefore ORed into entry 0's own style.
            StyleNode node = RootNode;
            if (FormatTable != null)
            {
                if (FormatTable[0] != null)
                {
                    if (node != null)
                    {
                        node.Style.Mask |= ((StyleNode)FormatTable[0]).Style.Mask;
                    }
                    else
                    {
                        node = (StyleNode)FormatTable[0];
                    }
                }
                if (FormatTable[1] != null)
                {
                    if (node != null)
                    {
                        node.Style.Mask |= ((StyleNode)FormatTable[1]).Style.Mask;
                    }
                    else
                    {
                        node = (StyleNode)FormatTable[1];
                    }
                }
            }

            // Only blocks whose Flags is 0 are visited, and their Value is cast to CellRecord4.
            for (int column = 0; column < columnList.Count; column++)
            {
                PayloadBlock block = (PayloadBlock)columnList[column];
                if (block.Flags != 0)
                {
                    continue;
                }

                CellRecord4 record = (CellRecord4)block.Value;
                bool isFullRow = false;
                // A column is skipped when any child row record names this column with a RowIndex
                // of 65535.
                if (ChildRecords != null)
                {
                    for (int index = 0; index < ChildRecords.Count; index++)
                    {
                        RowRecord row = (RowRecord)ChildRecords[index];
                        if (row.ColumnIndex == column && row.RowIndex == 65535)
                        {
                            isFullRow = true;
                            break;
                        }
                    }
                }
                if (isFullRow)
                {
                    continue;
                }

                BrushStyle style = record.GetBrushStyle();
                // A merged node writes its tag into the column's brush style. Without one, the
                // bits of currentFlags map to sides: 1 is Left, 2 is Right, 16 is Top and 32 is
                // Bottom. For example, 18 sets Right and Top. Sides are only ever set, never
                // cleared.
                if (node != null)
                {
                    node.WriteTag(style, -1, ChildRecords);
                }
                else
                {
                    bool isSet = (currentFlags & 1) != 0;
                    if (isSet)
                    {
                        style.SetBorder(BorderSide.Left, isSet);
                    }
                    isSet = (currentFlags & 2) != 0;
                    if (isSet)
                    {
                        style.SetBorder(BorderSide.Right, isSet);
                    }
                    isSet = (currentFlags & 16) != 0;
                    if (isSet)
                    {
                        style.SetBorder(BorderSide.Top, isSet);
                    }
                    isSet = (currentFlags & 32) != 0;
                    if (isSet)
                    {
                        style.SetBorder(BorderSide.Bottom, isSet);
                    }
                }
            }
        }

        // Depth is copied into the context whether or not indices are assigned.
        Context.Depth = depth;
        if (depth != 0)
        {
            AssignColumnIndices();
        }

        // For a blank context name, the settings are applied to their owner. When no cells are
        // pending, they are first reset to the Initial state.
        if (BlankTest.IsBlank(Context.GetName()))
        {
            if (!HasPendingCells)
            {
                ((BaseSettings)Context.GetSettings()).SetState(LoadState.Initial);
            }
            Context.GetSettingsOwner().Apply(Context.GetSettings());
        }
    }

    /// <summary>
    /// Gives blocks consecutive indices in two passes. Blocks with Flags 0 come first, then blocks
    /// with Flags 1 continue the numbering, and blocks with other flags get nothing.
    /// </summary>
    private void AssignColumnIndices()
    {
        int index = 0;
        for (int position = 0; position < columnList.Count; position++)
        {
            PayloadBlock block = (PayloadBlock)columnList[position];
            if (block.Flags != 0)
            {
                continue;
            }
            if (block.Owner != null)
            {
                block.Owner.SetIndex(index);
            }
            // The index advances even when Owner is null, so numbering follows block position
            // rather than owner count.
            index++;
        }

        int recordCount = Context.GetCellRecords().Count;
        for (int position = 0; position < columnList.Count; position++)
        {
            PayloadBlock block = (PayloadBlock)columnList[position];
            if (block.Flags != 1)
            {
                continue;
            }
            if (block.Owner != null)
            {
                block.Owner.SetIndex(index);
            }
            CellRowBuffer rowBuffer = (CellRowBuffer)block.Value;
            // The offset is the block's index minus the cell record count. For example, with 3
            // flag-0 blocks and 3 records, the first flag-1 block gets index 3 and offset 0, and
            // the next gets index 4 and offset 1.
            rowBuffer.SetRowOffset(index - recordCount);
            index++;
        }
    }

    private void ReadSheetData()
    {
        ReadRecord();
        // Byte 0 equal to 1 selects the alternate sinks. The four bounds are signed 16-bit values
        // at offsets 2, 6, 10 and 14.
        bool isAlternate = recordData[0] == 1;
        int left = BitConverter.ToInt16(recordData, 2);
        int top = BitConverter.ToInt16(recordData, 6);
        int right = BitConverter.ToInt16(recordData, 10);
        int bottom = BitConverter.ToInt16(recordData, 14);
        Context.GetWorksheet().SetBounds(left, top, right, bottom);

        // The sink, nesting depth and last colour live only for this loop and carry from one
        // record to the next.
        IRecordSink sink = null;
        int nesting = 0;
        Color color = Color.Empty;
        bool hasColor;
        StyleNode node = null;

        // The loop exits only by returning when nesting falls back to 0, or by an exception.
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            switch (type)
            {
                // Record types 10 and 574 abort the read with an IOException.
                case 10:
                case 574:
                    throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                case 2134:
                    ReadAlignmentOptions(sink);
                    break;
                case 2135:
                    node = ParseRecord(sink, false);
                    if (node.Style != null)
                    {
                        node.WriteItems(sink, sink.GetItems(), entries);
                    }
                    break;
                case 2206:
                    // Embedded data is collected into the sink only at nesting depth 2. At any
                    // other depth the record is skipped by its length.
                    if (nesting == 2)
                    {
                        if (sink.DataBlocks == null)
                        {
                            sink.DataBlocks = new ArrayList();
                        }
                        sink.DataBlocks.Add(ReadEmbeddedData());
                    }
                    else
                    {
                        recordLength = reader.ReadUInt16(buffer);
                        reader.Skip((int)recordLength);
                    }
                    break;
                case 4116:
                    ParseCellRecord(isAlternate);
                    break;
                case 4125:
                    ReadRecord();
                    // The colour is cleared when a new sink is chosen, so a colour read for one
                    // sink is not applied to the next sink's format record.
                    color = Color.Empty;
                    switch (recordData[0])
                    {
                        case 0:
                            sink = isAlternate ? Context.GetPrimaryAltSink() : Context.GetPrimarySink();
                            break;
                        case 1:
                            sink = isAlternate ? Context.GetSecondaryAltSink() : Context.GetSecondarySink();
                            break;
                        case 2:
                            sink = Context.GetTertiarySink();
                            break;
                    }
                    sink.SetLoaded(true);
                    break;
                case 4126:
                    // The colour is kept until the next 4126 or 4125 record and is consumed by a
                    // 4134 record.
                    color = ReadColor(sink, out hasColor);
                    break;
                case 4127:
                    ParseNumericValues(sink);
                    break;
                case 4128:
                    ParseFlagValues(sink);
                    break;
                case 4129:
                    ParseRecordBody(sink);
                    break;
                case 4133:
                    node = new StyleNode(formatTable, Context);
                    ReadCellAttributes(node, true);
                    if (node.CurrentStyle != null)
                    {
                        node.RenderNode(Context, isAlternate);
                    }
                    break;
                case 4134:
                    int formatIndex = ReadRecordIndex();
                    // An index of -1 means no format. Otherwise the format node records the index
                    // and whether an indexed entry exists. It gets the pending colour only when
                    // IsSameColor says it differs from the format's colour.
                    if (formatIndex != -1)
                    {
                        sink.GetFormatNode().SetFormatIndex(formatIndex);
                        IndexedEntry entry = FindEntry(formatIndex);
                        sink.GetFormatNode().SetHasEntry(entry != null);
                        CellFormat9 format = GetFormat(formatIndex);
                        if (!IsSameColor(format, color))
                        {
                            sink.GetFormatNode().GetFont().SetColor(color);
                        }
                    }
                    break;
                case 4147:
                    // A 4147 record raises the nesting, and the matching 4148 record lowers it.
                    nesting++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    ReadEndBlock();
                    nesting--;
                    if (nesting == 0)
                    {
                        return;
                    }
                    break;
                case 4149:
                    ReadBeginRecord();
                    break;
                case 4174:
                    ReadSheetName(sink);
                    break;
                case 4175:
                    ReadMargins((BaseRecord3)Context.GetWorksheet(), !isAlternate);
                    break;
                case 4194:
                    ParseStyleValues(sink);
                    break;
                default:
                    // Unknown types are skipped by their length, which keeps the reader aligned on
                    // the next record type.
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip((int)recordLength);
                    break;
            }
        }
    }

    private byte[] ReadEmbeddedData()
    {
        ReadRecord();
        // The payload length is a 32-bit value at offset 12, and the payload starts after a
        // 16-byte header. For example, a 100-byte record allows a length of up to 84; a negative
        // or larger length throws.
        int length = BitConverter.ToInt32(recordData, 12);
        if (length < 0 || length > recordData.Length - 16)
        {
            throw new IOException("Invalid embedded data length.");
        }
        byte[] data = new byte[length];
        Array.Copy(recordData, 16, data, 0, length);
        return data;
    }

    /// <summary>
    /// A non-empty colour is compared directly with the format's colour. An empty colour counts as
    /// the same when the format has no colour index (-1) or an index above 56. For index 10 with an
    /// empty colour, the result is false, so the caller sets Color.Empty on the font.
    /// </summary>
    internal static bool IsSameColor(CellFormat9 format, Color color)
    {
        if (!color.IsEmpty)
        {
            return format.GetColor().Equals(color);
        }
        if (format.GetColorIndex() == -1)
        {
            return true;
        }
        return format.GetColorIndex() > 56;
    }

    private CellFormat9 GetFormat(int index)
    {
        return formatTable.GetFormatAt(index);
    }

    /// <summary>
    /// A linear search returns the first entry whose Index matches, or null when none does.
    /// </summary>
    private IndexedEntry FindEntry(int index)
    {
        foreach (IndexedEntry entry in Context.GetIndexedEntries())
        {
            if (entry.Index == index)
            {
                return entry;
            }
        }
        return null;
    }
}
