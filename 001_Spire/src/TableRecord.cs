/// <summary>
/// Record of type 2000 with two typed accessors over bfl: PrimaryItem casts its result for 1023 to
/// MaxIndexRecord, SecondaryItem its result for 5000 to ContainerRecord2; a mismatched type throws
/// on the cast.
/// </summary>
internal class TableRecord : RecordBase
{
	internal const int TypeId = 2000;

	internal TableRecord()
	{
		RecordType = 2000;
	}

	internal TableRecord(object parent, int recordType, int version, int instance, byte[] data)
		: base(parent, recordType, version, instance, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 2000;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MaxIndexRecord PrimaryItem()
	{
		return (MaxIndexRecord)bfl(1023);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ContainerRecord2 SecondaryItem()
	{
		return (ContainerRecord2)bfl(5000);
	}
}
