using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 
///     Docfile class encapsulates the compound file format.
///     Common codes (such as parsing header, building chains, reading/writing 
///     streams, etc.) are shared by reading and writing.
///     The root entry is always the first directory entry.
/// 
/// </summary>
internal class CompoundDocument
{
    const uint EndOfChain = 0xFFFFFFFE;

    Stream stream;
    
    spr6247 header;
    spr8595 fat;
    spr11098 miniFat;
    spr10884 directory;
    MemoryStream miniStream = null; // content of the small sectors

    // root and the children under root are handled specially
    spr3580 rootStorage;

    /// <summary>
    /// Checks to see whether the specified stream is a doc or xls compound 
    /// file stream.
    /// </summary>
    public static bool IsCompoundFileStream(Stream source)
    {
        long position = source.Position;

        byte[] signature = new byte[4];
        int count = source.Read(signature, 0, 4);

        source.Position = position;

        return HasHeaderSignature(signature, count);
    }

    /// <summary>
    /// Checks to see whether the specified byte buffer starts with a doc 
    /// or xls compound file stream signature.
    /// </summary>
    public static bool HasHeaderSignature(byte[] buffer, int length)
    {
        if (length < 4)
            return false;

        if (buffer[0] != 0xD0 || buffer[1] != 0xCF || buffer[2] != 0x11 || buffer[3] != 0xE0)
            return false;

        return true;
    }

    public CompoundDocument(spr3580 storage)
    {
        rootStorage = storage;
    }

    public CompoundDocument(Guid classId) : this(new spr3580(classId))
    {
    }

    public CompoundDocument(string fileName)
    {
        using (Stream fileStream = File.OpenRead(fileName))
        {
            Load(fileStream);
            BuildTree();
        }
    }

    public CompoundDocument(Stream source)
    {
        this.Load(source);
    }

    void Load(Stream source)
    {
        stream = source;
        stream.Position = 0;

        header = new spr6247(new BinaryReader(stream, System.Text.Encoding.Unicode));

        fat = new spr8595(stream, header);
        fat.aitq(); // Read the FAT saved in the header

        ValidateFat();

        miniFat = new spr11098(this.ReadChain(header.amyj, header.amyn(), header.amyn(), true));
        ReadDirectory();
    }

    // Validate the fat - at least one of the first entries must be in use.
    void ValidateFat()
    {
        int n = 2;
        
        int m = Math.Min(10, fat.fxe());
        for (uint i = 0; i < m; i++)
        {
            if (fat.fxd(i) != 0)
                return;
        }

        throw new InvalidOperationException(RecordTableEnumerator.b("", n));
    }

    public void Save(string fileName)
    {
        using (Stream fileStream = File.Create(fileName))
        {
            Save(fileStream);
        }
    }

    public void Save(Stream target)
    {
        // the header occupies the first 512 bytes
        stream = target;
        stream.Position = 512;

        header = new spr6247();

        fat = new spr8595(stream, header);
        miniFat = new spr11098();
        miniStream = new MemoryStream();
        directory = new spr10884();

        this.WriteDirectoryEntries(rootStorage, null);

        if (miniStream.Length > 0)
        {
            // write the small sectors as the root entry's content
            directory.non(0u).amzc = this.WriteData(miniStream, true);
            directory.non(0u).amzd = miniStream.Length;

            // write the mini FAT
            header.amyj = this.WriteData(miniFat.fxc(), true, out var o);
            header.amyk = o;
        }
        else
        {
            header.amyj = EndOfChain;
        }

        // write directory content
        // Caution: this must be done BEFORE saving FAT 
        // (to ensure that the directory chain is in the FAT).
        header.amyh = this.WriteData(directory.noo(), true);

        // write FATs - must be done after diretory chain is well set.
        fat.aits();
        stream.Position = 0;

        header.amyn(new BinaryWriter(stream, System.Text.Encoding.Unicode));

        stream.Position = stream.Length;
    }
   
    // Minor recursive function that works creating directory entries.
    void WriteDirectoryEntries(spr3580 storage, spr9188 parentEntry)
    {
        if (parentEntry == null)
        {
            parentEntry = new spr9188(RecordTableEnumerator.b("", 7), true, storage.vbi());
            directory.non(parentEntry);
        }

        if (storage.Count > 0)
        {
            parentEntry.amyx = (uint)directory.non();
        }

        for (int i = 0; i < storage.Count; i++)
        {
            string key = storage.GetKey(i) as string;
            object valByIndex = storage.GetByIndex(i);
            spr9188 entry;

            if (valByIndex is spr3580)
            {
                spr3580 _storage = valByIndex as spr3580;

                entry = new spr9188(key, false, _storage.vbi());

                directory.non(entry);
                this.WriteDirectoryEntries(_storage, entry);
            }
            else if (valByIndex is Stream)
            {
                Stream _content = (Stream)valByIndex;

                entry = new spr9188(key, spr11806.Stream, _content.Length);

                directory.non(entry);

                // Write the content
                entry.amzc = this.WriteData(_content, false);
            }
            else
            {
                throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
            }

            if (i < storage.Count - 1)
            {
                entry.amyw = (uint)directory.non();
            }
        }
    }

