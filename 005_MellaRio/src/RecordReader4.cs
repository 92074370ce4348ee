using System;
using System.IO;

/// <summary>
/// Reads a BIFF record stream piece by piece for the record stream readers: a record's 16-bit id or
/// length, its body, moves forward or back over bytes, the current position (a sheet's BOF offset)
/// and the end of the stream. Only the members its callers use; the record stream reader's pieces
/// call the same reads and moves under the other names at the end.
/// </summary>
internal class RecordReader4
{
	private readonly Stream stream;

	public RecordReader4(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		this.stream = stream;
	}

	// Reads the next two bytes into buffer and returns them as an unsigned 16-bit value.
	public ushort badb(byte[] buffer)
	{
		if (stream.Read(buffer, 0, 2) < 2)
			throw new EndOfStreamException();
		return BitConverter.ToUInt16(buffer, 0);
	}

	// Moves count bytes forward, or back when count is negative.
	public void bada(int count)
	{
		stream.Seek(count, SeekOrigin.Current);
	}

	// Fills buffer with the next bytes of the stream.
	public void bada(byte[] buffer)
	{
		int done = 0;
		while (done < buffer.Length)
		{
			int read = stream.Read(buffer, done, buffer.Length - done);
			if (read <= 0)
				throw new EndOfStreamException();
			done += read;
		}
	}

	// True once the whole stream is read.
	public bool bacz()
	{
		return stream.Position >= stream.Length;
	}

	// The current position in the stream.
	public long bade()
	{
		return stream.Position;
	}

	// The stream read, as the decryption of the record stream reads it.
	public Stream BaseStream
	{
		get { return stream; }
	}

	public ushort ReadUInt16(byte[] buffer)
	{
		return badb(buffer);
	}

	public ushort ReadRecordType(byte[] buffer)
	{
		return badb(buffer);
	}

	public ushort ReadRecordId(byte[] buffer)
	{
		return badb(buffer);
	}

	public void Skip(int count)
	{
		bada(count);
	}

	public void Seek(int count)
	{
		bada(count);
	}

	public void Read(byte[] buffer)
	{
		bada(buffer);
	}

	public void ReadBytes(byte[] buffer)
	{
		bada(buffer);
	}
}
