/// <summary>
/// A record of type 1042 whose body is a packed array of unsigned 32-bit values, four bytes each.
/// Decode sizes the array from the byte length, and encode writes the values back; both move the
/// offset by 4 per value.
/// </summary>
internal class UnsignedArrayRecord : BinaryRecord
{
	internal const int ArrayTypeId = 1042;

	internal uint[] values;

	internal UnsignedArrayRecord()
	{
		base.RecordType = 1042;
		Suffix = 0;
	}

	internal UnsignedArrayRecord(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1042;
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return values.Length * 4;
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		// Integer division drops trailing bytes: a length of 10 gives 2 values and the last 2
		// bytes are ignored.
		values = new uint[length / 4];
		int num = 0;
		while (num < values.Length)
		{
			values[num] = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
			offset += 4;
			num++;
		}
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		int num = 0;
		while (num < values.Length)
		{
			EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)(ulong)values[num]);
			offset += 4;
			num++;
		}
		return values.Length * 4;
	}
}
