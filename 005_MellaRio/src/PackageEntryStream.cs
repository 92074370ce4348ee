/*
 * Presents one stream-type entry of a container as a readable, writable and seekable Stream,
 * passing every operation on to a base stream that the container supplies. Materialize must run
 * before Read, Write, Seek, SetLength or Position, because these use baseStream without a null
 * check. Only Length falls back to the entry's own reported size when nothing is materialized.
 * Flush passes the current base stream back to the container for this entry, and Close flushes
 * before it disposes and clears the base stream.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageEntryStream : BufferStream, aro
{

	private sprⲤ container;

	private sprម entry;

	private Stream baseStream;

	public sprម Entry
	{
		get
		{
			return this.entry;
		}
	}

	sprម aro.ᜀ()
	{
		return this.Entry;
	}

	protected Stream BaseStream
	{
		get
		{
			return this.baseStream;
		}
		set
		{
			this.baseStream = value;
		}
	}

	public sprⲤ Container
	{
		get
		{
			return this.container;
		}
	}

	public PackageEntryStream(sprⲤ container, sprម entry) : base(entry.ᜀ())
	{
		int num = 2;
		if (container == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (entry == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		// Only entries whose type is Stream are accepted.
		if (entry.ᜄ() != sprម.EntryType.Stream)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num));
		}
		this.container = container;
		this.entry = entry;
	}

	public virtual void Materialize()
	{
		// Calling this again is harmless: the container is asked for a stream only while none is
		// held, and a new one is fetched after Close or Dispose has cleared it.
		if (this.baseStream == null)
		{
			this.baseStream = this.container.ᜀ(this.entry);
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return this.baseStream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.baseStream.Write(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return this.baseStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		this.baseStream.SetLength(value);
	}

	public override void Close()
	{
		// Flushing first lets the container take in the content before the base stream is
		// disposed.
		this.Flush();
		if (this.baseStream != null)
		{
			this.baseStream.Dispose();
		}
		this.baseStream = null;
	}

	public override long Length
	{
		get
		{
			if (this.baseStream == null)
			{
				return this.entry.ᜌ();
			}
			return this.baseStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.baseStream.Position;
		}
		set
		{
			this.baseStream.Position = value;
		}
	}

	public override void Flush()
	{
		if (this.baseStream != null)
		{
			this.container.ᜂ(this.entry, this.baseStream);
		}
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

	protected override void Dispose(bool disposing)
	{
		// This does nothing when the stream was never materialized or is already closed, so the
		// base Dispose and SuppressFinalize run only while a base stream is held.
		if (this.baseStream != null)
		{
			base.Dispose(disposing);
			this.baseStream.Dispose();
			this.baseStream = null;
			this.container = null;
			this.entry = null;
			GC.SuppressFinalize(this);
		}
	}
}
