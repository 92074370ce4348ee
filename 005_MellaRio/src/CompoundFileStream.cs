/*
 * Wraps a structured-storage compound file as a System.IO.Stream. The compound file can come from
 * a path, from the bytes of another stream copied into an in-memory lock-bytes object, or from a
 * new file or in-memory document. One instance holds a storage plus at most one open child stream.
 * Read, Write, Seek, SetLength and Commit act on that child stream, while the storage and stream
 * name lists drive name lookup. RefreshEntries must fill those lists before OpenStream can find a
 * name, and SaveTo works only when the instance owns lock bytes. Child instances come from
 * OpenStorage, CreateStorage or the parent constructor, and Dispose releases the native objects in
 * turn.
 */
using Spire.CompoundFile.XLS.Native;

internal partial class CompoundFileStream : System.IO.Stream, System.IDisposable
{
	public const Spire.CompoundFile.XLS.Native.STGM ShareDenyWriteMode = Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_DENY_WRITE;
	public const Spire.CompoundFile.XLS.Native.STGM ShareExclusiveMode = Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE;
	/// <summary>
	/// Same flag combination that CreateFile, CreateInMemory and the one-argument CreateStream and
	/// CreateStorage overloads pass inline.
	/// </summary>
	public const Spire.CompoundFile.XLS.Native.STGM CreateNewMode = Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE;
	public const Spire.CompoundFile.XLS.Native.STGM ReadWriteExclusiveMode = Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE;
	/// <summary>
	/// Chunk size that matches the 32768-byte reads SaveTo performs.
	/// </summary>
	private const int BufferSize = 32768;
	public const Spire.CompoundFile.XLS.Native.STGM ShareDenyNoneSwmrMode = Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_DENY_NONE | Spire.CompoundFile.XLS.Native.STGM.STGM_DIRECT_SWMR;
	/// <summary>
	/// The currently open child stream; null until OpenStream or CreateStream succeeds and again
	/// after Close, and every stream operation goes through CheckStream to reject that state.
	/// </summary>
	private NativeStream nativeStream;
	/// <summary>
	/// Storage that all entry enumeration, stream opening and sub-storage creation go through; set
	/// by every constructor and factory, released and cleared only by Dispose.
	/// </summary>
	private NativeStorage storage;
	private bool disposed;
	/// <summary>
	/// The three capability flags stay false until a stream is opened or created, so a storage-only
	/// instance reports no read, write or seek support.
	/// </summary>
	private bool canRead;
	private bool canWrite;
	private bool canSeek;
	/// <summary>
	/// Set from bit 65536 of the stream open mode; read back through IsNoSnapshot.
	/// </summary>
	private bool transacted;
	/// <summary>
	/// Filled only by the file-path constructor; instances built from streams or factories leave it
	/// null.
	/// </summary>
	private string path;
	private string entryName;
	/// <summary>
	/// Storage name that only OpenStorage and CreateStorage assign; CopyStorage refuses a source
	/// whose name is null.
	/// </summary>
	private string name;
	/// <summary>
	/// Mode the storage was opened with, inherited by child instances built from a parent.
	/// </summary>
	private Spire.CompoundFile.XLS.Native.STGM storageMode;
	/// <summary>
	/// Open mode of the current stream; Commit and Revert test its transacted flag before touching
	/// the stream.
	/// </summary>
	private Spire.CompoundFile.XLS.Native.STGM streamMode;
	/// <summary>
	/// Cached offset, replaced by the native result after each Seek and advanced by the byte counts
	/// that Read and Write report.
	/// </summary>
	private long position;
	/// <summary>
	/// In-memory backing bytes, present only for the Stream-source constructor and CreateInMemory;
	/// SaveTo requires it and Flush touches it when set.
	/// </summary>
	private NativeLockBytes lockBytes;

