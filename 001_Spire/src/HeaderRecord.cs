/*
 * Builds a container record whose children are an EffectBody holding an identifier, an optional
 * AttributeItem name and a TimestampValueRecord, added in that order; the accessors find each
 * child by record type through bfl with 4051, 4026 and 4120.
 */
using LanvoDex;

internal partial class HeaderRecord : RecordBase
{
	internal const int HeaderRecordType = 4068;

	internal HeaderRecord(uint identifier, string name, uint timestamp)
	{
		RecordType = 4068;
		this.__n4e07408562bedb8b60ce05c1((short)15);
		EffectBody body = new EffectBody();
		body.__n5feceb66ffc86f38d952786c(identifier);
		bfk.Add(body);
		if (name != null)
		{
			bfk.Add(new AttributeItem(name, 0));
		}
		TimestampValueRecord timestampRecord = new TimestampValueRecord();
		timestampRecord.__n5feceb66ffc86f38d952786c(timestamp);
		bfk.Add(timestampRecord);
	}

	internal HeaderRecord(int recordType, int offset, int length, byte[] data)
		: base(null, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4068;
	}

	internal uint Identifier()
	{
		return ((EffectBody)bfl(4051)).uyt();
	}

	internal string Name()
	{
		AttributeItem item = bfl(4026) as AttributeItem;
		if (item == null)
		{
			return null;
		}
		return item.jcg();
	}

	internal void SetName(string name)
	{
		AttributeItem item = bfl(4026) as AttributeItem;
		if (item == null)
		{
			if (name != null)
			{
				// Index 1 puts a newly added name after the first child, the same place the
				// constructor gives it when the EffectBody comes first.
				bfk.Insert(1, new AttributeItem(name, 0));
			}
			return;
		}
		if (name != null)
		{
			item.__n5feceb66ffc86f38d952786c(name);
		}
		else
		{
			// A null name removes the item, so a later Name() returns null.
			bfk.Remove(item);
		}
	}

	internal uint Timestamp()
	{
		return ((TimestampValueRecord)bfl(4120)).Value();
	}

	internal void SetTimestamp(uint value)
	{
		((TimestampValueRecord)bfl(4120)).__n5feceb66ffc86f38d952786c(value);
	}
}
