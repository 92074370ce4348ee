/*
 * Reads the record stream of one sheet, where each record begins with a two-byte type, and routes
 * each type to a handler that stores what it finds on the workbook context, its page setup or the
 * sheet context. The handlers share the recordType, recordData and recordLength fields, which the
 * ReadRecord helpers fill from the record parser, so every value must be taken before the next
 * read overwrites them. ParseSheet must be called after construction, since it sets Context and
 * resets the per-sheet flags before its loop starts. Some handlers look ahead at the next type and
 * step the reader back two bytes, so that ParseSheet dispatches that record itself.
 */
#region Using directives

using System;
using System.IO;
using System.Collections;
using System.Text;

#endregion

/// <summary>
/// Reads the records of a chart sheet.
/// </summary>
internal partial class SheetRecordReader2
{
    private BlankTest sheetSettings;
    private WorkbookContext2 Context;
    private RecordParser2 recordStream;
    /// <summary>
    /// Two-byte scratch buffer reused for every type and length read, so a read result must be used
    /// before the next read.
    /// </summary>
    private byte[] buffer;
    private RecordStream2 reader;
    /// <summary>
    /// Type of the record being handled; ReadSheetName and ReadCellRecords overwrite it when they
    /// look ahead.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Payload of the last record read through the parser; it is replaced on each ReadRecord call.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Set from the parser's RecordVersion() or from a length read directly, and used as the
    /// payload length when copying or skipping.
    /// </summary>
    private ushort recordLength;
    private ColorPalette palette;
    private WorkbookContext4 formatTable;
    private SheetContext3 Context2;
    private bool IsSimple;
    private int pendingCount;
    private ArrayList entries;
    private bool hasPendingRows;
    private ArrayList ChildRecords;
    /// <summary>
    /// Starts empty; its Count fixes how many column slots ReadCellRecords creates for each group.
    /// </summary>
    private ArrayList columnList;
    private Hashtable FormatTable;
    private byte currentFlags;
    private int depth;
    private ChartTextNode RootNode;
    private bool HasPendingCells;
    private int ChartLeft;
    private int ChartTop;

    internal SheetRecordReader2(RecordParser2 recordStream, RecordStream2 reader, WorkbookContext4 formatTable, SheetContext3 context)
    {
        this.recordStream = recordStream;
        this.reader = reader;
        this.formatTable = formatTable;
        this.Context2 = context;
        // The palette and sheet settings are fetched once here rather than for each record.
        this.palette = formatTable.GetPalette();
        this.sheetSettings = context.GetSheetSettings();
        this.buffer = new byte[2];
        this.entries = new ArrayList();
        this.columnList = new ArrayList();
    }

    #region Internal functions

