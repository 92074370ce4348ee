/*
 * Collects bytes in an array that grows as needed, with a cursor marking the end of the written
 * data. Appends advance the cursor and grow the array through EnsureCapacity. The offset overload
 * overwrites bytes already written, and it neither grows the array nor moves the cursor.
 */
using System;

internal class ByteWriter2
{
	private byte[] buffer;

	private int position;

	internal ByteWriter2(int capacity)
	{
		// Capacities below 16 are doubled, so 10 becomes 20. A capacity of 0 stays 0, and
		// EnsureCapacity then grows to exactly the size needed.
		if (capacity < 16)
		{
			capacity *= 2;
		}
		buffer = new byte[capacity];
		position = 0;
	}

	internal void Write(byte value)
	{
		EnsureCapacity(1);
		buffer[position++] = value;
	}

	internal void Write(byte[] source, int sourceIndex, int count)
	{
		EnsureCapacity(count);
		Array.Copy(source, sourceIndex, buffer, position, count);
		position += count;
	}

	internal void Write(int offset, byte[] source, int sourceIndex, int count)
	{
		Array.Copy(source, sourceIndex, buffer, offset, count);
	}

	internal void Skip(int count)
	{
		EnsureCapacity(count);
		position += count;
	}

	internal void CopyTo(byte[] destination, int destinationIndex)
	{
		Array.Copy(buffer, 0, destination, destinationIndex, position);
	}

	private void EnsureCapacity(int count)
	{
		if (position + count <= buffer.Length)
		{
			return;
		}
		byte[] array = new byte[Math.Max(buffer.Length * 2, position + count)];
		Array.Copy(buffer, 0, array, 0, position);
		buffer = array;
	}

	internal int Length
	{
		get
		{
			return position;
		}
	}
}
