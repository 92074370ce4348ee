/*
 * Wraps another stream with one shared byte array that serves as a read-ahead buffer or as a
 * pending-write buffer. Reads fill the array from the inner stream and hand bytes out from
 * readPosition up to readLength. Writes collect bytes at the front of the array until
 * writePosition reaches bufferSize, then push them through. Before switching direction, FlushWrite
 * sends pending bytes and FlushRead seeks the inner stream back over unread bytes. streamPosition
 * records the inner offset where the buffered block begins, and Position adds the buffer offsets
 * to it.
 */
using System;
using System.IO;

internal class BufferedWrapperStream : Stream
{
	private const int DefaultBufferSize = 4096;

	private Stream stream;

	/// <summary>
	/// Allocated on the first buffered read or write, and set to null by Close.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Index of the next unread byte in buffer; it equals readLength once the read data is used up.
	/// </summary>
	private int readPosition;

	/// <summary>
	/// Count of valid bytes read into buffer, or zero when no read data is held.
	/// </summary>
	private int readLength;

	/// <summary>
	/// Count of bytes held at the start of buffer that still have to be written to the inner
	/// stream.
	/// </summary>
	private int writePosition;

	private int bufferSize;

	/// <summary>
	/// Offset in the inner stream where the buffered block starts, refreshed from stream.Position
	/// after each fill or flush.
	/// </summary>
	private long streamPosition;

	public override bool CanRead
	{
		get
		{
			if (stream == null)
			{
				throw new ArgumentNullException(spr5053.awdr(610439950));
			}
			return stream.CanRead;
		}
	}

	public override bool CanWrite
	{
		get
		{
			if (stream == null)
			{
				throw new ArgumentNullException(spr5053.awdr(610439950));
			}
			return stream.CanWrite;
		}
	}

	public override bool CanSeek
	{
		get
		{
			if (stream == null)
			{
				throw new ArgumentNullException(spr5053.awdr(610439950));
			}
			return stream.CanSeek;
		}
	}

	public override long Length
	{
		get
		{
			if (stream == null)
			{
				throw new ArgumentNullException(spr5053.awdr(610439950));
			}
			// Pending writes go out first so the reported length includes them.
			if (writePosition > 0)
			{
				FlushWrite();
			}
			return stream.Length;
		}
	}

	public override long Position
	{
		get
		{
			// Example: a block starting at 100 with readPosition 5 reports 105.
			return streamPosition + readPosition + writePosition;
		}
		set
		{
			if (value < 0L)
			{
				throw new ArgumentOutOfRangeException(spr5053.awdr(610440001));
			}
			if (stream == null)
			{
				throw new ArgumentNullException(spr5053.awdr(610439950));
			}
			if (!stream.CanSeek)
			{
				throw new ArgumentException(spr5053.awdr(610440050));
			}
			if (writePosition > 0)
			{
				FlushWrite();
			}
			// A target inside the bytes already read only moves readPosition: with streamPosition
			// 100, readLength 50 and value 120, readPosition becomes 20 and no seek is made.
			if (streamPosition + readLength > value && value >= streamPosition)
			{
				readPosition = (int)(value - streamPosition);
				return;
			}
			// Any other target discards the read data and seeks the inner stream directly.
			readPosition = 0;
			readLength = 0;
			streamPosition = stream.Seek(value, SeekOrigin.Begin);
		}
	}

	public Stream BaseStream()
	{
		return stream;
	}

	private BufferedWrapperStream()
	{
	}

	public BufferedWrapperStream(Stream stream)
		: this(stream, DefaultBufferSize)
	{
	}

