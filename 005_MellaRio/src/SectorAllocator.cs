/*
 * Keeps an in-memory table with one int per sector of a stream, holding either the next sector of
 * a chain or a mark: -1 free, -2 end of chain, -3 table sector. The table is loaded from a stream
 * of 4-byte ints or from table sectors listed by a RecordIndex, and it is written back block by
 * block. Chains are followed by ReadChain and CountChainLength. AllocateChain and AllocateSector
 * take sectors from the freeSectors pool first and then grow the stream, while FreeSector and
 * RemoveSector refill the pool. Appending assumes that entries.Count equals the number of sectors
 * after the header.
 */
using spr = MellaRio.Core.Spreadsheet.Collections;

internal class SectorAllocator
{
    private const int FreeSectorMark = -1;
    private const int EndOfChainMark = -2;
    private const int TableSectorMark = -3;

    private ushort sectorShift;
    private System.IO.Stream stream;
    private int headerSize;

    public int SectorSize
    {
        get
        {
            // A shift of 9 gives 512-byte sectors.
            return 1 << this.sectorShift;
        }
    }
    private System.Collections.Generic.List<int> entries = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Sectors are pooled only by FreeSector and RemoveSector. Entries of -1 that were loaded by a
    /// constructor are not added here.
    /// </summary>
    private System.Collections.Generic.List<int> freeSectors = new System.Collections.Generic.List<int>();

    public SectorAllocator(System.IO.Stream stream, ushort sectorShift, int headerSize)
    {
        this.stream = stream;
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
    }
    public SectorAllocator(System.IO.Stream stream, ushort sectorShift, System.IO.Stream table, int headerSize)
    {
        this.sectorShift = sectorShift;
        this.headerSize = headerSize;
        this.stream = stream;
        table.Position = 0;
        byte[] bytes = new byte[4];
        // Each 4-byte read becomes one entry, until Read returns 0.
        while (table.Read(bytes, 0, 4) > 0)
        {
            this.entries.Add(System.BitConverter.ToInt32(bytes, 0));
        }
    }

    public SectorAllocator(RecordStorage storage, System.IO.Stream source, RecordIndex index, BlockLayout layout)
    {
        if (storage == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ྷᇪ႒࿬ቪࠨᇤ॔࣢ࣤ࿻ቴࠨᇤར࿗ᇴ࣌࿭࿽࿸", 9));
        }
        else if (source == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ྷᇪ႒࿬ቪࠨᇤ॔࣢࿬ࠤᇠ࣮ຝễ࿬Ⴂဢࠤᇠ࣢࿬ࠤᇠ़࿳။ࠧቢࠪᇰࠧࠧᇸ࿭ဢ࣌࿭࿽࿸", 9));
        }
        this.stream = storage.mxl();
        System.Collections.Generic.List<int> rgsecs = index.auha();
        int numBytes = layout.axtp();
        this.sectorShift = layout.axtu();
        byte[] buffer = new byte[numBytes];
        int[] data = new int[numBytes >> 2];
        // The header size is fixed at 512 here rather than taken from the layout.
        this.headerSize = 512;

        int q = 0;
        int numberOfSectors = rgsecs.Count;
        while (q < numberOfSectors)
        {
            int value = rgsecs[q];
            // Negative entries in the index list are skipped. Each sector that is read adds
            // numBytes/4 entries in machine byte order.
            if (value >= 0)
            {
                storage.mxn(buffer, 0, value, layout);
                System.Buffer.BlockCopy(buffer, 0, data, 0, numBytes);

                this.entries.AddRange(data);
            }
            ++q;
        }
    }

