/*
 * Stream over one compound file entry that keeps its own position and runs in one of two modes.
 * While afci() is non-null, reads and writes go through the base stream and its buffer. Once a
 * write grows that buffer past 32768 bytes, the content is handed to the entry and the buffer is
 * dropped. From then on, and whenever no buffer exists, reads and writes go straight to the file
 * at the tracked position.
 */
using System.IO;

internal class RecordStream : WrappedStream, IRecordStream
{
	private long position;

	public RecordStream(CompoundFile2 file, DirectoryEntry2 entry)
		: base(file, entry)
	{
	}

	public override void ResetPosition()
	{
		// The base is reset only for entries below the 32768-byte threshold. The tracked position
		// is cleared in both cases.
		if (__n5feceb66ffc86f38d952786c().bbtq() < 32768)
		{
			base.ResetPosition();
		}
		position = 0L;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int result = 0;
		if (afci() != null)
		{
			result = base.Read(buffer, offset, count);
		}
		else
		{
			result = afck().ReadEntryBytes(__n5feceb66ffc86f38d952786c(), position, buffer, count);
		}
		// The position advances by the bytes actually read, which can be fewer than count near the
		// end.
		position += result;
		return result;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (afci() != null)
		{
			base.Write(buffer, offset, count);
			if (afci().Length > 32768)
			{
				// Moves the buffered content into the entry. Clearing the buffer switches all
				// later calls to direct file access.
				afck().SetEntryContent(__n5feceb66ffc86f38d952786c(), afci());
				afcj(null);
			}
		}
		else
		{
			afck().WriteEntryBytes(__n5feceb66ffc86f38d952786c(), position, buffer, offset, count);
		}
		position += count;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (afci() != null)
		{
			afci().Seek(offset, origin);
		}
		switch (origin)
		{
		case SeekOrigin.Begin:
			position = offset;
			break;
		case SeekOrigin.Current:
			position += offset;
			break;
		case SeekOrigin.End:
			// End is measured from the entry length that bbtq() reports, the same value Length
			// returns when there is no buffer.
			position = __n5feceb66ffc86f38d952786c().bbtq() + offset;
			break;
		}
		return position;
	}

	public override void SetLength(long value)
	{
		if (afci() != null)
		{
			base.SetLength(value);
		}
		// The entry's length is updated in both modes, not only when a buffer exists.
		__n5feceb66ffc86f38d952786c().bbte((uint)value);
	}

	public override long Length
	{
		get
		{
			if (afci() == null)
			{
				return __n5feceb66ffc86f38d952786c().bbtq();
			}
			return afci().Length;
		}
	}

	public override long Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
			if (afci() != null)
			{
				afci().Position = value;
			}
		}
	}

	public override void ReleaseResources()
	{
		if (afci() != null)
		{
			base.ReleaseResources();
		}
	}
}
