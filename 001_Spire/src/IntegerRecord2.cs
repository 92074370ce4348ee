/// <summary>
/// A record of type 4090 whose body is one 32-bit integer. The parsing constructor decodes it at
/// the given offset, the encode override writes it back and reports the 4-byte size, and
/// GetStoredValue and the int setter give direct access.
/// </summary>
internal class IntegerRecord2 : BinaryRecord
{
	internal const int DefaultTypeCode = 4090;

	internal ItemContainer2 parentPart;

	private int storedValue;

	internal IntegerRecord2()
	{
		base.RecordType = 4090;
	}

	internal IntegerRecord2(ItemContainer2 parent)
	{
		base.RecordType = 4090;
		parentPart = parent;
		// Takes the owner from parent.Container(), so parent and its container must both be
		// non-null here.
		base.Owner = parent.Container().Owner;
	}

	internal IntegerRecord2(object owner, int recordType, int offset, int length, byte[] data, ItemContainer2 parent)
	{
		base.RecordType = recordType;
		parentPart = parent;
		base.Owner = owner;
		// Only the first 4 bytes at offset are read; length is not used.
		__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		storedValue = EndianBinaryCodec.ReadInt32At(data, offset);
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, storedValue);
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 4;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4090;
	}

	internal int GetStoredValue()
	{
		return storedValue;
	}

	internal void __n5feceb66ffc86f38d952786c(int value)
	{
		storedValue = value;
	}
}
