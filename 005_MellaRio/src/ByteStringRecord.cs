/*
 * Sizes a buffer as payload length plus nine bytes, storing the length at offset 1 and the payload
 * at 5; null leaves zeros.
 */
using System;

internal class ByteStringRecord : RecordBase
{
	internal ByteStringRecord(RecordData data)
	{
		this.hqv = 351;
		int length = 0;
		if (data.zmm != null)
		{
			length = data.zmm.Length;
		}
		this.hqu = new byte[5 + length + 4];
		if (data.zmm != null)
		{
			Array.Copy(BitConverter.GetBytes(length), 0, this.hqu, 1, 4);
			Array.Copy(data.zmm, 0, this.hqu, 5, length);
		}
	}
}
