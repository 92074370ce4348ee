/*
 * Reads, rebuilds and writes a character-to-glyph table of segment arrays: end codes in axdb,
 * start codes in axdc, deltas in axdd, range offsets in axde and glyph values in axdf. The
 * constructor scans the table's records for axcu 3 with axcv 0 or 1 whose subtable has format 4,
 * then fills the arrays through ReadSubtable. BuildOffsetTables can instead replace the arrays
 * with one single-code segment per source entry. FindEntry expands every segment into CharEntry
 * values, and WriteRecord serializes the same fields as a table with one record.
 */
using System;
internal partial class TableRecordReader : TableRecordBase
{
  internal TableRecordReader(RecordReader reader)
  {
    int tableStart = (int)reader.ahju().Position;
    int version = reader.ahjy();
    if (version != 0) {
      throw new InvalidOperationException("");
    }
    int tableCount = reader.ahjy();
    for (int index = 0; index < tableCount; index++) {
      // axcu and axcv are overwritten by every record, so after a successful return they hold the
      // values of the chosen record.
      axcu = reader.ahjy();
      axcv = reader.ahjy();
      int offset = reader.ahjv();
      if (axcu != 3 || (axcv != 1 && axcv != 0)) {
        continue;
      }
      // The position after this record is kept so that a subtable with another format can be
      // skipped and the scan resumed at the next record.
      int savedPosition = (int)reader.ahju().Position;
      int subtablePosition = tableStart + offset;
      reader.ahju().Position = subtablePosition;
      int format = reader.ahjy();
      if (format != 4) {
        reader.ahju().Position = savedPosition;
        continue;
      }
      reader.ahju().Position = subtablePosition;
      this.ReadSubtable(reader);
      return;
    }
    // Reached when no record passes both checks, including when tableCount is 0.
    throw new InvalidOperationException("");
  }
  private void ReadSubtable(RecordReader reader)
  {
    int start = (int)reader.ahju().Position;
    int format = reader.ahjy();
    if (format != 4) {
      throw new InvalidOperationException("");
    }
    int length = reader.ahjy();
    axcw = reader.ahjy();
    axcx = reader.ahjy();
    axcy = reader.ahjy();
    axcz = reader.ahjy();
    axda = reader.ahjy();
    // axcx holds twice the segment count, so a value of 10 gives five entries in each segment
    // array.
    int segmentCount = axcx / 2;
    axdb = ReadUnsignedValues(reader, segmentCount);
    // One value between the end-code and start-code arrays is read and discarded; WriteSubtable
    // writes 0 in its place.
    reader.ahjy();
    axdc = ReadUnsignedValues(reader, segmentCount);
    axdd = ReadSignedValues(reader, segmentCount);
    axde = ReadUnsignedValues(reader, segmentCount);
    int end = start + length;
    int remaining = Math.Max(0, end - (int)reader.ahju().Position);
    // Whatever remains before start + length, counted in two-byte units, is read as the glyph
    // array.
    int glyphCount = remaining / 2;
    if (end + 4 <= reader.ahju().Length) {
      glyphCount += 2;
    }
    axdf = ReadUnsignedValues(reader, glyphCount);
  }
  internal ResultList FindEntry(NameTable table, string name)
  {
    ResultList result = new ResultList();
    int segmentCount = axdb.Length;
    for (int segment = 0; segment < segmentCount; segment++) {
      // Codes run from start to end inclusive, so a segment whose start exceeds its end yields no
      // entries.
      for (int code = axdc[segment]; code <= axdb[segment]; code++) {
        int glyph;
        if (code == 65535) {
          glyph = 0;
        } else {
          int rangeOffset = axde[segment];
          if (rangeOffset == 0) {
            glyph = (code + axdd[segment]) & 65535;
            if (glyph == 65535) {
              glyph = 0;
            }
          } else if (rangeOffset == 65535) {
            glyph = 0;
          } else {
            // Turns the range offset, counted from this segment's slot in axde, into an axdf
            // index; the glyph array follows axde, so segmentCount - segment slots are subtracted.
            // E.g. 4 segments, segment 1, offset 8, code two past start: 4 + 2 - 4 + 1 = 3.
            // Indices outside axdf give glyph 0.
            int glyphIndex = rangeOffset / 2 + (code - axdc[segment]) - segmentCount + segment;
            glyph = (glyphIndex >= 0 && glyphIndex < axdf.Length) ? axdf[glyphIndex] : 0;
            if (glyph != 0) {
              glyph = (glyph + axdd[segment]) & 65535;
            }
          }
        }
        EntryInfo info = table.aqki(glyph);
        long charCode = code;
        // When table.aqkg has fewer than 255 entries, codes above 61440 keep only their low 12
        // bits, so 61473 becomes 33; 65535 is excluded.
        if (table.aqkg.Length < 255 && code > 61440 && code != 65535) {
          charCode &= 4095L;
        }
        CharEntry entry = new CharEntry((char)charCode, glyph, info.tqd, info.tqe);
        result.atph(entry);
        // Every entry goes to atph; only entries whose hty() is 0 also go to atpi.
        if (entry.hty() == 0) {
          result.atpi(entry);
        }
      }
    }
    return result;
  }
  internal void BuildOffsetTables(OffsetSource source)
  {
    // The last source entry must map 65535 to 0, forming the terminating segment.
    int last = source.aarf() - 1;
    if (source.aari(last) != 65535) {
      throw new InvalidOperationException("");
    }
    if ((int)source.aarf(last) != 0) {
      throw new InvalidOperationException("");
    }
    int count = source.aarf();
    axcx = count * 2;
    // E.g. 5 entries: floor(log2 5) is 2, so axcy is 2 << 2 = 8, axcz is log2 4 = 2, and axda is
    // 10 - 8 = 2.
    axcy = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2));
    axcz = (int)(Math.Log(axcy / 2d) / Math.Log(2d));
    axda = 2 * count - axcy;
    axdb = new int[count];
    axdc = new int[count];
    axdd = new int[count];
    axde = new int[count];
    axdf = new int[0];
    for (int index = 0; index < source.aarf(); index++) {
      int first = source.aari(index);
      int mapped = (int)source.aarf(index);
      // Each segment covers a single code, with start equal to end and range offset 0. FindEntry
      // therefore gives (code + delta) & 65535, which equals the mapped value, and axdf stays
      // empty.
      axdb[index] = first;
      axdc[index] = first;
      axdd[index] = mapped - first;
    }
  }
  internal override void WriteRecord(RecordWriter writer)
  {
    // Writes 0 and then a count of 1 ahead of the single record; 12 is the subtable offset that
    // the reader adds to the table start.
    writer.ahjr(0);
    writer.ahjr(1);
    writer.ahjr(axcu);
    writer.ahjr(axcv);
    writer.ahjr(12u);
    this.WriteSubtable(writer);
  }
  private void WriteSubtable(RecordWriter writer)
  {
    writer.ahjr(4);
    // E.g. 5 segments give axcx 10, and with an empty axdf the length is 16 + 40 + 0 = 56.
    int length = 16 + axcx * 4 + axdf.Length * 2;
    writer.ahjr(length);
    writer.ahjr(axcw);
    writer.ahjr(axcx);
    writer.ahjr(axcy);
    writer.ahjr(axcz);
    writer.ahjr(axda);
    WriteValues(axdb, writer);
    writer.ahjr(0);
    WriteValues(axdc, writer);
    WriteValues(axdd, writer);
    WriteValues(axde, writer);
    WriteValues(axdf, writer);
  }
  private static int[] ReadUnsignedValues(RecordReader reader, int count)
  {
    int[] values = new int[count];
    for (int index = 0; index < count; index++) {
      values[index] = reader.ahjy();
    }
    return values;
  }
  private static int[] ReadSignedValues(RecordReader reader, int count)
  {
    int[] values = new int[count];
    for (int index = 0; index < count; index++) {
      values[index] = reader.ahjx();
    }
    return values;
  }
  private static void WriteValues(int[] values, RecordWriter writer)
  {
    foreach (int value in values) {
      writer.ahjr(value);
    }
  }
}
