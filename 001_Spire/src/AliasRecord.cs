/// <summary>
/// Wraps a record of type 12004. Text scans the child list for the first AttributeItem with Suffix
/// 0 and returns its string, or an empty string if none matches. Image casts the result of
/// bfl(12005) with as, so it is null unless that result is a PairRecord2.
/// </summary>
internal class AliasRecord
	: RecordBase
{
	internal const int TextTypeId = 12004;

	internal AliasRecord()
	{
		base.RecordType = 12004;
	}

	internal AliasRecord(object parent, int recordType, int instance, int offset, byte[] data)
		: base(parent, recordType, instance, offset, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return TextTypeId;
	}

	private string FindText(short kind)
	{
		for (int index = 0; index < this.bfk.Count; index++)
		{
			if (!(this.bfk[index] is AttributeItem))
			{
				continue;
			}
			if (((AttributeItem)this.bfk[index]).Suffix == kind)
			{
				return ((AttributeItem)this.bfk[index]).jcg();
			}
		}
		return "";
	}

	internal string Text()
	{
		return this.FindText((short)0);
	}

	internal PairRecord2 Image()
	{
		return this.bfl(12005) as PairRecord2;
	}
}
