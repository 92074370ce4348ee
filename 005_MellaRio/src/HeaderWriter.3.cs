/*
 * Fills a six-byte record body (code 465) with four value bytes from BitConverter, then sets flag
 * bits in byte 4.
 */
using System;

internal class HeaderWriter : BiffRecordBase
{
	internal HeaderWriter()
	{
		RecordCode = 465;
	}

	internal void EncodeHeader(ArgumentList A_0)
	{
		Data = new byte[6];
		Array.Copy(BitConverter.GetBytes(ByteConverter.ToRawInt(A_0.GetValue())), 0, Data, 0, 4);
		if (!A_0.IsDefault())
		{
			// The flags combine: a non-default, locked value gives byte 4 the value 6, and byte 5
			// stays zero.
			Data[4] |= 2;
		}
		if (A_0.IsLocked())
		{
			Data[4] |= 4;
		}
	}
}
