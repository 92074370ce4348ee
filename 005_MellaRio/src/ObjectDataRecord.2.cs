/*
 * Builds a record from a 16-byte header, which holds fixed bytes and an id at offset 12, followed
 * by a payload. The three-argument overload also puts a 32-bit value and the payload length in
 * front of the payload.
 */
using System;

internal class ObjectDataRecord : RecordBase
{
	internal ObjectDataRecord()
	{
		this.SetRecordType(2212);
	}

	internal void WriteRecord(int id, uint value, byte[] payload)
	{
		// The length is kept as a short, so header plus payload must fit in 32767 bytes.
		this.SetLength((short)(24 + payload.Length));
		this.Data = new byte[this.GetLength()];
		this.Data[0] = 164;
		this.Data[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)id), 0, this.Data, 12, 2);
		this.Data[14] = 129;
		this.Data[15] = 1;
		Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 16, 4);
		Array.Copy(BitConverter.GetBytes(payload.Length), 0, this.Data, 20, 4);
		Array.Copy(payload, 0, this.Data, 24, payload.Length);
	}

	internal void WriteRecord(int id, byte[] payload)
	{
		this.SetLength((short)(16 + payload.Length));
		this.Data = new byte[this.GetLength()];
		this.Data[0] = 164;
		this.Data[1] = 8;
		Array.Copy(BitConverter.GetBytes((short)id), 0, this.Data, 12, 2);
		this.Data[14] = 129;
		this.Data[15] = 1;
		Array.Copy(payload, 0, this.Data, 16, payload.Length);
	}
}
