/*
 * Container record of type 5000 that looks up, removes and replaces the child records in bfk by a
 * name read from each child's leading attribute item.
 */
using System;

internal class ContainerRecord2 : RecordBase
{
	internal const int TypeCode = 5000;

	internal ContainerRecord2()
	{
		this.RecordType = 5000;
	}
	internal ContainerRecord2(object owner, int recordType, int offset, int length, byte[] data) :
		base(owner, recordType, offset, length, data)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 5000;
	}

	/// <summary>
	/// Returns the first child whose type code is 5002 and whose own first child has type 4026 and
	/// a jcg() value equal to name. Returns null when no child matches.
	/// </summary>
	internal ContainerRecord3 FindChild(string name)
	{
		int index;
		ContainerRecord3 child;

		index = 0;
		while (index < this.bfk.Count)
		{
			if (((BinaryRecord)this.bfk[index]).__n5feceb66ffc86f38d952786c() == 5002)
			{
				child = (ContainerRecord3)this.bfk[index];
				if (child.bfk.Count > 0)
				{
					if (((BinaryRecord)child.bfk[0]).__n5feceb66ffc86f38d952786c() == 4026)
					{
						if (((AttributeItem)child.bfk[0]).jcg().Equals(name))
						{
							return (ContainerRecord3)this.bfk[index];
						}
					}
				}
			}
			index++;
		}
		return null;
	}

	internal void __n5feceb66ffc86f38d952786c(string name)
	{
		ContainerRecord3 child = this.FindChild(name);
		this.bfk.Remove(child);
	}

	/// <summary>
	/// A child for which bfl(4026) gives null is not added. Otherwise the first child with the same
	/// name is removed, and then the new child is appended at the end.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(ContainerRecord3 child)
	{
		AttributeItem attribute = null;
		attribute = (AttributeItem)child.bfl(4026);
		if (attribute != null)
		{
			this.__n5feceb66ffc86f38d952786c(attribute.jcg());
			this.bfk.Add(child);
		}
	}
}
