internal partial class ByteBuffer
{
	private byte[] buffer;

	private int length;

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return length;
	}

	internal ByteBuffer(int capacity)
	{
		// Capacities below 16 are doubled once, so 5 gives a 10-byte array; 16 or more is used as
		// given.
		if (capacity < 16)
		{
			capacity *= 2;
		}
		buffer = new byte[capacity];
		length = 0;
	}

	internal void WriteByte(byte value)
	{
		EnsureCapacity(1);
		buffer[length++] = value;
	}

	internal void WriteBytes(byte[] source, int offset, int count)
	{
		EnsureCapacity(count);
		System.Array.Copy(source, offset, buffer, length, count);
		length += count;
	}

	/// <summary>
	/// Overwrites bytes in place without growing the array or changing length, so position plus
	/// count must stay within space that Skip or the writes have already reserved.
	/// </summary>
	internal void CopyFrom(int position, byte[] source, int offset, int count)
	{
		System.Array.Copy(source, offset, buffer, position, count);
	}

	/// <summary>
	/// Reserves count bytes by advancing length, leaving them for CopyFrom to fill later.
	/// </summary>
	internal void Skip(int count)
	{
		EnsureCapacity(count);
		length += count;
	}

	internal void CopyTo(byte[] destination, int offset)
	{
		System.Array.Copy(buffer, 0, destination, offset, length);
	}

	private void EnsureCapacity(int count)
	{
		// Doubles until the data fits; e.g. 8 bytes held in a 10-byte array plus 5 more grows the
		// array to 20.
		while (length + count > buffer.Length)
		{
			byte[] array = new byte[buffer.Length * 2];
			System.Array.Copy(buffer, 0, array, 0, length);
			buffer = array;
		}
	}
}