    // common function to write data to disk - used to write directory structure
    uint WriteData(Stream source, bool bigSectors, out int sectorCount)
    {
        sectorCount = 0;

        if (source.Length == 0)
        {
            return EndOfChain;
        }

        bool big = header.amyn(source.Length) || bigSectors;

        spr11098 _table;
        if (big)
            _table = fat;
        else
            _table = miniFat;

        Stream _blocks;
        if (big)
            _blocks = stream;
        else
            _blocks = miniStream;

        int m;
        if (big)
            m = 512;
        else
            m = 64;

        uint s = spr4798.nnq(_blocks.Position, big);

        source.Position = 0;

        CoreUtilities.CopyStream(source, _blocks);
        CoreUtilities.AlignStreamPosition(_blocks, m);
        sectorCount = CoreUtilities.DivideToInt(source.Length, m);

        uint o = 1;
        for (; o < sectorCount; o++)
        {
            _table.fxb(s + o);
        }
        _table.fxb(EndOfChain);

        return s;
    }

    private uint WriteData(Stream source, bool createDataStream)
    {
        int m;
        return this.WriteData(source, createDataStream, out m);
    }

    // Second part of reading the compound file - processes the directory sectors.
    void ReadDirectory()
    {
        directory = new spr10884();
        BinaryReader m = new BinaryReader(stream, System.Text.Encoding.Unicode);

        // a 512 byte sector holds four 128 byte directory entries
        uint s = header.amyh;
        long maxSectors = stream.Length / 512;
        long visited = 0;
        while (s != EndOfChain)
        {
            if (++visited > maxSectors)
            {
                throw new InvalidOperationException();
            }

            stream.Position = spr4798.nnq(s, true);

            for (int i = 0; i < 4; i++)
            {
                directory.non(new spr9188(m));
            }

            s = fat.fxd(s);
        }
    }

    // Read the certain count of bytes from a chain (fat or mini fat)
    MemoryStream ReadChain(uint startSector, int size, int maxSize, bool bigSectors)
    {
        bool _b = bigSectors || header.amyn((long)size);

        if (!_b)
        {
            // make sure the small sectors are loaded
            spr9188 dirEnt = directory.non(0u);
            if (dirEnt.amzc != uint.MaxValue && miniStream == null)
            {
                miniStream = this.ReadChain(dirEnt.amzc, (int)dirEnt.amzd, (int)dirEnt.amzd, true);
            }

            if (header.amyn() == 0 || miniStream == null)
            {
                return new MemoryStream();
            }
        }

        spr11098 _table1;
        if (_b)
            _table1 = fat;
        else
            _table1 = miniFat;

        Stream _work;
        if (_b)
            _work = stream;
        else
            _work = miniStream;

        int count;
        if (_b)
            count = 512;
        else
            count = 64;

        // a chain can never hold more bytes than its backing stream
        maxSize = (int)Math.Min((long)Math.Min(size, maxSize), _work.Length);
        MemoryStream _result = new MemoryStream(maxSize);
        _result.SetLength(maxSize);

        int i = 0;

        long l = _work.Position;

        uint n = startSector;
        while (n != EndOfChain)
        {
            long o = spr4798.nnq(n, _b);
            if (l != o)
            {
                _work.Position = l = o;
            }

            int _remaining = maxSize - i;
            if (_remaining == 0)
                break;

            int _tocopy = Math.Min(count, _remaining);
            int _read = _work.Read(_result.GetBuffer(), i, _tocopy);

            i += _tocopy;
            l += _tocopy;

            n = _table1.fxd(n);
        }

        return _result;
    }

    /// <summary>
    /// Retrieves the stream with the specified name from the 
    /// streams collection.
    /// </summary>
    public MemoryStream GetStream(string name)
    {
        spr9188 _entity = directory.non(name);

        if (_entity == null)
        {
            throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("", 11), name));
        }

        return this.ReadChain(_entity.amzc, (int)_entity.amzd, 512, false);
    }

    void BuildTree()
    {
        this.BuildTree(directory.non(0u), null);
    }

    void BuildTree(spr9188 entry, spr3580 parent)
    {
        if (entry.amze)
            return;
        entry.amze = true;

        switch (entry.amyt)
        {
            case spr11806.Empty:
                return;

            case spr11806.Storage:
            case spr11806.Root:
            {
                spr3580 storage = new spr3580(entry.amyy);
                if (entry.amyt == spr11806.Root && rootStorage == null)
                {
                    rootStorage = storage;
                }
                else
                {
                    parent.vbi(entry.amys, storage);
                }

                spr9188 _childE = directory.non(entry, entry.amyx);
                if (_childE != null)
                    this.BuildTree(_childE, storage);
                break;
            }

            case spr11806.Stream:
            {
                Stream content = this.ReadChain(entry.amzc, (int)entry.amzd, (int)entry.amzd, false);
                parent.vbi(entry.amys, content);
                break;
            }

            default:
                throw new InvalidOperationException(RecordTableEnumerator.b("", 3));
        }

        spr9188 _leftE = directory.non(entry, entry.amyv);
        if (_leftE != null)
            this.BuildTree(_leftE, parent);

        spr9188 _rightE = directory.non(entry, entry.amyw);
        if (_rightE != null)
            this.BuildTree(_rightE, parent);
    }

    /// <summary>
    /// Retrieves a value indicating whether the storage object
    /// is present in this storage or not.
    /// </summary>
    public bool ContainsEntry(string name)
    {
        return directory.non(name) != null;
    }

    /// <summary>
    /// Retrieves the root storage object of this 
    /// compound file.
    /// </summary>
    public spr3580 Root()
    {
        if (rootStorage == null)
        {
            this.BuildTree();
        }

        return rootStorage;
    }

    internal spr8595 SectorTable()
    {
        return fat;
    }
}
