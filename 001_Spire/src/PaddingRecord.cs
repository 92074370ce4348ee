/*
 * A RecordBase with type 61739 and no fields of its own; the parsing constructor passes all input
 * straight to the base.
 */
using LanvoDex;

internal class PaddingRecord : RecordBase
{
	internal const int PaddingRecordType = 61739;

	internal PaddingRecord()
	{
		RecordType = 61739;
	}

	internal PaddingRecord(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 61739;
	}
}
