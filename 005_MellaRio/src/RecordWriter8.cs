/*
 * Copies and remaps records from a source stream, building a new body, a matching offset list and
 * a trailer, or reads the points of chosen records into ScaleFactorHolder objects. ReadOffsets
 * must run first, because it fills glyphOffsets, which locates each record as the table's Length
 * plus that entry. On the copy path, CopyGlyphs builds offsetTable, newOffsets, bodyStream and
 * trailerStream, and WriteOffsets then encodes newOffsets into mainStream. Composite records name
 * other records by index; copying remaps those indexes and appends missing ones to the work list,
 * while reading recurses into them with glyphsInProgress guarding against cycles.
 */
using System;
using System.IO;
using System.Collections;

internal partial class RecordWriter8
{
  ByteReader reader;
  bool shortOffsets;
  IRecordFactory recordFactory;
  /// <summary>
  /// Maps each new index to its source index, with keys written first and values second through
  /// adsl. Composite references can append entries to it while CopyGlyphs runs.
  /// </summary>
  internal CellOffsetTable offsetTable;
  /// <summary>
  /// Byte offsets relative to the table start. Record i spans from entry i to entry i+1, so the
  /// last entry only marks an end.
  /// </summary>
  int[] glyphOffsets;
  /// <summary>
  /// Indexes on the current composite recursion chain; one seen again means a cycle.
  /// </summary>
  Hashtable glyphsInProgress = new Hashtable();
  /// <summary>
  /// Start positions of copied records in bodyStream, followed by one padded end position.
  /// </summary>
  ArrayList newOffsets;
  MemoryStream mainStream;
  MemoryStream bodyStream;
  MemoryStream trailerStream;

  /// <summary>
  /// As used below: Flag1 makes the two arguments 16-bit rather than 8-bit, and Flag8, Flag64 and
  /// Flag128 add one, two or four 2.14 values. Flag32 means another component follows, and Flag256
  /// means instructions follow the last one.
  /// </summary>
  [Flags]
  enum RecordFlags
  {
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 0x10,
    Flag32 = 0x20,
    Flag64 = 0x40,
    Flag128 = 0x80,
    Flag256 = 0x100,
    Flag512 = 0x200,
  }

  internal MemoryStream GetMainStream() { return this.mainStream; }
  internal MemoryStream GetBodyStream() { return this.bodyStream; }
  internal MemoryStream GetTrailerStream() { return this.trailerStream; }
  internal RecordWriter8(
    ByteReader reader,
    bool shortOffsets,
    IRecordFactory recordFactory)
  {
    this.reader = reader;
    this.shortOffsets = shortOffsets;
    this.recordFactory = recordFactory;
  }
  /// <summary>
  /// Returns the index of the final end offset, which equals the number of offsets before it; three
  /// copied records give four entries and a result of 3.
  /// </summary>
  internal int AddEntry(
    FileHeader locationTable,
    FileHeader glyphTable,
    CellOffsetTable glyphMap)
  {
    this.ReadOffsets(locationTable);
    this.CopyGlyphs(glyphTable, glyphMap);
    this.WriteOffsets();
    return this.newOffsets.Count - 1;
  }

  internal Hashtable BuildSectionTable(
    FileHeader locationTable,
    FileHeader glyphTable,
    CellOffsetTable glyphMap,
    int scale)
  {
    this.ReadOffsets(locationTable);
    Hashtable ht = new Hashtable();
    // The inverted table maps each new index back to its source index, so adss(i) yields the
    // source record for slot i.
    CellOffsetTable inverted = RecordWriter8.InvertTable(glyphMap);
    for(int i=0; i<inverted.adsl(); i++)
    {
      ScaleFactorHolder holder = new ScaleFactorHolder(scale);
      int glyphIndex = (int)inverted.adss(i);
      this.ReadGlyph(glyphIndex, glyphTable, holder);
      ht[i] = holder;
    }
    return ht;
  }

