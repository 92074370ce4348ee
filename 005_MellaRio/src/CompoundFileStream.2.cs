/*
 * Wraps a structured-storage (compound file) root or child storage, and at most one open stream
 * inside it, as a .NET Stream. A storage comes from a file path, from a copy of another Stream's
 * bytes held in HGlobal-backed lock bytes, or from a parent instance; each constructor and factory
 * stores the native storage and, in most cases, caches its child stream and storage names through
 * RefreshEntries. OpenStream or CreateStreamWithMode then binds the native stream that Read,
 * Write, Seek, SetLength, Commit and FlushStream act on, and they track position and length
 * locally. Close releases only the current stream, while Dispose also releases the storage and any
 * lock bytes, so a storage can serve several streams one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using MellaRio.Core.Spreadsheet.Collections;
using Spire.CompoundFile.XLS.Native;

internal partial class CompoundFileStream : Stream, IDisposable
{
    /// <summary>
    /// Ready-made STGM combinations. STGM_READ is zero, so the deny-write and exclusive values open
    /// read-only, while CreateNewMode opens read-write and replaces any existing element of the
    /// same name.
    /// </summary>
    public const STGM ShareDenyWriteMode = STGM.STGM_SHARE_DENY_WRITE;
    public const STGM ShareExclusiveMode = STGM.STGM_SHARE_EXCLUSIVE;
    public const STGM CreateNewMode = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE;
    public const STGM ReadWriteMode = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE;
    private const int BufferSize = 32768;
    public const STGM DirectSwmrReadMode = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;

    /// <summary>
    /// HRESULTs for lock and share violations; StgOpenStorage and StgCreateDocfile turn these two
    /// into NativeStorageException and every other failure into an ExternalException carrying the
    /// code.
    /// </summary>
    private const int StgELockViolation = -2147287007;
    private const int StgEShareViolation = -2147287008;
    /// <summary>
    /// Covers the STGM_WRITE (1) and STGM_READWRITE (2) bits, so a mode with either bit set makes
    /// canWrite true.
    /// </summary>
    private const int WriteAccessMask = 3;
    /// <summary>
    /// Matches the STGM_TRANSACTED bit (0x10000) and sets the transacted flag.
    /// </summary>
    private const int TransactedMask = 65536;

    private NativeStream stream;
    private NativeStorage storage;
    private bool disposed;
    private bool canRead;
    private bool canWrite;
    private bool canSeek;
    private bool transacted;
    private string openedPath;
    private string currentName;
    private string storageName;
    private STGM storageMode;
    private STGM streamMode;
    private long position;
    private NativeLockBytes lockBytes;
    /// <summary>
    /// Stays -1 until a stream is opened, then holds the native end offset and grows with Write or
    /// changes through SetLength.
    /// </summary>
    private long length = -1L;
    /// <summary>
    /// Name caches filled by RefreshEntries and searched by OpenStream, FindStreamName and the
    /// Contains methods; Dispose sets both to null.
    /// </summary>
    private List<string> streamNames = new List<string>();
    private List<string> storageNames = new List<string>();

    public override bool CanRead
    {
        get { return canRead; }
    }

    public override bool CanSeek
    {
        get { return canSeek; }
    }

    public override bool CanWrite
    {
        get { return canWrite; }
    }

    /// <summary>
    /// Reports whether the mode of the current stream included the transacted bit, as recorded by
    /// OpenStream or CreateStreamWithMode.
    /// </summary>
    public bool IsPriorityOpen()
    {
        return transacted;
    }

    public override long Length
    {
        get { return length; }
    }

    public override long Position
    {
        get { return position; }
        // Setting Position goes through Seek, so the stored value is always the offset the native
        // stream reports, not the one requested.
        set { Seek(value, SeekOrigin.Begin); }
    }

    public string[] GetStreamNamesArray()
    {
        return streamNames.ToArray();
    }

    public string[] GetStorageNamesArray()
    {
        return storageNames.ToArray();
    }

    public NativeStorage GetNativeStorage()
    {
        return storage;
    }

    public NativeStream GetNativeStream()
    {
        return stream;
    }

    public string GetCurrentName()
    {
        return currentName;
    }

    public string GetStorageName()
    {
        return storageName;
    }

    public NativeLockBytes GetLockBytes()
    {
        return lockBytes;
    }

    public string GetOpenedPath()
    {
        return openedPath;
    }

    /// <summary>
    /// Releases only the current stream and clears currentName; the storage stays usable, so
    /// OpenStream can bind another stream afterwards.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (stream != null)
        {
            stream.__n5feceb66ffc86f38d952786c(0u);
            Marshal.ReleaseComObject(stream);
            GC.SuppressFinalize(stream);
        }
        stream = null;
        currentName = null;
    }

    /// <summary>
    /// Commits with STGC_DEFAULT and then, for instances backed by lock bytes, makes the native
    /// call on them as well.
    /// </summary>
    public override void Flush()
    {
        Commit(STGC.STGC_DEFAULT);
        if (lockBytes != null)
        {
            lockBytes.__n5feceb66ffc86f38d952786c();
        }
    }

    /// <summary>
    /// The native stream is called only when the current stream was opened with STGM_TRANSACTED,
    /// and a nonzero result throws. The storage calls run in every case and their results are not
    /// checked.
    /// </summary>
    public virtual void Commit(STGC flags)
    {
        if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
        {
            EnsureStream();
            int result = stream.__n5feceb66ffc86f38d952786c((uint)flags);
            if (result != 0)
            {
                throw new ExternalException(RecordTableEnumerator.b("", 12), result);
            }
        }
        storage.__n5feceb66ffc86f38d952786c((uint)flags);
        storage.__n5feceb66ffc86f38d952786c((uint)flags);
    }

    /// <summary>
    /// Does nothing unless the current stream is transacted, so flushing a direct-mode stream does
    /// not throw.
    /// </summary>
    public virtual void FlushStream()
    {
        if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
        {
            EnsureStream();
            int result = stream.__n5feceb66ffc86f38d952786c();
            if (result != 0)
            {
                throw new ExternalException(RecordTableEnumerator.b("", 10), result);
            }
        }
    }

    /// <summary>
    /// Requires an open stream and returns the new absolute offset reported by the native stream,
    /// which also becomes the cached position.
    /// </summary>
    public override long Seek(long offset, SeekOrigin origin)
    {
        long newPosition;
        EnsureStream();
        int result = stream.__n5feceb66ffc86f38d952786c(offset, origin, out newPosition);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 19), result);
        }
        position = newPosition;
        return position;
    }

    /// <summary>
    /// The cached length changes only after the native call succeeds; position is left as it is
    /// even when it now lies past the new end.
    /// </summary>
    public override void SetLength(long value)
    {
        EnsureStream();
        int result = stream.__n5feceb66ffc86f38d952786c((ulong)value);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 6), result);
        }
        length = value;
    }

    /// <summary>
    /// Checks follow the usual Stream contract: a null buffer, a negative offset or count, or a
    /// range past the buffer's end throws before any native call.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
        }
        if (buffer.Length - offset < count)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }
        EnsureStream();
        // When the cached position equals the cached length, 0 is returned at once without a
        // native read.
        if (length == position)
        {
            return 0;
        }
        uint bytesRead = 0u;
        uint toRead = (uint)count;
        // The native read fills the array from index 0, so a nonzero offset goes through a
        // temporary array. For example, offset 4 and count 100 read into a 100-byte array, and the
        // bytes actually read are copied into buffer starting at index 4.
        byte[] target = offset > 0 ? new byte[count] : buffer;
        int result = stream.__n5feceb66ffc86f38d952786c(target, toRead, ref bytesRead);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 13), result);
        }
        if (offset > 0)
        {
            Buffer.BlockCopy(target, 0, buffer, offset, (int)bytesRead);
        }
        // Position moves by the bytes actually read, which can be fewer than count near the end.
        position += bytesRead;
        return (int)bytesRead;
    }

    /// <summary>
    /// Unlike Read, a stream without write access is rejected first, before the buffer checks.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (!CanWrite)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));
        }
        if (buffer.Length - offset < count)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }
        EnsureStream();
        uint toWrite = (uint)count;
        uint written = 0u;
        // The native write starts from index 0, so with a nonzero offset the count bytes are first
        // copied into a temporary array.
        byte[] source = offset > 0 ? new byte[count] : buffer;
        if (offset > 0)
        {
            Array.Copy(buffer, offset, source, 0, count);
        }
        int result = stream.__n6b86b273ff34fce19d6b804e(source, toWrite, ref written);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 0), result);
        }
        // Length only grows. For example, with length 10 and position 8, writing 5 bytes leaves
        // position 13 and length 13, but rewriting bytes 0 to 4 leaves length 10.
        position += written;
        if (length < position)
        {
            length = position;
        }
    }

    /// <summary>
    /// Used by the factories and by OpenStorage and CreateStorage, which assign the native storage
    /// and name lists themselves.
    /// </summary>
    private CompoundFileStream()
    {
    }

    /// <summary>
    /// Opens the compound file at path with the given mode, caches its element names, and leaves no
    /// stream open.
    /// </summary>
    public CompoundFileStream(string path, STGM mode)
    {
        if (path == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        int result = NativeStorageApi.StgOpenStorage(path, IntPtr.Zero, mode, IntPtr.Zero, 0u, out storage);
        if (result == StgELockViolation || result == StgEShareViolation)
        {
            throw new NativeStorageException();
        }
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 17) + path, result);
        }
        RefreshEntries();
        openedPath = path;
        storageMode = mode;
    }

    /// <summary>
    /// Opens the file and then binds the named stream, which must already appear in the cached
    /// stream names.
    /// </summary>
    public CompoundFileStream(string path, STGM mode, string streamName, STGM streamMode) : this(path, mode)
    {
        OpenStream(streamName, streamMode);
    }

    public CompoundFileStream(string path, string streamName) : this(path, STGM.STGM_SHARE_DENY_WRITE, streamName, STGM.STGM_SHARE_EXCLUSIVE)
    {
    }

    public CompoundFileStream(string path) : this(path, STGM.STGM_SHARE_DENY_WRITE)
    {
    }

    public CompoundFileStream(CompoundFileStream parent, string streamName) : this(parent, streamName, STGM.STGM_SHARE_EXCLUSIVE)
    {
    }

    public CompoundFileStream(CompoundFileStream parent, string streamName, STGM mode) : this(parent, streamName, STGM.STGM_SHARE_EXCLUSIVE, false)
    {
    }

    /// <summary>
    /// Shares the parent's native storage rather than opening a new one. The mode and name lists
    /// are copied from the parent, so elements the parent later adds do not show up here.
    /// </summary>
    public CompoundFileStream(CompoundFileStream parent, string streamName, STGM mode, bool create)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (parent.storage == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }
        if (streamName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        // Round-tripping through IUnknown gives a separate managed wrapper, so disposing this
        // instance does not release the parent's wrapper; Marshal.Release balances the reference
        // GetIUnknownForObject added.
        IntPtr unknown = Marshal.GetIUnknownForObject(parent.storage);
        storage = (NativeStorage)Marshal.GetObjectForIUnknown(unknown);
        Marshal.Release(unknown);
        storageMode = parent.storageMode;
        storageNames.AddRange(parent.storageNames);
        streamNames.AddRange(parent.streamNames);
        if (create)
        {
            CreateStreamWithMode(streamName, mode);
            return;
        }
        OpenStream(streamName, mode);
    }

    /// <summary>
    /// Copies every byte from the source's current position to its end into new memory-backed lock
    /// bytes and opens a storage on that copy; the source is left at its end and changes never
    /// reach it. A CompoundFileStream source is rejected.
    /// </summary>
    public CompoundFileStream(Stream source, STGM mode)
    {
        if (source is CompoundFileStream)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 18));
        }
        // Passing true asks for the HGlobal memory to be freed when the lock bytes are released,
        // which happens in Dispose.
        int result = NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 18), result);
        }
        // The remaining length is cast to int, so the source must hold less than 2 GB past its
        // position.
        int size = (int)(source.Length - source.Position);
        byte[] data = new byte[size];
        source.Read(data, 0, size);
        uint written;
        result = lockBytes.__n6b86b273ff34fce19d6b804e(0ul, data, (uint)data.Length, out written);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 18), result);
        }
        result = lockBytes.__n5feceb66ffc86f38d952786c();
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 18), result);
        }
        result = NativeStorageApi.StgOpenStorageOnILockBytes(lockBytes, null, mode, 0, 0, out storage);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 18), result);
        }
        RefreshEntries();
        storageMode = mode;
    }

    public CompoundFileStream(Stream source) : this(source, STGM.STGM_SHARE_EXCLUSIVE)
    {
    }

    /// <summary>
    /// Because the class lists IDisposable again, calls through that interface (including using
    /// blocks and CopyStorage) map to this method. The disposed flag turns repeated calls into
    /// no-ops. Close runs first so the stream is released before the storage, and the lock bytes go
    /// last.
    /// </summary>
    public new void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        Close();
        Marshal.ReleaseComObject(storage);
        GC.SuppressFinalize(storage);
        if (lockBytes != null)
        {
            Marshal.ReleaseComObject(lockBytes);
            GC.SuppressFinalize(lockBytes);
            lockBytes = null;
        }
        storage = null;
        storageName = null;
        disposed = true;
        storageNames = null;
        streamNames = null;
    }

    public void OpenExclusive(string streamName)
    {
        OpenStream(streamName, STGM.STGM_SHARE_EXCLUSIVE);
    }

    /// <summary>
    /// The name is matched case-insensitively against the cached stream names, and the stored
    /// spelling is passed to the native call. Unknown names throw ArgumentException before any
    /// native call, and any already-open stream is closed first.
    /// </summary>
    public void OpenStream(string streamName, STGM mode)
    {
        EnsureStorage();
        if (streamName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        bool found = false;
        for (int i = 0; i < streamNames.Count; i++)
        {
            string existing = streamNames[i];
            if (string.Compare(existing, streamName, true) == 0)
            {
                found = true;
                streamName = existing;
                break;
            }
        }
        if (!found)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15) + streamName);
        }
        if (stream != null)
        {
            Close();
        }
        int result = storage.__n5feceb66ffc86f38d952786c(streamName, 0u, mode, 0u, out stream);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 15), result);
        }
        // Position is reset after GetStreamLength because measuring the length moves the native
        // stream.
        length = GetStreamLength();
        position = 0L;
        canWrite = ((int)mode & WriteAccessMask) > 0;
        canSeek = true;
        canRead = true;
        transacted = ((int)mode & TransactedMask) > 0;
        currentName = streamName;
        streamMode = mode;
    }

    /// <summary>
    /// Opens a child storage as a new, independent instance. The caller owns it and must dispose
    /// it; this instance and its name lists are unchanged.
    /// </summary>
    public CompoundFileStream OpenStorage(string name)
    {
        return OpenStorage(name, STGM.STGM_SHARE_EXCLUSIVE);
    }

    public CompoundFileStream OpenStorage(string name, STGM mode)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        EnsureStorage();
        NativeStorage child;
        int result = storage.__n5feceb66ffc86f38d952786c(name, IntPtr.Zero, mode, IntPtr.Zero, 0u, out child);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 7) + name, result);
        }
        CompoundFileStream opened = new CompoundFileStream();
        opened.storage = child;
        opened.storageName = name;
        opened.RefreshEntries();
        opened.storageMode = mode;
        return opened;
    }

    public CompoundFileStream CreateOrOpenStorage(string name)
    {
        return CreateStorage(name, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE);
    }

    /// <summary>
    /// Like OpenStorage, but creates the child and also records its name here, so ContainsStorage
    /// finds it without another enumeration.
    /// </summary>
    public CompoundFileStream CreateStorage(string name, STGM mode)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        EnsureStorage();
        NativeStorage child;
        int result = storage.__n5feceb66ffc86f38d952786c(name, mode, 0u, 0u, out child);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 7) + name, result);
        }
        CompoundFileStream created = new CompoundFileStream();
        created.storage = child;
        created.storageName = name;
        child = null;
        created.RefreshEntries();
        created.storageMode = mode;
        storageNames.Add(name);
        return created;
    }

    public void CreateStream(string name)
    {
        CreateStreamWithMode(name, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE);
    }

    /// <summary>
    /// Binds the newly created stream as the current one. Any stream already open is not closed
    /// first. The final RefreshEntries rebuilds both name lists from the storage, replacing the
    /// name just added. Length and streamMode are not changed here.
    /// </summary>
    public void CreateStreamWithMode(string name, STGM mode)
    {
        int result = storage.__n5feceb66ffc86f38d952786c(name, mode, 0u, 0u, ref stream);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 12), result);
        }
        currentName = name;
        streamNames.Add(name);
        position = 0L;
        canWrite = ((int)mode & WriteAccessMask) > 0;
        canSeek = true;
        canRead = true;
        transacted = ((int)mode & TransactedMask) > 0;
        RefreshEntries();
    }

    /// <summary>
    /// Only instances backed by lock bytes (in-memory or copied from a Stream) can be written out;
    /// others throw. The bytes are read in 32 KB blocks until a block comes back short. For
    /// example, 70,000 bytes are written as 32,768, 32,768 and 4,464; exactly 65,536 bytes end with
    /// a third read that writes 0 bytes.
    /// </summary>
    public void WriteTo(Stream destination)
    {
        if (destination == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (lockBytes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        byte[] buffer = new byte[BufferSize];
        long offset = 0L;
        while (true)
        {
            uint bytesRead;
            int result = lockBytes.__n5feceb66ffc86f38d952786c((ulong)offset, buffer, (uint)BufferSize, out bytesRead);
            if (result != 0)
            {
                throw new ExternalException(RecordTableEnumerator.b("", 1), result);
            }
            destination.Write(buffer, 0, (int)bytesRead);
            if (bytesRead < BufferSize)
            {
                return;
            }
            offset += BufferSize;
        }
    }

    /// <summary>
    /// Returns the cached spelling of a case-insensitive match, for example "workbook" returns
    /// "Workbook", or null when no stream matches. A null or empty name throws.
    /// </summary>
    public string FindStreamName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        }
        int count = streamNames.Count;
        for (int i = 0; i < count; i++)
        {
            string existing = streamNames[i];
            if (string.Compare(existing, name, true) == 0)
            {
                return existing;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike FindStreamName and OpenStream, this lookup is case-sensitive and ordinal, and null or
    /// empty names return false instead of throwing.
    /// </summary>
    public bool ContainsStream(string name)
    {
        if (name == null)
        {
            return false;
        }
        if (name.Length == 0)
        {
            return false;
        }
        int count = streamNames.Count;
        for (int i = 0; i < count; i++)
        {
            if (streamNames[i].Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsStorage(string name)
    {
        if (name == null)
        {
            return false;
        }
        if (name.Length == 0)
        {
            return false;
        }
        int count = storageNames.Count;
        for (int i = 0; i < count; i++)
        {
            if (storageNames[i].Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the native call's raw result for name without raising an exception.
    /// </summary>
    public int QueryElement(string name)
    {
        return storage.__n5feceb66ffc86f38d952786c(name);
    }

    /// <summary>
    /// The source must be a child storage with a recorded name. The destination receives a child of
    /// that name, opened if the cached names contain it and created otherwise, and that target's
    /// native storage is passed to the source's native call. The target is always disposed, even
    /// when a call throws.
    /// </summary>
    public static void CopyStorage(CompoundFileStream source, CompoundFileStream destination)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        string name = source.GetStorageName();
        if (name == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 7));
        }
        bool exists = destination.ContainsStorage(name);
        CompoundFileStream target = exists ? destination.OpenStorage(name) : destination.CreateOrOpenStorage(name);
        try
        {
            source.GetNativeStorage().__n5feceb66ffc86f38d952786c(0u, IntPtr.Zero, IntPtr.Zero, target.GetNativeStorage());
            destination.GetNativeStorage().__n5feceb66ffc86f38d952786c(0u);
        }
        finally
        {
            if (target != null)
            {
                ((IDisposable)target).Dispose();
            }
        }
    }

    /// <summary>
    /// Creates or replaces a docfile at path opened read-write and exclusive. The instance starts
    /// with empty name lists and no stream.
    /// </summary>
    public static CompoundFileStream CreateFile(string path)
    {
        NativeStorage created;
        int result = NativeStorageApi.StgCreateDocfile(path, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0u, out created);
        if (result == StgELockViolation || result == StgEShareViolation)
        {
            throw new NativeStorageException();
        }
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 1), result);
        }
        CompoundFileStream file = new CompoundFileStream();
        file.storage = created;
        return file;
    }

    /// <summary>
    /// The lock bytes are kept on the instance, so WriteTo can later copy the finished compound
    /// file out of memory.
    /// </summary>
    public static CompoundFileStream CreateInMemory()
    {
        NativeStorage created;
        NativeLockBytes memory;
        int result = NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out memory);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 17), result);
        }
        result = NativeStorageApi.StgCreateDocfileOnILockBytes(memory, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0, out created);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 17), result);
        }
        CompoundFileStream file = new CompoundFileStream();
        file.storage = created;
        file.lockBytes = memory;
        return file;
    }

    private void EnsureStorage()
    {
        if (storage == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
    }

    /// <summary>
    /// Every stream operation starts here, so calling one before OpenStream or after Close throws
    /// ArgumentNullException.
    /// </summary>
    private void EnsureStream()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
    }

    /// <summary>
    /// Seeks to the end to measure the stream and then back to the saved offset, so the cached
    /// position ends where it started.
    /// </summary>
    private long GetStreamLength()
    {
        EnsureStream();
        long current = Seek(0L, SeekOrigin.Current);
        long end = Seek(0L, SeekOrigin.End);
        Seek(current, SeekOrigin.Begin);
        return end;
    }

    /// <summary>
    /// Both lists are cleared before enumerating, so they always show only the storage's current
    /// direct children.
    /// </summary>
    private void RefreshEntries()
    {
        storageNames.Clear();
        streamNames.Clear();
        EnumerateEntries(new EntryVisitor(CollectEntry), null);
    }

    /// <summary>
    /// Entries whose hzt is STGTY_STREAM add hzs to streamNames, and entries of type STGTY_STORAGE
    /// add it to storageNames; other types are ignored. The null checks cover lists set to null by
    /// Dispose.
    /// </summary>
    private void CollectEntry(NativeStatStorage entry, object state)
    {
        if (entry.hzt == STGTY.STGTY_STREAM)
        {
            if (streamNames == null)
            {
                return;
            }
            streamNames.Add(entry.hzs);
            return;
        }
        if (entry.hzt != STGTY.STGTY_STORAGE)
        {
            return;
        }
        if (storageNames == null)
        {
            return;
        }
        storageNames.Add(entry.hzs);
    }

    /// <summary>
    /// Gets an enumerator from the storage, makes one further call on it, then fetches one entry at
    /// a time and passes each to the visitor until a fetch returns no entry.
    /// </summary>
    private void EnumerateEntries(EntryVisitor visitor, object state)
    {
        if (visitor == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        EnsureStorage();
        NativeEnumStatStg enumerator = null;
        int result = storage.__n5feceb66ffc86f38d952786c(0u, IntPtr.Zero, 0u, ref enumerator);
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 11), result);
        }
        if (enumerator == null)
        {
            throw new SystemException(RecordTableEnumerator.b("", 11));
        }
        result = enumerator.__n5feceb66ffc86f38d952786c();
        if (result != 0)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 11), result);
        }
        NativeStatStorage entry = default(NativeStatStorage);
        uint fetched = 0u;
        result = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
        while (result == 0 && fetched == 1u)
        {
            visitor(entry, state);
            result = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
        }
        // A result of 1 (S_FALSE) marks the normal end of enumeration; negative results and any
        // other value throw.
        if (result < 0 || result > 1)
        {
            throw new ExternalException(RecordTableEnumerator.b("", 11), result);
        }
        Marshal.ReleaseComObject(enumerator);
        enumerator = null;
    }

    internal delegate void EntryVisitor(NativeStatStorage entry, object state);
}