    /// <summary>
    /// Dispatches the records of the current sheet until its end record
    /// </summary>
    internal void ParseSheet(WorkbookContext2 context)
    {
        // Per-sheet state is reset before the loop, so state from an earlier sheet cannot leak
        // into this one.
        context.SetColorKind(ColorKind4.Automatic);
        this.HasPendingCells = false;
        this.depth = 0;
        this.Context = context;
        this.Context.SetModified(false);
        this.hasPendingRows = false;
        this.IsSimple = false;
        context.GetRecords().Clear();

        // The loop exits only through the type 10 case or an exception from a reader.
        while (true)
        {
            this.recordType = this.reader.ReadUInt16(this.buffer);

            switch (this.recordType)
            {
                // Final record: it writes, finishes the sheet and returns, which is the only
                // normal exit.
                case 10:
                    this.WriteZeroBytes();
                    this.FinishSheet();
                    return;

                case 20:
                    this.ReadRecord();
                    // An empty or missing payload leaves the earlier header value unchanged; the
                    // footer and the four margin cases guard the same way.
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetHeaderData(this.recordData);
                    break;

                case 21:
                    this.ReadRecord();
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetFooterData(this.recordData);
                    break;

                case 38:
                    this.ReadRecord();
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetLeftMargin(BitConverter.ToDouble(this.recordData, 0));
                    break;

                case 39:
                    this.ReadRecord();
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetRightMargin(BitConverter.ToDouble(this.recordData, 0));
                    break;

                case 40:
                    this.ReadRecord();
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetTopMargin(BitConverter.ToDouble(this.recordData, 0));
                    break;

                case 41:
                    this.ReadRecord();
                    if (this.recordData != null && this.recordData.Length != 0)
                        context.GetPageSetup().SetBottomMargin(BitConverter.ToDouble(this.recordData, 0));
                    break;

                case 51:
                    this.ReadRecord();
                    // First byte selects the print size; any value other than 1, 2 or 3 leaves it
                    // unchanged.
                    switch (this.recordData[0])
                    {
                        case 1:
                            context.SetPrintSize(ChartPrintSize.ScaleToFit);
                            break;
                        case 2:
                            context.SetPrintSize(ChartPrintSize.FullPage);
                            break;
                        case 3:
                            context.SetPrintSize(ChartPrintSize.Custom);
                            break;
                    }
                    break;

                case 160:
                    if (this.Context2.GetSheetKind() != SheetKind.ChartSheet)
                    {
                        // On sheets that are not chart sheets, a fixed six bytes are skipped
                        // instead of reading a length.
                        this.reader.Skip(6);
                        break;
                    }
                    this.ReadRecord();
                    // Zoom percent is the first value times 100 over the second, rounded by adding
                    // 0.5 before truncation: 3 and 4 give 75.5, so 75; 2 and 3 give about 67.17,
                    // so 67.
                    this.Context2.SetZoom((int)(BitConverter.ToUInt16(this.recordData, 0) * 100f / BitConverter.ToUInt16(this.recordData, 2) + 0.5));
                    break;

                case 161:
                    this.ReadRecord();
                    // Only the first setup record with data is stored; the loaded flag makes later
                    // ones ignored.
                    if (this.recordData != null && this.recordData.Length != 0 && !context.GetPageSetup().IsSetupLoaded())
                    {
                        context.GetPageSetup().SetSetupData(this.recordData);
                        context.GetPageSetup().SetSetupLoaded(true);
                    }
                    break;

                case 233:
                    this.ReadArrayBlock(this.reader);
                    break;

                case 236:
                    // The builder reads the records that follow from the same reader before
                    // control returns here.
                    ChartBuilder builder = new ChartBuilder(this.recordStream, this.reader, this.formatTable, this.Context2, this.Context);
                    builder.Build();
                    break;

                case 442:
                    if (this.Context2.GetSheetKind() != SheetKind.ChartSheet)
                    {
                        // Non-chart sheets skip this record by its own length, as the default case
                        // does.
                        this.recordLength = this.reader.ReadUInt16(this.buffer);
                        this.reader.Skip(this.recordLength);
                        break;
                    }
                    this.ReadStringRecord();
                    break;

                case 574:
                    if (this.Context2.GetSheetKind() != SheetKind.ChartSheet)
                    {
                        this.recordLength = this.reader.ReadUInt16(this.buffer);
                        this.reader.Skip(this.recordLength);
                        break;
                    }
                    this.ReadRecord();
                    // If either bit of mask 6 in the third payload byte is set, this sheet is
                    // marked as the active sheet.
                    if ((this.recordData[2] & 6) != 0)
                        this.formatTable.SetActiveSheet(this.Context2.GetSheetIndex());
                    break;

                case 2057:
                    this.WriteEightBytes();
                    break;

                case 2129:
                    this.ReadRowRecords();
                    break;

                case 2136:
                    this.ReadSheetName();
                    break;

                case 2138:
                    this.ReadDataRecords();
                    break;

                case 2146:
                    this.ReadDimensions();
                    break;

                case 2150:
                    this.recordStream.ParseCells(this.reader, context.GetPageSetup());
                    break;

                case 2154:
                    // With no node supplied, ParseRecord returns its own node, which is rendered
                    // only when it holds a style.
                    ChartTextNode node = this.ParseRecord(null, false);
                    if (node.CurrentStyle() != null)
                        node.RenderList(context, this.columnList, null);
                    break;

                case 2204:
                case 2206:
                    this.ReadRecord();
                    // Rebuilds the whole record as 2-byte type, 2-byte length, then payload; a
                    // 10-byte payload gives a 14-byte array.
                    byte[] rawRecord = new byte[this.recordLength + 4];
                    Array.Copy(BitConverter.GetBytes(this.recordType), 0, rawRecord, 0, 2);
                    Array.Copy(BitConverter.GetBytes(this.recordLength), 0, rawRecord, 2, 2);
                    Array.Copy(this.recordData, 0, rawRecord, 4, this.recordLength);
                    this.Context.GetRawRecords().Add(rawRecord);
                    break;

                case 2215:
                    this.ReadBinaryBlob(this.reader);
                    break;

                case 4098:
                    this.ReadChartBounds();
                    break;

                case 4099:
                    CellRecord4 records = new CellRecord4(this.formatTable, context.GetSeriesList(), context.GetSeriesList().Count);
                    this.ParseRecords(records);
                    break;

                case 4132:
                    this.ReadFormatRecords();
                    break;

                case 4133:
                    ChartTextNode textNode = new ChartTextNode(this.formatTable, this.Context);
                    this.ParseRecord(textNode, true);
                    if (textNode.CurrentStyle() != null)
                    {
                        // Style kind 1 is copied into the title and kind 4 is rendered with
                        // ChildRecords; other kinds are dropped.
                        byte kind = textNode.Style().Kind;
                        if (kind == 1)
                            textNode.CopyTo(this.Context.GetTitle());
                        else if (kind == 4)
                            textNode.RenderList(context, this.columnList, this.ChildRecords);
                    }
                    break;

                case 4147:
                    this.WriteTwoBytes();
                    break;

                case 4148:
                    this.ReadEndRecord();
                    break;

                case 4161:
                    this.ReadAxisParent();
                    break;

                case 4164:
                    // Both reads run for this one type, properties first.
                    this.ReadSheetProperties();
                    this.ReadProtectionState();
                    break;

                case 4166:
                    this.ReadHeaderFlag();
                    break;

                case 4192:
                    this.AddHeaderRecord(this.Context.GetRecords());
                    break;

                case 4195:
                    this.ReadSheetRecords();
                    break;

                case 4196:
                    this.ReadWindowState();
                    break;

                case 4197:
                    this.ReadCellRecords();
                    break;

                default:
                    this.recordLength = this.reader.ReadUInt16(this.buffer);
                    this.reader.Skip(this.recordLength);
                    break;
            }
        }
    }

