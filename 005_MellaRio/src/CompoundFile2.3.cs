using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
#if !FULLFRAMEWORK27
using System.Linq;
#endif

internal class CompoundFile2 : StructuredStorageBase
{
    #region Constants
    private const string RootEntryName = "Root Entry";
    #endregion

    #region Members
    // Compound file handle
    private Stream _mainStream;

    private CompoundFileHeader _header;
    private SectorChain _mainFat;
    private MiniFatTable _minifat;
    private DirectoryEntries _directoryEntries;
    private RootStorage _rootStorage;

    // buffer stream - for addditions to consolidate small streams.
    private Stream _fatStream;
    private Stream _miniFatStream;
    private SectorChain _miniFat;
    private bool _isClosed;
    #endregion

    #region Properties
    internal CompoundFileHeader Header
    {
        get
        {
            return _header;
        }
    }

    public DirectoryEntries Directory
    {
        get
        {
            return _directoryEntries;
        }
    }

    public IStorage RootStorage
    {
        get
        {
            return _rootStorage;
        }
    }

    internal MiniFatTable MiniFat
    {
        get
        {
            return _minifat;
        }
    }

    internal SectorChain Fat
    {
        get
        {
            return _mainFat;
        }
    }

    internal Stream BaseStream
    {
        get
        {
            return _mainStream;
        }
    }

    internal bool IsModified
    {
        get
        {
            return _isClosed;
        }
        set
        {
            _isClosed = value;
        }
    }
    #endregion

    #region Static Methods
    public static void ReadFileAndReport()
    {
        CompoundFile2 compoundFile = new CompoundFile2();

        using (FileStream stream = new FileStream(@"", FileMode.Open,
            FileAccess.Read, FileShare.Read))
        {
            compoundFile.Load(stream);
            IStorage rootStorage = compoundFile.RootStorage;

            EntryStream byteArr = rootStorage.__n6b86b273ff34fce19d6b804e(@"");
            Console.WriteLine(byteArr.Length);
        }
    }

    private static void DumpDirectory(string destination, DirectoryEntries directory)
    {
        string fileName = Path.Combine(destination, @"");
        using (StreamWriter writer = new StreamWriter(fileName))
        {
            List<DirectoryEntry> values = directory.abfh();
            for (int index = 0; index < values.Count; ++index)
            {
                DirectoryEntry entry = values[index];

                // Beautify output
                writer.WriteLine(new string('-', 20));

                writer.WriteLine(@"", entry.aqpv());
                writer.WriteLine(@"", entry.aqpi(), entry.aqpj());
                writer.WriteLine(@"", entry.aqpl(), entry.aqpn(), entry.aqpp());
                writer.WriteLine(@"", entry.aqpr(), entry.aqps(), entry.aqpt());
                writer.WriteLine(@"", entry.aqpo(), entry.aqpu());
            }
        }
    }

    private static void ExtractStorage(string destination, IStorage storage)
    {
        string[] fileNames = storage.__n6b86b273ff34fce19d6b804e();
        foreach (string fileName in fileNames)
        {
            ExtractStream(destination, fileName, storage);
        }

        string[] directories = storage.__nd4735e3a265e16eee03f5971();
        for (int index = 0; index < directories.Length; ++index)
        {
            string name = directories[index];
            string path = CombineWithinDestination(destination, name);
            System.IO.Directory.CreateDirectory(path);

            using (IStorage childStorage = storage.__nef2d127de37b942baad06145(name))
            {
                ExtractStorage(path, childStorage);
            }
        }
    }

    private static void ExtractStream(string destination, string name, IStorage storage)
    {
        const int BUFFER_SIZE = 32768;
        byte[] buffer = new byte[BUFFER_SIZE];

        using (Stream stream = storage.__n6b86b273ff34fce19d6b804e(name))
        {
            while (name[0] < ' ')
            {
                name = name.Substring(1);
            }
            string fileName = CombineWithinDestination(destination, name);

            using (FileStream destinationStream = new FileStream(fileName
                , FileMode.Create, FileAccess.Write, FileShare.None))
            {
                while (true)
                {
                    int readLength = stream.Read(buffer, 0, BUFFER_SIZE);
                    if (readLength <= 0)
                    {
                        break;
                    }
                    destinationStream.Write(buffer, 0, readLength);
                }
            }
        }
    }

