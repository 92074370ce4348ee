/*
 * Reads one sheet's record stream and dispatches on each record type. Each pass of the loop reads
 * a 16-bit type from the cursor. The record's payload is then either loaded through the block
 * reader into recordData and recordLength and handed to the sheet renderer, its chart metrics, the
 * row collection or the worksheet record, or it is skipped by reading its 16-bit length and
 * seeking past it. The helpers share recordType, recordData and recordLength, so each value must
 * be used before the next read overwrites it. ReadSheetName and ReadFormats read the type that
 * follows them and seek back two bytes when they don't consume it, so the main loop sees it next.
 */
using System;
using System.Text;

internal partial class RecordParser2
{
  private ColorGroup sheetInfo;
  private SheetRenderer2 context;
  private BlockReader blockReader;
  /// <summary>
  /// Two-byte scratch buffer, allocated once and passed to every ReadUInt16 call.
  /// </summary>
  private byte[] headerBuffer;
  private RecordCursor reader;
  /// <summary>
  /// Current record's type, payload and length; ReadRecord, ReadRecordAt and ReadNextRecord
  /// overwrite all three together.
  /// </summary>
  private ushort recordType;
  private byte[] recordData;
  private ushort recordLength;
  private ColorPalette2 palette;
  private RowCollection cellContext;
  private WorksheetRecord formulaContext;
  private bool isEndOfStream;
  private int recordCount;
  private System.Collections.ArrayList rangeRefs;
  private bool headerRead;
  private System.Collections.ArrayList cellList;
  /// <summary>
  /// Its Count sizes the per-index lists in ReadFormats; it is also passed to AttachTo for shapes
  /// and objects.
  /// </summary>
  private System.Collections.ArrayList blockDescriptors;
  private System.Collections.Hashtable lookupTable;
  private byte formatKind;
  private int depth;
  private CellRecord cellContext2;
  private bool compressed;
  private int horizontalScale;
  private int bufferOffset;

  /// <summary>
  /// Takes the palette and formulas from the row collection and worksheet record once, at
  /// construction, rather than on each record.
  /// </summary>
  internal RecordParser2(BlockReader blockReader, RecordCursor reader, RowCollection cellContext, WorksheetRecord formulaContext)
  {
    this.blockReader = blockReader;
    this.reader = reader;
    this.cellContext = cellContext;
    this.formulaContext = formulaContext;
    this.palette = cellContext.GetPalette();
    this.sheetInfo = formulaContext.GetFormulas();
    this.headerBuffer = new byte[2];
    this.rangeRefs = new System.Collections.ArrayList();
    this.blockDescriptors = new System.Collections.ArrayList();
  }