    private void ReadRecord()
    {
        // Loads the next payload through the parser and copies its payload and RecordVersion into
        // the shared fields.
        this.recordStream.ReadPayload(this.reader);
        this.recordData = this.recordStream.Payload();
        this.recordLength = this.recordStream.RecordVersion();
    }

    private void ReadRecordAt(int length)
    {
        // Same as ReadRecord, except the parser is given an explicit length.
        this.recordStream.ReadPayload(this.reader, length);
        this.recordData = this.recordStream.Payload();
        this.recordLength = this.recordStream.RecordVersion();
    }

    private void ReadContinuedRecord()
    {
        // Variant for payloads that span continuation records.
        this.recordStream.ReadContinuedPayload(this.reader);
        this.recordData = this.recordStream.Payload();
        this.recordLength = this.recordStream.RecordVersion();
    }

    private void ReadDimensions()
    {
        this.ReadRecord();
        // At least 20 bytes are needed so the Int32 at offsets 16 to 19 exists; shorter payloads
        // are ignored.
        if (this.recordData == null || this.recordData.Length < 20)
            return;
        int colorIndex = BitConverter.ToInt32(this.recordData, 16);
        // Values above 65 are ignored.
        if (colorIndex <= 65)
            this.Context2.SetTabColorIndex(colorIndex);
    }

    private void ReadBinaryBlob(RecordStream2 stream)
    {
        this.ReadRecord();
        BinaryPayload payload = this.Context.GetBinaryPayload();
        // A fresh array of recordLength bytes replaces any data held from an earlier record.
        payload.Data = new byte[this.recordLength];
        Array.Copy(this.recordData, 0, payload.Data, 0, this.recordLength);
    }

    private void ReadArrayBlock(RecordStream2 stream)
    {
        ArrayList blocks = new ArrayList();
        // Steps back over the type just read, so the continued payload starts with its own type;
        // continuation chunks are then checked at offset 0.
        stream.Skip(-2);
        this.ReadContinuedRecord();
        blocks.Add(this.recordData);
        // The first chunk counts all but its first 12 bytes, and offset 8 holds the total expected
        // size. Example: a total of 100 with a 60-byte first chunk leaves 52 remaining.
        int firstLength = this.recordData.Length - 12;
        int remaining = BitConverter.ToInt32(this.recordData, 8);
        remaining -= firstLength;

        while (remaining > 0)
        {
            this.ReadContinuedRecord();
            int id = BitConverter.ToInt16(this.recordData, 0);
            // A continuation must carry type 233 or 60, otherwise an IOException stops parsing.
            if (id != 233 && id != 60)
                throw new IOException();
            blocks.Add(this.recordData);
            // Each later chunk counts all but 4 bytes, so a 56-byte chunk reduces 52 to 0 and ends
            // the loop.
            remaining -= this.recordData.Length - 4;
        }

        // All chunks, headers included, are handed over in read order.
        this.Context2.SetBackgroundImage(blocks);
    }

