/*
 * Wraps a compound-file container (a header, sector allocation tables, a directory of entries and
 * a mini stream for small streams) and holds the whole image in one backing stream. Loading copies
 * the input into memory, parses the header, free map and main allocation table, then reads the
 * directory chain and, if the root entry has a start sector, the mini stream and its allocation
 * table. Entry content is read and written through chains in either the main or the mini table,
 * chosen by comparing size against the header's mini stream cutoff. SaveChanges writes the mini
 * stream, directory, allocation table, free map and header back in a fixed order, since each step
 * can move sectors that later steps record.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompoundFile2 : StorageBase
{
    private const string RootEntryName = "Root Entry";

    /// <summary>
    /// Backing image of the whole file: a MemoryStream after loading or for a new in-memory file,
    /// or an owned FileStream when created on disk; Dispose closes it.
    /// </summary>
    private Stream m_stream;
    private FileHeader m_header;
    private AllocationTable m_allocation;
    private FreeSectorMap m_freeMap;
    private DirectoryTree2 m_directory;
    private RootEntry m_root;
    /// <summary>
    /// Mini stream content and its allocation table, kept in memory separately from the main image
    /// and written back into a main-sector chain by SaveMiniStream.
    /// </summary>
    private Stream m_miniStream;
    private Stream m_miniFatStream;
    private AllocationTable m_miniAllocation;
    private bool m_isDirty;

    public CompoundFile2()
    {
        this.m_stream = new MemoryStream();
        this.InitializeNew();
    }

    public CompoundFile2(Stream stream)
    {
        this.LoadStream(stream);
    }

    public CompoundFile2(string fileName, bool create)
    {
        // When opening, the file is copied into memory by LoadStream and closed at once; only the
        // create path keeps a FileStream open for the object's lifetime.
        if (!create)
        {
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.LoadStream(file);
            }
            return;
        }
        this.m_stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        this.InitializeNew();
    }

    internal FileHeader GetHeader()
    {
        return this.m_header;
    }

    public DirectoryTree2 GetDirectory()
    {
        return this.m_directory;
    }

    public CompoundStorage GetRoot()
    {
        return this.m_root;
    }

    internal FreeSectorMap GetFreeMap()
    {
        return this.m_freeMap;
    }

    internal AllocationTable GetAllocation()
    {
        return this.m_allocation;
    }

    internal Stream GetBaseStream()
    {
        return this.m_stream;
    }

    internal bool GetIsDirty()
    {
        return this.m_isDirty;
    }

    internal void SetIsDirty(bool value)
    {
        this.m_isDirty = value;
    }

    public void LoadStream(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        // Only the bytes from the stream's current position to its end are taken, so the input
        // need not be positioned at zero; an image over int.MaxValue bytes cannot fit one
        // MemoryStream and is rejected.
        long position = stream.Position;
        long length = stream.Length;
        if (length - position > int.MaxValue)
            throw new InvalidDataException();
        int size = (int)(length - position);
        MemoryStream memory = new MemoryStream(size);
        memory.SetLength(size);
        stream.Read(memory.GetBuffer(), 0, size);
        memory.Position = 0;
        this.m_stream = memory;

        // Order matters: the allocation table needs the header and free map, and the directory
        // chain can only be followed once the allocation table exists.
        this.m_header = new FileHeader(this.m_stream);
        this.m_freeMap = new FreeSectorMap(this.m_stream, this.m_header);
        this.m_allocation = new AllocationTable(this, this.m_stream, this.m_freeMap, this.m_header);

        byte[] directoryData = this.m_allocation.ReadChain(this.m_stream, this.m_header.GetDirectoryStart(), this);
        this.m_directory = new DirectoryTree2(directoryData);
        // Entry 0 is taken as the root; its start sector and size describe the mini stream rather
        // than ordinary content.
        DirectoryEntry2 rootEntry = this.m_directory.GetEntries()[0];
        this.m_root = new RootEntry(this, rootEntry);

        int miniStreamStart = rootEntry.GetStartSector();
        // A negative root start sector means the file has no mini stream, leaving the mini fields
        // null so OpenEntryStream falls back to the main table for every stream.
        if (miniStreamStart >= 0)
        {
            this.m_miniStream = new MemoryStream(this.m_allocation.ReadChain(this.m_stream, miniStreamStart, this));
            this.m_miniFatStream = new MemoryStream(this.m_allocation.ReadChain(this.m_stream, this.m_header.GetMiniFatStart(), this));
            this.m_miniAllocation = new AllocationTable(this.m_miniStream, this.m_header.GetMiniSectorShift(), this.m_miniFatStream, 0);
            // Both chains are copied into memory first, then released in the main table;
            // SaveMiniStream allocates main sectors for them again on save.
            this.m_allocation.FreeChain(miniStreamStart);
            this.m_allocation.FreeChain(this.m_header.GetMiniFatStart());
        }
    }

    private void InitializeNew()
    {
        this.m_directory = new DirectoryTree2();
        this.m_root = new RootEntry(this, RecordTableEnumerator.b("", 15), 0);
        // Reserves the 512 bytes that GetSectorOffset places before sector 0.
        this.m_stream.SetLength(512);
        this.m_header = new FileHeader();
        this.m_freeMap = new FreeSectorMap();
        DirectoryEntry2 rootEntry = this.m_root.GetEntry();
        rootEntry.SetEntryType(DirectoryEntry2.EntryType.Root);
        // The root is added first so it takes index 0, which LoadStream and SaveMiniStream assume.
        this.m_directory.Add(rootEntry);
        this.m_allocation = new AllocationTable(this.m_stream, this.m_header.GetSectorShift(), 512);
    }

    internal void ReadSector(byte[] buffer, int offset, int sector, FileHeader header)
    {
        ushort sectorShift = header.GetSectorShift();
        int sectorSize = header.GetSectorSize();
        // Seeks to the sector's absolute offset and reads one full sector into the buffer at the
        // given offset.
        long position = GetSectorOffset(sector, sectorShift);
        this.m_stream.Position = position;
        this.m_stream.Read(buffer, offset, sectorSize);
    }

    /// <summary>
    /// Returns null for entries that are not streams; otherwise the whole chain is read into a new
    /// MemoryStream, which is trimmed to the entry's recorded size, and an InvalidDataException is
    /// thrown if the chain holds fewer bytes than that size.
    /// </summary>
    internal Stream OpenEntryStream(DirectoryEntry2 entry)
    {
        if (entry == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        Stream result = null;
        if (entry.GetEntryType() == DirectoryEntry2.EntryType.Stream)
        {
            AllocationTable table;
            Stream source;
            if (this.m_miniAllocation != null && entry.GetSize() < this.m_header.GetMiniStreamCutoff())
            {
                table = this.m_miniAllocation;
                source = this.m_miniStream;
            }
            else
            {
                table = this.m_allocation;
                source = this.m_stream;
            }

            byte[] data = table.ReadChain(source, entry.GetStartSector(), this);
            if (data != null)
                result = new MemoryStream(data);
            else
                result = new MemoryStream();
            long size = entry.GetSize();
            if (size > result.Length)
                throw new InvalidDataException();
            result.SetLength(size);
        }
        return result;
    }

    internal void SetEntryContent(DirectoryEntry2 entry, Stream content)
    {
        if (entry == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        // Content shorter than the cutoff goes to the mini stream, anything else to the main
        // sectors.
        if (content.Length < (long)(ulong)this.m_header.GetMiniStreamCutoff())
            this.WriteMiniStreamData(entry, content);
        else
            this.WriteStreamData(entry, content);

        // The size is stored only after writing, because the write helpers read the old size from
        // the entry to count the sectors the chain already holds.
        entry.SetSize((uint)content.Length);
    }

    private void WriteStreamData(DirectoryEntry2 entry, Stream content)
    {
        int sectorSize = this.m_header.GetSectorSize();
        long oldSize = entry.GetSize();
        long newSize = content.Length;
        // Sector counts round up: with 512-byte sectors, 1000 bytes need 2 sectors and 1024 bytes
        // also need 2.
        int oldCount = (int)Math.Ceiling((double)oldSize / (double)sectorSize);
        int newCount = (int)Math.Ceiling((double)newSize / (double)sectorSize);
        this.ResizeChain(entry, oldCount, newCount, this.m_allocation);
        this.WriteChain(this.m_stream, entry.GetStartSector(), content, this.m_allocation);
    }

    private void WriteMiniStreamData(DirectoryEntry2 entry, Stream content)
    {
        if (this.m_miniStream == null)
            this.m_miniStream = new MemoryStream();
        if (this.m_miniAllocation == null)
            this.m_miniAllocation = new AllocationTable(this.m_miniStream, this.m_header.GetMiniSectorShift(), 0);

        int sectorSize = this.m_miniAllocation.GetSectorSize();
        long oldSize = entry.GetSize();
        long newSize = content.Length;
        int oldCount = (int)Math.Ceiling((double)oldSize / (double)sectorSize);
        int newCount = (int)Math.Ceiling((double)newSize / (double)sectorSize);
        this.ResizeChain(entry, oldCount, newCount, this.m_miniAllocation);
        this.WriteChain(this.m_miniStream, entry.GetStartSector(), content, this.m_miniAllocation);
    }

    /// <summary>
    /// Copies the source from its start into the chain one sector-sized buffer at a time, following
    /// GetNextSector; it stops when the source runs out or the chain ends (a negative next sector),
    /// and restores the source's position afterward. With 512-byte sectors, 1300 bytes are written
    /// as 512, 512 and 276.
    /// </summary>
    private void WriteChain(Stream target, int sector, Stream source, AllocationTable table)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        long offset = table.GetSectorOffset(sector);
        int sectorSize = table.GetSectorSize();
        byte[] buffer = new byte[sectorSize];
        long position = source.Position;
        source.Position = 0;

        int read;
        while ((read = source.Read(buffer, 0, sectorSize)) > 0)
        {
            target.Position = offset;
            target.Write(buffer, 0, read);
            sector = table.GetNextSector(sector);
            if (sector < 0)
                break;
            offset = table.GetSectorOffset(sector);
        }

        source.Position = position;
    }

    /// <summary>
    /// If the entry has a cached sector that is used as the starting point, otherwise its start
    /// sector; a new first sector is stored only when the chain began empty.
    /// </summary>
    private void ResizeChain(DirectoryEntry2 entry, int oldCount, int newCount, AllocationTable table)
    {
        if (oldCount == newCount)
            return;

        int start = entry.CachedSector >= 0 ? entry.CachedSector : entry.GetStartSector();
        int first = this.Reallocate(start, oldCount, newCount, table);
        if (start < 0)
            entry.SetStartSector(first);
    }

    /// <summary>
    /// Returns start when the counts match, the first newly allocated sector when start is
    /// negative, and -1 in every other case.
    /// </summary>
    private int Reallocate(int start, int oldCount, int newCount, AllocationTable table)
    {
        int result = -1;
        if (oldCount == newCount)
        {
            result = start;
            return result;
        }

        if (oldCount >= newCount)
        {
            // Shrinking: follows newCount - 1 links from start and hands the sector reached to
            // FreeChain.
            for (int i = 0; i < newCount - 1; i++)
                start = table.GetNextSector(start);
            table.FreeChain(start);
            return result;
        }

        // Growing: walks to the chain's last sector, so AllocateSectors appends newCount -
        // oldCount sectors after it; for example, going from 2 to 5 adds 3.
        int next = start >= 0 ? table.GetNextSector(start) : start;
        while (next >= 0)
        {
            start = next;
            next = table.GetNextSector(start);
        }

        int allocated = table.AllocateSectors(start, newCount - oldCount);
        if (start < 0)
            result = allocated;
        return result;
    }

    [CLSCompliant(false)]
    public static long GetSectorOffset(int sector, ushort sectorShift)
    {
        // The 512-byte header comes before sector 0: sector 3 with shift 9 starts at 3 × 512 + 512
        // = 2048.
        return ((long)sector << sectorShift) + 512;
    }

    [CLSCompliant(false)]
    public static long GetSectorOffsetAt(int sector, ushort sectorShift, int headerSize)
    {
        // Same arithmetic with a given header size: sector 2, shift 12 and header 4096 give 8192 +
        // 4096 = 12288.
        return ((long)sector << sectorShift) + headerSize;
    }

    public static bool IsCompoundFile(Stream stream)
    {
        return FileHeader.HasSignature(stream);
    }

    internal DirectoryEntry2 CreateEntry(string name, DirectoryEntry2.EntryType type)
    {
        // The new entry's index is the current entry count, so it matches the position it takes in
        // the directory list; both timestamps get the same local time.
        DirectoryEntry2 entry = new DirectoryEntry2(name, type, this.m_directory.GetEntries().Count);
        this.m_directory.Add(entry);
        DateTime now = DateTime.Now;
        entry.SetCreatedTime(now);
        entry.SetModifiedTime(now);
        return entry;
    }

    internal void RemoveEntry(DirectoryEntry2 entry)
    {
        if (entry == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        entry.SetEntryType(DirectoryEntry2.EntryType.Empty);
        if (entry.GetEntryType() == DirectoryEntry2.EntryType.Stream)
        {
            this.m_allocation.FreeChain(entry.GetStartSector());
            entry.SetStartSector(-1);
        }
    }

    internal int ReadEntryBytes(DirectoryEntry2 entry, long position, byte[] buffer, int offset)
    {
        throw new Exception(RecordTableEnumerator.b("", 8));
    }

    /// <summary>
    /// Writes through the main allocation table at any position: the chain is extended when the
    /// write reaches past the current sector count, but never shortened.
    /// </summary>
    internal void WriteEntryBytes(DirectoryEntry2 entry, long position, byte[] buffer, int offset, int count)
    {
        int sectorSize = this.m_header.GetSectorSize();
        long oldSize = entry.GetSize();
        long newSize = position + count;
        int oldCount = (int)Math.Ceiling((double)oldSize / (double)sectorSize);
        int newCount = (int)Math.Ceiling((double)newSize / (double)sectorSize);
        if (newCount > oldCount)
            this.ResizeChain(entry, oldCount, newCount, this.m_allocation);

        int sector = entry.GetStartSector();
        int allocationSectorSize = this.m_allocation.GetSectorSize();
        int chainEnd = allocationSectorSize;
        // chainEnd starts as the end offset of the first sector; FindSector moves sector and
        // chainEnd forward until the sector holds position, and the result is cached for the next
        // call.
        this.FindSector(entry, position, ref chainEnd, ref sector);
        entry.CachedSector = sector;
        entry.CachedOffset = chainEnd;

        // Traced with 512-byte sectors, position 700 and count 500: the write begins 188 bytes
        // into the second sector, puts 324 bytes there and 176 in the next, and newSize is 1200,
        // three sectors.
        int inSector = (int)(position % allocationSectorSize);
        while (count > 0)
        {
            int chunk = Math.Min(count, allocationSectorSize - inSector);
            long target = this.m_allocation.GetSectorOffset(sector) + inSector;
            this.m_stream.Position = target;
            this.m_stream.Write(buffer, offset, chunk);
            inSector = 0;
            offset += chunk;
            count -= chunk;
            sector = this.m_allocation.GetNextSector(sector);
        }

        // The size only grows, so overwriting inside existing content keeps the longer length.
        entry.SetSize((uint)Math.Max((long)entry.GetSize(), newSize));
    }

    /// <summary>
    /// Moves sector along the chain until chainEnd, the byte offset where the current sector ends,
    /// is past position. From position 700 and chainEnd 512 it advances once, to chainEnd 1024.
    /// </summary>
    private void FindSector(DirectoryEntry2 entry, long position, ref int chainEnd, ref int sector)
    {
        int sectorSize = this.m_allocation.GetSectorSize();

        if (entry.CachedSector >= 0)
        {
            // The cache is used only if its end offset is at or before position rounded up to a
            // sector boundary; for position 700 that bound is 1024.
            int remainder = (int)position % sectorSize;
            long target = remainder > 0 ? position + sectorSize - remainder : position;
            if (entry.CachedOffset <= target)
            {
                chainEnd = entry.CachedOffset;
                sector = entry.CachedSector;
            }
        }

        while (chainEnd <= position)
        {
            sector = this.m_allocation.GetNextSector(sector);
            chainEnd = chainEnd + sectorSize;
        }
    }

    public CompoundStorage GetRootStorage()
    {
        return this.m_root;
    }

    public void SaveChanges()
    {
        // Root flush comes first so pending content reaches the entries; the mini stream is saved
        // before the directory because it rewrites the root entry and the mini FAT header fields;
        // the allocation table, free map and header go last because earlier steps allocate sectors
        // they record.
        this.m_root.Flush();
        this.SaveMiniStream();
        this.SaveDirectory();
        this.m_allocation.Write(this.m_stream, this.m_freeMap, this.m_header);
        this.m_freeMap.Write(this.m_stream, this.m_header);
        this.m_header.Write(this.m_stream);
        // Rewinds so CopyTo's read loop for a non-memory stream starts at the beginning;
        // MemoryStream.WriteTo writes the whole buffer regardless of position.
        this.m_stream.Position = 0;
    }

    public void Save(Stream stream)
    {
        this.SaveChanges();
        this.CopyTo(stream);
    }

    private void CopyTo(Stream target)
    {
        MemoryStream memory = this.m_stream as MemoryStream;
        if (memory != null)
        {
            memory.WriteTo(target);
            return;
        }

        byte[] buffer = new byte[32768];
        int read;
        while ((read = this.m_stream.Read(buffer, 0, 32768)) > 0)
        {
            target.Write(buffer, 0, read);
        }
    }

    private void SaveMiniStream()
    {
        if (this.m_miniStream == null || this.m_miniStream.Length == 0)
            return;

        // Counted in main sectors, since the whole mini stream is stored as one chain in the main
        // table.
        int miniSectors = (int)Math.Ceiling((double)this.m_miniStream.Length / (double)this.m_header.GetSectorSize());
        DirectoryEntry2 rootEntry = this.m_directory.GetEntries()[0];
        int start = rootEntry.GetStartSector();
        int oldCount = (int)Math.Ceiling((double)rootEntry.GetSize() / (double)this.m_allocation.GetSectorSize());
        start = this.Reallocate(start, oldCount, miniSectors, this.m_allocation);
        this.WriteChain(this.m_stream, start, this.m_miniStream, this.m_allocation);

        DirectoryEntry2 root = this.m_directory.GetEntries()[0];
        root.SetStartSector(start);
        root.SetSize((uint)this.m_miniStream.Length);

        MemoryStream miniFat = new MemoryStream();
        // The mini allocation table is serialized into a temporary stream, then stored in its own
        // main-sector chain, whose start and sector count are recorded in the header.
        this.m_miniAllocation.Write(miniFat, this.m_header.GetSectorSize());
        int fatSectors = (int)Math.Ceiling((double)miniFat.Length / (double)this.m_header.GetSectorSize());
        start = this.Reallocate(this.m_header.GetMiniFatStart(), this.m_header.GetMiniFatSectorCount(), fatSectors, this.m_allocation);
        this.WriteChain(this.m_stream, start, miniFat, this.m_allocation);
        this.m_header.SetMiniFatStart(start);
        this.m_header.SetMiniFatSectorCount(fatSectors);
    }

    private void SaveDirectory()
    {
        MemoryStream data = new MemoryStream();
        this.m_directory.Write(data);
        int newCount = (int)Math.Ceiling((double)data.Length / (double)this.m_header.GetSectorSize());
        int start = this.m_header.GetDirectoryStart();
        // The old count comes from walking the existing chain; a negative start means no directory
        // has been stored yet.
        int oldCount = start >= 0 ? this.m_allocation.GetChainLength(start) : 0;
        start = this.Reallocate(start, oldCount, newCount, this.m_allocation);
        this.m_header.SetDirectoryStart(start);
        this.WriteChain(this.m_stream, start, data, this.m_allocation);
    }

    public void SaveToFile(string fileName)
    {
        using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            this.Save(file);
        }
    }

    public void Dispose()
    {
        // Only the first call releases resources, because m_root is cleared; later calls do
        // nothing.
        if (this.m_root != null)
        {
            this.m_root.Dispose();
            this.m_root = null;
            this.m_stream.Dispose();
            this.m_stream = null;
            this.m_header = null;
            this.m_allocation = null;
            this.m_directory = null;
        }
    }
}
