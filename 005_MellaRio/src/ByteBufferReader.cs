/*
 * Reads bytes sequentially from an assigned array window, advancing a position on each copy.
 */
using System;
using MellaRio.Core;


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

	public void Assign(byte[] A_0, ushort A_1, uint A_2)
	{
		buffer = A_0;
		position = A_1;
		// Stores the span so GetEnd returns A_2; an A_2 below A_1 wraps around as uint.
		length = A_2 - A_1;
	}

	public uint GetEnd()
	{
		return length + position;
	}

	public uint CopyTo(byte[] A_0, int A_1, uint A_2)
	{
		Array.Copy(buffer, (int)position, A_0, A_1, (int)A_2);
		position += A_2;
		return A_2;
	}

	public uint Reserve(byte[] A_0, ushort A_1, ushort A_2)
	{
		return 0u;
	}
}