    private static string CombineWithinDestination(string destination, string name)
    {
        string combined = Path.Combine(destination, name);
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(destination) ? "." : destination);
        string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
            ? basePath : basePath + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(combined);
        if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidDataException("Entry name resolves outside the destination folder.");
        }
        return combined;
    }
    #endregion

    #region Constructors
    public CompoundFile2()
    {
        // Create in memory file
        _mainStream = new MemoryStream();

        // Create empty root

        CreateEmpty();
    }

    public CompoundFile2(Stream stream)
    {
        Load(stream);
    }

    public CompoundFile2(string fileName, bool create)
    {
        if (create == false)
        {
            using (FileStream st = new FileStream(fileName, FileMode.Open,
                FileAccess.Read, FileShare.Read))
            {
                Load(st);
            }
        }
        else
        {
            _mainStream = new FileStream(fileName, FileMode.Create,
                FileAccess.ReadWrite, FileShare.None);
            CreateEmpty();
        }
    }

    public void Load(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        _mainStream = new MemoryStream((int)(stream.Length - stream.Position));
        _mainStream.SetLength(stream.Length - stream.Position);
        stream.Read(((MemoryStream)_mainStream).GetBuffer(), 0, (int)(stream.Length - stream.Position));
        _mainStream.Position = 0;

        _header = new CompoundFileHeader(_mainStream);
        _minifat = new MiniFatTable(_mainStream, _header);
        _mainFat = new SectorChain(this, _mainStream, _minifat, _header);
        byte[] directoryBuffer = _mainFat.wfr(_mainStream,
            _header.alie(), this);
        _directoryEntries = new DirectoryEntries(directoryBuffer);

        DirectoryEntry rootEntry = _directoryEntries.abfh()[0];
        _rootStorage = new RootStorage(this, rootEntry);

        int rootStartBlock = rootEntry.aqpo();
        if (rootStartBlock < 0)
        {
            return;
        }

        _fatStream = new MemoryStream(_mainFat.wfr(_mainStream, rootStartBlock, this));
        _miniFatStream = new MemoryStream(_mainFat.wfr(_mainStream, _header.alii(), this));
        _miniFat = new SectorChain(_fatStream, _header.alhz(), _miniFatStream, 0);
        _mainFat.wft(rootStartBlock);
        _mainFat.wft(_header.alii());
    }

    private void CreateEmpty()
    {
        _directoryEntries = new DirectoryEntries();
        _rootStorage = new RootStorage(this, RootEntryName, 0);

        // Initialize with 512 zeroed bytes
        _mainStream.SetLength(512);

        _header = new CompoundFileHeader();
        _minifat = new MiniFatTable();

        DirectoryEntry entry = _rootStorage.__n5feceb66ffc86f38d952786c();
        entry.aqpi(DirectoryEntry.EntryType.Root);
        _directoryEntries.abfi(entry);
        _mainFat = new SectorChain(_mainStream, _header.alhy(), 512);
    }

    internal void ReadRawBytes(byte[] buffer, int offset, int startIndex, CompoundFileHeader header)
    {
        ushort value = header.alhy();
        int value1 = header.alhv();
        long position = GetSectorOffset(startIndex, value);
        _mainStream.Position = position;
        _mainStream.Read(buffer, offset, (int)value1);
    }

    internal Stream OpenEntryStream(DirectoryEntry entry)
    {
        if (entry == null)
            throw new ArgumentNullException(@"");
        Stream stream = null;
        if (entry.aqpj() != DirectoryEntry.EntryType.Stream)
        {
            return stream;
        }
        SectorChain chain;
        Stream parent;
        if (entry.aqpu() < this._header.alih() && (this._miniFat != null))
        {
            chain = this._miniFat;
            parent = this._fatStream;
        }
        else
        {
            chain = this._mainFat;
            parent = this._mainStream;
        }
        byte[] data = chain.wfr(parent, entry.aqpo(), this);
        if (data != null)
        {
            stream = new MemoryStream(data);
        }
        else
        {
            stream = new MemoryStream();
        }
        stream.SetLength((long)entry.aqpu());
        return stream;
    }

    internal void WriteEntryContent(DirectoryEntry entry, Stream stream)
    {
        if (entry == null)
        {
            throw new ArgumentNullException("entry");
        }

        if (stream.Length >= _header.alih())
        {
            WriteMainStreamEntry(entry, stream);
        }
        else
        {
            WriteMiniStreamEntry(entry, stream);
        }

        entry.aqpi((uint)(stream.Length));
    }

    private void WriteMainStreamEntry(DirectoryEntry entry, Stream stream)
    {
        _header.alhy();

        int blockSize = _header.alhv();
        long old_size = entry.aqpu();
        long new_size = stream.Length;

        int numOldBlocks = (int)(Math.Ceiling((double)old_size / blockSize));
        int numNewBlocks = (int)(Math.Ceiling((double)new_size / blockSize));

        ResizeEntryChain(entry, numOldBlocks, numNewBlocks, _mainFat);

        WriteChain(_mainStream, entry.aqpo(), stream, _mainFat);
    }

    private void WriteMiniStreamEntry(DirectoryEntry entry, Stream stream)
    {
        if (_fatStream == null)
        {
            _fatStream = new MemoryStream();
        }
        if (_miniFat == null)
        {
            _miniFat = new SectorChain(_fatStream, _header.alhz(), 0);
        }

        _header.alhz();

        int size = _miniFat.wfq();
        long old_size = entry.aqpu();
        long new_size = stream.Length;

        int num_old_blocks = (int)(Math.Ceiling((double)old_size / size));
        int num_new_blocks = (int)(Math.Ceiling((double)new_size / size));

        ResizeEntryChain(entry, num_old_blocks, num_new_blocks, _miniFat);

        WriteChain(_fatStream, entry.aqpo(), stream, _miniFat);
    }

    private void WriteChain(Stream stream, int startBlock, Stream source, SectorChain smallBlockArray)
    {
        if (source == null)
        {
            throw new ArgumentNullException(@"");
        }

        long position = smallBlockArray.wfv(startBlock);
        int blockSize = smallBlockArray.wfq();

        byte[] rewriteBuffer = new byte[blockSize];
        long end = source.Position;
        source.Position = 0;

        int count = 0;
        while (true)
        {
            count = source.Read(rewriteBuffer, 0, blockSize);
            if (count <= 0)
            {
                break;
            }

            stream.Position = position;
            stream.Write(rewriteBuffer, 0, count);

            startBlock = smallBlockArray.wfs(startBlock);
            if (startBlock < 0)
            {
                break;
            }
            position = smallBlockArray.wfv(startBlock);
        }
        source.Position = end;
    }

    private void ResizeEntryChain(DirectoryEntry entry, int oldBlocks, int newBlocks, SectorChain smallBlockChain)
    {
        if (oldBlocks == newBlocks)
        {
            return;
        }

        int startBlock;
        if (entry.aqpg >= 0)
        {
            startBlock = entry.aqpg;
        }
        else
        {
            startBlock = entry.aqpo();
        }

        int newStartBlock = ResizeChain(startBlock, oldBlocks, newBlocks, smallBlockChain);
        if (startBlock < 0)
        {
            entry.aqpu(newStartBlock);
        }
    }

    private int ResizeChain(int startBlock, int oldBlocks, int newBlocks, SectorChain chain)
    {
        int result = -1;
        if (oldBlocks == newBlocks)
        {
            result = startBlock;
        }
        else if (oldBlocks < newBlocks)
        {
            // find the last block of the existing chain
            int next = startBlock >= 0 ? chain.wfs(startBlock) : startBlock;
            while (next >= 0)
            {
                startBlock = next;
                next = chain.wfs(startBlock);
            }

            int allocated = chain.wfr(startBlock, newBlocks - oldBlocks);
            if (startBlock < 0)
            {
                result = allocated;
            }
        }
        else
        {
            for (int count = 0; count < newBlocks - 1; ++count)
            {
                startBlock = chain.wfs(startBlock);
            }

            // mark new end of chain
            chain.wft(startBlock);
        }

        return result;
    }

    [System.CLSCompliant(false)]
    public static long GetSectorOffset(int blockIndex, ushort extensionStrength)
    {
        return (blockIndex << extensionStrength) + 0x200; //512
    }

    [System.CLSCompliant(false)]
    public static long GetSectorOffsetAt(int blockIndex, ushort extensionStrength,
        int padding)
    {
        return (blockIndex << extensionStrength) + padding;
    }

    public static bool IsCompoundFile(Stream stream)
    {
        return CompoundFileHeader.alhu(stream);
    }

    internal DirectoryEntry CreateEntry(string newName, DirectoryEntry.EntryType type)
    {
        DirectoryEntry entry = new DirectoryEntry(newName, type,
            _directoryEntries.abfh().Count);
        _directoryEntries.abfi(entry);

        DateTime now = DateTime.Now;
        entry.aqpr(now);
        entry.aqpi(now);
        return entry;
    }

    internal void RemoveEntry(DirectoryEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException("entry");
        }

        entry.aqpi(DirectoryEntry.EntryType.Invalid);

        if (entry.aqpj() == DirectoryEntry.EntryType.Stream)
        {
            this._mainFat.wft(entry.aqpo());
            entry.aqpu(-1);
        }
    }

    internal int ReadEntryBytes(DirectoryEntry entry, long position, byte[] buffer, int offset)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    internal void WriteEntryBytes(DirectoryEntry entry, long position, byte[] buffer, int offset,
        int count)
    {
        _header.alhy();
        int size = _header.alhv();
        long old_size = entry.aqpu();
        long new_size = (position + count);

        int num_old_blocks = (int)(Math.Ceiling((double)old_size / size));
        int num_new_blocks = (int)(Math.Ceiling((double)new_size / size));

        if (num_new_blocks > num_old_blocks)
        {
            ResizeEntryChain(entry, num_old_blocks, num_new_blocks, _mainFat);
        }

        int block = entry.aqpo();
        int blockSize = _mainFat.wfq();
        int blockEnd = blockSize;
        SeekBlock(entry, position, ref blockEnd, ref block);
        entry.aqpg = block;
        entry.aqph = blockEnd;

        int blockOffset = (int)(position % blockSize);
        while (count > 0)
        {
            int length = Math.Min(count, blockSize - blockOffset);
            _mainStream.Position = _mainFat.wfv(block) + blockOffset;
            _mainStream.Write(buffer, offset, length);

            blockOffset = 0;
            offset += length;
            count -= length;
            block = _mainFat.wfs(block);
        }

        entry.aqpi((uint)Math.Max(entry.aqpu(), new_size));
    }

    private void SeekBlock(DirectoryEntry entry, long position, ref int blockEnd, ref int block)
    {
        int blockSize = this._mainFat.wfq();
        if (entry.aqpg >= 0)
        {
            int remainder = (int)position % blockSize;
            long alignedPosition = remainder > 0 ? position + blockSize - remainder : position;
            if (entry.aqph > alignedPosition)
            {
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                blockEnd = entry.aqph;
                block = entry.aqpg;
            }
        }

        while (blockEnd <= position)
        {
            block = this._mainFat.wfs(block);
            blockEnd = blockEnd + blockSize;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IStorage __n5feceb66ffc86f38d952786c()
    {
        return _rootStorage;
    }

    public void Commit()
    {
        _rootStorage.__nef2d127de37b942baad06145();

        SaveMiniStream();
        SaveDirectory();

        _mainFat.wfr(_mainStream, _minifat, _header);
        _minifat.aocl(_mainStream, _header);
        _header.alif(_mainStream);

        _mainStream.Position = 0;
    }

    public void __n5feceb66ffc86f38d952786c(Stream stream)
    {
        Commit();
        WriteTo(stream);
    }

    private void WriteTo(Stream stream)
    {
        // Now just rewrite the file to the new stream
        const int BUFFER_SIZE = 32768;

        byte[] buffer = new byte[BUFFER_SIZE];

        MemoryStream ms = _mainStream as MemoryStream;
        if (ms != null)
        {
            ms.WriteTo(stream);
            return;
        }

        while (true)
        {
            int read = _mainStream.Read(buffer, 0, BUFFER_SIZE);
            if (read <= 0)
            {
                break;
            }

            stream.Write(buffer, 0, read);
        }
    }

    private void SaveMiniStream()
    {
        if (_fatStream == null || _fatStream.Length == 0)
        {
            return;
        }

        int blockCount = (int)(Math.Ceiling((double)_fatStream.Length / _header.alhv()));
        DirectoryEntry rootEntry = _directoryEntries.abfh()[0];
        int startBlock = rootEntry.aqpo();
        int oldBlocks = (int)(Math.Ceiling((double)rootEntry.aqpu() / _mainFat.wfq()));
        startBlock = ResizeChain(startBlock, oldBlocks, blockCount, _mainFat);
        WriteChain(_mainStream, startBlock, _fatStream, _mainFat);

        rootEntry.aqpu(startBlock);
        rootEntry.aqpi((uint)_fatStream.Length);

        MemoryStream miniFatStream = new MemoryStream();
        _miniFat.wfr(miniFatStream, _header.alhv());
        blockCount = (int)(Math.Ceiling((double)miniFatStream.Length / _header.alhv()));
        startBlock = ResizeChain(_header.alii(), _header.alij(), blockCount, _mainFat);
        WriteChain(_mainStream, startBlock, miniFatStream, _mainFat);

        _header.alhw(startBlock);
        _header.alhz();
        _header.alhz(blockCount);
    }

    private void SaveDirectory()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // Save directory entries to the stream
            _directoryEntries.abfi(stream);

            int dirSectorCount = (int)(Math.Ceiling(stream.Length / (double)_header.alhv()));

            int startSector = _header.alie();
            int oldBlocks = 0;
            if (startSector >= 0)
            {
                oldBlocks = _mainFat.wfw(startSector);
            }
            startSector = ResizeChain(startSector, oldBlocks, dirSectorCount, _mainFat);

            // save directory chain initialization infos in header
            _header.alif(startSector);

            // Now write the directory chain
            WriteChain(_mainStream, startSector, stream, _mainFat);
        }
    }

    public void SaveToFile(string fileName)
    {
        using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            __n5feceb66ffc86f38d952786c(fs);
        }
    }

    #endregion

    public void Dispose()
    {
        if (_rootStorage != null)
        {
            _rootStorage.Dispose();
            _rootStorage = null;

            _mainStream.Dispose();
            _mainStream = null;
            _header = null;
            _mainFat = null;
            _directoryEntries = null;
        }
    }
}
