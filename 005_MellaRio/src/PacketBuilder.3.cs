/*
 * Fills an eight-byte record of type 4102 in place: SetRange or SetCode write 0xFFFF and then
 * 16-bit values, and the other setters patch bytes 4 to 6, so where offsets overlap the later call
 * wins.
 */
using System;

internal class PacketBuilder : BiffRecord
{
	internal PacketBuilder()
	{
		SetRecordType(4102);
		SetDataSize(8);
		data = new byte[8];
	}

	internal void ResetTrailer()
	{
		data[4] = 2;
	}

	internal void SetRange(int first, int last)
	{
		// Values are cast to ushort and stored in the platform's byte order, so 70000 is stored as
		// 4464; byte 4 is also written by ResetTrailer, SetCode and WriteKind.
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, 4, 2);
	}

	internal void SetCode(int code)
	{
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)code), 0, data, 2, 2);
		data[4] = 1;
	}

	/// <summary>
	/// Only sets bit 0 of byte 6; passing false leaves a bit set by an earlier call.
	/// </summary>
	internal void SetFlagged(bool flagged)
	{
		if (flagged)
		{
			data[6] |= 1;
		}
	}

	internal void WriteKind(RecordKind kind)
	{
		int key = 11;
		// Each listed kind throws; any other kind writes 253 and 255 into bytes 4 and 5.
		switch (kind)
		{
		case RecordKind.Kind0:
		case RecordKind.Kind1:
		case RecordKind.Kind2:
		case RecordKind.Kind3:
		case RecordKind.Kind4:
		case RecordKind.Kind5:
		case RecordKind.Kind6:
		case RecordKind.Kind7:
		case RecordKind.Kind8:
		case RecordKind.Kind9:
		case RecordKind.Kind10:
		case RecordKind.Kind11:
		case RecordKind.Kind14:
		case RecordKind.Kind15:
		case RecordKind.Kind16:
		case RecordKind.Kind17:
		case RecordKind.Kind18:
		case RecordKind.Kind19:
		case RecordKind.Kind20:
		case RecordKind.Special0:
		case RecordKind.Special1:
		case RecordKind.Special2:
		case RecordKind.Special3:
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		data[4] = 253;
		data[5] = byte.MaxValue;
	}
}
