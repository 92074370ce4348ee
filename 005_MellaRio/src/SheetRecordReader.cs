/*
 * Reads a chart substream record by record and moves each recognised record's payload into a
 * workbook context, a sheet context and a sheet builder. ParseRecords is the driver. It reads a
 * 16-bit record type and dispatches on it, either handling the record inline or through a private
 * helper. It skips any record it does not recognise by reading its 16-bit length and advancing
 * past the body. The three Load helpers share recordType, recordData and recordLength as scratch
 * state, so every handler reads those fields right after its own Load call. Some helpers peek at
 * the next type and step back two bytes, which leaves that record for the loop that called them.
 * The loop returns only on record type 10.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using StringTable = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class SheetRecordReader
{
    private AttributeRules attributeRules;
    private WorkbookContext2 workbook;
    private ChunkReader chunkReader;
    /// <summary>
    /// Two-byte scratch buffer reused by every recordStream.bbkt call that reads a record type or
    /// length.
    /// </summary>
    private byte[] recordBuffer;
    private RecordStream2 recordStream;
    private ushort recordType;
    /// <summary>
    /// Body of the most recently loaded record, replaced by each LoadChunk, LoadChunkAt or
    /// LoadChunkBlock call.
    /// </summary>
    private byte[] recordData;
    private ushort recordLength;
    private ColorPalette formatTable;
    private SheetContext3 styleTable;
    private WorkbookContext builder;
    private bool headerFlag;
    private int columnIndex;
    private ArrayList entries;
    private bool blockFlag;
    private ArrayList extraEntries;
    private ArrayList sheetList;
    private Hashtable lookup;
    private byte currentKind;
    private int recordCount;
    private BinaryRecord currentDrawing;
    private bool inProgress;
    private int pageWidth;
    private int pageHeight;

    /// <summary>
    /// Keeps the collaborators and takes the palette and rules from the two contexts, so both
    /// contexts must already be set up when this is constructed.
    /// </summary>
    internal SheetRecordReader(ChunkReader A_0, RecordStream2 A_1, SheetContext3 A_2, WorkbookContext A_3)
    {
        chunkReader = A_0;
        recordStream = A_1;
        styleTable = A_2;
        builder = A_3;
        formatTable = A_2.tcm();
        attributeRules = A_3.loj();
        recordBuffer = new byte[2];
        entries = new ArrayList();
        sheetList = new ArrayList();
    }

    /// <summary>
    /// Binds the reader to A_0 and resets per-run state before looping, so a reused instance starts
    /// clean. Each pass consumes one record. Type 10 flushes pending output and ends the run.
    /// </summary>
    internal void ParseRecords(WorkbookContext2 A_0)
    {
        A_0.roj(DataMode.Chart);
        inProgress = false;
        recordCount = 0;
        workbook = A_0;
        workbook.roj(false);
        blockFlag = false;
        headerFlag = false;
        // Emptied before parsing because type 4192 records append to this collection during the
        // run.
        A_0.rqz().Clear();
        while (true)
        {
            recordType = recordStream.bbkt(recordBuffer);
            switch (recordType)
            {
                case 10:
                    WriteRecordEnd();
                    WriteSheetRecords();
                    return;
                case 20:
                    LoadChunk();
                    // Empty or null bodies are ignored rather than passed on, and the same guard
                    // protects the double reads in cases 38 to 41.
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgc(recordData);
                    }
                    break;
                case 21:
                    LoadChunk();
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgf(recordData);
                    }
                    break;
                case 38:
                    LoadChunk();
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgc(BitConverter.ToDouble(recordData, 0));
                    }
                    break;
                case 39:
                    LoadChunk();
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgn(BitConverter.ToDouble(recordData, 0));
                    }
                    break;
                case 40:
                    LoadChunk();
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgh(BitConverter.ToDouble(recordData, 0));
                    }
                    break;
                case 41:
                    LoadChunk();
                    if (recordData != null && recordData.Length != 0)
                    {
                        A_0.rrc().wgr(BitConverter.ToDouble(recordData, 0));
                    }
                    break;
                case 51:
                    LoadChunk();
                    // Only the byte values 1, 2 and 3 select a stage; any other value leaves the
                    // current stage unchanged.
                    switch (recordData[0])
                    {
                        case 1:
                            A_0.roj(ParserStage.ScreenSize);
                            break;
                        case 2:
                            A_0.roj(ParserStage.FitToPage);
                            break;
                        case 3:
                            A_0.roj(ParserStage.Custom);
                            break;
                    }
                    break;
                case 160:
                    // Outside chart sheets the body is skipped with a fixed step of 6, which
                    // covers the 2-byte length plus a 4-byte body.
                    if (builder.lnr() != SheetKind.ChartSheet)
                    {
                        recordStream.bbkr(6);
                        break;
                    }
                    LoadChunk();
                    // Turns two 16-bit values into a rounded percentage. For example, 3 and 4 give
                    // 75 + 0.5 = 75.5, which truncates to 75; 1 and 3 give 33.83, which truncates
                    // to 33.
                    builder.lnf((int)(BitConverter.ToUInt16(recordData, 0) * 100f / BitConverter.ToUInt16(recordData, 2) + 0.5));
                    break;
                case 161:
                    LoadChunk();
                    // Applied only once per context: the wgd check blocks later records after
                    // wge(true) marks the first one as taken.
                    if (recordData != null && recordData.Length != 0 && !A_0.rrc().wgd())
                    {
                        A_0.rrc().wgj(recordData);
                        A_0.rrc().wge(true);
                    }
                    break;
                case 233:
                    ReadRecordList(recordStream);
                    break;
                case 236:
                    // A nested reader parses the inner block with the same stream and contexts, so
                    // the stream position it leaves is where this loop resumes.
                    ChartReader chartReader = new ChartReader(chunkReader, recordStream, styleTable, builder, workbook);
                    chartReader.ParseRecords();
                    break;
                case 442:
                    if (builder.lnr() != SheetKind.ChartSheet)
                    {
                        recordLength = recordStream.bbkt(recordBuffer);
                        recordStream.bbkr(recordLength);
                        break;
                    }
                    ReadStringRecord();
                    break;
                case 574:
                    if (builder.lnr() != SheetKind.ChartSheet)
                    {
                        recordLength = recordStream.bbkt(recordBuffer);
                        recordStream.bbkr(recordLength);
                        break;
                    }
                    LoadChunk();
                    // Tests bits 1 and 2 of the third body byte; either set triggers the style
                    // update.
                    if ((recordData[2] & 6) != 0)
                    {
                        styleTable.tbm(builder.lov());
                    }
                    break;
                case 2057:
                    WriteRecordHeader();
                    break;
                case 2129:
                    ProcessRecordSequence();
                    break;
                case 2136:
                    ReadSheetName();
                    break;
                case 2138:
                    ReadRecordBlock();
                    break;
                case 2146:
                    ApplyDimensions();
                    break;
                case 2150:
                    chunkReader.aheb(recordStream, A_0.rrc());
                    break;
                case 2154:
                    // Parsed without a target object, and used only if the parse produced a
                    // result.
                    BinaryRecord record = ParseRecord(null, false);
                    if (record.adyn() != null)
                    {
                        record.adyn(A_0, sheetList, null);
                    }
                    break;
                case 2204:
                case 2206:
                    LoadChunk();
                    // Rebuilds the full record as a 4-byte header plus body. For type 2204 with
                    // length 10, that is a 14-byte array: type at offset 0, length at offset 2,
                    // and the body from offset 4.
                    byte[] raw = new byte[recordLength + 4];
                    Array.Copy(BitConverter.GetBytes(recordType), 0, raw, 0, 2);
                    Array.Copy(BitConverter.GetBytes(recordLength), 0, raw, 2, 2);
                    Array.Copy(recordData, 0, raw, 4, recordLength);
                    workbook.rod().Add(raw);
                    break;
                case 2215:
                    ReadObjectData(recordStream);
                    break;
                case 4098:
                    agon();
                    break;
                case 4099:
                    RangeCell cell = new RangeCell(styleTable, A_0.rpe(), A_0.rpe().Count);
                    ReadRecords(cell);
                    break;
                case 4132:
                    agoh();
                    break;
                case 4133:
                    BinaryRecord text = new BinaryRecord(styleTable, workbook);
                    ParseRecord(text, true);
                    if (text.adyn() != null)
                    {
                        // Only kinds 1 and 4 are applied, each with a different argument set; any
                        // other kind is parsed and then discarded.
                        byte kind = text.adyq().hcu;
                        if (kind == 1)
                        {
                            text.adyn(workbook.rpf());
                        }
                        else if (kind == 4)
                        {
                            text.adyn(A_0, sheetList, extraEntries);
                        }
                    }
                    break;
                case 4147:
                    WriteRecordTrailer();
                    break;
                case 4148:
                    WriteRecordFooter();
                    break;
                case 4161:
                    ReadRecordBody();
                    break;
                case 4164:
                    LinkEntries();
                    agol();
                    break;
                case 4166:
                    agok();
                    break;
                case 4192:
                    AppendRecord(workbook.rqz());
                    break;
                case 4195:
                    ReadSheetRecords();
                    break;
                case 4196:
                    agom();
                    break;
                case 4197:
                    ReadCellRecords();
                    break;
                default:
                    // Unrecognised record: reads its 16-bit length and skips the body so the next
                    // pass lands on the next type.
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the record at the current stream position and copies the reader's body and length into
    /// the shared fields.
    /// </summary>
    private void LoadChunk()
    {
        chunkReader.ahef(recordStream);
        recordData = chunkReader.ahgj();
        recordLength = chunkReader.ahgi();
    }

    /// <summary>
    /// Same as LoadChunk but passes an explicit int argument to the chunk reader.
    /// </summary>
    private void LoadChunkAt(int A_0)
    {
        chunkReader.aheb(recordStream, A_0);
        recordData = chunkReader.ahgj();
        recordLength = chunkReader.ahgi();
    }

    /// <summary>
    /// Block variant used by ReadRecordList, whose bodies carry a 16-bit type at offset 0 and are
    /// counted with a 4-byte header.
    /// </summary>
    private void LoadChunkBlock()
    {
        chunkReader.ahgg(recordStream);
        recordData = chunkReader.ahgj();
        recordLength = chunkReader.ahgi();
    }

    private void ApplyDimensions()
    {
        LoadChunk();
        // Reads a 32-bit value at offset 16 and passes it to the builder only when it is 65 or
        // less; larger values are ignored.
        int num = BitConverter.ToInt32(recordData, 16);
        if (num > 65)
        {
            return;
        }
        builder.lnt(BitConverter.ToInt32(recordData, 16));
    }

    private void ReadObjectData(RecordStream2 A_0)
    {
        LoadChunk();
        AnchorPoint anchorPoint = workbook.rph();
        // Copies the body so the anchor keeps its own buffer rather than a reference to the shared
        // recordData.
        anchorPoint.abao = new byte[(int)recordLength];
        Array.Copy(recordData, 0, anchorPoint.abao, 0, (int)recordLength);
    }

    private void ReadRecordList(RecordStream2 A_0)
    {
        ArrayList arrayList = new ArrayList();
        // Steps back over the type just read so the block load sees the record from its start.
        A_0.bbkr(-2);
        LoadChunkBlock();
        arrayList.Add(recordData);
        // The 32-bit value at offset 8 is the total size expected. What the first block carried
        // (its length minus 12) is subtracted from it, and continuation blocks are read until the
        // remainder reaches zero. For example, a 112-byte first block with a total of 300 leaves
        // 200, and a following 204-byte block brings it to 0.
        int num3 = recordData.Length - 12;
        int num2 = BitConverter.ToInt32(recordData, 8);
        num2 -= num3;
        while (num2 > 0)
        {
            LoadChunkBlock();
            int type = BitConverter.ToInt16(recordData, 0);
            // Only types 233 and 60 may continue the list; any other type stops parsing with an
            // IOException.
            if (type != 233 && type != 60)
            {
                throw new IOException(StringTable.b("", 0));
            }
            arrayList.Add(recordData);
            // Each continuation adds its length minus the 4 header bytes.
            num2 -= recordData.Length - 4;
        }
        builder.lni(arrayList);
    }

    private void ReadStringRecord()
    {
        LoadChunk();
        // A zero flag byte at offset 2 sends the text from offset 3 to TextDecoder; any other
        // value decodes it as UTF-16.
        if (recordData[2] == 0)
        {
            string s = TextDecoder.alfu(recordData, 3, recordData.Length - 3);
            builder.lni(s);
            return;
        }
        builder.lni(Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3));
    }

    private void ReadSheetName()
    {
        LoadChunk();
        // The name is UTF-16 text starting at offset 8.
        string text = Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);
        if (text != null && text.Length > 0)
        {
            text = text.Trim();
            // Strips a leading bracketed prefix: "[Book1]Sheet1" becomes "Sheet1", while "[x]"
            // becomes null and is not stored. Without a closing bracket the text is kept as is.
            if (text[0] == '[')
            {
                int num = text.IndexOf(']');
                if (num != -1)
                {
                    if (text.Length > num + 1)
                    {
                        text = text.Substring(num + 1);
                    }
                    else
                    {
                        text = null;
                    }
                }
            }
        }
        if (text != null && text.Length > 0)
        {
            workbook.rny(text);
        }
        // Peeks at the following record. Only type 2137 is consumed, setting the flag from byte 4;
        // anything else is rewound two bytes for the main loop.
        recordType = recordStream.bbkt(recordBuffer);
        if (recordType != 2137)
        {
            recordStream.bbkr(-2);
            return;
        }
        LoadChunk();
        workbook.rnz(recordData[4] != 0);
    }

    private void ReadCellRecords()
    {
        LoadChunk();
        // The first body byte is the kind applied to the whole group collected below.
        byte kind = recordData[0];
        ushort pointIndex = 0;
        ushort seriesIndex = 0;
        double value = 0d;
        string text = null;
        // One list per series, sized by sheetList.Count. Records whose series index falls outside
        // this array are dropped; with 3 entries, index 5 is discarded.
        ArrayList[] array = new ArrayList[sheetList.Count];
        while (true)
        {
            recordType = recordStream.bbkt(recordBuffer);
            switch (recordType)
            {
                // These types end the cell group: the collected lists are flushed and the type is
                // rewound so ParseRecords handles it, and type 10 there ends the whole run.
                case 10:
                case 442:
                case 2128:
                    CollectCellRecords(array, kind);
                    recordStream.bbkr(-2);
                    return;
                case 513:
                    LoadChunk();
                    pointIndex = BitConverter.ToUInt16(recordData, 0);
                    seriesIndex = BitConverter.ToUInt16(recordData, 2);
                    if (seriesIndex >= array.Length)
                    {
                        break;
                    }
                    if (array[seriesIndex] == null)
                    {
                        array[seriesIndex] = new ArrayList();
                    }
                    // Type 513 stores an empty string with both flags false.
                    array[seriesIndex].Add(new CellValue7(pointIndex, false, false, ""));
                    break;
                case 515:
                    value = ReadDoubleCell(out pointIndex, out seriesIndex);
                    if (seriesIndex >= array.Length)
                    {
                        break;
                    }
                    if (array[seriesIndex] == null)
                    {
                        array[seriesIndex] = new ArrayList();
                    }
                    // Type 515 is the only case that sets the second constructor flag, with the
                    // double value.
                    array[seriesIndex].Add(new CellValue7(pointIndex, true, false, value));
                    break;
                case 516:
                    text = ReadUnicodeText(out pointIndex, out seriesIndex);
                    if (seriesIndex >= array.Length)
                    {
                        break;
                    }
                    if (array[seriesIndex] == null)
                    {
                        array[seriesIndex] = new ArrayList();
                    }
                    array[seriesIndex].Add(new CellValue7(pointIndex, false, false, text));
                    break;
                case 517:
                    text = ReadTextCell(out pointIndex, out seriesIndex);
                    if (seriesIndex >= array.Length)
                    {
                        break;
                    }
                    if (array[seriesIndex] == null)
                    {
                        array[seriesIndex] = new ArrayList();
                    }
                    // Type 517 sets the third flag instead, separating it from the plain text of
                    // type 516.
                    array[seriesIndex].Add(new CellValue7(pointIndex, false, true, text));
                    break;
                // A new group header flushes the current lists, reads the new kind and starts a
                // fresh array, so earlier cells never mix with the next group.
                case 4197:
                    CollectCellRecords(array, kind);
                    LoadChunk();
                    kind = recordData[0];
                    array = new ArrayList[sheetList.Count];
                    break;
                default:
                    // Other records inside the group are skipped by length without ending the
                    // group.
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr(recordLength);
                    break;
            }
        }
    }
}
