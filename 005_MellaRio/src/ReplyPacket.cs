/*
 * Builds the bytes of a record whose type is set to 2212: a 16-byte header holding the id, then
 * either a token, payload length and payload, or just the payload.
 */
using System;

internal class ReplyPacket : PacketBase
{
	internal ReplyPacket()
	{
		SetRecordType((short)2212);
	}

	internal void BuildDataPacket(int id, uint token, byte[] data)
	{
		SetSize((short)(24 + data.Length));
		bytes = new byte[(int)GetSize()];
		// 164 and 8 are 2212 in little-endian byte order.
		bytes[0] = 164;
		bytes[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)id), 0, bytes, 12, 2);
		bytes[14] = 129;
		bytes[15] = 1;
		Array.Copy(BitConverter.GetBytes(token), 0, bytes, 16, 4);
		Array.Copy(BitConverter.GetBytes(data.Length), 0, bytes, 20, 4);
		Array.Copy(data, 0, bytes, 24, data.Length);
	}

	internal void BuildRawPacket(int id, byte[] data)
	{
		SetSize((short)(16 + data.Length));
		bytes = new byte[(int)GetSize()];
		bytes[0] = 164;
		bytes[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)id), 0, bytes, 12, 2);
		bytes[14] = 129;
		bytes[15] = 1;
		Array.Copy(data, 0, bytes, 16, data.Length);
	}
}
