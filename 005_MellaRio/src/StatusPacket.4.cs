/*
 * SetHeader fills the buffer that the constructor allocates, so it must come after construction:
 * bytes 0 and 1 get 124 and 8, kind goes at offset 14 and value at 16.
 */
using System;

internal class StatusPacket : BaseRecord
{
	internal StatusPacket()
	{
		fyn(2172);
		fyj(20);
		fyf = new byte[(int)fyi()];
	}

	internal void SetHeader(int kind, uint value)
	{
		fyf[0] = 124;
		fyf[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)kind), 0, fyf, 14, 2);
		Array.Copy(BitConverter.GetBytes(value), 0, fyf, 16, 4);
	}
}