    private void ReadStringRecord()
    {
        this.ReadRecord();
        // A zero flag byte at offset 2 selects the helper decoder; otherwise the text from offset
        // 3 is decoded as UTF-16.
        if (this.recordData[2] == 0)
        {
            this.Context2.SetCodeName(StringCodec.ReadUtf16Chars(this.recordData, 3, this.recordData.Length - 3));
            return;
        }
        this.Context2.SetCodeName(Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3));
    }

    private void ReadSheetName()
    {
        this.ReadRecord();
        // The name is UTF-16 text from offset 8 to the end of the payload.
        string name = Encoding.Unicode.GetString(this.recordData, 8, this.recordData.Length - 8);
        if (name != null && name.Length > 0)
        {
            name = name.Trim();
            // A leading bracketed part is stripped: "[Book1]Sheet1" becomes "Sheet1" and "[abc]"
            // becomes null; without a closing bracket the name is kept whole.
            if (name.Length > 0 && name[0] == '[')
            {
                int index = name.IndexOf(']');
                if (index != -1)
                {
                    if (name.Length <= index + 1)
                        name = null;
                    else
                        name = name.Substring(index + 1);
                }
            }
        }

        // A null or empty result leaves the current sheet name unchanged.
        if (name != null && name.Length > 0)
            this.Context.SetSheetName(name);

        // Looks ahead one type; anything other than 2137 is rewound so ParseSheet dispatches it.
        this.recordType = this.reader.ReadUInt16(this.buffer);
        if (this.recordType != 2137)
        {
            this.reader.Skip(-2);
            return;
        }
        this.ReadRecord();
        // The fifth payload byte, when nonzero, sets the external flag.
        this.Context.SetExternalFlag(this.recordData[4] != 0);
    }

    private void ReadCellRecords()
    {
        this.ReadRecord();
        // The first byte of the group record gives the kind used when this group is grouped and
        // sorted.
        byte kind = this.recordData[0];
        ushort row = 0;
        ushort column = 0;
        double number = 0d;
        string text = null;
        // One slot per entry in columnList; values whose column is at or beyond that count are
        // dropped.
        ArrayList[] columns = new ArrayList[this.columnList.Count];

        while (true)
        {
            this.recordType = this.reader.ReadUInt16(this.buffer);

            switch (this.recordType)
            {
                case 513:
                    this.ReadRecord();
                    row = BitConverter.ToUInt16(this.recordData, 0);
                    column = BitConverter.ToUInt16(this.recordData, 2);
                    if (column >= columns.Length)
                        break;
                    if (columns[column] == null)
                        columns[column] = new ArrayList();
                    // Each value stores its row, a numeric flag, an error flag and the value; type
                    // 513 stores an empty string.
                    columns[column].Add(new TaggedValue(row, false, false, ""));
                    break;

                case 515:
                    number = this.ReadDoubleValue(out row, out column);
                    if (column >= columns.Length)
                        break;
                    if (columns[column] == null)
                        columns[column] = new ArrayList();
                    // Only the 515 case marks its value as numeric.
                    columns[column].Add(new TaggedValue(row, true, false, number));
                    break;

                case 516:
                    text = this.ReadUnicodeString(out row, out column);
                    if (column >= columns.Length)
                        break;
                    if (columns[column] == null)
                        columns[column] = new ArrayList();
                    columns[column].Add(new TaggedValue(row, false, false, text));
                    break;

                case 517:
                    text = this.ReadErrorText(out row, out column);
                    if (column >= columns.Length)
                        break;
                    if (columns[column] == null)
                        columns[column] = new ArrayList();
                    // Only the 517 case marks its value as an error.
                    columns[column].Add(new TaggedValue(row, false, true, text));
                    break;

                case 4197:
                    // A new group record flushes the current group, then starts a fresh set of
                    // slots with the new kind.
                    this.GroupAndSortRecords(columns, kind);
                    this.ReadRecord();
                    kind = this.recordData[0];
                    columns = new ArrayList[this.columnList.Count];
                    break;

                case 10:
                case 442:
                case 2128:
                    // These types end the cells: the group is flushed and the type rewound, so
                    // ParseSheet handles it, and type 10 then finishes the sheet.
                    this.GroupAndSortRecords(columns, kind);
                    this.reader.Skip(-2);
                    return;

                default:
                    // Any other record inside the group is skipped by its length.
                    this.recordLength = this.reader.ReadUInt16(this.buffer);
                    this.reader.Skip(this.recordLength);
                    break;
            }
        }
    }

    #endregion
}
