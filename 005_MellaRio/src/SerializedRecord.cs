/*
 * Packs an ItemStatus into the fyr buffer. The buffer's length comes from fyu after the
 * constructor's fyz and fyv calls.
 */
using System;

internal class SerializedRecord : PacketBase
{
	internal SerializedRecord()
	{
		fyz(256);
		fyv(20);
		fyr = new byte[fyu()];
	}

	internal void Serialize(ItemStatus status)
	{
		int num = 0;
		// Writes the first two BitConverter bytes of Flags, Row, Column and Offset at byte offsets
		// 0, 4, 6 and 8, and 0xFF at bytes 10 and 11.
		Array.Copy(BitConverter.GetBytes(status.Flags), 0, fyr, num, 2);
		fyr[num + 2] = status.Kind;
		fyr[num + 3] = status.Priority;
		num += 4;
		Array.Copy(BitConverter.GetBytes(status.Row), 0, fyr, num, 2);
		Array.Copy(BitConverter.GetBytes(status.Column), 0, fyr, num + 2, 2);
		Array.Copy(BitConverter.GetBytes(status.Offset), 0, fyr, num + 4, 2);
		num += 6;
		fyr[num++] = byte.MaxValue;
		fyr[num++] = byte.MaxValue;
	}
}
