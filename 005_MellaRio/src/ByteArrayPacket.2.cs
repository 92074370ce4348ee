/*
 * Builds record 2212 in Data as a 16-byte header followed by the payload, which may sit behind a
 * 4-byte id and a 4-byte length. Each writer sets the length before allocating Data.
 */
using System;

internal class ByteArrayPacket : PacketBase
{
	internal ByteArrayPacket()
	{
		SetRecordType((short)2212);
	}

	internal void WriteExtendedRecord(int type, uint id, byte[] payload)
	{
		SetLength((short)(24 + payload.Length));
		Data = new byte[(int)GetLength()];
		// Bytes 164 and 8 read little-endian as 2212, the record type; bytes 2 to 11 stay zero.
		Data[0] = 164;
		Data[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)type), 0, Data, 12, 2);
		Data[14] = 129;
		Data[15] = 1;
		Array.Copy(BitConverter.GetBytes(id), 0, Data, 16, 4);
		Array.Copy(BitConverter.GetBytes(payload.Length), 0, Data, 20, 4);
		Array.Copy(payload, 0, Data, 24, payload.Length);
	}

	internal void WriteSimpleRecord(int type, byte[] payload)
	{
		SetLength((short)(16 + payload.Length));
		Data = new byte[(int)GetLength()];
		Data[0] = 164;
		Data[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)type), 0, Data, 12, 2);
		Data[14] = 129;
		Data[15] = 1;
		Array.Copy(payload, 0, Data, 16, payload.Length);
	}
}
