/*
 * Reads bytes in order from an attached array: Attach sets the start offset and the span to read,
 * and ReadInto copies blocks out while moving the position forward.
 */
using System;

internal partial class ByteBufferReader
{
	private uint length;
	private uint position;
	private byte[] buffer;

	public ByteBufferReader()
	{
		position = 0u;
		buffer = null;
	}

	public void Attach(byte[] data, ushort offset, uint end)
	{
		buffer = data;
		position = offset;
		length = end - offset;
	}

	public uint GetEndPosition()
	{
		return length + position;
	}

	/// <summary>
	/// Only Array.Copy's own checks apply, so a count that runs past either array throws.
	/// </summary>
	public uint ReadInto(byte[] destination, int destinationIndex, uint count)
	{
		Array.Copy(buffer, (int)position, destination, destinationIndex, (int)count);
		position += count;
		return count;
	}

	public uint Flush(byte[] data, ushort offset, ushort count)
	{
		return 0u;
	}
}
