/*
 * Represents a record of type 1016 whose child list mixes SlotRecord, ChildRecord and
 * AttributeItem entries with records reached through bfl by type numbers such as 1007, 1036, 1052,
 * 1053 and 5000. Lookups scan the list for the first entry of a given class and Suffix. Typed
 * accessors cast whatever bfl returns. Setters edit the matching child, replace it in place or add
 * a new one, and Name also removes its item when given an empty value.
 */
using System;
using System.Collections.Generic;

internal class ShapeGroup2
	: RecordBase
{
	internal const int GroupTypeId = 1016;

	/// <summary>
	/// Held only in memory: Flags reads and writes it, and no shown code parses it from or writes
	/// it to the record bytes.
	/// </summary>
	uint flags;

	/// <summary>
	/// Laid out as 19 pairs: each even slot holds a record type, and each odd slot holds
	/// int.MaxValue or a small number. It is handed to the inherited insertion method when
	/// Container(value) finds no type 5000 child.
	/// </summary>
	static readonly int[] recordOrder = new int[]
		{
			1007, int.MaxValue, 2032, int.MaxValue, 4003, int.MaxValue, 1059,
			int.MaxValue, 1017, int.MaxValue, 4057, int.MaxValue, 1036, int.MaxValue,
			2032, 1, 4026, 3, 5000, int.MaxValue, 1052, int.MaxValue, 1038,
			int.MaxValue, 1039, int.MaxValue, 1054, int.MaxValue, 1059, int.MaxValue,
			11021, int.MaxValue, 11019, int.MaxValue, 1053, int.MaxValue, 14100,
			int.MaxValue
		};

	internal ShapeGroup2()
	{
		base.RecordType = 1016;
	}

	internal ShapeGroup2(object parent, int recordType, int instance, int offset, byte[] data)
		: base(parent, recordType, instance, offset, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return GroupTypeId;
	}

	/// <summary>
	/// Returns the first SlotRecord whose Suffix is 1, which Shapes excludes. When no such slot
	/// exists, it throws ProcessingException instead of returning null.
	/// </summary>
	internal SlotRecord FirstShape()
	{
		SlotRecord slot = null;
		for (int index = 0; index < this.bfk.Count; index++)
		{
			slot = (this.bfk[index] as SlotRecord);
			if (slot == null)
			{
				continue;
			}
			if (slot.Suffix != 1)
			{
				continue;
			}
			return slot;
		}
		throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19));
	}

	internal SlotRecord GetOrAddShape()
	{
		SlotRecord slot = this.FirstShape();
		if (slot != null)
		{
			return slot;
		}
		int index = 0;
		while (index < this.bfk.Count - 1)
		{
			BinaryRecord record = (BinaryRecord)this.bfk[index];
			if (record.__n5feceb66ffc86f38d952786c() == 1036)
			{
				break;
			}
			index++;
		}
		slot = new SlotRecord();
		slot.Suffix = 1;
		this.bfk.Insert(index + 1, slot);
		return slot;
	}

	/// <summary>
	/// Collects every SlotRecord except those with Suffix 1, in list order, into a new array that
	/// is empty when none qualifies.
	/// </summary>
	internal SlotRecord[] Shapes()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int index = 0; index < this.bfk.Count; index++)
		{
			SlotRecord slot = this.bfk[index] as SlotRecord;
			if (slot == null)
			{
				continue;
			}
			if (slot.Suffix == 1)
			{
				continue;
			}
			arrayList.Add(slot);
		}
		return (SlotRecord[])arrayList.ToArray(typeof(SlotRecord));
	}

	/// <summary>
	/// Compares Suffix with the enum's numeric value, so the first ChildRecord with Suffix equal to
	/// (int)kind wins; null when none matches.
	/// </summary>
	internal ChildRecord FindChildRecord(ItemKind3 kind)
	{
		for (int index = 0; index < this.bfk.Count; index++)
		{
			ChildRecord child = this.bfk[index] as ChildRecord;
			if (child == null)
			{
				continue;
			}
			if (child.Suffix != (int)kind)
			{
				continue;
			}
			return child;
		}
		return null;
	}

	/// <summary>
	/// Descends three levels: the type 5000 container, its child from FindChild with a looked-up
	/// string, and that child's entry list. It returns null as soon as any level is missing.
	/// </summary>
	internal EntryListRecord FindRecord(ItemKind3 kind)
	{
		ContainerRecord2 container = this.Container();
		if (container != null)
		{
			ContainerRecord3 child = container.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8));
			if (child != null)
			{
				ChildRecord2 entries = child.Child();
				if (entries != null)
				{
					return entries.__n5feceb66ffc86f38d952786c((int)kind);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Direct casts here and in Document: a child of another class throws InvalidCastException,
	/// while a null result passes through.
	/// </summary>
	internal ShapeRecord Slide()
	{
		return (ShapeRecord)this.bfl(1007);
	}

	internal EffectTiming2 Document()
	{
		return (EffectTiming2)this.bfl(1036);
	}

	internal uint Flags()
	{
		return this.flags;
	}

	internal void Flags(uint value)
	{
		this.flags = value;
	}

	/// <summary>
	/// Returns 0 when no type 1052 record is present, which looks the same as a stored checksum of
	/// 0.
	/// </summary>
	internal uint PropertyValue()
	{
		ChecksumRecord checksumRecord = (ChecksumRecord)this.bfl(1052);
		if (checksumRecord == null)
		{
			return 0u;
		}
		return checksumRecord.Checksum();
	}

	/// <summary>
	/// Changes only an existing type 1052 record; when it is missing, the value is dropped and no
	/// record is created.
	/// </summary>
	internal void PropertyValue(uint value)
	{
		ChecksumRecord checksumRecord = (ChecksumRecord)this.bfl(1052);
		if (checksumRecord != null)
		{
			checksumRecord.__n5feceb66ffc86f38d952786c(value);
		}
	}

	/// <summary>
	/// Same pattern as PropertyValue for the type 1053 record: the getter returns 0 when it is
	/// absent, and the setter only updates an existing one.
	/// </summary>
	internal uint ColorValue()
	{
		ColorRecord2 colorRecord = (ColorRecord2)this.bfl(1053);
		if (colorRecord == null)
		{
			return 0u;
		}
		return colorRecord.wiv();
	}

	internal void ColorValue(uint value)
	{
		ColorRecord2 colorRecord = (ColorRecord2)this.bfl(1053);
		if (colorRecord != null)
		{
			colorRecord.__n5feceb66ffc86f38d952786c(value);
		}
	}

	internal ContainerRecord2 Container()
	{
		return this.bfl(5000) as ContainerRecord2;
	}

	/// <summary>
	/// Replaces the first child reporting type 5000 in place, so it keeps its position; only when
	/// none exists is value added through the inherited method with recordOrder.
	/// </summary>
	internal void Container(ContainerRecord2 value)
	{
		int index = 0;
		while (index < this.bfk.Count)
		{
			if (((BinaryRecord)this.bfk[index]).__n5feceb66ffc86f38d952786c() != 5000)
			{
				index++;
				continue;
			}
			this.bfk[index] = value;
			return;
		}
		this.__n5feceb66ffc86f38d952786c(value, ShapeGroup2.recordOrder);
	}

	/// <summary>
	/// Reads the first AttributeItem with Suffix 2; an empty result also means no such item exists.
	/// </summary>
	internal string Name()
	{
		for (int index = 0; index < this.bfk.Count; index++)
		{
			if (!(this.bfk[index] is AttributeItem))
			{
				continue;
			}
			if (((AttributeItem)this.bfk[index]).Suffix != 2)
			{
				continue;
			}
			return ((AttributeItem)this.bfk[index]).jcg();
		}
		return "";
	}

	/// <summary>
	/// A null or empty value removes the Suffix 2 item, and any other value updates it. Without
	/// such an item, a new one goes just before the last child: with 4 children it is inserted at
	/// index 3, and the old last child moves to index 4.
	/// </summary>
	internal void Name(string value)
	{
		AttributeItem item = null;
		int index = 0;
		while (true)
		{
			if (index < this.bfk.Count)
			{
				if (!(this.bfk[index] is AttributeItem))
				{
					index++;
					continue;
				}
				if (((AttributeItem)this.bfk[index]).Suffix != 2)
				{
					index++;
					continue;
				}
				item = (AttributeItem)this.bfk[index];
			}
			// Reached both when the scan finds the item and when it runs past the end, in which
			// case item stays null.
			break;
		}
		if (item != null)
		{
			if (value == null || value.Length == 0)
			{
				this.bfk.Remove(item);
				return;
			}
			item.__n5feceb66ffc86f38d952786c(value);
			return;
		}
		this.bfk.Insert(this.bfk.Count - 1, new AttributeItem(value, (short)2));
	}
}
