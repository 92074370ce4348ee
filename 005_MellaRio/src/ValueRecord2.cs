/*
 * Encodes an error cell into 21 bytes: its index, a flag for a second value, the value as a double
 * and an optional second value.
 */
using System;

internal class ValueRecord2 : SerializableRecord
{
	internal ValueRecord2()
	{
		Kind = 171;
	}

	internal void EncodeValue(ErrorCell cell)
	{
		Payload = new byte[21];
		Array.Copy(BitConverter.GetBytes(NumericHelper.ToInt32(cell.GetIndex())), 0, Payload, 0, 4);
		if (cell.GetSecondValue() != null)
		{
			Payload[4] = 1;
		}
		Array.Copy(BitConverter.GetBytes((double)cell.GetValue()), 0, Payload, 5, 8);
		// Bytes 13 to 20 stay zero when there is no second value.
		if (cell.GetSecondValue() != null)
		{
			Array.Copy(BitConverter.GetBytes(cell.GetSecondValue().Value), 0, Payload, 13, 8);
		}
	}
}
