/*
 * Opens a length-prefixed block on a PacketBuffer for a using block and ends that prefix on
 * Dispose.
 */
using System;

internal class WriterScope : IDisposable
{
	internal const byte FlagHeader = 1;

	internal const byte FlagFooter = 2;

	internal const byte FlagNested = 4;

	internal const byte FlagPaired = 8;

	internal const byte FlagNone = 0;

	private PacketBuffer writer;

	private byte flags;

	internal WriterScope(ref PacketBuffer buffer)
	{
		flags = 1;
		writer = buffer;
		buffer.BeginLengthPrefix();
	}

	/// <summary>
	/// In options, FlagHeader omits the tag byte, FlagFooter adds a byte 6, FlagPaired skips the
	/// length prefix, and FlagNested opens a second prefix.
	/// </summary>
	internal WriterScope(ref PacketBuffer buffer, byte tag, byte options = 0)
	{
		flags = options;
		writer = buffer;
		if ((options & 1) == 0)
		{
			buffer.WriteByte(tag);
		}
		if ((options & 2) != 0)
		{
			buffer.WriteByte(6);
		}
		if ((options & 8) == 0)
		{
			buffer.BeginLengthPrefix();
		}
		if ((options & 4) != 0)
		{
			buffer.BeginLengthPrefix();
		}
	}

	void IDisposable.Dispose()
	{
		if (writer != null)
		{
			writer.EndLengthPrefix();
			// A nested scope also ends its second prefix.
			if ((flags & 4) != 0)
			{
				writer.EndLengthPrefix();
			}
		}
	}
}
