/*
 * Packs a cache field's two flag bytes, item index, item count and, when it has extended data,
 * four extra bytes into the data of a record of type 240 that is 8 or 12 bytes long.
 */
using System;

/// <summary>
/// Record built from the information of a cache field.
/// </summary>
internal class BiffRecordHeader : PacketBase
{
	#region Constructors
	internal BiffRecordHeader(CacheFieldInfo field)
	{
		RecordType = (short)240;
		Length = 8;

		if (field.HasExtendedData())
			Length = (short)(Length + 4);

		Data = new byte[Length];
		Data[0] = field.FirstFlags;
		Data[1] = field.SecondFlags;
		Array.Copy(BitConverter.GetBytes(field.ItemIndex), 0, Data, 2, 2);

		// Bytes 4 and 5 are never written and stay zero; bytes 6 and 7 also stay zero when Items
		// is null.
		if (field.Items != null)
			Array.Copy(BitConverter.GetBytes((ushort)field.Items.Count), 0, Data, 6, 2);

		if (field.HasExtendedData())
		{
			Data[8] = field.ExtraByte0;
			Data[9] = field.ExtraByte1;
			Data[10] = field.ExtraByte2;
			Data[11] = field.ExtraByte3;
		}
	}
	#endregion
}
