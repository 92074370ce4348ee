/*
 * Builds type-396 packets whose 20-byte payload holds three values from a BreakRow or ColumnBreak,
 * four bytes each at offsets 0, 4 and 8, then a 1 at byte 12; bytes 13 to 19 stay zero.
 */
using System;

internal class BoundsPacket : TaggedPayload
{
	internal BoundsPacket()
	{
		typeCode = 396;
	}

	internal void WriteBounds(BreakRow row)
	{
		payload = new byte[20];
		System.Array.Copy(System.BitConverter.GetBytes(row.GetCapacity()), 0, payload, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(row.GetCount()), 0, payload, 4, 4);
		System.Array.Copy(System.BitConverter.GetBytes(row.GetLimit()), 0, payload, 8, 4);
		payload[12] = 1;
	}

	internal void WriteBounds(ColumnBreak columnBreak)
	{
		payload = new byte[20];
		System.Array.Copy(System.BitConverter.GetBytes(columnBreak.amfa()), 0, payload, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(columnBreak.amey()), 0, payload, 4, 4);
		System.Array.Copy(System.BitConverter.GetBytes(columnBreak.amez()), 0, payload, 8, 4);
		payload[12] = 1;
	}
}
