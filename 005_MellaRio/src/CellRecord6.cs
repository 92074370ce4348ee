/*
 * Wraps one typed cell value with a format kind, a flag word, text, an active flag and its owning
 * collection. Kind classifies the boxed value for ToString, and the As* accessors cast it.
 * ResolveText returns the value of a companion record whose flags are this record's flags plus bit
 * 0x1000000.
 */
using System;
using System.Globalization;

internal partial class CellRecord6
{
	private RecordCollection7 collection;

	private RecordKind format;

	private int flags;

	private string text;

	private object cellValue;

	private bool isActive;

	/// <summary>
	/// Unlike the Value setter, the constructor accepts a null value, and Kind then throws for that
	/// record.
	/// </summary>
	internal CellRecord6(RecordCollection7 collection, RecordKind format, int flags, string text, object value, bool isActive)
	{
		this.collection = collection;
		this.format = format;
		this.flags = flags;
		this.text = text;
		cellValue = value;
		this.isActive = isActive;
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public object Value
	{
		get
		{
			return cellValue;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			cellValue = value;
		}
	}

	public bool HasText
	{
		get
		{
			return ResolveText != null;
		}
	}

	public string ResolveText
	{
		get
		{
			// Each call, HasText included, scans the collection linearly; e.g. a record with flags
			// 5 matches a sibling with flags 0x01000005.
			for (int num = 0; num < collection.Count; num++)
			{
				CellRecord6 record = collection.GetAt(num);
				if (record.HasExtendedFlag && record.BaseFlags == Flags)
				{
					return (string)record.Value;
				}
			}
			return null;
		}
	}

	public ItemValueType Kind
	{
		get
		{
			int num = 8;
			if (cellValue is string)
			{
				return ItemValueType.String;
			}
			if (cellValue is bool)
			{
				return ItemValueType.Boolean;
			}
			if (cellValue is DateTime)
			{
				return ItemValueType.DateTime;
			}
			// Both int and uint count as Integer; any other type, null included, throws with
			// NameError followed by 8.
			if (cellValue is int || cellValue is uint)
			{
				return ItemValueType.Integer;
			}
			if (cellValue is double)
			{
				return ItemValueType.Double;
			}
			if (cellValue is byte[])
			{
				return ItemValueType.Binary;
			}
			throw new Exception(AngleUnits.NameError + num.ToString());
		}
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
	}

	internal int Flags
	{
		get
		{
			return flags;
		}
	}

	internal int BaseFlags
	{
		get
		{
			// -16777217 is ~0x1000000, so only the extended bit is cleared.
			return flags & -16777217;
		}
	}

	internal bool HasExtendedFlag
	{
		get
		{
			return (flags & 0x1000000) != 0;
		}
	}

	internal RecordKind Format
	{
		get
		{
			return format;
		}
	}

	public override string ToString()
	{
		int num = 4;
		switch (Kind)
		{
		case ItemValueType.Boolean:
			if (!(bool)cellValue)
			{
				return AngleUnits.RefError;
			}
			return AngleUnits.NullError;
		case ItemValueType.DateTime:
		{
			DateTime dateTime = (DateTime)cellValue;
			return dateTime.ToShortDateString();
		}
		case ItemValueType.Double:
			return ((double)cellValue).ToString(CultureInfo.InvariantCulture);
		case ItemValueType.Integer:
			return cellValue.ToString();
		case ItemValueType.String:
			return (string)cellValue;
		case ItemValueType.Binary:
			return cellValue.ToString();
		default:
			throw new Exception(AngleUnits.NameError + num.ToString());
		}
	}

	public int AsInt32()
	{
		if (Value is uint)
		{
			// In an unchecked context a uint above int.MaxValue wraps: 4294967295 gives -1,
			// whereas AsInt64 keeps it.
			return (int)(uint)Value;
		}
		return (int)Value;
	}

	internal long AsInt64()
	{
		if (Value is uint)
		{
			return (uint)Value;
		}
		return (int)Value;
	}

	public double AsDouble()
	{
		// Unboxing needs the exact stored type, so an int value throws InvalidCastException here.
		return (double)Value;
	}

	public DateTime AsDateTime()
	{
		return (DateTime)Value;
	}

	public bool AsBoolean()
	{
		return (bool)Value;
	}

	internal CellRecord6 Clone()
	{
		// The copy is shallow: it shares the collection and the boxed value, so a byte[] value is
		// the same array in both.
		CellRecord6 result = (CellRecord6)MemberwiseClone();
		return result;
	}
}
