/*
 * Builds a 20-byte type-2172 record. SetTimer writes a fixed two-byte header, the count as 16 bits
 * at offset 14 and the checksum at offset 16.
 */
#region Using Directives

using System;

#endregion

internal class TimerRecord : RecordBase
{
	#region Constructors

	internal TimerRecord()
	{
		SetRecordType(2172);
		SetLength(20);
		data = new byte[GetLength()];
	}

	#endregion

	#region Methods

	internal void SetTimer(int count, uint checksum)
	{
		data[0] = 124;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)count), 0, data, 14, 2);
		Array.Copy(BitConverter.GetBytes(checksum), 0, data, 16, 4);
	}

	#endregion
}
