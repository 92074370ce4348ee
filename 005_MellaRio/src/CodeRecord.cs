/*
 * Builds a code-4157 record whose two-byte payload is the value truncated to a ushort.
 */
using System;

internal class CodeRecord : PacketBase
{
	public CodeRecord(int value)
	{
		base.SetCode(4157);
		base.SetLength(2);
		this.Data = new byte[2];
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.Data, 0, 2);
	}
}
