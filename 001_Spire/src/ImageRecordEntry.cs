/// <summary>
/// Record of type 4041 whose TrailingItem returns what bfl yields for 1036, cast to EffectTiming2;
/// a result not of that type makes the cast throw.
/// </summary>
internal class ImageRecordEntry : RecordBase
{
	internal const int TypeId = 4041;

	internal ImageRecordEntry()
	{
		RecordType = 4041;
	}

	internal ImageRecordEntry(object parent, int recordType, int version, int instance, byte[] data)
		: base(parent, recordType, version, instance, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4041;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EffectTiming2 TrailingItem()
	{
		return (EffectTiming2)bfl(1036);
	}
}
