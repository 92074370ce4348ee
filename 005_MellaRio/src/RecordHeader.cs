/*
 * Packs the slot's converted index, its count and its id into a twelve-byte payload of three
 * four-byte fields.
 */
using System;

internal class RecordHeader : SerializableRecord
{
	internal RecordHeader(BindingSlot slot)
	{
		Kind = 512;
		Payload = new byte[12];
		Array.Copy(BitConverter.GetBytes(NumericHelper.ToInt32(slot.GetIndex())), 0, Payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(slot.GetCount()), 0, Payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(slot.Id), 0, Payload, 8, 4);
	}
}
