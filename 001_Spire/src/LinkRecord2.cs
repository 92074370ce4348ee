/// <summary>
/// Holds one 32-bit count as a 4-byte record, read at the given offset and written back unchanged,
/// while Owner3 keeps the ItemContainer2 it belongs to. The parsing constructor sets its fields and
/// calls the reader itself rather than going through a base constructor.
/// </summary>
internal class LinkRecord2 : BinaryRecord
{
	internal const int LinkRecordType = 4089;

	internal ItemContainer2 Owner3;

	private int count;

	internal LinkRecord2()
	{
		RecordType = 4089;
	}

	internal LinkRecord2(ItemContainer2 container)
	{
		RecordType = 4089;
		Owner3 = container;
		// Owner is taken from the container's Container(), so a null container fails here.
		Owner = container.Container().Owner;
	}

	internal LinkRecord2(object owner, int recordType, int offset, int length, byte[] data, ItemContainer2 container)
	{
		RecordType = recordType;
		Owner3 = container;
		Owner = owner;
		this.__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		count = EndianBinaryCodec.ReadInt32At(data, offset);
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, count);
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 4;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4089;
	}

	internal int Count()
	{
		return count;
	}

	internal void SetCount(int value)
	{
		count = value;
	}
}
