/*
 * Models a record of type 4046 whose child list holds a MasterRecord, a PropertyBlockRecord and
 * string-valued AttributeItems told apart by Suffix. The parameterless constructor builds that
 * default set of children, and the other constructor passes raw record bytes to the base class.
 * Master and Theme fetch children through bfl, while Title, Subtitle and Caption scan for the
 * AttributeItem with Suffix 1, 2 or 3.
 */
using System;

internal class MasterContainer
	: RecordBase, IEffectList
{
	internal const int MasterTypeId = 4046;

	internal MasterContainer()
	{
		int stringId = 14;
		base.RecordType = 4046;
		base.__n4e07408562bedb8b60ce05c1((short)15);
		this.bfk.Add(new MasterRecord());
		this.bfk.Add(new PropertyBlockRecord());
		// All three default AttributeItems are built from the same string id and differ only in
		// Suffix, which is what Title, Subtitle and Caption later match on.
		this.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringId), (short)1));
		this.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringId), (short)2));
		this.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringId), (short)3));
	}

	internal MasterContainer(object parent, int recordType, int instance, int offset, byte[] data)
		: base(parent, recordType, instance, offset, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return MasterTypeId;
	}

	internal MasterRecord Master()
	{
		// Direct cast: a child of another class throws InvalidCastException, while a null result
		// passes through as null.
		return (MasterRecord)this.bfl(4049);
	}

	public PropertyBlockRecord Theme()
	{
		return (PropertyBlockRecord)this.bfl(4035);
	}

	/// <summary>
	/// Skips children of other classes and returns the first AttributeItem whose Suffix equals
	/// kind, or null once the scan reaches the end of the list.
	/// </summary>
	private AttributeItem FindItem(short kind)
	{
		int index = 0;
		while (true)
		{
			if (index >= this.bfk.Count)
			{
				break;
			}
			if (!(this.bfk[index] is AttributeItem))
			{
				index++;
				continue;
			}
			if (((AttributeItem)this.bfk[index]).Suffix == kind)
			{
				break;
			}
			index++;
		}
		if (index < this.bfk.Count)
		{
			return (AttributeItem)this.bfk[index];
		}
		return null;
	}

	public AttributeItem Title()
	{
		return this.FindItem((short)1);
	}

	public AttributeItem Subtitle()
	{
		return this.FindItem((short)2);
	}

	public AttributeItem Caption()
	{
		return this.FindItem((short)3);
	}
}
