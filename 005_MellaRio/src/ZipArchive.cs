/*
 * Builds, saves and loads ZIP archives whose entries are CustomPropertyPart objects, kept both in
 * an ordered list and in a case-insensitive name dictionary that every add and remove keeps in
 * step. Saving writes each entry's local data in list order, then a central directory header per
 * entry, then an end record that points back to that directory. Loading runs the other way: it
 * finds the end record by scanning backwards from the end of the stream, jumps to the central
 * directory just before it, builds one entry per header, and then lets each entry read its local
 * data and registers it by name.
 */
using Spire.Compression;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

internal partial class ZipArchive : IDisposable
{
    /// <summary>
    /// ZIP signatures as little-endian 32-bit values: end of central directory record and central
    /// directory file header.
    /// </summary>
    private const uint HEADER_EOCD = 0x06054B50;
    private const int HEADER_CD = 0x02014B50;

    /// <summary>
    /// Entry order here is the order entries are written on save and the order of their central
    /// directory headers.
    /// </summary>
    private List<CustomPropertyPart> _entries;
    /// <summary>
    /// Same entries as the list, keyed case-insensitively, so adding "A.txt" after "a.txt" counts
    /// as a duplicate.
    /// </summary>
    private Dictionary<string, CustomPropertyPart> _entryLookup;
    private bool _useCompression;
    private CompressionLevel _deflateCompressionLevel = CompressionLevel.Best;
    private AttributeWriteOptions _nameTransformer;

    public delegate Stream StreamTransform(Stream baseStream);
    public StreamTransform Transformer;

    public ZipArchive()
    {
        _entries = new List<CustomPropertyPart>();
        _entryLookup = new Dictionary<string, CustomPropertyPart>(StringComparer.OrdinalIgnoreCase);
        _useCompression = true;
        // Compression is on by default, and the transformer compresses into a Deflate stream over
        // the given base stream.
        Transformer = new StreamTransform(this.CreateDeflateTransform);
    }

    ~ZipArchive()
    {
        // Runs Dispose only while the entry list still exists.
        if (_entries != null)
        {
            Dispose();
        }
    }

    public CustomPropertyPart this[int index]
    {
        get
        {
            if (index < 0 || index >= _entries.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            return _entries[index];
        }
    }

    public CustomPropertyPart this[string name]
    {
        get
        {
            CustomPropertyPart value;
            // TryGetValue leaves value null when the name is missing, so this indexer returns null
            // instead of throwing, unlike the integer indexer.
            _entryLookup.TryGetValue(name, out value);
            return value;
        }
    }

    public int Count
    {
        get
        {
            // Guards against the list being null, unlike the other members that use it.
            if (_entries == null)
                return 0;
            return _entries.Count;
        }
    }

    public AttributeWriteOptions NameTransformer
    {
        get { return _nameTransformer; }
        set { _nameTransformer = value; }
    }

    public CompressionLevel DefaultCompression
    {
        get { return _deflateCompressionLevel; }
        set { _deflateCompressionLevel = value; }
    }

    public bool UseCompression
    {
        get { return _useCompression; }
        set { _useCompression = value; }
    }

    #region Reading

    /// <summary>
    /// Returns the position of the signature.
    /// -1 if signature was not found
    /// </summary>
    [CLSCompliant(false)]
    public static long LocateEndRecord(Stream stream, uint signature, int extraSize)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }
        if (!stream.CanSeek || !stream.CanRead)
            throw new ArgumentOutOfRangeException(nameof(stream));

        long length = stream.Length;
        if (length < 4L)
        {
            return -1L;
        }
        byte[] buffer = new byte[4];
        // The scan never goes below length minus extraSize (clamped at 0), so a search window of
        // 22 + 65535 bytes covers a fixed end record plus the largest possible 16-bit comment.
        long left = Math.Max(0L, length - extraSize);
        long pos = length - 1 - 4;
        stream.Position = pos;
        stream.Read(buffer, 0, 4);
        uint marker = BitConverter.ToUInt32(buffer, 0);
        bool found = (marker == signature);

