/*
 * Builds a record with code 396 whose 20-byte payload holds three 4-byte integers from an item or
 * entry at offsets 0, 4 and 8. Byte 12 is set to 1 and bytes 13 to 19 stay zero.
 */
using System;

internal class ReferenceRecord : BaseRecord
{
	internal ReferenceRecord()
	{
		Code = 396;
	}

	internal void Encode(ReferenceItem item)
	{
		Data = new byte[20];
		Array.Copy(BitConverter.GetBytes(item.GetFirst()), 0, Data, 0, 4);
		Array.Copy(BitConverter.GetBytes(item.GetSecond()), 0, Data, 4, 4);
		Array.Copy(BitConverter.GetBytes(item.GetThird()), 0, Data, 8, 4);
		Data[12] = 1;
	}

	internal void Encode(ReferenceEntry entry)
	{
		Data = new byte[20];
		Array.Copy(BitConverter.GetBytes(entry.GetFirst()), 0, Data, 0, 4);
		Array.Copy(BitConverter.GetBytes(entry.GetSecond()), 0, Data, 4, 4);
		Array.Copy(BitConverter.GetBytes(entry.GetThird()), 0, Data, 8, 4);
		Data[12] = 1;
	}
}
