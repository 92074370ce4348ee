/*
 * Wraps a record of type 1041 whose bfk collection holds child items, and exposes two of those
 * items as properties. Text reads or edits the first AttributeItem whose suffix is 0. Numbers
 * reads or replaces the values of the first UnsignedArrayRecord, in both directions through copies
 * of the array.
 */
using System.Drawing.Imaging;

internal class TypedElementList : RecordBase
{
	internal const int TypeId = 1041;

	internal TypedElementList()
	{
		RecordType = 1041;
		set_IsContinued(true);
	}

	internal TypedElementList(object obj, int recLen, int verCheck, int recInstance, byte[] data) : base(obj, recLen, verCheck, recInstance, data)
	{
	}

	internal override int GetRecordId()
	{
		return 1041;
	}

	internal string Text
	{
		get
		{
			foreach (object current in bfk)
			{
				if (current is AttributeItem)
				{
					AttributeItem item = (AttributeItem)current;
					if (item.get_Suffix() == 0)
					{
						return item.jcg();
					}
				}
			}
			// Returns an empty string when no AttributeItem with suffix 0 exists.
			return "";
		}
		set
		{
			AttributeItem item = null;
			foreach (object current in bfk)
			{
				if (current is AttributeItem && ((AttributeItem)current).get_Suffix() == 0)
				{
					item = (AttributeItem)current;
					break;
				}
			}
			// An existing item is removed for null or empty text; when none exists, a new one is
			// inserted at the front, even for null or empty text.
			if (item != null)
			{
				if (value == null || value.Length == 0)
				{
					bfk.Remove(item);
				}
				else
				{
					item.SetValue(value);
				}
			}
			else
			{
				bfk.Insert(0, new AttributeItem(value, (short)0));
			}
		}
	}

	internal uint[] Numbers
	{
		get
		{
			foreach (object current in bfk)
			{
				if (current is UnsignedArrayRecord)
				{
					UnsignedArrayRecord record = (UnsignedArrayRecord)current;
					// Returns a copy, so changing the returned array leaves the record unchanged.
					return (uint[])record.values.Clone();
				}
			}
			return new uint[0];
		}
		set
		{
			UnsignedArrayRecord record = null;
			foreach (object current in bfk)
			{
				if (current is UnsignedArrayRecord)
				{
					record = (UnsignedArrayRecord)current;
					break;
				}
			}
			// A missing array record is appended at the end of bfk; a null value makes Clone throw
			// NullReferenceException.
			if (record == null)
			{
				record = new UnsignedArrayRecord();
				bfk.Add(record);
			}
			record.values = (uint[])value.Clone();
		}
	}
}