  /// <summary>
  /// Resets the per-sheet flags, then consumes records until type 10 is found; that case is the
  /// loop's only return.
  /// </summary>
  internal void ReadSheetRecords(SheetRenderer2 sheet)
  {
    sheet.SetBofType(BofType.Worksheet);
    this.compressed = false;
    this.depth = 0;
    this.context = sheet;
    this.context.SetGridVisible(false);
    this.headerRead = false;
    this.isEndOfStream = false;
    sheet.VisitedList().Clear();
    while (true)
    {
      // Reading the type advances the cursor by two bytes. A case that calls no reading helper
      // must consume the length and payload itself, as the default case does.
      this.recordType = this.reader.ReadUInt16(this.headerBuffer);
      ushort num1 = this.recordType;
      switch (num1)
      {
        case 10:
          this.WriteBeginRecord();
          this.WriteBlocks();
          return;
        case 20:
          this.ReadRecord();
          // A null or empty payload is ignored, so any value set earlier stays.
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetHeaderData(this.recordData);
          break;
        case 21:
          this.ReadRecord();
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetFooterData(this.recordData);
          break;
        case 38:
          this.ReadRecord();
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetLeftMargin(BitConverter.ToDouble(this.recordData, 0));
          break;
        case 39:
          this.ReadRecord();
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetRightMargin(BitConverter.ToDouble(this.recordData, 0));
          break;
        case 40:
          this.ReadRecord();
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetTopMargin(BitConverter.ToDouble(this.recordData, 0));
          break;
        case 41:
          this.ReadRecord();
          if (this.recordData != null && this.recordData.Length != 0)
            sheet.ChartMetricsValue().SetBottomMargin(BitConverter.ToDouble(this.recordData, 0));
          break;
        case 51:
          this.ReadRecord();
          // Only payload values 1, 2 and 3 set print options; any other value leaves the earlier
          // setting.
          switch (this.recordData[0])
          {
            case 1:
              sheet.SetPrintOptions(ModeKind2.FullPage);
              break;
            case 2:
              sheet.SetPrintOptions(ModeKind2.FitToPage);
              break;
            case 3:
              sheet.SetPrintOptions(ModeKind2.Custom);
              break;
          }
          break;
        case 160:
          if (this.formulaContext.GetVisibility() != ReadState.Full)
          {
            // Outside Full visibility, six bytes are skipped without reading a length field.
            this.reader.Seek(6);
          }
          else
          {
            this.ReadRecord();
            // The first ushort is scaled against the second and rounded to a whole percent: 2 and
            // 3 give 66.67 + 0.5, which truncates to 67.
            this.formulaContext.SetMarginValue((int) ((float) BitConverter.ToUInt16(this.recordData, 0) * 100f / (float) BitConverter.ToUInt16(this.recordData, 2) + 0.5));
          }
          break;
        case 161:
          this.ReadRecord();
          // Only the first setup payload is kept; the loaded flag makes later ones ignored.
          if (this.recordData != null && this.recordData.Length != 0 && !sheet.ChartMetricsValue().IsSetupLoaded())
          {
            sheet.ChartMetricsValue().SetSetupData(this.recordData);
            sheet.ChartMetricsValue().SetSetupLoaded(true);
          }
          break;
        case 233:
          this.ReadSstRecords(this.reader);
          break;
        case 236:
          // The nested reader shares the same cursor and block reader, so reading continues from
          // wherever it stops.
          SheetRecordReader sheetRecordReader = new SheetRecordReader(this.blockReader, this.reader, this.cellContext, this.formulaContext, this.context);
          sheetRecordReader.ReadRecords();
          break;
        case 442:
          if (this.formulaContext.GetVisibility() != ReadState.Full)
          {
            this.recordLength = this.reader.ReadUInt16(this.headerBuffer);
            this.reader.Seek((int) this.recordLength);
          }
          else
            this.ReadStringRecord();
          break;
        case 574:
          if (this.formulaContext.GetVisibility() != ReadState.Full)
          {
            this.recordLength = this.reader.ReadUInt16(this.headerBuffer);
            this.reader.Seek((int) this.recordLength);
          }
          else
          {
            this.ReadRecord();
            // Mask 6 tests bits 1 and 2 of the third payload byte.
            if (((int) this.recordData[2] & 6) != 0)
              this.cellContext.SetCapacity(this.formulaContext.GetItemCount());
          }
          break;
        case 2057:
          this.WriteEndRecord();
          break;
        case 2129:
          this.ReadPrimaryRecords();
          break;
        case 2136:
          this.ReadSheetName();
          break;
        case 2138:
          this.ReadBlockRecords();
          break;
        case 2146:
          this.ReadWindowInfo();
          break;
        case 2150:
          this.blockReader.ReadBlockInto(this.reader, sheet.ChartMetricsValue());
          break;
        case 2154:
          CellRecord shape = this.ReadCell((ShapeProperties) null, false);
          if (shape.GetData() != null)
            shape.AttachTo(sheet, this.blockDescriptors, (System.Collections.ArrayList) null);
          break;
        case 2204:
        case 2206:
          this.ReadRecord();
          // Rebuilds the full record as a 2-byte type, a 2-byte length and the payload. A length
          // of 10 gives a 14-byte array.
          byte[] destinationArray = new byte[(int) this.recordLength + 4];
          Array.Copy((Array) BitConverter.GetBytes(this.recordType), 0, (Array) destinationArray, 0, 2);
          Array.Copy((Array) BitConverter.GetBytes(this.recordLength), 0, (Array) destinationArray, 2, 2);
          Array.Copy((Array) this.recordData, 0, (Array) destinationArray, 4, (int) this.recordLength);
          this.context.PendingList().Add((object) destinationArray);
          break;
        case 2215:
          this.ReadBlob(this.reader);
          break;
        case 4098:
          this.ReadPageMargins();
          break;
        case 4099:
          CellValue2 cellValue = new CellValue2(this.cellContext, sheet.Cells(), sheet.Cells().Count);
          this.ParseRecords(cellValue);
          break;
        case 4132:
          this.ReadObjectBlock();
          break;
        case 4133:
          CellRecord record = new CellRecord(this.cellContext, this.context);
          this.ReadObjectBody(record, true);
          if (record.GetData() != null)
          {
            // Kind 1 attaches to the header and kind 4 to the sheet with the cell list; other
            // kinds are read but not attached.
            byte objectKind = record.GetInfo().Kind;
            if (objectKind == (byte) 1)
              record.AttachTo(this.context.Header());
            else if (objectKind == (byte) 4)
              record.AttachTo(sheet, this.blockDescriptors, this.cellList);
          }
          break;
        case 4147:
          this.WriteSeparator();
          break;
        case 4148:
          this.WriteDefaultRecord();
          break;
        case 4161:
          this.ProcessRecord();
          break;
        case 4164:
          this.ApplyAllEntries();
          this.ReadSheetState();
          break;
        case 4166:
          this.ReadVisibilityFlag();
          break;
        case 4192:
          this.ReadWindowSettings(this.context.VisitedList());
          break;
        case 4195:
          this.ProcessRecordStream();
          break;
        case 4196:
          this.ReadSheetSize();
          break;
        case 4197:
          this.ReadFormats();
          break;
        default:
          // Unhandled types are skipped by their length so the cursor lands on the next type.
          this.recordLength = this.reader.ReadUInt16(this.headerBuffer);
          this.reader.Seek((int) this.recordLength);
          break;
      }
    }
  }

