/*
 * Record of type 4071 that keeps its payload as its own byte copy and writes it back unchanged;
 * its size is the payload length.
 */
using System;

internal class DataBlockRecord : BinaryRecord
{
	internal const int TypeCode = 4071;

	internal DataBlockRecord()
	{
		this.RecordType = 4071;
	}
	/// <summary>
	/// The bytes from offset for length are copied here before the parse call, and the parse
	/// override is empty, so Data is exactly that slice.
	/// </summary>
	internal DataBlockRecord(object owner, int recordType, int offset, int length, byte[] data)
	{
		this.RecordType = recordType;
		this.Owner = owner;
		this.DataLength = length;
		this.Data = new byte[length];
		Array.Copy(data, offset, this.Data, 0, length);
		this.__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset,
		int length)
	{
	}

	/// <summary>
	/// buffer needs Data.Length free bytes from offset, or Array.Copy throws.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		Array.Copy(this.Data, 0, buffer, offset, this.Data.Length);
		return this.__n4e07408562bedb8b60ce05c1();
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return (this.Data.Length);
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4071;
	}

	internal byte[] GetData()
	{
		return this.Data;
	}
}
