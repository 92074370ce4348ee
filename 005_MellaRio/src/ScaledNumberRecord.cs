/*
 * Stores scale times 256 plus offset, rounded half up, as a two-byte ushort; a scale of zero or
 * less leaves both bytes zero.
 */
using System;

internal class ScaledNumberRecord : PacketBase
{
	internal ScaledNumberRecord(double scale, int offset)
	{
		base.fwl(153);
		base.fwh(2);
		base.fwd = new byte[2];
		if (scale > 0.0)
		{
			ushort value = (ushort)Math.Floor(scale * 256.0 + (double)offset + 0.5);
			Array.Copy(BitConverter.GetBytes(value), base.fwd, 2);
		}
	}
}