  /// <summary>
  /// ReadRecord, ReadRecordAt and ReadNextRecord differ only in the block reader call; each
  /// refreshes recordData and recordLength from it.
  /// </summary>
  private void ReadRecord()
  {
    this.blockReader.ReadBlock(this.reader);
    this.recordData = this.blockReader.GetData();
    this.recordLength = this.blockReader.GetLength();
  }

  private void ReadRecordAt(int index)
  {
    this.blockReader.ReadBlockInto(this.reader, index);
    this.recordData = this.blockReader.GetData();
    this.recordLength = this.blockReader.GetLength();
  }

  private void ReadNextRecord()
  {
    this.blockReader.ReadNextBlock(this.reader);
    this.recordData = this.blockReader.GetData();
    this.recordLength = this.blockReader.GetLength();
  }

  private void ReadWindowInfo()
  {
    this.ReadRecord();
    // The int at offset 16 is applied only when it is at most 65.
    int num = BitConverter.ToInt32(this.recordData, 16);
    if (num <= 65)
      this.formulaContext.SetTabColorIndex(BitConverter.ToInt32(this.recordData, 16));
  }

  private void ReadBlob(RecordCursor cursor)
  {
    this.ReadRecord();
    BlobRecord blobRecord = this.context.Layout();
    // The blob gets its own array sized to recordLength, holding a copy of the payload.
    blobRecord.Data = new byte[(int) this.recordLength];
    Array.Copy((Array) this.recordData, 0, (Array) blobRecord.Data, 0, (int) this.recordLength);
  }

  private void ReadSstRecords(RecordCursor cursor)
  {
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    // Steps back over the type just read, so ReadNextBlock reads the record from its header and
    // the payload's first two bytes are its type.
    cursor.Seek(-2);
    this.ReadNextRecord();
    arrayList.Add((object) this.recordData);
    int num1 = this.recordData.Length - 12;
    // The int at offset 8 is the declared total. Bytes of the first record past a 12-byte prefix
    // count toward it. Example: total 100 and a 62-byte first record leave 50 bytes to read.
    int num2 = BitConverter.ToInt32(this.recordData, 8) - num1;
    while (num2 > 0)
    {
      this.ReadNextRecord();
      int int32 = (int) BitConverter.ToInt16(this.recordData, 0);
      // Only types 233 and 60 may continue the data; any other type throws.
      if (int32 != 233 && int32 != 60)
        throw new System.IO.IOException("SX: Object data length exception");
      arrayList.Add((object) this.recordData);
      // Each continuation contributes its length minus a 4-byte header: a 54-byte record covers
      // the remaining 50 in the example above and ends the loop.
      num2 -= this.recordData.Length - 4;
    }
    this.formulaContext.SetBlocks(arrayList);
  }

