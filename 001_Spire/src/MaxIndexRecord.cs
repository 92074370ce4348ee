/// <summary>
/// Record of type 1023 whose ChildRecord casts what bfl(1024) gives to PositionRecord, so a
/// non-null result of any other type throws InvalidCastException.
/// </summary>
internal class MaxIndexRecord : RecordBase
{
	internal const int MaxIndex = 1023;

	internal MaxIndexRecord()
	{
		this.RecordType = 1023;
	}

	internal MaxIndexRecord(object owner, int recordType, int offset, int length, byte[] data) :
		base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1023;
	}

	internal PositionRecord ChildRecord
	{
		get
		{
			return (PositionRecord)this.bfl(1024);
		}
	}
}