	public BufferedWrapperStream(Stream stream, int bufferSize)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (bufferSize <= 0)
		{
			throw new ArgumentOutOfRangeException(spr5053.awdr(610440001));
		}
		this.stream = stream;
		this.bufferSize = bufferSize;
		// Streams that can neither read nor write are rejected, and this check runs after the
		// fields are assigned.
		if (!this.stream.CanRead && !this.stream.CanWrite)
		{
			throw new ArgumentException(spr5053.awdr(610440050), spr5053.awdr(610440050));
		}
	}

	public override int Read(byte[] array, int offset, int count)
	{
		int available = readLength - readPosition;
		if (available == 0)
		{
			if (!stream.CanRead)
			{
				throw new ArgumentException(spr5053.awdr(610440050));
			}
			if (writePosition > 0)
			{
				FlushWrite();
			}
			// A request of at least one buffer length skips the buffer, reads straight into the
			// caller's array and leaves no read data held.
			if (count >= bufferSize)
			{
				available = stream.Read(array, offset, count);
				streamPosition = stream.Position;
				readPosition = 0;
				readLength = 0;
				return available;
			}
			if (buffer == null)
			{
				buffer = new byte[bufferSize];
			}
			long previousPosition = streamPosition;
			streamPosition = stream.Position;
			available = stream.Read(buffer, 0, bufferSize);
			// At end of stream the old streamPosition is restored and 0 is returned.
			if (available == 0)
			{
				streamPosition = previousPosition;
				return 0;
			}
			readPosition = 0;
			readLength = available;
		}
		if (available > count)
		{
			available = count;
		}
		Buffer.BlockCopy(buffer, readPosition, array, offset, available);
		readPosition += available;
		// When the buffer holds fewer bytes than asked, the rest is read directly and the buffer
		// is emptied. For example, with 10 bytes buffered and count 30, 10 are copied and up to 20
		// more are read from the inner stream.
		if (available < count)
		{
			int read = stream.Read(array, offset + available, count - available);
			available += read;
			streamPosition = stream.Position;
			readPosition = 0;
			readLength = 0;
		}
		return available;
	}

	public override int ReadByte()
	{
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (readLength == 0 && !stream.CanRead)
		{
			throw new ArgumentException(spr5053.awdr(610440050));
		}
		if (readPosition == readLength)
		{
			if (writePosition > 0)
			{
				FlushWrite();
			}
			if (buffer == null)
			{
				buffer = new byte[bufferSize];
			}
			streamPosition = stream.Position;
			// A zero-byte read leaves readLength at 0, so the check below returns -1.
			readLength = stream.Read(buffer, 0, bufferSize);
			readPosition = 0;
		}
		if (readPosition == readLength)
		{
			return -1;
		}
		return buffer[readPosition++];
	}

	public override void Write(byte[] array, int offset, int count)
	{
		if (array == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(spr5053.awdr(610440001));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(spr5053.awdr(610440001));
		}
		if (array.Length - offset < count)
		{
			throw new ArgumentException();
		}
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		// Starting a write batch drops unread bytes by seeking the inner stream back to the
		// logical position.
		if (writePosition == 0)
		{
			if (!stream.CanWrite)
			{
				throw new ArgumentException(spr5053.awdr(610440050));
			}
			if (readPosition < readLength)
			{
				FlushRead();
			}
		}
		if (writePosition > 0)
		{
			// Fills the space that is left. With bufferSize 4096, writePosition 4000 and count
			// 200, 96 bytes are copied, the full 4096 are written, and 104 bytes go on to the
			// steps below.
			int space = bufferSize - writePosition;
			if (space > 0)
			{
				if (space > count)
				{
					space = count;
				}
				Buffer.BlockCopy(array, offset, buffer, writePosition, space);
				writePosition += space;
				if (count == space)
				{
					return;
				}
				offset += space;
				count -= space;
			}
			stream.Write(buffer, 0, writePosition);
			streamPosition = stream.Position;
			writePosition = 0;
		}
		// A large remainder goes straight to the inner stream, and a smaller one is copied to the
		// start of the buffer.
		if (count >= bufferSize)
		{
			stream.Write(array, offset, count);
			streamPosition = stream.Position;
			return;
		}
		if (count == 0)
		{
			return;
		}
		if (buffer == null)
		{
			buffer = new byte[bufferSize];
		}
		Buffer.BlockCopy(array, offset, buffer, 0, count);
		writePosition += count;
	}

	public override void WriteByte(byte value)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (writePosition == 0)
		{
			if (!stream.CanWrite)
			{
				throw new ArgumentException(spr5053.awdr(610440050));
			}
			if (readPosition < readLength)
			{
				FlushRead();
			}
			if (buffer == null)
			{
				buffer = new byte[bufferSize];
			}
		}
		// A full buffer is written out before the byte is stored, so the buffer never holds more
		// than bufferSize bytes.
		if (writePosition == bufferSize)
		{
			FlushWrite();
		}
		buffer[writePosition++] = value;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(spr5053.awdr(610440050));
		}
		if (writePosition > 0)
		{
			FlushWrite();
		}
		else if (origin == SeekOrigin.Current)
		{
			// The inner stream sits ahead of the logical position by the unread bytes, so a
			// relative offset is reduced by that count.
			offset -= readLength - readPosition;
		}
		// Logical position before the seek.
		long oldPosition = stream.Position + (readPosition - readLength);
		long newPosition = stream.Seek(offset, origin);
		if (readLength > 0)
		{
			// If the position is unchanged, unread bytes move to the front and the inner stream is
			// sent forward past them again.
			if (oldPosition == newPosition)
			{
				if (readPosition > 0)
				{
					Buffer.BlockCopy(buffer, readPosition, buffer, 0, readLength - readPosition);
					readLength -= readPosition;
					readPosition = 0;
				}
				if (readLength > 0)
				{
					stream.Seek(readLength, SeekOrigin.Current);
				}
			}
			else if (oldPosition - readPosition < newPosition && newPosition < oldPosition + readLength - readPosition)
			{
				// A target inside the block keeps only the bytes from there on. For example, with
				// readPosition 10, readLength 50, old 110 and new 120, shift is 10, 30 bytes are
				// copied from index 20, and readLength becomes 30.
				int shift = (int)(newPosition - oldPosition);
				Buffer.BlockCopy(buffer, readPosition + shift, buffer, 0, readLength - (readPosition + shift));
				readLength -= readPosition + shift;
				readPosition = 0;
				if (readLength > 0)
				{
					stream.Seek(readLength, SeekOrigin.Current);
				}
			}
			else
			{
				// A target outside the block discards the buffered data.
				readPosition = 0;
				readLength = 0;
			}
		}
		streamPosition = newPosition;
		return newPosition;
	}

	public override void Close()
	{
		if (stream != null)
		{
			// Pending writes reach the inner stream before it closes. Afterwards the null stream
			// makes members that check it throw.
			Flush();
			stream.Close();
		}
		stream = null;
		buffer = null;
	}

	public override void Flush()
	{
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		// Pending writes are flushed. With no pending writes, unread bytes are given back by
		// seeking, but only on a seekable stream.
		if (writePosition > 0)
		{
			FlushWrite();
			return;
		}
		if (readPosition < readLength && stream.CanSeek)
		{
			FlushRead();
		}
	}

	private void FlushRead()
	{
		// The difference is zero or negative, so the inner stream moves back to the logical
		// position; readPosition 10 and readLength 50 give a seek of -40.
		if (readPosition - readLength != 0)
		{
			stream.Seek(readPosition - readLength, SeekOrigin.Current);
		}
		readPosition = 0;
		readLength = 0;
	}

	private void FlushWrite()
	{
		stream.Write(buffer, 0, writePosition);
		writePosition = 0;
		streamPosition = stream.Position;
		// The inner stream is flushed too, not just handed the bytes.
		stream.Flush();
	}

	public override void SetLength(long value)
	{
		if (value < 0L)
		{
			throw new ArgumentOutOfRangeException(spr5053.awdr(610440001));
		}
		if (stream == null)
		{
			throw new ArgumentNullException(spr5053.awdr(610439950));
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException(spr5053.awdr(610440050));
		}
		if (!stream.CanWrite)
		{
			throw new ArgumentException(spr5053.awdr(610440050));
		}
		// Buffered state is cleared first so no pending or stale bytes remain after the length
		// changes.
		if (writePosition > 0)
		{
			FlushWrite();
		}
		else if (readPosition < readLength)
		{
			FlushRead();
		}
		stream.SetLength(value);
	}
}
