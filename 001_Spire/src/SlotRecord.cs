/// <summary>
/// Stores eight 32-bit slots as a 32-byte record, each read and written four bytes apart from the
/// offset; the length argument is not used.
/// </summary>
internal class SlotRecord : BinaryRecord
{
	internal const int SlotRecordType = 2032;

	private int[] slots = new int[8];

	internal SlotRecord()
	{
		RecordType = 2032;
	}

	internal SlotRecord(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		for (int i = 0; i < 8; i++)
		{
			slots[i] = EndianBinaryCodec.ReadInt32At(data, (i * 4) + offset);
		}
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		for (int i = 0; i < 8; i++)
		{
			EndianBinaryCodec.WriteInt32At(buffer, (i * 4) + offset, slots[i]);
		}
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 32;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 2032;
	}

	/// <summary>
	/// Clamps rather than throws: GetSlot(9) reads slot 7 and GetSlot(-3) reads slot 0, and SetSlot
	/// clamps the same way, so an out-of-range write overwrites an end slot.
	/// </summary>
	internal int GetSlot(int index)
	{
		if (index > 7)
		{
			index = 7;
		}
		else if (index < 0)
		{
			index = 0;
		}
		return slots[index];
	}

	internal void SetSlot(int index, int value)
	{
		if (index > 7)
		{
			index = 7;
		}
		else if (index < 0)
		{
			index = 0;
		}
		slots[index] = value;
	}
}
