/*
 * Wraps one stream-type directory entry of a CompoundFile2 storage and forwards stream operations
 * to an inner stream opened from that storage. Open fetches the inner stream through
 * storage.OpenEntryStream. Read, Write, Seek, SetLength and Position forward to it directly, so
 * Open must come first. Flush2 writes the inner stream back into the entry through
 * storage.WriteEntryContent. Close calls Flush, then disposes and drops the inner stream, so a
 * later Open fetches a fresh one.
 */
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

internal class EntryStream2 : EntryStream, IEntryStream
{
	private DirectoryEntry entry;

	private Stream innerStream;

	private CompoundFile2 storage;

	public DirectoryEntry GetEntry()
	{
		return entry;
	}

	protected Stream GetInnerStream()
	{
		return innerStream;
	}

	protected void SetInnerStream(Stream A_0)
	{
		innerStream = A_0;
	}

	public CompoundFile2 GetStorage()
	{
		return storage;
	}

	/// <summary>
	/// Rejects a null storage or entry, and any entry whose aqpj() is not EntryType.Stream, before
	/// storing either.
	/// </summary>
	public EntryStream2(CompoundFile2 A_0, DirectoryEntry A_1)
		: base(A_1.aqpi())
	{
		int num = 10;
		if (A_0 == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("襏", num));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("襆", num));
		}
		if (A_1.aqpj() != DirectoryEntry.EntryType.Stream)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("襄", num));
		}
		storage = A_0;
		entry = A_1;
	}

	/// <summary>
	/// A second call keeps the inner stream that is already open instead of opening another.
	/// </summary>
	public virtual void Open()
	{
		if (innerStream != null)
		{
			return;
		}
		innerStream = storage.OpenEntryStream(entry);
	}

	public override int Read(byte[] A_0, int A_1, int A_2)
	{
		return innerStream.Read(A_0, A_1, A_2);
	}

	public override void Write(byte[] A_0, int A_1, int A_2)
	{
		innerStream.Write(A_0, A_1, A_2);
	}

	public override long Seek(long A_0, SeekOrigin A_1)
	{
		return innerStream.Seek(A_0, A_1);
	}

	public override void SetLength(long A_0)
	{
		innerStream.SetLength(A_0);
	}

	public override void Close()
	{
		Flush();
		innerStream.Dispose();
		innerStream = null;
	}

	public override long Length
	{
		get
		{
			// Before Open, or after Close, the length comes from entry.aqpu() without opening
			// anything.
			return (innerStream == null) ? entry.aqpu() : innerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return innerStream.Position;
		}
		set
		{
			innerStream.Position = value;
		}
	}

	/// <summary>
	/// Does nothing unless the stream is open; otherwise the whole inner stream is handed to
	/// storage.WriteEntryContent for this entry.
	/// </summary>
	public override void Flush2()
	{
		if (innerStream == null)
		{
			return;
		}
		storage.WriteEntryContent(entry, innerStream);
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return true;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Only an open stream is released here; the nulled fields leave the instance without its
	/// storage or entry.
	/// </summary>
	protected override void Dispose(bool A_0)
	{
		if (innerStream == null)
		{
			return;
		}
		base.Dispose(A_0);
		innerStream.Dispose();
		innerStream = null;
		storage = null;
		entry = null;
		GC.SuppressFinalize(this);
	}
}