  void ReadGlyph(
    int glyphIndex,
    FileHeader glyphTable,
    ScaleFactorHolder target)
  {
    if(glyphIndex < 0 || glyphIndex >= this.glyphOffsets.Length)
      throw new InvalidDataException();
    // Entries are removed in the finally block, so sibling components may share a record and only
    // a record on its own ancestor chain is rejected.
    if(this.glyphsInProgress.ContainsKey(glyphIndex))
      throw new InvalidDataException();
    this.glyphsInProgress[glyphIndex] = true;
    try
    {
      this.reader.aknt().Position = glyphTable.Length + this.glyphOffsets[glyphIndex];
      // The leading signed 16-bit count is peeked and then rewound, so both readers start at the
      // record head; a negative count selects the composite form.
      short num = this.reader.aknw();
      this.reader.aknt().Position -= 2;
      if(num < 0)
        this.ReadCompositeGlyph(target, glyphTable);
      else
        this.ReadSimpleGlyph(target);
    }
    finally
    {
      this.glyphsInProgress.Remove(glyphIndex);
    }
  }

  void ReadCompositeGlyph(
    ScaleFactorHolder target,
    FileHeader glyphTable)
  {
    // Skips the count and four 16-bit values that follow it.
    this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    RecordFlags flags;
    do
    {
      flags = (RecordFlags)this.reader.aknx();
      int glyphIndex = this.reader.aknx();
      // The argument and transform values are read only to move the stream past them, so component
      // points reach target unshifted and unscaled.
      if((flags & RecordFlags.Flag1) != 0)
      {
        this.reader.aknx();
        this.reader.aknx();
      }
      else
      {
        this.reader.akny();
        this.reader.akny();
      }
      if((flags & RecordFlags.Flag8) != 0)
      {
        this.ReadF2Dot14();
      }
      else if((flags & RecordFlags.Flag64) != 0)
      {
        this.ReadF2Dot14();
        this.ReadF2Dot14();
      }
      else if((flags & RecordFlags.Flag128) != 0)
      {
        this.ReadF2Dot14();
        this.ReadF2Dot14();
        this.ReadF2Dot14();
        this.ReadF2Dot14();
      }
      // ReadGlyph moves the stream, so the position after this component is restored before the
      // next component's flags are read.
      long pos = this.reader.aknt().Position;
      this.ReadGlyph(glyphIndex, glyphTable, target);
      this.reader.aknt().Position = pos;
    }
    while((flags & RecordFlags.Flag32) != 0);
    if((flags & RecordFlags.Flag256) != 0)
    {
      int instructionLength = this.reader.aknx();
      this.reader.aknw(instructionLength);
    }
  }
  float ReadF2Dot14()
  {
    short num = this.reader.aknw();
    // The arithmetic shift gives the signed integer part of a 2.14 value: 0x4000 gives 1, and
    // 0xC000 read as a short gives -1.
    int num2 = num >> 14;
    float num3 = (int)(num & 0x3fff)/0x3fff;
    return (float)num2 + num3;
  }
  void ReadSimpleGlyph(
    ScaleFactorHolder target)
  {
    int contourCount = this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    this.reader.aknw();
    int[] endPoints = new int[contourCount];
    int contour = 0;
    while(contour < contourCount)
    {
      endPoints[contour] = (int)this.reader.aknx();
      ++contour;
    }
    int pointCount = 0;
    int endIndex = 0;
    while(endIndex < endPoints.Length)
    {
      // With ascending end points {3, 7}, the count becomes 4 and then 8, one more than the last
      // point index.
      pointCount = 1 + ((pointCount < endPoints[endIndex]) ? endPoints[endIndex] : pointCount);
      ++endIndex;
    }
    int instructionLength = this.reader.aknx();
    this.reader.aknw(instructionLength);
    byte[] pointFlags = new byte[pointCount];
    int point = 0;
    byte flagByte;
    while(point < pointCount)
    {
      flagByte = this.reader.akny();
      pointFlags[point] = flagByte;
      bool[] bits = BitFlagHelper3.aous(pointFlags[point]);
      // A set bits[3] means the next byte repeats this flag for that many further points, and a
      // repeat past the last point throws.
      if(bits[3])
      {
        int repeatCount = (int)this.reader.akny();
        int repeat = 0;
        while(repeat < repeatCount)
        {
          ++point;
          if(point >= pointCount)
            throw new InvalidDataException();
          pointFlags[point] = flagByte;
          ++repeat;
        }
      }
      ++point;
    }
    int[] xs = new int[pointCount];
    int xIndex = 0;
    while(xIndex < pointCount)
    {
      bool[] bits = BitFlagHelper3.aous(pointFlags[xIndex]);
      // A set bits[1] means a one-byte magnitude whose sign is positive when bits[4] is set.
      // Otherwise, a set bits[4] leaves the value at 0 and a clear bits[4] reads a signed 16-bit
      // value; the y loop uses bits[2] and bits[5] the same way.
      if(bits[1])
      {
        if(bits[4])
          xs[xIndex] = (int)this.reader.akny()*1;
        else
          xs[xIndex] = (int)this.reader.akny()*-1;
      }
      else
      {
        if(!bits[4])
          xs[xIndex] = (int)this.reader.aknw();
      }
      ++xIndex;
    }
    int[] ys = new int[pointCount];
    int yIndex = 0;
    while(yIndex < pointCount)
    {
      bool[] bits = BitFlagHelper3.aous(pointFlags[yIndex]);
      if(bits[2])
      {
        if(bits[5])
          ys[yIndex] = (int)this.reader.akny()*1;
        else
          ys[yIndex] = (int)this.reader.akny()*-1;
      }
      else
      {
        if(!bits[5])
          ys[yIndex] = (int)this.reader.aknw();
      }
      ++yIndex;
    }
    int endPointIndex = 0;
    int current = 0;
    while(current < pointCount)
    {
      // endPointIndex advances only when a contour end is reached, so each point is checked
      // against the next pending end point only.
      bool isEndPoint = endPointIndex < endPoints.Length && endPoints[endPointIndex] == current;
      if(isEndPoint)
        ++endPointIndex;
      bool[] bits = BitFlagHelper3.aous(pointFlags[current]);
      target.Scale().atuv(xs[current], ys[current], bits[0], isEndPoint);
      ++current;
    }
  }
  static CellOffsetTable InvertTable(
    CellOffsetTable source)
  {
    CellOffsetTable inverted = new CellOffsetTable();
    int index = 0;
    while(index < source.adsl())
    {
      // adst gives the key and adss the value; adding them in reverse order swaps each pair.
      int key = source.adst(index);
      int value = (int)source.adss(index);
      inverted.adsl(value, key);
      ++index;
    }
    return inverted;
  }
  void ReadOffsets(
    FileHeader locationTable)
  {
    this.reader.aknt().Position = locationTable.Length;
    if(this.shortOffsets)
    {
      // Checksum is used as the table's byte size. The short form holds 16-bit values of half the
      // offset, so a size of 10 gives five entries and a stored 0x20 becomes 64.
      int count = locationTable.Checksum/2;
      this.glyphOffsets = new int[count];
      int index = 0;
      while(index < count)
      {
        this.glyphOffsets[index] = (int)this.reader.aknx()*2;
        ++index;
      }
    }
    else
    {
      int count = locationTable.Checksum/4;
      this.glyphOffsets = new int[count];
      int index = 0;
      while(index < count)
      {
        this.glyphOffsets[index] = this.reader.aknu();
        ++index;
      }
    }
  }
  void WriteOffsets()
  {
    this.mainStream = new MemoryStream();
    ByteWriter writer = new ByteWriter(this.mainStream);
    if(this.shortOffsets)
    {
      for(int index = 0; index<this.newOffsets.Count; ++index)
        writer.aknr((ushort)((int)this.newOffsets[index]/2));
    }else
    {
      int index = 0;
      while(index < this.newOffsets.Count)
      {
        writer.aknq((int)this.newOffsets[index]);
        ++index;
      }
    }
    writer.aknr();
  }

