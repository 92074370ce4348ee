/*
 * Presents a compound-document directory entry as a stream. Entries under 32768 bytes go through
 * the base class's stream; larger ones are read and written through the owning document at a
 * position this class tracks. Open chooses the mode, and a buffered write that grows past the
 * limit hands the data to the document and switches to direct mode.
 */
using System.IO;
internal class BufferedEntryStream : EntryStream, IDirectoryEntry
{
	private const int MaxBufferSize = 32768;
	private long position;
	public BufferedEntryStream(CompoundDocument A_0, DirectoryEntry A_1)
		: base(A_0, A_1)
	{
	}

	public override void Open()
	{
		if (this.Entry().GetSize() < 32768u)
		{
			base.Open();
		}
		this.position = 0L;
	}

	public override int Read(byte[] A_0, int A_1, int A_2)
	{
		int result;
		if (this.BaseStream() != null)
		{
			result = base.Read(A_0, A_1, A_2);
		}
		else
		{
			// With a nonzero offset, the data is read into a temporary array of A_2 bytes and
			// copied to A_0 starting at A_1.
			byte[] target = A_1 == 0 ? A_0 : new byte[A_2];
			result = this.Owner().ReadData(this.Entry(), this.position, target, A_2);
			if (target != A_0 && result > 0)
			{
				System.Array.Copy(target, 0, A_0, A_1, result);
			}
		}
		this.position += result;
		return result;
	}

	public override void Write(byte[] A_0, int A_1, int A_2)
	{
		if (this.BaseStream() != null)
		{
			base.Write(A_0, A_1, A_2);
			// Once buffered data exceeds 32768 bytes, it moves to the document and the buffer is
			// cleared.
			if (this.BaseStream().Length > 32768)
			{
				this.Owner().SetEntryData(this.Entry(), this.BaseStream());
				this.BaseStream(null);
			}
		}
		else
		{
			this.Owner().WriteData(this.Entry(), this.position, A_0, A_1, A_2);
		}
		this.position += A_2;
	}

	public override long Seek(long A_0, SeekOrigin A_1)
	{
		if (this.BaseStream() != null)
		{
			this.BaseStream().Seek(A_0, A_1);
		}
		switch (A_1)
		{
		case SeekOrigin.Begin:
			this.position = A_0;
			break;
		case SeekOrigin.Current:
			this.position += A_0;
			break;
		case SeekOrigin.End:
			this.position = this.Entry().GetSize() + A_0;
			break;
		}
		return this.position;
	}

	public override void SetLength(long A_0)
	{
		if (this.BaseStream() != null)
		{
			base.SetLength(A_0);
		}
		this.Entry().SetSize((uint)A_0);
	}

	public override long Length
	{
		get
		{
			if (this.BaseStream() == null)
			{
				return this.Entry().GetSize();
			}
			return this.BaseStream().Length;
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
			this.position = value;
			if (this.BaseStream() != null)
			{
				this.BaseStream().Position = value;
			}
		}
	}

	public override void Flush()
	{
		if (this.BaseStream() != null)
		{
			base.Flush();
		}
	}
}
