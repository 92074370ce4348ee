/// <summary>
/// Record of type 1002 whose body is always empty: parsing ignores the bytes it is given, writing
/// puts nothing into the buffer, and the reported body length is zero.
/// </summary>
internal class EmptyRecord : BinaryRecord
{
	internal const int TypeId = 1002;

	internal EmptyRecord()
	{
		RecordType = 1002;
	}

	internal EmptyRecord(object parent, int recordType, int version, int instance, byte[] data)
		: base(parent, recordType, version, instance, data)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 0;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1002;
	}
}
