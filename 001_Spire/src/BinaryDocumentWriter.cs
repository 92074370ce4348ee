/*
 * Copies selected variable-length records into new streams and can also decode those records into
 * ShapeEntry point lists. The record bytes come from one header region and their offsets from
 * another. AppendRecord reads the source offset table, copies each shape named in the map into
 * pictureStream while collecting new offsets, and then writes those offsets into textStream;
 * shapeStream gets one entryTable entry per copied shape. BuildShapeTable reuses the same offset
 * table and walks simple and composite records recursively. Both paths move the shared reader's
 * position and rely on the offsets array, so ReadOffsets must run before any record is located.
 */
using System;
using Spire.Presentation;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class BinaryDocumentWriter
{
  /// <summary>
  /// Shared source stream; every method here sets its Position before reading, so no caller-visible
  /// position is preserved.
  /// </summary>
  private RecordReader reader;
  /// <summary>
  /// Selects the offset format for both reading and writing: 16-bit values scaled by two, or full
  /// 32-bit values.
  /// </summary>
  private bool shortOffsets;
  private EntryTable entryTable;
  /// <summary>
  /// Built by CopyRecords from the caller's map and extended while composite records are copied,
  /// when they reference shapes that have no mapping yet.
  /// </summary>
  internal CharacterMap ShapeIndex;
  /// <summary>
  /// For n records there are n+1 entries; record i spans offsets[i] up to offsets[i+1], relative to
  /// the data header's height.
  /// </summary>
  private int[] offsets;
  /// <summary>
  /// Boxed ints holding pictureStream positions: one per copied shape, plus a final end offset
  /// aligned to four bytes.
  /// </summary>
  private ArrayList recordOffsets;
  private MemoryStream textStream;
  private MemoryStream pictureStream;
  private MemoryStream shapeStream;
  /// <summary>
  /// Shapes currently being decoded; it stops a composite record that refers back to itself from
  /// recursing forever.
  /// </summary>
  private readonly HashSet<int> activeShapes = new HashSet<int>();

  /// <summary>
  /// These accessors return null until AppendRecord has run.
  /// </summary>
  internal MemoryStream TextStream() => this.textStream;

  internal MemoryStream PictureStream() => this.pictureStream;

  internal MemoryStream ShapeStream() => this.shapeStream;

  internal BinaryDocumentWriter(RecordReader reader, bool shortOffsets, EntryTable entryTable)
  {
    this.reader = reader;
    this.shortOffsets = shortOffsets;
    this.entryTable = entryTable;
  }

  /// <summary>
  /// The order matters: CopyRecords needs the offsets read first, and WriteOffsets needs the
  /// recordOffsets that CopyRecords fills. The result is the number of copied records; for example,
  /// 3 copies give 4 offsets, so it returns 3.
  /// </summary>
  internal int AppendRecord(Header2 offsetHeader, Header2 dataHeader, CharacterMap map)
  {
    this.ReadOffsets(offsetHeader);
    this.CopyRecords(dataHeader, map);
    this.WriteOffsets();
    return this.recordOffsets.Count - 1;
  }

  internal Hashtable BuildShapeTable(Header2 offsetHeader, Header2 dataHeader, CharacterMap map, int entrySize)
  {
    this.ReadOffsets(offsetHeader);
    Hashtable hashtable = new Hashtable();
    // The result is keyed by position in the map, not by shape number, so entry 0 belongs to the
    // map's first key.
    CharacterMap copy = BinaryDocumentWriter.CopyMap(map);
    for (int index = 0; index < copy.ioq(); ++index)
    {
      ShapeEntry entry = new ShapeEntry(entrySize);
      int shape = (int) copy.ioq(index);
      this.ReadShape(shape, dataHeader, entry);
      hashtable[(object) index] = (object) entry;
    }
    return hashtable;
  }

  private void ReadShape(int shape, Header2 header, ShapeEntry entry)
  {
    // Skips out-of-range shapes, zero-length records (equal adjacent offsets) and shapes already
    // on the current decode path.
    if (shape < 0 || shape >= this.offsets.Length - 1 || this.offsets[shape] == this.offsets[shape + 1] || !this.activeShapes.Add(shape))
      return;
    try
    {
      // Peeks at the signed leading count and then steps back two bytes, so either decoder starts
      // at the first byte of the record.
      this.reader.__n4e07408562bedb8b60ce05c1().Position = (long) (header.height + this.offsets[shape]);
      short contourCount = this.reader.__ne7f6c011776e8db7cd330b54();
      this.reader.__n4e07408562bedb8b60ce05c1().Position -= 2L;
      if ((int) contourCount < 0)
        this.ReadCompositeShape(entry, header);
      else
        this.ReadSimpleShape(entry);
    }
    finally
    {
      // Removing the shape afterwards lets a later sibling component reference the same shape
      // again.
      this.activeShapes.Remove(shape);
    }
  }

  private void ReadCompositeShape(ShapeEntry entry, Header2 header)
  {
    // Skips the leading count and the four values that follow it.
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    BinaryDocumentWriter.RecordFlags flags;
    do
    {
      flags = (BinaryDocumentWriter.RecordFlags) this.reader.__n19581e27de7ced00ff1ce50b();
      int shape = this.reader.__n19581e27de7ced00ff1ce50b();
      // HasHeader chooses two 16-bit arguments; otherwise the reader makes two single reads.
      if ((flags & BinaryDocumentWriter.RecordFlags.HasHeader) != (BinaryDocumentWriter.RecordFlags) 0)
      {
        this.reader.__n19581e27de7ced00ff1ce50b();
        this.reader.__n19581e27de7ced00ff1ce50b();
      }
      else
      {
        this.reader.__n4b227777d4dd1fc61c6f884f();
        this.reader.__n4b227777d4dd1fc61c6f884f();
      }
      // Only the first matching flag counts, giving one, two or four ReadFixed calls; these
      // advance the reader in the same sizes that GetArgumentSize uses for copying.
      if ((flags & BinaryDocumentWriter.RecordFlags.HasSize) != (BinaryDocumentWriter.RecordFlags) 0)
      {
        this.ReadFixed();
      }
      else if ((flags & BinaryDocumentWriter.RecordFlags.HasText) != (BinaryDocumentWriter.RecordFlags) 0)
      {
        this.ReadFixed();
        this.ReadFixed();
      }
      else if ((flags & BinaryDocumentWriter.RecordFlags.HasPicture) != (BinaryDocumentWriter.RecordFlags) 0)
      {
        this.ReadFixed();
        this.ReadFixed();
        this.ReadFixed();
        this.ReadFixed();
      }
      // The nested record is read at another position, so the component list's place is saved and
      // restored around the recursion.
      long position = this.reader.__n4e07408562bedb8b60ce05c1().Position;
      this.ReadShape(shape, header, entry);
      this.reader.__n4e07408562bedb8b60ce05c1().Position = position;
    }
    while ((flags & BinaryDocumentWriter.RecordFlags.HasStyle) != (BinaryDocumentWriter.RecordFlags) 0);
    // Only the last component's flags are tested, and a set flag is followed by a length-prefixed
    // block that is skipped.
    if ((flags & BinaryDocumentWriter.RecordFlags.HasShape) != (BinaryDocumentWriter.RecordFlags) 0)
    {
      int length = this.reader.__n19581e27de7ced00ff1ce50b();
      this.reader.__nd4735e3a265e16eee03f5971(length);
    }
  }

  private float ReadFixed()
  {
    short value = this.reader.__ne7f6c011776e8db7cd330b54();
    // The top two bits give the integer part; for example, 16384 shifts to 1 and masks to 0,
    // returning 1.
    int integer = (int) value >> 14;
    return (integer + (((int) value & 16383) / 16383));
  }

  private void ReadSimpleShape(ShapeEntry entry)
  {
    int contourCount = this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    this.reader.__ne7f6c011776e8db7cd330b54();
    int[] endPoints = new int[contourCount];
    for (int index = 0; index < contourCount; ++index)
      endPoints[index] = this.reader.__n19581e27de7ced00ff1ce50b();
    int pointCount = 0;
    for (int index = 0; index < endPoints.Length; ++index)
      pointCount = 1 + (pointCount < endPoints[index] ? endPoints[index] : pointCount);
    int instructionLength = this.reader.__n19581e27de7ced00ff1ce50b();
    this.reader.__nd4735e3a265e16eee03f5971(instructionLength);
    byte[] pointFlags = new byte[pointCount];
    int index1 = 0;
    while (index1 < pointCount)
    {
      byte flag = (byte) this.reader.__n4b227777d4dd1fc61c6f884f();
      pointFlags[index1] = flag;
      bool[] bits = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[index1]);
      // A repeat count copies the same flag onto the following points, and it is capped so the
      // index never passes pointCount.
      if (bits[3])
      {
        int repeat = this.reader.__n4b227777d4dd1fc61c6f884f();
        for (int index2 = 0; index2 < repeat && index1 + 1 < pointCount; ++index2)
        {
          ++index1;
          pointFlags[index1] = flag;
        }
      }
      ++index1;
    }
    int[] xValues = new int[pointCount];
    for (int index = 0; index < pointCount; ++index)
    {
      bool[] bits = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[index]);
      // With bits[1] set, one read gives the magnitude and bits[4] gives the sign; with bits[1]
      // clear, bits[4] leaves the value at the array's default of 0, and otherwise a signed 16-bit
      // value is read.
      if (bits[1])
        xValues[index] = this.reader.__n4b227777d4dd1fc61c6f884f() * (bits[4] ? 1 : -1);
      else
        xValues[index] = bits[4] ? xValues[index] : (int) this.reader.__ne7f6c011776e8db7cd330b54();
    }
    int[] yValues = new int[pointCount];
    for (int index = 0; index < pointCount; ++index)
    {
      bool[] bits = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[index]);
      if (bits[2])
        yValues[index] = this.reader.__n4b227777d4dd1fc61c6f884f() * (bits[5] ? 1 : -1);
      else
        yValues[index] = bits[5] ? yValues[index] : (int) this.reader.__ne7f6c011776e8db7cd330b54();
    }
    int contour = 0;
    for (int index = 0; index < pointCount; ++index)
    {
      bool[] bits = FlagDecoder.__n5feceb66ffc86f38d952786c(pointFlags[index]);
      // endPoints {3,7} mark points 3 and 7 as ends; contour advances after each match, so the
      // next endpoint is compared against later points.
      bool isEndPoint = contour < endPoints.Length && endPoints[contour] == index;
      if (isEndPoint)
        ++contour;
      entry.pue().kep(xValues[index], yValues[index], bits[0], isEndPoint);
    }
  }

  private static CharacterMap CopyMap(CharacterMap map)
  {
    CharacterMap copy = new CharacterMap();
    for (int index = 0; index < map.ioq(); ++index)
    {
      // Copies every key and value pair into a fresh map, so additions to the copy do not touch
      // the caller's map.
      int value = map.iot(index);
      int key = (int) map.ioq(index);
      copy.ion(key, (object) value);
    }
    return copy;
  }

  private void ReadOffsets(Header2 header)
  {
    // header.height is used as the table's stream position and header.depth as its byte length;
    // for example, a depth of 10 with short offsets gives 5 entries, each read value doubled.
    this.reader.__n4e07408562bedb8b60ce05c1().Position = (long) header.height;
    if (this.shortOffsets)
    {
      this.offsets = new int[header.depth / 2];
      for (int index = 0; index < this.offsets.Length; ++index)
        this.offsets[index] = this.reader.__n19581e27de7ced00ff1ce50b() * 2;
    }
    else
    {
      this.offsets = new int[header.depth / 4];
      for (int index = 0; index < this.offsets.Length; ++index)
        this.offsets[index] = this.reader.__nef2d127de37b942baad06145();
    }
  }

  private void WriteOffsets()
  {
    this.textStream = new MemoryStream();
    RecordWriter writer = new RecordWriter((Stream) this.textStream);
    // Short offsets are written halved as 16-bit values, the reverse of ReadOffsets; for example,
    // 200 is stored as 100.
    if (this.shortOffsets)
    {
      for (int index = 0; index < this.recordOffsets.Count; ++index)
        writer.__nd4735e3a265e16eee03f5971((int) (ushort) ((int) this.recordOffsets[index] / 2));
    }
    else
    {
      for (int index = 0; index < this.recordOffsets.Count; ++index)
        writer.__n4e07408562bedb8b60ce05c1((int) this.recordOffsets[index]);
    }
    writer.__nd4735e3a265e16eee03f5971();
  }

  private void CopyRecords(Header2 header, CharacterMap map)
  {
    this.ShapeIndex = new CharacterMap();
    for (int index = 0; index < map.ioq(); ++index)
    {
      int value = map.iot(index);
      int key = (int) map.ioq(index);
      // When the map holds a key more than once, the first value wins.
      if (!this.ShapeIndex.ios(key))
        this.ShapeIndex.ion(key, (object) value);
    }
    this.recordOffsets = new ArrayList();
    this.pictureStream = new MemoryStream();
    RecordWriter writer = new RecordWriter((Stream) this.pictureStream);
    this.shapeStream = new MemoryStream();
    RecordWriter shapeWriter = new RecordWriter((Stream) this.shapeStream);
    // The bound ioq() is re-read on every pass, so shapes added to ShapeIndex below are counted by
    // the loop.
    for (int index1 = 0; index1 < this.ShapeIndex.ioq(); ++index1)
    {
      int shape = (int) this.ShapeIndex.ioq(index1);
      // A shape with no complete offset pair gets no recorded offset and no entryTable entry.
      if (shape >= this.offsets.Length - 1)
        continue;
      // The offset is recorded before any bytes are written, so a zero-length record ends up with
      // the same offset as the next one.
      this.recordOffsets.Add((object) (int) writer.__n6b86b273ff34fce19d6b804e().Position);
      this.reader.__n4e07408562bedb8b60ce05c1().Position = (long) (header.height + this.offsets[shape]);
      int length = this.offsets[shape + 1] - this.offsets[shape];
      int remaining = length;
      short contourCount = this.reader.__ne7f6c011776e8db7cd330b54();
      if (length > 0)
      {
        // A positive count means the whole record is copied unchanged; otherwise component
        // references are rewritten one by one.
        if ((int) contourCount > 0)
        {
          this.reader.__n4e07408562bedb8b60ce05c1().Position -= 2L;
          byte[] buffer = this.reader.__nd4735e3a265e16eee03f5971(length);
          writer.__n6b86b273ff34fce19d6b804e(buffer, 0, buffer.Length);
        }
        else
        {
          writer.__n4b227777d4dd1fc61c6f884f((int) contourCount);
          byte[] bounds = this.reader.__nd4735e3a265e16eee03f5971(8);
          writer.__n6b86b273ff34fce19d6b804e(bounds, 0, bounds.Length);
          remaining -= bounds.Length;
          BinaryDocumentWriter.RecordFlags flags;
          do
          {
            flags = (BinaryDocumentWriter.RecordFlags) this.reader.__n19581e27de7ced00ff1ce50b();
            writer.__nd4735e3a265e16eee03f5971((int) (ushort) (int) flags);
            remaining -= 2;
            int oldShape = this.reader.__n19581e27de7ced00ff1ce50b();
            object mapped = map.iou(oldShape);
            int newShape;
            // A component shape with no mapping gets the last ShapeIndex value plus one, for
            // example 41 becomes 42, and that number is stored in both maps so later references
            // reuse it.
            if (mapped != null)
            {
              newShape = (int) mapped;
            }
            else
            {
              int last = this.ShapeIndex.iot(this.ShapeIndex.ioq() - 1);
              newShape = last + 1;
              map.ion(oldShape, (object) newShape);
              this.ShapeIndex.ion(oldShape, (object) newShape);
            }
            // The argument bytes are read before the new index is written, but they are written
            // after it, keeping the source field order.
            byte[] arguments = this.reader.__nd4735e3a265e16eee03f5971(BinaryDocumentWriter.GetArgumentSize(flags));
            writer.__nd4735e3a265e16eee03f5971((int) (ushort) newShape);
            remaining -= 2;
            writer.__n6b86b273ff34fce19d6b804e(arguments, 0, arguments.Length);
            remaining -= arguments.Length;
          }
          while ((flags & BinaryDocumentWriter.RecordFlags.HasStyle) != (BinaryDocumentWriter.RecordFlags) 0);
          if ((flags & BinaryDocumentWriter.RecordFlags.HasShape) != (BinaryDocumentWriter.RecordFlags) 0)
          {
            int instructionLength = this.reader.__n19581e27de7ced00ff1ce50b();
            byte[] instructions = this.reader.__nd4735e3a265e16eee03f5971(instructionLength);
            writer.__nd4735e3a265e16eee03f5971((int) (ushort) instructionLength);
            remaining -= 2;
            writer.__n6b86b273ff34fce19d6b804e(instructions, 0, instructions.Length);
            remaining -= instructions.Length;
          }
          // Any unread tail of the source record is skipped and replaced with the same number of
          // zero bytes.
          if (remaining > 0)
          {
            this.reader.__nd4735e3a265e16eee03f5971(remaining);
            writer.__n6b86b273ff34fce19d6b804e(new byte[remaining], 0, remaining);
          }
        }
      }
      // Each shape that is copied also adds one entryTable entry to shapeStream, even when its
      // record is empty.
      ValuePair pair = this.entryTable.GetEntry(shape);
      pair.WriteTo(shapeWriter);
    }
    writer.__nd4735e3a265e16eee03f5971();
    // The end offset is rounded up to a multiple of four; for example, position 37 gives 40 and
    // three zero bytes of padding, while 40 needs none.
    this.recordOffsets.Add((object) ((int) writer.__n6b86b273ff34fce19d6b804e().Position + 3 & -4));
    writer.__n6b86b273ff34fce19d6b804e(new byte[4], 0, ((int) writer.__n6b86b273ff34fce19d6b804e().Position + 3 & -4) - (int) writer.__n6b86b273ff34fce19d6b804e().Position);
    shapeWriter.__nd4735e3a265e16eee03f5971();
  }

  /// <summary>
  /// Mirrors the reads in ReadCompositeShape: 2 or 4 bytes for the two arguments, plus 2, 4 or 8
  /// for the first of HasSize, HasText or HasPicture that is set. For example, HasHeader with
  /// HasText gives 8.
  /// </summary>
  private static int GetArgumentSize(BinaryDocumentWriter.RecordFlags flags)
  {
    int size;
    if ((flags & BinaryDocumentWriter.RecordFlags.HasHeader) == (BinaryDocumentWriter.RecordFlags) 0)
      size = 2;
    else
      size = 4;
    if ((flags & BinaryDocumentWriter.RecordFlags.HasSize) != (BinaryDocumentWriter.RecordFlags) 0)
      size += 2;
    else if ((flags & BinaryDocumentWriter.RecordFlags.HasText) != (BinaryDocumentWriter.RecordFlags) 0)
      size += 4;
    else if ((flags & BinaryDocumentWriter.RecordFlags.HasPicture) != (BinaryDocumentWriter.RecordFlags) 0)
      size += 8;
    return size;
  }

  [Flags]
  private enum RecordFlags
  {
    HasHeader = 1,
    HasBody = 2,
    HasOffset = 4,
    HasSize = 8,
    HasAnchor = 16, // 0x00000010
    /// <summary>
    /// Both composite loops keep reading components while this bit is set.
    /// </summary>
    HasStyle = 32, // 0x00000020
    HasText = 64, // 0x00000040
    HasPicture = 128, // 0x00000080
    /// <summary>
    /// This bit is tested only on the final component's flags.
    /// </summary>
    HasShape = 256, // 0x00000100
    HasLink = 512, // 0x00000200
  }
}
