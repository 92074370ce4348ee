/*
 * A record of type 4078 that, when newly built, holds a SingleValueRecord, a PropertyBlockRecord
 * and three AttributeItems with suffixes 1, 2 and 3. The getters fetch the first two through bfl
 * with codes 4091 and 4035, and the AttributeItems by suffix.
 */
using Spire.Presentation.Collections;

internal class EffectListRecord3 : RecordBase, IEffectList
{
	internal const int EffectListTypeId = 4078;

	internal EffectListRecord3()
	{
		this.RecordType = 4078;
		__n4e07408562bedb8b60ce05c1((short)15);
		base.bfk.Add(new SingleValueRecord());
		base.bfk.Add(new PropertyBlockRecord());
		base.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 17), 1));
		base.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 17), 2));
		base.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 17), 3));
	}

	internal EffectListRecord3(object owner, int recordType, int offset, int length, byte[] data)
		: base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4078;
	}

	internal SingleValueRecord GetAnimationRecord()
	{
		// The hard cast throws InvalidCastException if bfl returns a non-null child of another
		// type for 4091; a null result passes through as null.
		return (SingleValueRecord)bfl(4091);
	}

	public PropertyBlockRecord __nef2d127de37b942baad06145()
	{
		return (PropertyBlockRecord)bfl(4035);
	}

	/// <summary>
	/// Walks bfk in order, skips children that are not AttributeItem, and returns the first whose
	/// suffix matches; null when none does.
	/// </summary>
	private AttributeItem FindEffectRecord(short suffix)
	{
		for (int i = 0; i < bfk.Count; i++)
		{
			AttributeItem attributeItem = bfk[i] as AttributeItem;
			if (attributeItem != null && attributeItem.get_Suffix() == suffix)
			{
				return (AttributeItem)bfk[i];
			}
		}
		return null;
	}

	public AttributeItem GetFirstEffectRecord()
	{
		return FindEffectRecord(1);
	}

	public AttributeItem GetSecondEffectRecord()
	{
		return FindEffectRecord(2);
	}

	public AttributeItem __n4e07408562bedb8b60ce05c1()
	{
		return FindEffectRecord(3);
	}
}
