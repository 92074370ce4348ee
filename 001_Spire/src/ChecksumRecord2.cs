/// <summary>
/// Carries one unsigned 32-bit value as a four-byte record body of type 2021. Parsing reads it from
/// the first four bytes at the given offset, writing stores it at the buffer offset and returns 4,
/// and the accessor pair reads or replaces it in between.
/// </summary>
internal class ChecksumRecord2 : BinaryRecord
{
	internal const int TypeId = 2021;

	private uint storedValue;

	internal ChecksumRecord2()
	{
		RecordType = 2021;
		storedValue = 0u;
	}

	internal ChecksumRecord2(object parent, int recordType, int version, int instance, byte[] data)
		: base(parent, recordType, version, instance, data)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		// The cast to uint keeps all 32 bits, so bytes that read as -1 become 4294967295, and the
		// write casts back to the same bytes.
		storedValue = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, (int)storedValue);
		return __n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 4;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 2021;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal uint StoredValue()
	{
		return storedValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStoredValue(uint value)
	{
		storedValue = value;
	}
}
