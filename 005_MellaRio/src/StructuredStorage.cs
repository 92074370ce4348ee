/*
 * Wraps a COM compound-file storage as a .NET Stream, backed either by a file on disk
 * (StgOpenStorage, StgCreateDocfile) or by an HGlobal-backed ILockBytes in memory. Each instance
 * holds one storage and at most one open stream inside it. Read, Write, Seek and SetLength forward
 * to that stream, while _position and _length are tracked on the managed side. Child stream and
 * storage names are cached by enumerating the storage and are updated when children are created;
 * name lookups such as InitializeStream and HasStream search this cache, not the storage. A stream
 * must be opened with InitializeStream, OpenStream or CreateStream before any stream operation, or
 * EnsureStream throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Listing IDisposable again makes the interface map to the new Dispose below, so a using block or
/// an IDisposable call reaches it, while Dispose called through a Stream reference runs the base
/// implementation instead.
/// </summary>
internal class StructuredStorage : Stream, IDisposable
{
    #region Fields
    public const StorageMode ShareDenyWrite = StorageMode.ShareDenyWrite;
    public const StorageMode ShareExclusive = StorageMode.ShareExclusive;
    /// <summary>
    /// Default mode for CreateStorage, CreateStream, CreateDocument and CreateInMemory when no mode
    /// is given.
    /// </summary>
    public const StorageMode CreateFlags = StorageMode.Create | StorageMode.ShareExclusive | StorageMode.ReadWrite;
    public const StorageMode ReadWriteFlags = StorageMode.ShareExclusive | StorageMode.ReadWrite;
    private const int BufferSize = 32768;
    public const StorageMode DefaultFlags = StorageMode.DirectSwmr | StorageMode.ShareDenyNone;
    /// <summary>
    /// These two HRESULTs are checked after StgOpenStorage and StgCreateDocfile so that a sharing
    /// or lock conflict surfaces as StorageAccessException rather than ExternalException.
    /// </summary>
    private const int ShareViolation = unchecked((int)0x80030020);
    private const int LockViolation = unchecked((int)0x80030021);

    private IOleStream _stream;
    private IOleStorage _storage;
    private bool _disposed;
    private bool _canRead;
    private bool _canWrite;
    private bool _canSeek;
    private bool _transacted;
    private string _path;
    private string _streamName;
    private string _storageName;
    private StorageMode _storageMode;
    private StorageMode _streamMode;
    /// <summary>
    /// Mirrors the COM stream's seek pointer; Seek overwrites it with the position the COM stream
    /// reports, while Read and Write advance it by the byte count.
    /// </summary>
    private long _position;
    private ILockBytes _lockBytes;
    /// <summary>
    /// Holds -1 until InitializeStream reads the stream's end offset; Write and SetLength update it
    /// afterwards.
    /// </summary>
    private long _length = -1L;
    /// <summary>
    /// Filled by RefreshElements or copied from a parent; set to null by Dispose, which is why
    /// AddEntryName checks for null.
    /// </summary>
    private List<string> _streamNames = new List<string>();
    private List<string> _storageNames = new List<string>();
    #endregion

    #region Properties
    public override bool CanRead
    {
        get { return _canRead; }
    }

    public override bool CanSeek
    {
        get { return _canSeek; }
    }

    public override bool CanWrite
    {
        get { return _canWrite; }
    }

    public override long Length
    {
        get { return _length; }
    }

    public override long Position
    {
        get { return _position; }
        // The setter goes through Seek so the COM pointer and _position stay in step; it throws
        // when no stream is open.
        set { Seek(value, SeekOrigin.Begin); }
    }

    public bool IsTransacted()
    {
        return _transacted;
    }

    public string[] GetStreamNames()
    {
        return _streamNames.ToArray();
    }

    public string[] GetStorageNames()
    {
        return _storageNames.ToArray();
    }

    public IOleStorage GetStorage()
    {
        return _storage;
    }

    public IOleStream GetStream()
    {
        return _stream;
    }

    /// <summary>
    /// Name of the currently open stream; Close resets it to null.
    /// </summary>
    public string GetFileName()
    {
        return _streamName;
    }

    public string GetStorageName()
    {
        return _storageName;
    }

    public ILockBytes GetLockBytes()
    {
        return _lockBytes;
    }

    public string GetPath()
    {
        return _path;
    }
    #endregion

    #region Constructors
    private StructuredStorage()
    {
    }

    public StructuredStorage(string path, StorageMode mode)
    {
        if (path == null)
            throw new ArgumentNullException("");
        // The mode is passed unchanged to StgOpenStorage, which opens an existing compound file.
        int hr = OleNative.StgOpenStorage(path, IntPtr.Zero, mode, IntPtr.Zero, 0u, out _storage);
        if (hr == LockViolation || hr == ShareViolation)
            throw new StorageAccessException();
        if (hr != 0)
            throw new ExternalException("" + path, hr);
        // Caches the child names here so InitializeStream can resolve stream names without another
        // enumeration.
        RefreshElements();
        _path = path;
        _storageMode = mode;
    }

    public StructuredStorage(string path, StorageMode mode, string streamName, StorageMode streamMode)
        : this(path, mode)
    {
        InitializeStream(streamName, streamMode);
    }

    /// <summary>
    /// Opens the file ShareDenyWrite and the named stream ShareExclusive.
    /// </summary>
    public StructuredStorage(string path, string streamName)
        : this(path, ShareDenyWrite, streamName, ShareExclusive)
    {
    }

    public StructuredStorage(string path)
        : this(path, ShareDenyWrite)
    {
    }

    public StructuredStorage(StructuredStorage parent, string streamName)
        : this(parent, streamName, ShareExclusive)
    {
    }

    public StructuredStorage(StructuredStorage parent, string streamName, StorageMode mode)
        : this(parent, streamName, mode, false)
    {
    }

    public StructuredStorage(StructuredStorage parent, string streamName, StorageMode mode, bool create)
    {
        if (parent == null)
            throw new ArgumentNullException("");
        if (parent._storage == null)
            throw new ArgumentException("");
        if (streamName == null)
            throw new ArgumentNullException("");
        // Takes the parent's COM storage through its IUnknown; Marshal.Release balances the
        // reference count that GetIUnknownForObject added.
        IntPtr unknown = Marshal.GetIUnknownForObject(parent._storage);
        _storage = (IOleStorage)Marshal.GetObjectForIUnknown(unknown);
        Marshal.Release(unknown);
        _storageMode = parent._storageMode;
        // Copies the parent's cached name lists instead of enumerating, so this instance resolves
        // the same names the parent knew.
        _storageNames.AddRange(parent._storageNames);
        _streamNames.AddRange(parent._streamNames);
        if (create)
            CreateStream(streamName, mode);
        else
            InitializeStream(streamName, mode);
    }

    /// <summary>
    /// Copies the rest of source, from its current position, into a growable HGlobal-backed
    /// ILockBytes and opens that memory as a storage; a StructuredStorage source is rejected.
    /// </summary>
    public StructuredStorage(Stream source, StorageMode mode)
    {
        if (source is StructuredStorage)
            throw new ArgumentException("");
        int hr = OleNative.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out _lockBytes);
        if (hr != 0)
            throw new ExternalException("", hr);
        // Only the bytes after the current position are taken; for example, a source of length
        // 1000 at position 200 gives 800 bytes, written at offset 0 of the lock bytes.
        int size = (int)(source.Length - source.Position);
        byte[] data = new byte[size];
        source.Read(data, 0, size);
        uint written;
        hr = _lockBytes.WriteAt(0ul, data, (uint)data.Length, out written);
        if (hr != 0)
            throw new ExternalException("", hr);
        // The lock bytes are flushed before StgOpenStorageOnILockBytes reads them.
        hr = _lockBytes.Flush();
        if (hr != 0)
            throw new ExternalException("", hr);
        hr = OleNative.StgOpenStorageOnILockBytes(_lockBytes, null, mode, 0, 0, out _storage);
        if (hr != 0)
            throw new ExternalException("", hr);
        RefreshElements();
        _storageMode = mode;
    }

    public StructuredStorage(Stream source)
        : this(source, ShareExclusive)
    {
    }
    #endregion

    #region Stream
    /// <summary>
    /// Commits the open stream with flag 0 and releases it, but leaves the storage open so another
    /// stream can be opened later.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (_stream != null)
        {
            _stream.Commit(0u);
            Marshal.ReleaseComObject(_stream);
            GC.SuppressFinalize(_stream);
        }
        _stream = null;
        _streamName = null;
    }

    public override void Flush()
    {
        Commit(CommitFlags.Default);
        if (_lockBytes != null)
            _lockBytes.Flush();
    }

    public virtual void Commit(CommitFlags flags)
    {
        // The stream is committed only when it was opened transacted; the storage is committed in
        // every case.
        if ((_streamMode & StorageMode.Transacted) == StorageMode.Transacted)
        {
            EnsureStream();
            int hr = _stream.Commit((uint)flags);
            if (hr != 0)
                throw new ExternalException("", hr);
        }
        _storage.Commit((uint)flags);
        _storage.Commit((uint)flags);
    }

    /// <summary>
    /// For a stream opened transacted, this calls Revert, which discards the stream's changes since
    /// its last commit; for any other stream it does nothing.
    /// </summary>
    public virtual void CommitTransacted()
    {
        if ((_streamMode & StorageMode.Transacted) == StorageMode.Transacted)
        {
            EnsureStream();
            int hr = _stream.Revert();
            if (hr != 0)
                throw new ExternalException("", hr);
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        EnsureStream();
        long newPosition;
        // The COM stream reports the new absolute position, and that value becomes _position.
        int hr = _stream.Seek(offset, origin, out newPosition);
        if (hr != 0)
            throw new ExternalException("", hr);
        _position = newPosition;
        return _position;
    }

    public override void SetLength(long value)
    {
        EnsureStream();
        int hr = _stream.SetSize((ulong)value);
        if (hr != 0)
            throw new ExternalException("", hr);
        // _length changes only after SetSize succeeds.
        _length = value;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException("");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("");
        if (count < 0)
            throw new ArgumentOutOfRangeException("");
        if (buffer.Length - offset < count)
            throw new ArgumentException("");
        EnsureStream();
        // The end check uses the cached values and returns 0 without calling COM when the position
        // already equals the length.
        if (_length == _position)
            return 0;
        uint read = 0u;
        uint toRead = (uint)count;
        // The COM Read fills from index 0, so a nonzero offset reads into a temporary array and
        // copies the bytes into place; for example, offset 10 and count 4 read 4 bytes into the
        // temporary and copy them to buffer[10..13].
        byte[] target = offset > 0 ? new byte[count] : buffer;
        int hr = _stream.Read(target, toRead, ref read);
        if (hr != 0)
            throw new ExternalException("", hr);
        if (offset > 0)
            Buffer.BlockCopy(target, 0, buffer, offset, (int)read);
        _position += read;
        return (int)read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (!CanWrite)
            throw new ArgumentException("");
        if (buffer == null)
            throw new ArgumentNullException("");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("");
        if (count < 0)
            throw new ArgumentOutOfRangeException("");
        if (buffer.Length - offset < count)
            throw new ArgumentException("");
        EnsureStream();
        uint toWrite = (uint)count;
        uint written = 0u;
        // Write uses the same pattern: with a nonzero offset, the slice is copied to a zero-based
        // array before the COM Write.
        byte[] source = offset > 0 ? new byte[count] : buffer;
        if (offset > 0)
            Array.Copy(buffer, offset, source, 0, count);
        int hr = _stream.Write(source, toWrite, ref written);
        if (hr != 0)
            throw new ExternalException("", hr);
        _position += written;
        // Writing past the end grows _length, while overwriting inside the stream leaves it
        // unchanged; for example, length 100, position 90 and 20 bytes written give position 110
        // and length 110.
        if (_length < _position)
            _length = _position;
    }

    public new void Dispose()
    {
        // A repeated call returns at once, so the COM objects are released only once.
        if (_disposed)
            return;
        _disposed = true;
        // Close runs first, so the stream is committed and released before its storage.
        Close();
        Marshal.ReleaseComObject(_storage);
        GC.SuppressFinalize(_storage);
        if (_lockBytes != null)
        {
            Marshal.ReleaseComObject(_lockBytes);
            GC.SuppressFinalize(_lockBytes);
            _lockBytes = null;
        }
        _storage = null;
        _storageName = null;
        _disposed = true;
        _storageNames = null;
        _streamNames = null;
    }
    #endregion

    #region Methods
    public void OpenStream(string name)
    {
        InitializeStream(name, ShareExclusive);
    }

    public void InitializeStream(string name, StorageMode mode)
    {
        EnsureStorage();
        if (name == null)
            throw new ArgumentNullException("");
        bool found = false;
        // The case-insensitive search uses the cached spelling for the COM call; for example,
        // "contents" matches a cached "Contents", which is then opened. A name missing from the
        // cache throws ArgumentException even if the storage holds it.
        for (int i = 0; i < _streamNames.Count; i++)
        {
            string existing = _streamNames[i];
            if (string.Compare(existing, name, true) == 0)
            {
                found = true;
                name = existing;
                break;
            }
        }
        if (!found)
            throw new ArgumentException("" + name);
        // Any previously open stream is closed, which also commits it, before the new one replaces
        // it.
        if (_stream != null)
            Close();
        int hr = _storage.OpenStream(name, 0u, mode, 0u, out _stream);
        if (hr != 0)
            throw new ExternalException("", hr);
        // GetStreamLength seeks to the end and back; _position is then reset to 0 for the freshly
        // opened stream.
        _length = GetStreamLength();
        _position = 0L;
        // The stream counts as writable if the mode carries either the Write bit or the ReadWrite
        // bit.
        _canWrite = (mode & (StorageMode.Write | StorageMode.ReadWrite)) != 0;
        _canSeek = true;
        _canRead = true;
        _transacted = (mode & StorageMode.Transacted) != 0;
        _streamName = name;
        _streamMode = mode;
    }

    public StructuredStorage OpenStorage(string name)
    {
        return OpenStorage(name, ShareExclusive);
    }

    public StructuredStorage OpenStorage(string name, StorageMode mode)
    {
        if (name == null)
            throw new ArgumentNullException("");
        EnsureStorage();
        IOleStorage child;
        int hr = _storage.OpenStorage(name, IntPtr.Zero, mode, IntPtr.Zero, 0u, out child);
        if (hr != 0)
            throw new ExternalException("" + name, hr);
        // The child is built through the private constructor, so its _path stays null; its name
        // caches are enumerated from the child storage itself.
        StructuredStorage result = new StructuredStorage();
        result._storage = child;
        result._storageName = name;
        result.RefreshElements();
        result._storageMode = mode;
        return result;
    }

    public StructuredStorage CreateStorage(string name)
    {
        return CreateStorage(name, CreateFlags);
    }

    public StructuredStorage CreateStorage(string name, StorageMode mode)
    {
        if (name == null)
            throw new ArgumentNullException("");
        EnsureStorage();
        IOleStorage child;
        int hr = _storage.CreateStorage(name, mode, 0u, 0u, out child);
        if (hr != 0)
            throw new ExternalException("" + name, hr);
        StructuredStorage result = new StructuredStorage();
        result._storage = child;
        result._storageName = name;
        result.RefreshElements();
        result._storageMode = mode;
        // The new child's name is added to this instance's cache so that HasStorage finds it right
        // away.
        _storageNames.Add(name);
        return result;
    }

    public void CreateStream(string name)
    {
        CreateStream(name, CreateFlags);
    }

    public void CreateStream(string name, StorageMode mode)
    {
        // The new stream replaces the current _stream reference; RefreshElements at the end
        // rebuilds both caches from the storage.
        int hr = _storage.CreateStream(name, mode, 0u, 0u, ref _stream);
        if (hr != 0)
            throw new ExternalException("", hr);
        _streamName = name;
        _streamNames.Add(name);
        _position = 0L;
        _canWrite = (mode & (StorageMode.Write | StorageMode.ReadWrite)) != 0;
        _canSeek = true;
        _canRead = true;
        _transacted = (mode & StorageMode.Transacted) != 0;
        RefreshElements();
    }

    /// <summary>
    /// Works only on memory-backed instances and copies the whole ILockBytes in 32 KB chunks,
    /// stopping after a short read; for example, 70000 bytes are read as 32768, 32768 and 4464. An
    /// exact multiple ends with a read of 0 bytes, which writes nothing.
    /// </summary>
    public void WriteTo(Stream destination)
    {
        if (destination == null)
            throw new ArgumentNullException("");
        if (_lockBytes == null)
            throw new ArgumentNullException("");
        byte[] buffer = new byte[BufferSize];
        long offset = 0L;
        uint read;
        do
        {
            int hr = _lockBytes.ReadAt((ulong)offset, buffer, (uint)BufferSize, out read);
            if (hr != 0)
                throw new ExternalException("", hr);
            destination.Write(buffer, 0, (int)read);
            offset += BufferSize;
        }
        while (read >= BufferSize);
    }

    /// <summary>
    /// Case-insensitive lookup in the cache that returns the cached spelling, or null when there is
    /// no match; an empty name throws.
    /// </summary>
    public string FindStreamName(string name)
    {
        if (name == null)
            throw new ArgumentNullException("");
        if (name.Length == 0)
            throw new ArgumentException("");
        for (int i = 0; i < _streamNames.Count; i++)
        {
            string existing = _streamNames[i];
            if (string.Compare(existing, name, true) == 0)
                return existing;
        }
        return null;
    }

    /// <summary>
    /// Unlike FindStreamName, this match is case-sensitive and exact; a null or empty name gives
    /// false.
    /// </summary>
    public bool HasStream(string name)
    {
        if (name == null || name.Length == 0)
            return false;
        for (int i = 0; i < _streamNames.Count; i++)
        {
            if (_streamNames[i].Equals(name))
                return true;
        }
        return false;
    }

    public bool HasStorage(string name)
    {
        if (name == null || name.Length == 0)
            return false;
        for (int i = 0; i < _storageNames.Count; i++)
        {
            if (_storageNames[i].Equals(name))
                return true;
        }
        return false;
    }

    public int DestroyElement(string name)
    {
        // Returns the raw HRESULT and leaves the name caches unchanged.
        return _storage.DestroyElement(name);
    }

    /// <summary>
    /// Copies the contents of source's storage into a child of target with the same name, opening
    /// the child if target's cache lists it and creating it otherwise; source must carry a storage
    /// name, which only OpenStorage and CreateStorage set.
    /// </summary>
    public static void CopyStorage(StructuredStorage source, StructuredStorage target)
    {
        if (source == null)
            throw new ArgumentNullException("");
        if (target == null)
            throw new ArgumentNullException("");
        string name = source.GetStorageName();
        if (name == null)
            throw new ArgumentException("");
        StructuredStorage child = target.HasStorage(name) ? target.OpenStorage(name) : target.CreateStorage(name);
        using (child)
        {
            source.GetStorage().CopyTo(0u, IntPtr.Zero, IntPtr.Zero, child.GetStorage());
            // Target is committed after the copy, and the using block disposes the child.
            target.GetStorage().Commit(0u);
        }
    }

    public static StructuredStorage CreateDocument(string path)
    {
        IOleStorage storage;
        // Creates a new file with CreateFlags; the result's caches start empty and GetPath returns
        // null.
        int hr = OleNative.StgCreateDocfile(path, CreateFlags, 0u, out storage);
        if (hr == LockViolation || hr == ShareViolation)
            throw new StorageAccessException();
        if (hr != 0)
            throw new ExternalException("", hr);
        StructuredStorage result = new StructuredStorage();
        result._storage = storage;
        return result;
    }

    public static StructuredStorage CreateInMemory()
    {
        ILockBytes lockBytes;
        // Keeping lockBytes on the result is what lets WriteTo later export the in-memory
        // document.
        int hr = OleNative.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
        if (hr != 0)
            throw new ExternalException("", hr);
        IOleStorage storage;
        hr = OleNative.StgCreateDocfileOnILockBytes(lockBytes, CreateFlags, 0, out storage);
        if (hr != 0)
            throw new ExternalException("", hr);
        StructuredStorage result = new StructuredStorage();
        result._storage = storage;
        result._lockBytes = lockBytes;
        return result;
    }

    private void EnsureStorage()
    {
        if (_storage == null)
            throw new ArgumentNullException("", "");
    }

    private void EnsureStream()
    {
        if (_stream == null)
            throw new ArgumentNullException("", "");
    }

    private long GetStreamLength()
    {
        EnsureStream();
        // Saves the current position, seeks to the end, then restores the position; the end offset
        // is the length.
        long current = Seek(0L, SeekOrigin.Current);
        long end = Seek(0L, SeekOrigin.End);
        Seek(current, SeekOrigin.Begin);
        return end;
    }

    private void RefreshElements()
    {
        _storageNames.Clear();
        _streamNames.Clear();
        // AddEntryName sorts each enumerated entry into the stream list or the storage list by its
        // type.
        EnumerateElements(new EntryCallback(AddEntryName), null);
    }

    /// <summary>
    /// Entries that are neither streams nor storages are ignored.
    /// </summary>
    private void AddEntryName(StatEntry entry, object state)
    {
        if (entry.Type == EntryKind3.Stream)
        {
            if (_streamNames != null)
                _streamNames.Add(entry.Name);
        }
        else if (entry.Type == EntryKind3.Storage)
        {
            if (_storageNames != null)
                _storageNames.Add(entry.Name);
        }
    }

    private void EnumerateElements(EntryCallback callback, object state)
    {
        if (callback == null)
            throw new ArgumentNullException("");
        EnsureStorage();
        IStatEnumerator enumerator = null;
        int hr = _storage.EnumElements(0u, IntPtr.Zero, 0u, ref enumerator);
        if (hr != 0)
            throw new ExternalException("", hr);
        if (enumerator == null)
            throw new SystemException("");
        hr = enumerator.Reset();
        if (hr != 0)
            throw new ExternalException("", hr);
        StatEntry entry = default(StatEntry);
        uint fetched = 0u;
        // Entries are fetched one at a time; the loop ends when Next returns S_FALSE (1) or
        // fetches nothing.
        hr = enumerator.Next(1u, ref entry, ref fetched);
        while (hr == 0 && fetched == 1u)
        {
            callback(entry, state);
            hr = enumerator.Next(1u, ref entry, ref fetched);
        }
        // Any result other than S_OK or S_FALSE is treated as an error.
        if (hr > 1 || hr < 0)
            throw new ExternalException("", hr);
        Marshal.ReleaseComObject(enumerator);
    }
    #endregion

    /// <summary>
    /// Signature of the per-entry callback that EnumerateElements invokes for each StatEntry,
    /// passing its state through unchanged.
    /// </summary>
    internal delegate void EntryCallback(StatEntry entry, object state);
}