    public byte[] ReadChain(System.IO.Stream source, int startSector, RecordStorage storage)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ྷችࠪ㏼", 5));
        }
        if (storage == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ྷᇪ႒࿬ቪࠨᇤ॔࣢࿻࿴ࠨᇠ࣢࿨࿰࿳ᇴႡࣂᇴဢㄨᇰྈ", 5));
        }
        // A negative start means there is no chain, so null is returned.
        if (startSector < 0)
        {
            return null;
        }

        System.Collections.Generic.List<int> sectors = new System.Collections.Generic.List<int>();

        storage.mxg();
        int i = startSector;
        while (i != EndOfChainMark)
        {
            // A negative mark other than -2, an index past the table, or more steps than there are
            // entries stops the walk, and the last case catches cycles.
            if (i < 0 || i >= this.entries.Count || sectors.Count >= this.entries.Count)
            {
                throw new System.ApplicationException();
            }
            sectors.Add(i);
            i = this.entries[i];
        }

        int chains = sectors.Count;
        // The chain 4→7→-2 with shift 9 gives 2 sectors and a 1024-byte result, read sector by
        // sector at GetSectorOffset.
        byte[] data = new byte[chains << this.sectorShift];
        int chainLength = 1 << this.sectorShift;
        int q = 0;
        int curPos = 0;

        while (q < chains)
        {
            long val = this.GetSectorOffset(sectors[q]);
            source.Position = val;
            source.Read(data, curPos, chainLength);
            ++q;
            curPos += chainLength;
        }

        return data;
    }


    internal int GetNextSector(int sector)
    {
        return this.entries[sector];
    }

    internal void FreeSector(int sector)
    {
        int val = this.entries[sector];
        // The given sector is kept as the new chain end. For the chain 3→5→8→-2, FreeSector(3)
        // sets 3 to -2, and sectors 5 and 8 become -1 and are pooled.
        this.entries[sector] = EndOfChainMark;

        while (val != EndOfChainMark)
        {
            sector = val;
            val = this.entries[sector];
            this.entries[sector] = FreeSectorMark;
            this.freeSectors.Add(sector);
        }
    }


    /// <summary>
    /// Extends the chain ending at lastSector by count sectors, or starts a new chain when
    /// lastSector is negative. It returns the original lastSector or the first new sector. For
    /// lastSector -1, count 3 and the pool [10], sector 10 is reused and two sectors are appended,
    /// say 20 and 21. This gives 10→20→21→-2, and 10 is returned.
    /// </summary>
    internal int AllocateChain(int lastSector, int count)
    {
        if (count <= 0)
            return lastSector;

        int vacantChain = this.freeSectors.Count;
        int numChainsToRemove = System.Math.Min(count, vacantChain);
        int numSectorsToAlloc = count - numChainsToRemove;

        int result = this.ReuseFreeSectors(ref lastSector, numChainsToRemove);
        if (numSectorsToAlloc > 0)
        {
            int appendedFirst = this.AppendSectors(ref lastSector, numSectorsToAlloc);
            if (result < 0)
                result = appendedFirst;
        }
        // lastSector now holds the final sector, which the ref calls have updated.
        this.entries[lastSector] = EndOfChainMark;

        return result;
    }


    internal void RemoveSector(int sector)
    {
        if (sector < 0)
        {
            throw new System.ArgumentOutOfRangeException(
                spr.RecordTableEnumerator.b("ྷύຸแ࿬", 4)
            );
        }
        int itemCount = this.entries.Count;
        if (sector >= itemCount)
        {
            throw new System.ArgumentOutOfRangeException(
                spr.RecordTableEnumerator.b("ྷύຸแ࿬", 4)
            );
        }
        // Only the final sector shrinks the table and the stream. Any other sector is marked free
        // and pooled.
        if (sector == (itemCount - 1))
        {
            this.entries.RemoveAt(sector);
            this.TruncateLastSector();
        }
        else
        {
            this.entries[sector] = FreeSectorMark;
            this.freeSectors.Add(sector);
        }
    }

    private void TruncateLastSector()
    {
        // Max keeps the length from going negative. The header size is not considered here.
        long requiredLength = System.Math.Max(0, stream.Length - this.SectorSize);
        stream.SetLength(requiredLength);
    }

    private int AppendSectors(ref int lastSector, int count)
    {
        int first = lastSector;
        int previous = lastSector;
        // GrowStream returns the index of the first new sector, which must equal entries.Count so
        // that each Add below lands at that index.
        lastSector = this.GrowStream(count);
        if (first < 0)
        {
            first = lastSector;
        }

        int val = 0;
        while (val < count)
        {
            // Each new entry first points to the next index. The last one is overwritten with -2
            // after the loop.
            this.entries.Add(lastSector + 1);
            if (previous >= 0)
            {
                this.entries[previous] = lastSector;
            }
            previous = lastSector;
            val++;
            lastSector = lastSector + 1;
        }

        --lastSector;
        this.entries[lastSector] = EndOfChainMark;
        return first;
    }

    private int GrowStream(int count)
    {
        int result;
        long cur = this.stream.Length;
        this.stream.SetLength(cur + (count << this.sectorShift));
        // With a header of 512, a shift of 9 and a length of 2048, the first new sector is
        // (2048-512)>>9 = 3.
        result = (int)((cur - this.headerSize) >> this.sectorShift);

        return result;
    }

    private int ReuseFreeSectors(ref int lastSector, int count)
    {
        int ret = lastSector;
        int val = 0;
        // Pooled sectors are taken from the front, unlike AllocateSector, which takes from the
        // back.
        while (val < count)
        {
            int sector = this.freeSectors[val];
            if (lastSector < 0)
            {
                ret = sector;
            }
            else
            {
                this.entries[lastSector] = sector;
            }
            lastSector = sector;
            val++;
        }

        this.freeSectors.RemoveRange(0, count);
        return ret;
    }

    public void WriteTable(System.IO.Stream target, RecordIndex index, BlockLayout layout)
    {
        int itemCount = this.entries.Count;
        int dataSectorLength = layout.axtp();
        ushort dataHeaderSize = layout.axtu();
        // Each 4-byte table entry fits SectorSize/4 per sector, less one.
        int entriesPerBlockSector = (this.SectorSize / 4) - 1;
        double q = (double)entriesPerBlockSector * (double)itemCount - 109.0;
        double a = (double)entriesPerBlockSector * (double)entriesPerBlockSector - 1.0;
        // With 512-byte sectors (127 entries per sector) and 1000 entries, (127000-109)/16128 ≈
        // 7.87 rounds up to 8 sectors. For 0 entries the result is 0.
        int requiredSectors = (int)System.Math.Ceiling(q / a);
        layout.axtp(requiredSectors);

        byte[] buffer = new byte[dataSectorLength];
        // The count is handed to the layout and the index before EnsureTableSectors tops up the
        // index list.
        index.auhb(requiredSectors, this);
        this.EnsureTableSectors(requiredSectors, index);

        System.Collections.Generic.List<int> rgsecs = index.auha();

        int i = 0;
        int numSectors = 0;

        while (i < requiredSectors)
        {
            // numSectors carries the next entry index from block to block.
            numSectors = this.FillBlock(numSectors, buffer);

            int offset = rgsecs[i];
            long val = RecordStorage.mxn(offset, dataHeaderSize);
            target.Seek(val, System.IO.SeekOrigin.Begin);
            target.Write(buffer, 0, dataSectorLength);

            ++i;
        }
    }
    private void EnsureTableSectors(int requiredSectors, RecordIndex index)
    {
        if (index == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ྷᇪ႒࿬ቪࠨᇤࠢࡸ࣊࣬࠾ᇼ࿻ࠢᇡಫ႔࿖࿶ࣂᇨችࠪ㏼", 11)
            );
        }
        System.Collections.Generic.List<int> presentRgsecs = index.auha();
        int presentRgsecCount = presentRgsecs.Count;
        if (requiredSectors > presentRgsecCount)
        {
            int requiredCount = requiredSectors - presentRgsecCount;
            int last = 0;
            while (last < requiredCount)
            {
                // New table sectors are marked -3 in the table itself.
                int newSector = this.AllocateSector(TableSectorMark);
                presentRgsecs.Add(newSector);
                ++last;
            }
        }
    }

    private int FillBlock(int startEntry, byte[] block)
    {
        int itemCount = this.entries.Count;
        int length = block.Length;
        int bytes = 0;

        while (bytes < length && startEntry < itemCount)
        {
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.entries[startEntry]), 0, block, bytes, 4);
            bytes += 4;
            ++startEntry;
        }

        // Any space left after the last entry is padded with -1 marks. For a 512-byte block with
        // 72 entries left, 56 slots are padded, and the returned index is the end of the table.
        if (bytes < length)
        {
            byte[] byteArr = System.BitConverter.GetBytes(FreeSectorMark);
            while (bytes < length)
            {
                System.Buffer.BlockCopy(byteArr, 0, block, bytes, 4);
                bytes += 4;
            }
        }

        return startEntry;
    }
    internal int AllocateSector(int value)
    {
        int chain;

        if (this.freeSectors.Count > 0)
        {
            // 回收chain池中的可用chain
            var index = this.freeSectors.Count - 1;
            chain = this.freeSectors[index];
            this.freeSectors.RemoveAt(index);
            this.entries[chain] = value;
        }
        else
        {
            // AppendSector only grows the stream, so the matching entry must be added here.
            chain = this.AppendSector();
            // 相邻位置不需要填充，写入之前已经设置好了长度
            this.entries.Add(value);
        }

        return chain;
    }
    internal int AppendSector()
    {
        long baseOffset = this.stream.Length;
        int blength = this.SectorSize;

        this.stream.SetLength(baseOffset + blength);
        // The index comes from the old length, as in GrowStream.
        return (int)((baseOffset - this.headerSize) >> this.sectorShift);
    }


    internal void WriteBlocks(System.IO.MemoryStream target, int blockSize)
    {
        if (target == null)
        {
            throw new System.ArgumentNullException(
                spr.RecordTableEnumerator.b("ႬြႮႼႻဎᇀࠂ࿵ႚ࿺ࣂဢࡼࠄࡤ࿨ࡴࡼࡻ࠸࡫࡯࠸࡬ႯႪपరᄼௐࡾथᄼ࣐࿾ࡲࠡᇴူ᎗౑Ჶీࡼ࡯཰", 16)
            );
        }
        if (blockSize <= 0)
        {
            throw new System.ArgumentOutOfRangeException(
                spr.RecordTableEnumerator.b("ႬြႮႼႻဎᇀࠂ࿵ႚ࿺ࣂဢࡼࠄࡤ࿨ࡴࡼࡻ࠸࡫࡯࠸࡬ႯႪपరᄼௐࡾথ࠸ࠡᇵး", 16)
            );
        }

        int count = this.entries.Count;
        // 300 entries with 512-byte blocks give 1200/512 ≈ 2.34, so 3 blocks are written, and the
        // last one is padded by FillBlock.
        int chainCountInBlock = (int)System.Math.Ceiling((double)(count * 4) / (double)blockSize);

        byte[] buffer = new byte[blockSize];
        int entriesPerBlock = blockSize / 4;

        int val = 0;
        while (val < chainCountInBlock)
        {
            int start = val * entriesPerBlock;
            this.FillBlock(start, buffer);

            target.Write(buffer, 0, blockSize);
            ++val;
        }
    }

    internal long GetSectorOffset(int sector)
    {
        // The offset is computed by RecordStorage.mxn from the sector, this allocator's shift and
        // its header size.
        return RecordStorage.mxn(sector, this.sectorShift, this.headerSize);
    }

    internal int CountChainLength(int sector)
    {
        int result = 1;

        // The starting sector counts as 1. Any negative entry ends the count, not only -2, so
        // 4→7→-2 gives 2.
        while ((sector = this.GetNextSector(sector)) >= 0)
        {
            // Reaching the table's size means the chain loops back on itself.
            if (result >= this.entries.Count)
            {
                throw new System.ApplicationException();
            }
            result++;
        }

        return result;
    }
}
