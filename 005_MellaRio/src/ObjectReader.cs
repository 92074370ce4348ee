/*
 * Reads one object block from a binary record stream into the chart held by the parse context. The
 * cursor's stream is read until record type 130. Each known type is sent to a reader method, and
 * any other record is skipped by its length. The readers share the data, length and recordType
 * fields, so each one overwrites the last record's bytes. ReadGroup runs its own loop until type
 * 142 before control comes back to the main loop.
 */
using System;
internal class ObjectReader {
  private Workbook3 workbook;
  private ReadSource source;
  private IRecordCursor cursor;
  private Workbook2 chart;
  private ParseContext context;
  private LinkTable links;
  private int recordType;
  private byte[] data;
  private int length;
  private bool hasColor;
  private bool isAutomatic;
  private Worksheet2 sheet;
  internal ObjectReader(ReadSource readSource) {
    source = readSource;
    workbook = readSource.Workbook;
    links = readSource.Links;
  }
  /// <summary>
  /// Must be called with the cursor placed just before the block's first record type. It returns
  /// once it has passed the closing type 130.
  /// </summary>
  internal void ReadObject(ParseContext parseContext, IRecordCursor recordCursor) {
    context = parseContext;
    chart = parseContext.Chart;
    sheet = chart.GetWorksheet();
    chart.Apply(ReadMode.Binary);
    chart.Layout().Add(new SheetContext2(chart));
    cursor = recordCursor;
    while (true) {
      recordType = cursor.ReadRecordType();
      int a = recordType;
      switch (a) {
        case 130:
          // One more unit is skipped after the end marker before returning, so the cursor ends up
          // past the block.
          cursor.Skip(1L);
          return;
        case 139:
          ReadGroup();
          break;
        case 476:
          ReadMargins();
          break;
        case 479:
          ReadTexts();
          break;
        case 550:
          // The four title records each hold a single text at offset 0, stored into the matching
          // context property.
          data = source.ReadRecord(cursor);
          parseContext.TitleText = BinaryHelper2.ReadText(data, 0);
          break;
        case 551:
          data = source.ReadRecord(cursor);
          parseContext.CategoryTitle = BinaryHelper2.ReadText(data, 0);
          break;
        case 552:
          data = source.ReadRecord(cursor);
          parseContext.ValueTitle = BinaryHelper2.ReadText(data, 0);
          break;
        case 562:
          data = source.ReadRecord(cursor);
          parseContext.SeriesTitle = BinaryHelper2.ReadText(data, 0);
          break;
        case 651:
          ReadColor();
          break;
        case 652:
          ReadPlacement();
          break;
        case 669:
          ReadFeatures();
          break;
        // Types not listed are consumed by their length, so unknown records don't stop the parse.
        default:
          length = cursor.ReadLength();
          cursor.Skip((long) length);
          break;
      }
    }
  }
  /// <summary>
  /// The color at offset 2 is applied only when the out flag is false and the color is not opaque.
  /// The text at offset 10 is applied in every case.
  /// </summary>
  private void ReadColor() {
    data = source.ReadRecord(cursor);
    bool b = false;
    ColorValue c = ByteCodec.ReadColor(data, 2, out b);
    if (!b && !c.IsOpaque()) {
      chart.SetColor(c.ToColor(workbook));
    }
    chart.SetColor(BinaryHelper2.ReadText(data, 10));
  }
  /// <summary>
  /// Attaches a fresh ItemList2, then loops until type 142. Each type 141 record sets the layout
  /// from bit 0 of byte 0 and passes the int at offset 2 to Apply.
  /// </summary>
  private void ReadGroup() {
    cursor.Skip(1L);
    ItemList2 c = new ItemList2(chart);
    chart.Apply(c);
    while (true) {
      recordType = cursor.ReadRecordType();
      int a = recordType;
      if (a == 141) {
        data = source.ReadRecord(cursor);
        chart.Layout(!((data[0] & 1) == 0));
        chart.Apply(BitConverter.ToInt32(data, 2));
      }
      else if (a == 142) {
        cursor.Skip(1L);
        return;
      }
      else {
        length = cursor.ReadLength();
        cursor.Skip((long) length);
      }
    }
  }
  /// <summary>
  /// Auto-size and visible are true when their bytes (2 and 6) are zero.
  /// </summary>
  private void ReadFeatures() {
    data = source.ReadRecord(cursor);
    FeatureSet b = chart.GetFeatures();
    b.SetFlags(BitConverter.ToUInt16(data, 0));
    b.SetAutoSize(data[2] == 0);
    b.SetVisible(data[6] == 0);
  }
  /// <summary>
  /// Six consecutive doubles at offsets 0–40, so the record needs at least 48 bytes.
  /// </summary>
  private void ReadMargins() {
    data = source.ReadRecord(cursor);
    Cell6 b = chart.GetCell();
    b.SetFirst(BitConverter.ToDouble(data, 0));
    b.SetSecond(BitConverter.ToDouble(data, 8));
    b.SetThird(BitConverter.ToDouble(data, 16));
    b.SetFourth(BitConverter.ToDouble(data, 24));
    b.SetFifth(BitConverter.ToDouble(data, 32));
    b.SetSixth(BitConverter.ToDouble(data, 40));
  }
  private void ReadPlacement() {
    data = source.ReadRecord(cursor);
    Cell6 b = chart.GetCell();
    // Byte 18 holds the flags. When bit 2 is clear, edge, width and height are read, and then,
    // when bit 8 is also clear, bit 1 picks ABSOLUTE or VARIABLE. For example, 0x11 reads all
    // three, sets ABSOLUTE and also reads the offset below.
    if ((data[18] & 2) == 0) {
      b.SetFirst((BorderEdge) BitConverter.ToInt32(data, 0));
      b.SetWidth(BitConverter.ToInt32(data, 4));
      b.SetHeight(BitConverter.ToInt32(data, 8));
      if ((data[18] & 8) == 0) {
        b.SetFirst((data[18] & 1) != 0 ? FillKind.ABSOLUTE : FillKind.VARIABLE);
      }
    }
    // Bit 16 reads the 16-bit offset at byte 16 and clears the sixth setting.
    if ((data[18] & 16) != 0) {
      b.SetOffset((int) BitConverter.ToInt16(data, 16));
      b.SetSixth(false);
    }
    b.SetSecond((data[18] & 4) != 0);
    b.SetLocked((data[18] & 32) != 0);
  }
  /// <summary>
  /// Byte 0 is the first value. Then six strings follow from offset 2, read in sequence because
  /// each read advances c. They go in order to SetThird, SetSecond, SetFirst, SetSixth, SetFifth
  /// and SetSeventh.
  /// </summary>
  private void ReadTexts() {
    string[] parts;
    data = source.ReadRecord(cursor);
    Cell6 a = chart.GetCell();
    a.SetFirst(data[0]);
    int c = 2;
    string d = BinaryHelper2.ReadString(data, ref c);
    // An empty string is still consumed, so the next string's position stays correct. Null parts
    // are skipped, so each kept part keeps its index.
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int e = 0; e < parts.Length; e++) {
        if (parts[e] != null) {
          a.SetThird(e, parts[e]);
        }
      }
    }
    d = BinaryHelper2.ReadString(data, ref c);
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int g = 0; g < parts.Length; g++) {
        if (parts[g] != null) {
          a.SetSecond(g, parts[g]);
        }
      }
    }
    d = BinaryHelper2.ReadString(data, ref c);
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int i = 0; i < parts.Length; i++) {
        if (parts[i] != null) {
          a.SetFirst(i, parts[i]);
        }
      }
    }
    d = BinaryHelper2.ReadString(data, ref c);
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int l = 0; l < parts.Length; l++) {
        if (parts[l] != null) {
          a.SetSixth(l, parts[l]);
        }
      }
    }
    d = BinaryHelper2.ReadString(data, ref c);
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int n = 0; n < parts.Length; n++) {
        if (parts[n] != null) {
          a.SetFifth(n, parts[n]);
        }
      }
    }
    d = BinaryHelper2.ReadString(data, ref c);
    if (!string.IsNullOrEmpty(d)) {
      parts = StringSplitter.Split(d);
      for (int o = 0; o < parts.Length; o++) {
        if (parts[o] != null) {
          a.SetSeventh(o, parts[o]);
        }
      }
    }
  }
}