  void CopyGlyphs(
    FileHeader glyphTable,
    CellOffsetTable glyphMap)
  {
    this.offsetTable = new CellOffsetTable();
    int mapIndex = 0;
    while(mapIndex < glyphMap.adsl())
    {
      int oldIndex = glyphMap.adst(mapIndex);
      int newIndex = (int)glyphMap.adss(mapIndex);
      // Only the first source index seen for each new index is kept.
      if(!this.offsetTable.adsr(newIndex))
        this.offsetTable.adsl(newIndex, oldIndex);
      ++mapIndex;
    }
    this.newOffsets = new ArrayList();
    this.bodyStream = new MemoryStream();
    ByteWriter bodyWriter = new ByteWriter(this.bodyStream);
    this.trailerStream = new MemoryStream();
    ByteWriter trailerWriter = new ByteWriter(this.trailerStream);
    int entry = 0;
    // The count is re-read on each pass, so components appended below are copied later in this
    // loop.
    while(entry < this.offsetTable.adsl())
    {
      int glyphIndex = (int)this.offsetTable.adss(entry);
      // The next offset is needed for the length, so an index at or past the last entry adds no
      // offset and no trailer record.
      if(glyphIndex < this.glyphOffsets.Length - 1)
      {
        this.newOffsets.Add((int)bodyWriter.aknq().Position);
        this.reader.aknt().Position = glyphTable.Length + this.glyphOffsets[glyphIndex];
        int length = this.glyphOffsets[glyphIndex + 1] - this.glyphOffsets[glyphIndex];
        int remaining = length;
        short contourCount = this.reader.aknw();
        if(length > 0)
        {
          // Records with a positive count are copied byte for byte; the rest are rewritten so
          // their component indexes can be remapped.
          if(contourCount > 0)
          {
            this.reader.aknt().Position -= 2;
            byte[] data = this.reader.aknw(length);
            bodyWriter.aknr(data, 0, data.Length);
          }
          else
          {
            bodyWriter.aknr((int)contourCount);
            byte[] header = this.reader.aknw(8);
            bodyWriter.aknr(header, 0, header.Length);
            remaining -= header.Length;
            RecordFlags flags;
            do
            {
              flags = (RecordFlags)this.reader.aknx();
              bodyWriter.aknr((ushort)flags);
              remaining -= 2;
              int componentIndex = this.reader.aknx();
              object mapped = glyphMap.adsm(componentIndex);
              int newComponentIndex;
              if(mapped == null)
              {
                // An unmapped component takes the new index one past the last key, so keys 0 to 4
                // give 5. It is registered in glyphMap, so later references reuse it, and in
                // offsetTable, so it is copied.
                int lastIndex = this.offsetTable.adst(this.offsetTable.adsl() - 1);
                newComponentIndex = lastIndex + 1;
                glyphMap.adsl(componentIndex, newComponentIndex);
                this.offsetTable.adsl(newComponentIndex, componentIndex);
              }
              else
              {
                newComponentIndex = (int)mapped;
              }
              byte[] arguments = this.reader.aknw(RecordWriter8.GetArgumentsSize(flags));
              bodyWriter.aknr((ushort)newComponentIndex);
              remaining -= 2;
              bodyWriter.aknr(arguments, 0, arguments.Length);
              remaining -= arguments.Length;
            }
            while((flags & RecordFlags.Flag32) != 0);
            if((flags & RecordFlags.Flag256) != 0)
            {
              int instructionLength = this.reader.aknx();
              byte[] instructions = this.reader.aknw(instructionLength);
              bodyWriter.aknr((ushort)instructionLength);
              remaining -= 2;
              bodyWriter.aknr(instructions, 0, instructions.Length);
              remaining -= instructions.Length;
            }
            // Any bytes left in the source record are skipped and written as zeros, keeping the
            // copy the same length.
            if(remaining > 0)
            {
              this.reader.aknw(remaining);
              bodyWriter.aknr(new byte[20], 0, remaining);
            }
          }
        }
        // Every copied index writes one factory-made record to the trailer, in the same order as
        // the body.
        Record3 record = this.recordFactory.atvf(glyphIndex);
        record.Write(trailerWriter);
      }
      ++entry;
    }
    bodyWriter.aknr();
    // The end offset is rounded up to a multiple of 4, and the gap is zero-filled; a position of
    // 45 gives 48 and three padding bytes.
    this.newOffsets.Add(((int)bodyWriter.aknq().Position + 3) & -4);
    bodyWriter.aknr(new byte[4], 0, (((int)bodyWriter.aknq().Position + 3) & -4) - (int)bodyWriter.aknq().Position);
    trailerWriter.aknr();
  }
  /// <summary>
  /// Returns the byte count after the component index. For example, Flag1 with Flag64 gives 4
  /// argument bytes plus 4 transform bytes, which is 8.
  /// </summary>
  static int GetArgumentsSize(
    RecordFlags flags)
  {
    int num = (flags & RecordFlags.Flag1) != 0 ? 4 : 2;
    if((flags & RecordFlags.Flag8) != 0)
      num += 2;
    else if((flags & RecordFlags.Flag64) != 0)
      num += 4;
    else if((flags & RecordFlags.Flag128) != 0)
      num += 8;
    return num;
  }
}
