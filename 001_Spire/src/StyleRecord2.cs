/// <summary>
/// Holds an 8-byte record of type 4100: a 32-bit code at offset 0 and 16-bit fields at offsets 4
/// and 6. The field at 4 stores bit flags, with bit 0 for IsHidden, bit 1 for IsLocked and bit 2
/// for IsReadOnly. Parsing and writing use the same offsets, so a parsed record writes back the
/// same layout.
/// </summary>
internal class StyleRecord2
	: BinaryRecord
{
	internal const int StyleTypeId = 4100;

	int code;

	int flags;

	int data;

	internal StyleRecord2()
	{
		base.RecordType = 4100;
		base.__n4e07408562bedb8b60ce05c1((short)0);
		// New records start with code 0 and every flag clear.
		this.flags = 0;
		this.data = 1077;
	}

	internal StyleRecord2(object parent, int recordType, int instance, int offset, byte[] data)
		: base(parent, recordType, instance, offset, data)
	{
	}

	/// <summary>
	/// Offsets 0, 4 and 6 cover exactly the 8 bytes reported as the size; length is not consulted.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset, int length)
	{
		this.code = EndianBinaryCodec.ReadInt32At(buffer, offset);
		this.flags = EndianBinaryCodec.ReadUInt16At(buffer, offset + 4);
		this.data = EndianBinaryCodec.ReadUInt16At(buffer, offset + 6);
	}

	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, this.code);
		EndianBinaryCodec.WriteUInt16At(buffer, offset + 4, this.flags);
		EndianBinaryCodec.WriteUInt16At(buffer, offset + 6, this.data);
		// The returned count is the fixed size, matching the 8 bytes just written.
		return this.__n4e07408562bedb8b60ce05c1();
	}

	/// <summary>
	/// Returns the size, in bytes, of the record data.
	/// </summary>
	/// <returns>Always Equal to 8</returns>

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 8;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return StyleRecord2.StyleTypeId;
	}

	internal int Code()
	{
		return this.code;
	}

	internal void Code(int value)
	{
		this.code = value;
	}

	internal bool IsHidden()
	{
		return (this.flags & 1) == 1;
	}

	internal void IsHidden(bool value)
	{
		if (value)
		{
			this.flags |= 1;
			return;
		}
		// -2 is ~1, so only bit 0 clears and the other flags survive; for example, 7 becomes 6.
		this.flags &= -2;
	}

	internal bool IsLocked()
	{
		return (this.flags & 2) == 2;
	}

	internal void IsLocked(bool value)
	{
		if (value)
		{
			this.flags |= 2;
			return;
		}
		// Clears only bit 1: flags 7 with IsLocked(false) gives 7 & -3 = 5.
		this.flags &= -3;
	}

	internal bool IsReadOnly()
	{
		return (this.flags & 4) == 4;
	}

	internal void IsReadOnly(bool value)
	{
		if (value)
		{
			this.flags |= 4;
			return;
		}
		this.flags &= -5;
	}
}