	public override bool CanRead
	{
		get
		{
			return this.canRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return this.canSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.canWrite;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsNoSnapshot()
	{
		return this.transacted;
	}

	/// <summary>
	/// Returns the cached length without asking the native stream, so it reflects only what
	/// OpenStream, SetLength and Write recorded.
	/// </summary>
	public override long Length
	{
		get
		{
			return this.length;
		}
	}

	public override long Position
	{
		get
		{
			return this.position;
		}
		set
		{
			// Routing through Seek keeps the cached position equal to the native stream's reported
			// offset.
			this.Seek(value, System.IO.SeekOrigin.Begin);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetStreamNames()
	{
		// Returns a snapshot array, so later additions to the list do not change an array already
		// handed out.
		return this.streamNames.ToArray();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetStorageNames()
	{
		return this.storageNames.ToArray();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NativeStorage GetStorage()
	{
		return this.storage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NativeStream GetStream()
	{
		return this.nativeStream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetEntryName()
	{
		return this.entryName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return this.name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NativeLockBytes GetLockBytes()
	{
		return this.lockBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetPath()
	{
		return this.path;
	}

	/// <summary>
	/// Releases only the child stream and its name; the storage, lock bytes and name lists stay
	/// usable, so another stream can be opened afterwards.
	/// </summary>
	public override void Close()
	{
		// The base Close runs first, before the native stream is released.
		base.Close();
		if (this.nativeStream != null)
		{
			this.nativeStream.__n5feceb66ffc86f38d952786c(0);
			// Releasing the runtime callable wrapper drops the native stream reference before the
			// field is cleared.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(this.nativeStream);
			System.GC.SuppressFinalize(this.nativeStream);
		}
		this.nativeStream = null;
		this.entryName = null;
	}

	/// <summary>
	/// Passes the default commit flags through Commit, then makes a further call on the lock bytes
	/// when the instance owns them.
	/// </summary>
	public override void Flush()
	{
		this.Commit(Spire.CompoundFile.XLS.Native.STGC.STGC_DEFAULT);
		if (this.lockBytes != null)
		{
			this.lockBytes.__n5feceb66ffc86f38d952786c();
		}
	}

	/// <summary>
	/// The stream is only touched when it was opened with the transacted flag, and a nonzero result
	/// from that call throws with the result code. The storage receives the same flags whether or
	/// not the stream is transacted.
	/// </summary>
	public virtual void Commit(Spire.CompoundFile.XLS.Native.STGC flags)
	{
		int result;
		if ((this.streamMode & Spire.CompoundFile.XLS.Native.STGM.STGM_TRANSACTED) == Spire.CompoundFile.XLS.Native.STGM.STGM_TRANSACTED)
		{
			this.CheckStream();
			result = this.nativeStream.__n5feceb66ffc86f38d952786c((uint)flags);
			if (result != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), result);
			}
		}
		this.storage.__n5feceb66ffc86f38d952786c((uint)flags);
		this.storage.__n5feceb66ffc86f38d952786c((uint)flags);
	}

	/// <summary>
	/// A stream opened without the transacted flag makes this a no-op, and no stream check is done
	/// in that case.
	/// </summary>
	public virtual void Revert()
	{
		int result;
		if ((this.streamMode & Spire.CompoundFile.XLS.Native.STGM.STGM_TRANSACTED) == Spire.CompoundFile.XLS.Native.STGM.STGM_TRANSACTED)
		{
			this.CheckStream();
			result = this.nativeStream.__n5feceb66ffc86f38d952786c();
		}
		else
		{
			return;
		}
		if (result != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), result);
		}
	}

	/// <summary>
	/// Delegates entirely to the native stream and trusts its reported new offset, so seeking past
	/// the end is left to the native implementation.
	/// </summary>
	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		this.CheckStream();
		long num;
		int result = this.nativeStream.__n5feceb66ffc86f38d952786c(offset, origin, out num);
		if (result != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), result);
		}
		this.position = num;
		return this.position;
	}

	/// <summary>
	/// Only after the native call succeeds is the cached length replaced by the requested value.
	/// </summary>
	public override void SetLength(long value)
	{
		this.CheckStream();
		int result = this.nativeStream.__n5feceb66ffc86f38d952786c((ulong)value);
		if (result != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), result);
		}
		this.length = value;
	}

	/// <summary>
	/// Validates arguments in the usual Stream order (null, negative offset, negative count, range)
	/// before checking that a stream is open.
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (offset < 0)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (buffer.Length - offset < count)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		this.CheckStream();
		// Reaching the cached end returns 0 without a native call, which is how callers detect end
		// of stream.
		if (this.length == this.position)
		{
			return 0;
		}
		uint num = 0u;
		uint num2 = (uint)count;
		byte[] array;
		// The native call writes from index 0, so a nonzero offset needs a temporary array of
		// count bytes that is copied into place afterwards.
		if (offset > 0)
		{
			array = new byte[count];
		}
		else
		{
			array = buffer;
		}
		int num3 = this.nativeStream.__n5feceb66ffc86f38d952786c(array, num2, ref num);
		if (num3 != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), num3);
		}
		if (offset > 0)
		{
			// Only the bytes actually read are copied. For example, offset 10 and count 100 with
			// 40 bytes returned fill buffer[10..49] and advance position by 40.
			System.Buffer.BlockCopy(array, 0, buffer, offset, (int)num);
		}
		this.position += (long)((ulong)num);
		return (int)num;
	}

	/// <summary>
	/// Rejects non-writable instances before validating arguments. Because CanWrite is false until
	/// a writable stream is opened, calling this on a storage-only instance throws here.
	/// </summary>
	public override void Write(byte[] buffer, int offset, int count)
	{
		if (!this.CanWrite)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (buffer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (offset < 0)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (buffer.Length - offset < count)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		this.CheckStream();
		uint num = (uint)count;
		uint num2 = 0u;
		byte[] array;
		// The native write reads from index 0, so a nonzero offset copies the requested slice into
		// a fresh array first.
		if (offset > 0)
		{
			array = new byte[count];
			System.Array.Copy(buffer, offset, array, 0, count);
		}
		else
		{
			array = buffer;
		}
		int num3 = this.nativeStream.__n6b86b273ff34fce19d6b804e(array, num, ref num2);
		if (num3 != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), num3);
		}
		// Position grows by the byte count the native stream reports, and length only ever grows.
		// For example, length 100 at position 90 after a 20-byte write gives position 110 and
		// length 110.
		this.position += (long)((ulong)num2);
		if (this.length < this.position)
		{
			this.length = this.position;
		}
	}

	/// <summary>
	/// Starts at -1 so that an instance without an opened stream has no meaningful length;
	/// OpenStream, SetLength and Write replace it.
	/// </summary>
	private long length = -1L;
	/// <summary>
	/// Top-level stream and storage names of this storage, used for name lookup and Contains
	/// checks; Dispose sets both lists to null.
	/// </summary>
	private System.Collections.Generic.List<string> streamNames = new System.Collections.Generic.List<string>();
	private System.Collections.Generic.List<string> storageNames = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Used by the factories and by OpenStorage and CreateStorage, which fill the fields
	/// themselves.
	/// </summary>
	private CompoundFileStream()
	{
	}

	/// <summary>
	/// Opens an existing compound file by path and fills the name lists. Two specific result codes
	/// are raised as FileLockedException; any other nonzero result throws with the path appended to
	/// the message.
	/// </summary>
	public CompoundFileStream(string filePath, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		int result;
		if (filePath == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		result = Spire.CompoundFile.XLS.Native.StorageNativeMethods.StgOpenStorage(filePath, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out this.storage);
		if (result == -2147287007 || result == -2147287008)
		{
			throw new Spire.CompoundFile.XLS.Native.FileLockedException();
		}
		if (result != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + filePath, result);
		}
		this.RefreshEntries();
		this.path = filePath;
		this.storageMode = mode;
	}

	/// <summary>
	/// Opens the file first through the path constructor so the name lists exist, then opens the
	/// named stream inside it.
	/// </summary>
	public CompoundFileStream(string filePath, Spire.CompoundFile.XLS.Native.STGM mode, string streamName, Spire.CompoundFile.XLS.Native.STGM streamOpenMode) : this(filePath, mode)
	{
		this.OpenStream(streamName, streamOpenMode);
	}

	/// <summary>
	/// Default for reading one stream: the file is opened deny-write and the stream exclusive.
	/// </summary>
	public CompoundFileStream(string filePath, string streamName) : this(filePath, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_DENY_WRITE, streamName, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFileStream(string filePath) : this(filePath, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_DENY_WRITE)
	{
	}

	public CompoundFileStream(CompoundFileStream parent, string streamName) : this(parent, streamName, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFileStream(CompoundFileStream parent, string streamName, Spire.CompoundFile.XLS.Native.STGM mode) : this(parent, streamName, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE, false)
	{
	}

	/// <summary>
	/// Builds a sibling view on the parent's storage so a separate stream can be opened without
	/// disturbing the parent's current stream.
	/// </summary>
	public CompoundFileStream(CompoundFileStream parent, string streamName, Spire.CompoundFile.XLS.Native.STGM mode, bool create)
	{
		if (parent == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (parent.storage == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (streamName == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		// GetIUnknownForObject adds a reference, so the Release afterwards balances it once the
		// storage object has been obtained from that pointer.
		System.IntPtr iUnknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(parent.storage);
		this.storage = (Spire.CompoundFile.XLS.Native.NativeStorage)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(iUnknownForObject);
		System.Runtime.InteropServices.Marshal.Release(iUnknownForObject);
		this.storageMode = parent.storageMode;
		// The parent's name lists are copied rather than re-enumerated, so OpenStream can find the
		// name right away.
		this.storageNames.AddRange(parent.storageNames);
		this.streamNames.AddRange(parent.streamNames);
		if (create)
		{
			this.CreateStream(streamName, mode);
			return;
		}
		this.OpenStream(streamName, mode);
	}

	/// <summary>
	/// Loads a compound file from an ordinary stream. The bytes from the source's current position
	/// to its end are read into memory, written at offset 0 of new lock bytes, and the storage is
	/// then opened on those lock bytes. Passing another CompoundFileStream is rejected.
	/// </summary>
	public CompoundFileStream(System.IO.Stream source, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		int result;
		if (source is CompoundFileStream)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if ((result = Spire.CompoundFile.XLS.Native.StorageNativeMethods.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out this.lockBytes)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), result);
		}
		// The remaining length is cast to int, so the whole remainder is held in one array.
		int num = (int)(source.Length - source.Position);
		byte[] array = new byte[num];
		source.Read(array, 0, num);
		uint num2;
		if ((result = this.lockBytes.__n6b86b273ff34fce19d6b804e(0uL, array, (uint)array.Length, out num2)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), result);
		}
		if ((result = this.lockBytes.__n5feceb66ffc86f38d952786c()) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), result);
		}
		if ((result = Spire.CompoundFile.XLS.Native.StorageNativeMethods.StgOpenStorageOnILockBytes(this.lockBytes, null, mode, 0, 0, out this.storage)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), result);
		}
		this.RefreshEntries();
		this.storageMode = mode;
	}

	/// <summary>
	/// Defaults to exclusive sharing for the in-memory storage.
	/// </summary>
	public CompoundFileStream(System.IO.Stream source) : this(source, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	/// <summary>
	/// The disposed flag makes repeated calls return at once. Otherwise the child stream is closed,
	/// the storage and any lock bytes are released, and the name lists are set to null.
	/// </summary>
	public void Dispose()
	{
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		this.Close();
		System.Runtime.InteropServices.Marshal.ReleaseComObject(this.storage);
		System.GC.SuppressFinalize(this.storage);
		if (this.lockBytes != null)
		{
			System.Runtime.InteropServices.Marshal.ReleaseComObject(this.lockBytes);
			System.GC.SuppressFinalize(this.lockBytes);
			this.lockBytes = null;
		}
		this.storage = null;
		this.name = null;
		this.disposed = true;
		this.storageNames = null;
		this.streamNames = null;
	}

	public void OpenStream(string streamName)
	{
		this.OpenStream(streamName, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE);
	}

	/// <summary>
	/// Looks the name up case-insensitively in the cached list and then opens it using the stored
	/// spelling. A name that is absent from the list throws before any native call is made.
	/// </summary>
	public void OpenStream(string streamName, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		this.CheckStorage();
		if (streamName == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		bool flag = false;
		int i;
		string text;
		for (i = 0; i < this.streamNames.Count; i++)
		{
			text = this.streamNames[i];
			if (string.Compare(text, streamName, true) == 0)
			{
				flag = true;
				streamName = text;
				break;
			}
		}
		if (!flag)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + streamName);
		}
		// Only one child stream is held at a time, so an open one is closed before the new one
		// replaces it.
		if (this.nativeStream != null)
		{
			this.Close();
		}
		int result;
		if ((result = this.storage.__n5feceb66ffc86f38d952786c(streamName, 0u, mode, 0u, out this.nativeStream)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), result);
		}
		// Length is taken by seeking, and position is reset to 0 for the fresh stream.
		this.length = this.GetStreamLength();
		this.position = 0L;
		// Write support follows the two lowest mode bits, while seek and read support are always
		// reported as true for an opened stream.
		this.canWrite = ((int)mode & 3) > 0;
		this.canSeek = true;
		this.canRead = true;
		this.transacted = (((int)mode & 65536) > 0);
		this.entryName = streamName;
		this.streamMode = mode;
	}

	public CompoundFileStream OpenStorage(string storageName)
	{
		return this.OpenStorage(storageName, Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE);
	}

	/// <summary>
	/// Wraps the opened sub-storage in a new instance whose name lists are enumerated from the
	/// sub-storage itself; the caller owns and must dispose the result.
	/// </summary>
	public CompoundFileStream OpenStorage(string storageName, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		if (storageName == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		this.CheckStorage();
		Spire.CompoundFile.XLS.Native.NativeStorage subStorage;
		int num;
		if ((num = this.storage.__n5feceb66ffc86f38d952786c(storageName, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out subStorage)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + storageName, num);
		}
		CompoundFileStream result = new CompoundFileStream();
		result.storage = subStorage;
		result.name = storageName;
		result.RefreshEntries();
		result.storageMode = mode;
		return result;
	}

	public CompoundFileStream CreateStorage(string storageName)
	{
		return this.CreateStorage(storageName, Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE);
	}

	/// <summary>
	/// Creates a sub-storage, enumerates its entries into the new instance, and records the name in
	/// this instance's list so ContainsStorage sees it without a refresh.
	/// </summary>
	public CompoundFileStream CreateStorage(string storageName, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		if (storageName == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		this.CheckStorage();
		Spire.CompoundFile.XLS.Native.NativeStorage subStorage;
		int num;
		if ((num = this.storage.__n5feceb66ffc86f38d952786c(storageName, mode, 0u, 0u, out subStorage)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + storageName, num);
		}
		CompoundFileStream result = new CompoundFileStream();
		result.storage = subStorage;
		result.name = storageName;
		subStorage = null;
		result.RefreshEntries();
		result.storageMode = mode;
		this.storageNames.Add(storageName);
		return result;
	}

	public void CreateStream(string streamName)
	{
		this.CreateStream(streamName, Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE);
	}

	/// <summary>
	/// Creates the stream directly into the nativeStream field and, unlike OpenStream, skips
	/// CheckStorage, the duplicate-name check and the length query. Write then raises the length as
	/// data is added.
	/// </summary>
	public void CreateStream(string streamName, Spire.CompoundFile.XLS.Native.STGM mode)
	{
		int result;
		if ((result = this.storage.__n5feceb66ffc86f38d952786c(streamName, mode, 0u, 0u, ref this.nativeStream)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), result);
		}
		this.entryName = streamName;
		this.streamNames.Add(streamName);
		this.position = 0L;
		this.canWrite = ((int)mode & 3) > 0;
		this.canSeek = true;
		this.canRead = true;
		this.transacted = (((int)mode & 65536) > 0);
		// The re-enumeration clears and rebuilds both lists from the storage, so the name added
		// just above is replaced by whatever the storage reports.
		this.RefreshEntries();
	}

	/// <summary>
	/// Copies the lock bytes to the destination in 32768-byte chunks from offset 0 and stops at the
	/// first short chunk. For example, 70000 bytes give chunks of 32768, 32768 and 4464, while an
	/// exact multiple of 32768 ends with one zero-byte read and write.
	/// </summary>
	public void SaveTo(System.IO.Stream destination)
	{
		if (destination == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		if (this.lockBytes == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		byte[] array = new byte[32768];
		uint num = 0u;
		long position = 0L;
		int result;
		while (true)
		{
			result = this.lockBytes.__n5feceb66ffc86f38d952786c((ulong)position, array, 32768u, out num);
			if (result != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), result);
			}
			destination.Write(array, 0, (int)num);
			if (num < 32768u)
			{
				return;
			}
			position += 32768L;
		}
	}

	/// <summary>
	/// Case-insensitive lookup that returns the stored spelling, or null when no cached name
	/// matches.
	/// </summary>
	public string FindStreamName(string streamName)
	{
		if (streamName == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (streamName.Length == 0)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		for (int i = 0; i < this.streamNames.Count; i++)
		{
			string text = this.streamNames[i];
			if (string.Compare(text, streamName, true) == 0)
			{
				return text;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike FindStreamName and OpenStream, this uses an exact, case-sensitive comparison, and it
	/// returns false for null or empty names.
	/// </summary>
	public bool ContainsStream(string streamName)
	{
		if (streamName != null && streamName.Length != 0)
		{
			int i = 0;
			int count = this.streamNames.Count;
			while (i < count)
			{
				if (this.streamNames[i].Equals(streamName))
				{
					return true;
				}
				i++;
			}
		}
		return false;
	}

	public bool ContainsStorage(string storageName)
	{
		if (storageName != null && storageName.Length != 0)
		{
			int i = 0;
			int count = this.storageNames.Count;
			while (i < count)
			{
				if (this.storageNames[i].Equals(storageName))
				{
					return true;
				}
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the native result code instead of throwing, and leaves the cached name lists
	/// unchanged.
	/// </summary>
	public int DeleteEntry(string entryName)
	{
		return this.storage.__n5feceb66ffc86f38d952786c(entryName);
	}

	/// <summary>
	/// The source must be a named sub-storage, that is, one produced by OpenStorage or
	/// CreateStorage. The destination storage with the same name is opened or created, the source
	/// storage is called with the target's storage, a call with 0 is made on the destination
	/// storage, and the target wrapper is always disposed.
	/// </summary>
	public static void CopyStorage(CompoundFileStream source, CompoundFileStream destination)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		if (destination == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		string text = source.GetName();
		if (text == null)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		CompoundFileStream target;
		// ContainsStorage is case-sensitive, so a name differing only in case falls through to
		// CreateStorage.
		if (destination.ContainsStorage(text))
		{
			target = destination.OpenStorage(text);
		}
		else
		{
			target = destination.CreateStorage(text);
		}
		try
		{
			source.GetStorage().__n5feceb66ffc86f38d952786c(0u, System.IntPtr.Zero, System.IntPtr.Zero, target.GetStorage());
			destination.GetStorage().__n5feceb66ffc86f38d952786c(0u);
		}
		finally
		{
			if (target != null)
			{
				((System.IDisposable)target).Dispose();
			}
		}
	}

	/// <summary>
	/// Creates a new file with read-write, exclusive, create flags and wraps only the storage. The
	/// name lists stay empty and the path is not recorded. The same two result codes as the path
	/// constructor become FileLockedException.
	/// </summary>
	public static CompoundFileStream CreateFile(string filePath)
	{
		Spire.CompoundFile.XLS.Native.NativeStorage newStorage;
		int num = Spire.CompoundFile.XLS.Native.StorageNativeMethods.StgCreateDocfile(filePath, Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE, 0u, out newStorage);
		if (num == -2147287007 || num == -2147287008)
		{
			throw new Spire.CompoundFile.XLS.Native.FileLockedException();
		}
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), num);
		}
		return new CompoundFileStream
		{
			storage = newStorage
		};
	}

	/// <summary>
	/// Builds an empty compound document on new in-memory lock bytes and keeps those lock bytes, so
	/// SaveTo can export the result.
	/// </summary>
	public static CompoundFileStream CreateInMemory()
	{
		Spire.CompoundFile.XLS.Native.NativeStorage newStorage;
		Spire.CompoundFile.XLS.Native.NativeLockBytes newLockBytes;
		int num;
		if ((num = Spire.CompoundFile.XLS.Native.StorageNativeMethods.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out newLockBytes)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), num);
		}
		if ((num = Spire.CompoundFile.XLS.Native.StorageNativeMethods.StgCreateDocfileOnILockBytes(newLockBytes, Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE, 0, out newStorage)) != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), num);
		}
		return new CompoundFileStream
		{
			storage = newStorage,
			lockBytes = newLockBytes
		};
	}

	private void CheckStorage()
	{
		if (this.storage == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
	}

	private void CheckStream()
	{
		if (this.nativeStream == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
	}

	/// <summary>
	/// Finds the length by seeking to the end and then restoring the prior offset. Each Seek also
	/// updates the cached position, so the last seek leaves it back at the original value.
	/// </summary>
	private long GetStreamLength()
	{
		this.CheckStream();
		long position = this.Seek(0L, System.IO.SeekOrigin.Current);
		long result = this.Seek(0L, System.IO.SeekOrigin.End);
		this.Seek(position, System.IO.SeekOrigin.Begin);
		return result;
	}

	private System.Collections.Generic.List<string> CollectStreamNames()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		this.EnumerateEntries(new CompoundFileStream.EntryVisitor(this.AddStreamName), list);
		return list;
	}

	private System.Collections.Generic.List<string> CollectStorageNames()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		this.EnumerateEntries(new CompoundFileStream.EntryVisitor(this.AddStorageName), list);
		return list;
	}

	/// <summary>
	/// Rebuilds both cached lists in one pass; the instance's own lists are the target, so the
	/// state argument is null.
	/// </summary>
	private void RefreshEntries()
	{
		this.storageNames.Clear();
		this.streamNames.Clear();
		this.EnumerateEntries(new CompoundFileStream.EntryVisitor(this.AddEntry), null);
	}

	/// <summary>
	/// Visitor that adds only stream entries to the list passed as state.
	/// </summary>
	private void AddStreamName(Spire.CompoundFile.XLS.Native.StorageStatEntry entry, object state)
	{
		if (entry.hzo == Spire.CompoundFile.XLS.Native.STGTY.STGTY_STREAM)
		{
			((System.Collections.Generic.List<string>)state).Add(entry.hzn);
		}
	}

	private void AddStorageName(Spire.CompoundFile.XLS.Native.StorageStatEntry entry, object state)
	{
		if (entry.hzo == Spire.CompoundFile.XLS.Native.STGTY.STGTY_STORAGE)
		{
			((System.Collections.Generic.List<string>)state).Add(entry.hzn);
		}
	}

	/// <summary>
	/// Both lists are checked for null because Dispose clears them.
	/// </summary>
	private void AddEntry(Spire.CompoundFile.XLS.Native.StorageStatEntry entry, object state)
	{
		if (entry.hzo == Spire.CompoundFile.XLS.Native.STGTY.STGTY_STREAM)
		{
			if (this.streamNames != null)
			{
				this.streamNames.Add(entry.hzn);
			}
			return;
		}
		if (entry.hzo == Spire.CompoundFile.XLS.Native.STGTY.STGTY_STORAGE && this.storageNames != null)
		{
			this.storageNames.Add(entry.hzn);
		}
	}

	/// <summary>
	/// Walks the storage's top-level entries one at a time and passes each to the visitor. A result
	/// of 0 or 1 ends the walk normally, any other value throws, and the enumerator is released
	/// after a normal finish.
	/// </summary>
	private void EnumerateEntries(CompoundFileStream.EntryVisitor visitor, object state)
	{
		if (visitor == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		this.CheckStorage();
		Spire.CompoundFile.XLS.Native.NativeEntryEnumerator enumerator = null;
		int num = this.storage.__n5feceb66ffc86f38d952786c(0u, System.IntPtr.Zero, 0u, ref enumerator);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), num);
		}
		if (enumerator == null)
		{
			throw new System.SystemException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		num = enumerator.__n5feceb66ffc86f38d952786c();
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), num);
		}
		Spire.CompoundFile.XLS.Native.StorageStatEntry entry = default(Spire.CompoundFile.XLS.Native.StorageStatEntry);
		uint fetched = 0u;
		num = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
		// The loop runs only while the call succeeds and returns exactly one entry, so a short
		// fetch ends it even with a success code.
		while (num == 0 && fetched == 1u)
		{
			visitor(entry, state);
			num = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
		}
		if (num > 1 || num < 0)
		{
			throw new System.Runtime.InteropServices.ExternalException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), num);
		}
		System.Runtime.InteropServices.Marshal.ReleaseComObject(enumerator);
	}

	/// <summary>
	/// Callback that receives each enumerated entry along with the caller-supplied state object.
	/// </summary>
	internal delegate void EntryVisitor(Spire.CompoundFile.XLS.Native.StorageStatEntry entry, object state);
}