        // Rolling window: shifting left drops the byte at pos+3, and the byte read at the new pos
        // becomes the low byte, so marker again equals the little-endian value of the four bytes
        // starting at pos, one byte further back each pass.
        while (!found && pos > left)
        {
            marker = marker << 8;
            pos--;
            stream.Position = pos;
            marker += (uint)stream.ReadByte();
            found = (marker == signature);
        }
        if (!found)
            return -1L;
        return pos;
    }

    public static Int32 ReadInt32(Stream stream)
    {
        byte[] bytes = new byte[4];
        // A short read, including end of stream, counts as a format error.
        if (stream.Read(bytes, 0, 4) != 4)
        {
            throw new ZipFormatException("Archive Read Exception");
        }
        // BitConverter uses the machine's byte order, which matches ZIP's little-endian fields on
        // little-endian hosts.
        return BitConverter.ToInt32(bytes, 0);
    }

    public static Int16 ReadInt16(Stream stream)
    {
        byte[] bytes = new byte[4];
        if (stream.Read(bytes, 0, 2) != 2)
        {
            throw new ZipFormatException("Archive Read Exception");
        }
        return BitConverter.ToInt16(bytes, 0);
    }

    #endregion Reading

    private Stream CreateDeflateTransform(Stream baseStream)
    {
        return new System.IO.Compression.DeflateStream(baseStream, System.IO.Compression.CompressionMode.Compress, true);
    }

    public CustomPropertyPart AddDirectory(string path)
    {
        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(path));

        // Attributes come from the real path before the name transformer rewrites it, because the
        // rewritten name need not exist on disk.
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        FileAttributes attributes = directoryInfo.Attributes;
        if (_nameTransformer != null)
        {
            path = _nameTransformer.RemovePrefix(path);
        }
        // A directory entry has no stream, and there is nothing for it to close.
        return AddStreamEntry(path, null, false, attributes);
    }

    public CustomPropertyPart AddFile(string fileName)
    {
        Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        FileInfo fileInfo = new FileInfo(fileName);
        FileAttributes attributes = fileInfo.Attributes;
        if (_nameTransformer != null)
        {
            fileName = _nameTransformer.RemovePrefix(fileName);
        }
        // The entry is passed closeStream true, so it owns the FileStream opened here.
        return AddStreamEntry(fileName, stream, true, attributes);
    }

    public CustomPropertyPart AddStreamEntry(string name, Stream stream, bool closeStream, FileAttributes attributes)
    {
        // Entry names always use forward slashes.
        name = name.Replace('\\', '/');
        // Rejects names with two or more colons: for "C:/a:b" the first and last colon indexes
        // differ; a single colon or none passes.
        if (name.IndexOf(':') != name.LastIndexOf(':'))
            throw new ArgumentOutOfRangeException(nameof(name), nameof(name));
        if (_entryLookup.ContainsKey(name))
            throw new ArgumentOutOfRangeException("Entry '" + name + "' already exists");

        CustomPropertyPart entry = new CustomPropertyPart(this, name, stream, closeStream, attributes);
        // Each new entry takes the archive's current default level, so changing DefaultCompression
        // later does not affect entries already added.
        entry.Compressor = _deflateCompressionLevel;
        return AttachEntry(entry);
    }

    public CustomPropertyPart AttachEntry(CustomPropertyPart entry)
    {
        if (entry == null)
            throw new ArgumentNullException(nameof(entry));
        _entries.Add(entry);
        // Dictionary.Add throws on a name already present in any letter case, so the entry is then
        // already in the list but not in the lookup.
        _entryLookup.Add(entry.Name, entry);
        return entry;
    }

    public void RemoveByName(string name)
    {
        int index = IndexOfName(name);
        if (index >= 0)
        {
            // Unknown names are ignored here, while RemoveEntryAt throws on a bad index.
            RemoveEntryAt(index);
        }
    }

    public void RemoveEntryAt(int index)
    {
        if (index < 0 || index >= _entries.Count)
            throw new ArgumentOutOfRangeException(nameof(index));

        CustomPropertyPart entry = this[index];
        _entries.RemoveAt(index);
        _entryLookup.Remove(entry.Name);
    }

    public void RemoveMatching(Regex regex)
    {
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            string name = _entries[i].Name;
            if (regex.IsMatch(name))
            {
                _entries.RemoveAt(i);
                _entryLookup.Remove(name);
                // Stepping i and count back keeps the loop on the element that shifted into slot i
                // after the removal.
                i--;
                count--;
            }
        }
    }

    public void SetEntryContent(string name, Stream stream, bool closeStream)
    {
        CustomPropertyPart entry = this[name];
        if (entry == null)
            throw new ArgumentOutOfRangeException(nameof(name), nameof(name));
        entry.SetData(stream, closeStream);
    }

    public void UpdateEntry(string name, Stream stream, bool closeStream, FileAttributes attributes)
    {
        CustomPropertyPart entry = this[name];
        if (entry != null)
        {
            // An existing entry only gets new data; attributes are used only when a new entry is
            // added.
            entry.SetData(stream, closeStream);
            return;
        }
        AddStreamEntry(name, stream, closeStream, attributes);
    }

    public void SetEntryBytes(string name, byte[] data)
    {
        CustomPropertyPart entry = this[name];
        if (entry == null)
            throw new ArgumentOutOfRangeException(nameof(name), nameof(name));
        MemoryStream stream = new MemoryStream(data);
        // The entry is told to close the MemoryStream wrapping the caller's array.
        entry.SetData(stream, true);
    }

    public void SaveFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(fileName));
        WriteFileToPath(fileName, false);
    }

    public void WriteFileToPath(string fileName, bool createDirectory)
    {
        if (fileName == null || fileName.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(fileName));

        if (createDirectory)
        {
            string fullPath = Path.GetFullPath(fileName);
            string directory = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directory))
            {
                // CreateDirectory also creates any missing parent directories.
                Directory.CreateDirectory(directory);
            }
        }
        // FileMode.Create truncates an existing file.
        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
        {
            SaveToStream(stream, false);
        }
    }

    public void SaveToStream(Stream stream, bool closeStream)
    {
        if (stream == null)
            throw new ArgumentNullException();

        Stream target = null;
        // A non-seekable target is swapped for a MemoryStream, because WriteCentralDirectory reads
        // stream.Position; the finished archive is copied to the real target afterwards.
        if (!stream.CanSeek)
        {
            target = stream;
            stream = new MemoryStream();
        }
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            entry.WriteLocalData(stream);
        }
        WriteCentralDirectory(stream);
        if (target != null)
        {
            // Rewinds the buffer, although MemoryStream.WriteTo copies the whole buffer regardless
            // of position.
            stream.Position = 0L;
            ((MemoryStream)stream).WriteTo(target);
            stream.Close();
            // From here on, closeStream applies to the caller's stream, not the buffer.
            stream = target;
        }
        if (closeStream)
        {
            stream.Close();
        }
    }

    public void LoadFromFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(fileName));

        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            LoadFromStream(stream, false);
        }
    }

    public void LoadFromStream(Stream stream, bool closeStream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));

        // Searches the last 22 + 65535 bytes, the size of an end record with a maximum-length
        // comment.
        long pos = LocateEndRecord(stream, HEADER_EOCD, 22 + UInt16.MaxValue);
        if (pos < 0)
            throw new ZipFormatException("Archive Read Exception");

        // Offset 12 of the end record holds the central directory size; for an end record at 1000
        // with size 150, the directory is read from 850.
        stream.Position = pos + 12;
        int size = ReadInt32(stream);
        long start = pos - size;
        stream.Position = start;
        // The central directory pass fills the list; ReadEntries then fills the name lookup, so
        // lookups by name work only after both steps.
        ReadCentralDirectory(stream);
        ReadEntries(stream);
    }

    public void ClearEntries()
    {
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            entry.Close();
        }
        _entries.Clear();
        _entryLookup.Clear();
        // The lookup is set to null, so name-based members that use it cannot run until it is
        // recreated.
        _entryLookup = null;
    }

    public int IndexOfName(string name)
    {
        int result = -1;
        CustomPropertyPart entry;
        // The case-insensitive lookup finds the entry, and a reference scan of the list gives its
        // position.
        if (_entryLookup.TryGetValue(name, out entry))
        {
            for (int i = 0, count = _entries.Count; i < count; i++)
            {
                if (_entries[i] == entry)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    public int IndexOfMatch(Regex regex)
    {
        int result = -1;
        // Returns the first entry in list order whose name matches, or -1.
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            string name = entry.Name;
            if (regex.IsMatch(name))
            {
                result = i;
                break;
            }
        }
        return result;
    }

    private void WriteCentralDirectory(Stream stream)
    {
        // The directory start is recorded before any header is written; the end record needs it as
        // the directory offset and to work out the directory's size.
        long start = stream.Position;
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            entry.WriteCentralDirectoryHeader(stream);
        }
        WriteEndRecord(stream, start);
    }

    private void WriteEndRecord(Stream stream, long directoryStart)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));

        int size = (int)(stream.Position - directoryStart);
        stream.Write(BitConverter.GetBytes(HEADER_EOCD), 0, 4);
        // Zero for both disk numbers, a single-disk archive.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        // The count is written twice, as entries on this disk and as total entries, each as 16
        // bits.
        byte[] count = BitConverter.GetBytes((short)_entries.Count);
        stream.Write(count, 0, 2);
        stream.Write(count, 0, 2);
        stream.Write(BitConverter.GetBytes(size), 0, 4);
        stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
        // Zero comment length, so the end record is exactly 22 bytes and the last one in the
        // stream.
        stream.WriteByte(0);
        stream.WriteByte(0);
    }

    private void ReadCentralDirectory(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));

        // Reads headers until the next signature is not a central directory header, normally the
        // end record; those four bytes have already been consumed when the loop stops.
        while (ReadInt32(stream) == HEADER_CD)
        {
            CustomPropertyPart entry = new CustomPropertyPart(this);
            entry.ReadCentralDirectoryHeader(stream);
            _entries.Add(entry);
        }
    }

    private void ReadEntries(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException();
        if (!stream.CanSeek || !stream.CanRead)
            throw new ArgumentOutOfRangeException(nameof(stream), nameof(stream));

        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            // Each entry reads its local data from the same stream, so the stream must be readable
            // and seekable.
            entry.ReadLocalData(stream, _useCompression);
            _entryLookup.Add(entry.Name, entry);
        }
    }

    public ZipArchive Clone()
    {
        // MemberwiseClone copies the settings, and the collections are then replaced so the clone
        // does not share entries with the source.
        ZipArchive result = (ZipArchive)MemberwiseClone();
        result._entries = new List<CustomPropertyPart>();
        result._entryLookup = new Dictionary<string, CustomPropertyPart>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0, count = _entries.Count; i < count; i++)
        {
            CustomPropertyPart entry = _entries[i];
            entry = entry.Clone();
            // Each cloned entry is attached to the new archive's list and lookup in the source's
            // order.
            result.AttachEntry(entry);
        }
        return result;
    }

    public void Dispose()
    {
        if (_entries != null)
        {
            for (int i = 0, count = _entries.Count; i < count; i++)
            {
                CustomPropertyPart entry = _entries[i];
                // Disposes each entry; the list itself is kept, and finalization is skipped only
                // when the list exists.
                entry.Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
