/*
 * Holds a sector allocation table in which each int entry gives the next sector of a chain, -2
 * ends a chain and -1 marks a free sector, with freed indices kept in a reuse list. The table is
 * built empty, read from a stream of 4-byte values, or assembled from table sectors read through a
 * SectorStream. Chains are followed to read data, released into the free list, and extended by
 * reusing free sectors before the backing stream is grown. SaveTable and WriteBlocks serialise the
 * entries back out in sector-sized or block-sized pieces.
 */
using System;
using System.Collections.Generic;
using System.IO;
internal partial class SectorTable
{
  private ushort sectorShift;
  private Stream stream;
  private int headerSize;
  private List<int> entries = new List<int>();
  private List<int> freeSectors = new List<int>();
  public int SectorSize()
  {
    // For example, a shift of 9 gives 512-byte sectors.
    return 1 << (int) this.sectorShift;
  }
  public SectorTable(Stream stream, ushort sectorShift, int headerSize)
  {
    this.stream = stream;
    this.sectorShift = sectorShift;
    this.headerSize = headerSize;
  }
  public SectorTable(Stream stream, ushort sectorShift, Stream table, int headerSize)
  {
    this.sectorShift = sectorShift;
    this.headerSize = headerSize;
    this.stream = stream;
    table.Position = 0L;
    byte[] buffer = new byte[4];
    // Each 4-byte read becomes one entry, in the platform's byte order.
    while (table.Read(buffer, 0, 4) > 0)
    {
      int int32 = BitConverter.ToInt32(buffer, 0);
      this.entries.Add(int32);
    }
  }
  public SectorTable(SectorStream source, Stream target, ChainIndex chain, CompoundHeader header)
  {
    if (source == null)
      throw new ArgumentNullException("source");
    if (target == null)
      throw new ArgumentNullException("target");
    this.stream = source.GetStream();
    List<int> fromSheetIds = chain.GetSectors();
    int num1 = header.SectorSize();
    this.sectorShift = header.SectorShift();
    byte[] array = new byte[num1];
    int[] dst = new int[num1 >> 2];
    // The header size is fixed at 512 here, whatever the header reports.
    this.headerSize = 512;
    int num2 = 0;
    for (int count = fromSheetIds.Count; num2 < count; ++num2)
    {
      int fromSheetId = fromSheetIds[num2];
      // Negative sector ids in the chain are skipped, so only real sectors contribute entries.
      if (fromSheetId >= 0)
      {
        source.ReadSector(array, 0, fromSheetId, header);
        // Each table sector holds SectorSize/4 entries, and they are appended in chain order.
        Buffer.BlockCopy((Array) array, 0, (Array) dst, 0, num1);
        this.entries.AddRange((IEnumerable<int>) dst);
      }
    }
  }
  public byte[] ReadChain(Stream stream, int start, SectorStream source)
  {
    if (stream == null)
      throw new ArgumentNullException("stream");
    if (source == null)
      throw new ArgumentNullException("source");
    if (start < 0)
      return (byte[]) null;
    List<int> intList = new List<int>();
    source.Flush();
    int index = start;
    // A chain longer than the table, or a link outside it, raises ApplicationException, so a
    // looping chain cannot run forever.
    while (index != -2)
    {
      if (index < 0 || index >= this.entries.Count || intList.Count >= this.entries.Count)
        throw new ApplicationException();
      intList.Add(index);
      index = this.entries[index];
    }
    int count = intList.Count;
    // The result is the chain's sectors laid end to end, one full sector for each link.
    byte[] buffer = new byte[count << (int) this.sectorShift];
    int num1 = 1 << (int) this.sectorShift;
    for (int index1 = 0; index1 < count; ++index1)
    {
      long num2 = this.GetSectorOffset(intList[index1]);
      stream.Position = num2;
      stream.Read(buffer, index1 * num1, num1);
    }
    return buffer;
  }
  internal int GetNext(int sector)
  {
    return this.entries[sector];
  }
  /// <summary>
  /// The given sector stays in use and becomes the end of its chain; every sector after it is
  /// marked free and queued for reuse.
  /// </summary>
  internal void ReleaseSector(int sector)
  {
    int index = this.entries[sector];
    this.entries[sector] = -2;
    while (index != -2)
    {
      sector = index;
      index = this.entries[sector];
      this.entries[sector] = -1;
      this.freeSectors.Add(sector);
    }
  }
  internal int AllocateSectors(int last, int count)
  {
    // A zero or negative count leaves the chain unchanged and returns last.
    if (count <= 0)
      return last;
    int available = this.freeSectors.Count;
    // Free sectors are used up first, and only the remainder grows the stream.
    int reused = Math.Min(count, available);
    int added = count - reused;
    int first = this.TakeFreeSectors(ref last, reused);
    first = this.AppendSectors(ref last, added);
    // Marks the chain's new final sector as its end.
    this.entries[last] = -2;
    return first;
  }
  internal void FreeSector(int sector)
  {
    int count = this.entries.Count;
    if (sector < 0 || sector >= count)
      throw new ArgumentOutOfRangeException(nameof (sector));
    // Freeing the final entry shrinks the stream by one sector instead of leaving a free gap at
    // the end.
    if (sector == count - 1)
    {
      this.entries.RemoveAt(sector);
      this.ShrinkStream();
    }
    else
    {
      this.entries[sector] = -1;
      this.freeSectors.Add(sector);
    }
  }
  private void ShrinkStream()
  {
    long num = Math.Max(0L, this.stream.Length - (long) this.SectorSize());
    this.stream.SetLength(num);
  }
  /// <summary>
  /// Each new entry first points to the index after it; the previous sector is then linked to it,
  /// and after the loop the last one is set to -2.
  /// </summary>
  private int AppendSectors(ref int last, int count)
  {
    int first = last;
    int previous = last;
    last = this.GrowStream(count);
    if (first < 0)
      first = last;
    for (int added = 0; added < count; ++added)
    {
      this.entries.Add(last + 1);
      if (previous >= 0)
        this.entries[previous] = last;
      previous = last;
      ++last;
    }
    --last;
    this.entries[last] = -2;
    return first;
  }
  /// <summary>
  /// Returns the index of the first new sector, e.g. with shift 9, header 512 and a length of 2560
  /// the index is (2560-512)&gt;&gt;9 = 4.
  /// </summary>
  private int GrowStream(int count)
  {
    long length = this.stream.Length;
    this.stream.SetLength(length + (long) (count << (int) this.sectorShift));
    return (int) (length - (long) this.headerSize >> (int) this.sectorShift);
  }
  /// <summary>
  /// Links the first count free sectors in list order after last, or starts a new chain when last
  /// is negative, then removes them from the list.
  /// </summary>
  private int TakeFreeSectors(ref int last, int count)
  {
    int first = last;
    for (int index = 0; index < count; ++index)
    {
      int sector = this.freeSectors[index];
      if (last < 0)
        first = sector;
      else
        this.entries[last] = sector;
      last = sector;
    }
    this.freeSectors.RemoveRange(0, count);
    return first;
  }
  public void SaveTable(Stream target, ChainIndex blocks, CompoundHeader descriptor)
  {
    int count = this.entries.Count;
    int num1 = descriptor.SectorSize();
    ushort num2 = descriptor.SectorShift();
    // num3 is one less than the number of entries per sector; with 512-byte sectors it is 127, and
    // 1000 entries give a0 = ceil((127000-109)/16128) = 8.
    int num3 = this.SectorSize() / 4 - 1;
    int a0 = (int) Math.Ceiling(((double) num3 * (double) count - 109.0) / ((double) num3 * (double) num3 - 1.0));
    descriptor.SetFatSectorCount(a0);
    byte[] buffer = new byte[num1];
    // The table-sector chain is prepared and topped up before writing, so intList holds at least
    // a0 sectors.
    blocks.Prepare(a0, this);
    this.AddTableSectors(a0, blocks);
    List<int> intList = blocks.GetSectors();
    int num4 = 0;
    for (int index1 = 0; index1 < a0; ++index1)
    {
      // Each pass writes the next run of entries into one table sector, at an offset computed with
      // the descriptor's shift.
      num4 = this.FillBlock(num4, buffer);
      int sector = intList[index1];
      long offset = SectorStream.GetSectorOffset(sector, num2);
      target.Seek(offset, SeekOrigin.Begin);
      target.Write(buffer, 0, num1);
    }
  }
  private void AddTableSectors(int count, ChainIndex blocks)
  {
    if (blocks == null)
      throw new ArgumentNullException(nameof (blocks));
    List<int> intList = blocks.GetSectors();
    int existing = intList.Count;
    if (existing >= count)
      return;
    for (int index = existing; index < count; ++index)
    {
      // New table sectors are marked -3 rather than chained.
      int sector = this.AppendSector(-3);
      intList.Add(sector);
    }
  }
  /// <summary>
  /// Returns the index after the last entry copied; any unused tail of the buffer is padded with -1
  /// entries.
  /// </summary>
  private int FillBlock(int index, byte[] buffer)
  {
    int count = this.entries.Count;
    int length = buffer.Length;
    int offset = 0;
    while (offset < length && index < count)
    {
      Buffer.BlockCopy((Array) BitConverter.GetBytes(this.entries[index]), 0, (Array) buffer, offset, 4);
      offset += 4;
      ++index;
    }
    if (offset < length)
    {
      byte[] bytes = BitConverter.GetBytes(-1);
      while (offset < length)
      {
        Buffer.BlockCopy((Array) bytes, 0, (Array) buffer, offset, 4);
        offset += 4;
      }
    }
    return index;
  }
  internal int AppendSector(int value)
  {
    int sector;
    int count = this.freeSectors.Count;
    // The most recently freed sector is reused first; otherwise the stream grows by one sector and
    // a new entry is appended.
    if (count <= 0)
    {
      sector = this.AllocateSector();
      this.entries.Add(value);
    }
    else
    {
      int index = count - 1;
      sector = this.freeSectors[index];
      this.freeSectors.RemoveAt(index);
      this.entries[sector] = value;
    }
    return sector;
  }
  internal int AllocateSector()
  {
    long length = this.stream.Length;
    int size = this.SectorSize();
    this.stream.SetLength(length + (long) size);
    return (int) (length - (long) this.headerSize >> (int) this.sectorShift);
  }
  internal void WriteBlocks(MemoryStream stream, int blockSize)
  {
    if (stream == null)
      throw new ArgumentNullException("Stream");
    if (blockSize <= 0)
      throw new ArgumentOutOfRangeException("blockSize");
    int count = this.entries.Count;
    // Example: 300 entries with 512-byte blocks gives 1200/512, rounded up to 3 blocks of 128
    // entries, and the third block holds 44 entries followed by -1 padding.
    int num = (int) Math.Ceiling((double) (count * 4) / (double) blockSize);
    byte[] buffer = new byte[blockSize];
    int perBlock = blockSize / 4;
    for (int index = 0; index < num; ++index)
    {
      this.FillBlock(index * perBlock, buffer);
      stream.Write(buffer, 0, blockSize);
    }
  }
  internal long GetSectorOffset(int sector)
  {
    return SectorStream.GetSectorOffset(sector, this.sectorShift, this.headerSize);
  }
  /// <summary>
  /// The count includes the starting sector and ends at the first negative link; exceeding the
  /// entry count raises ApplicationException.
  /// </summary>
  internal int CountChain(int sector)
  {
    int num = 1;
    int limit = this.entries.Count;
    while ((sector = this.GetNext(sector)) >= 0)
    {
      if (++num > limit)
        throw new ApplicationException();
    }
    return num;
  }
}