  private void ReadStringRecord()
  {
    this.ReadRecord();
    // Byte 2 chooses the encoding: 0 means compressed characters, anything else means UTF-16. The
    // text starts at offset 3 in both cases.
    if ((int) this.recordData[2] == 0)
    {
      this.formulaContext.SetDisplayNameRaw(LengthPrefixWriter.ReadCompressedString(this.recordData, 3, this.recordData.Length - 3));
    }
    else
    {
      this.formulaContext.SetDisplayNameRaw(Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3));
    }
  }

  private void ReadSheetName()
  {
    this.ReadRecord();
    // The name is UTF-16 starting at offset 8. A leading bracketed prefix is removed: "[a]b"
    // becomes "b", "[a]" becomes null, and a name with no closing bracket is kept whole.
    string value = Encoding.Unicode.GetString(this.recordData, 8, this.recordData.Length - 8);
    if (value != null && value.Length > 0)
    {
      value = value.Trim();
      if (value.Length > 0 && value[0] == '[')
      {
        int length = value.IndexOf(']');
        if (length != -1)
        {
          if (value.Length > length + 1)
            value = value.Substring(length + 1);
          else
            value = (string) null;
        }
      }
    }
    if (value != null && value.Length > 0)
      this.context.SetCaption(value);
    // Reads the following type. If it is 2137, byte 4 of that record sets the hidden flag;
    // otherwise the cursor steps back for the main loop.
    this.recordType = this.reader.ReadUInt16(this.headerBuffer);
    if (this.recordType != (ushort) 2137)
    {
      this.reader.Seek(-2);
      return;
    }
    this.ReadRecord();
    this.context.SetHidden((int) this.recordData[4] != 0);
  }

  private void ReadFormats()
  {
    string str1 = (string) null;
    this.ReadRecord();
    // The first byte of the format record travels with the cells collected after it into
    // CollectRecordGroups.
    byte num1 = this.recordData[0];
    ushort num2 = 0;
    ushort num3 = 0;
    double num4 = 0.0;
    // One list slot per block descriptor, indexed by each cell's second ushort. Cells whose index
    // is out of range are dropped, so with no descriptors every cell is dropped.
    System.Collections.ArrayList[] arrayListArray = new System.Collections.ArrayList[this.blockDescriptors.Count];
    while (true)
    {
      this.recordType = this.reader.ReadUInt16(this.headerBuffer);
      switch (this.recordType)
      {
        case 10:
        case 442:
        // Types 10, 442 and 2128 end the run: the groups are flushed and the cursor steps back two
        // bytes so the main loop handles the type.
        case 2128:
          this.CollectRecordGroups(arrayListArray, num1);
          this.reader.Seek(-2);
          return;
        case 513:
          this.ReadRecord();
          // Records shorter than four bytes can't hold both ushorts, so they are skipped.
          if (this.recordData == null || this.recordData.Length < 4)
            continue;
          num2 = BitConverter.ToUInt16(this.recordData, 0);
          num3 = BitConverter.ToUInt16(this.recordData, 2);
          if ((int) num3 >= arrayListArray.Length)
            continue;
          if (arrayListArray[(int) num3] == null)
            arrayListArray[(int) num3] = new System.Collections.ArrayList();
          // Its CellEntry4 has both flags false and an empty string; the number, formatted-string
          // and label cases set the first flag, neither flag and the second flag respectively.
          arrayListArray[(int) num3].Add((object) new CellEntry4(num2, false, false, ""));
          continue;
        case 515:
          num4 = this.ReadNumericCell(out num2, out num3);
          if ((int) num3 >= arrayListArray.Length)
            continue;
          if (arrayListArray[(int) num3] == null)
            arrayListArray[(int) num3] = new System.Collections.ArrayList();
          arrayListArray[(int) num3].Add((object) new CellEntry4(num2, true, false, (object) num4));
          continue;
        case 516:
          str1 = this.ReadFormattedString(out num2, out num3);
          if ((int) num3 >= arrayListArray.Length)
            continue;
          if (arrayListArray[(int) num3] == null)
            arrayListArray[(int) num3] = new System.Collections.ArrayList();
          arrayListArray[(int) num3].Add((object) new CellEntry4(num2, false, false, str1));
          continue;
        case 517:
          str1 = this.ReadLabelCell(out num2, out num3);
          if ((int) num3 >= arrayListArray.Length)
            continue;
          if (arrayListArray[(int) num3] == null)
            arrayListArray[(int) num3] = new System.Collections.ArrayList();
          arrayListArray[(int) num3].Add((object) new CellEntry4(num2, false, true, str1));
          continue;
        case 4197:
          // Another format record flushes the current groups, takes its own first byte, and starts
          // a fresh array sized to the current descriptor count.
          this.CollectRecordGroups(arrayListArray, num1);
          this.ReadRecord();
          num1 = this.recordData[0];
          arrayListArray = new System.Collections.ArrayList[this.blockDescriptors.Count];
          continue;
        default:
          this.recordLength = this.reader.ReadUInt16(this.headerBuffer);
          this.reader.Seek((int) this.recordLength);
          continue;
      }
    }
  }
}
