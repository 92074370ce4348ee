/*
 * Holds one keyed value of a RecordCollection, with a kind, a flags word and a cached marker. The
 * flags word holds a level plus bit 0x1000000, which marks a group entry. ResolveName scans the
 * owning collection for a group entry whose level equals this entry's whole flags and returns that
 * entry's string value. The typed accessors cast the stored object directly, and GetValueKind maps
 * its runtime type to a ValueKind2, throwing for any other type.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordEntry
{
	private RecordCollection collection;

	private RecordKind5 kind;

	/// <summary>
	/// Example: flags 0x1000003 has level 3 with the group bit set.
	/// </summary>
	private int flags;

	private string key;

	private object value;

	private bool cached;

	internal RecordEntry(RecordCollection collection, RecordKind5 kind, int flags, string key, object value, bool cached)
	{
		this.collection = collection;
		this.kind = kind;
		this.flags = flags;
		this.key = key;
		this.value = value;
		this.cached = cached;
	}

	public string GetKey()
	{
		return key;
	}

	public object GetValue()
	{
		return value;
	}

	public void SetValue(object newValue)
	{
		// Null is refused because GetValueKind has no case for it and would throw.
		if (newValue == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		value = newValue;
	}

	public bool HasResolvedName()
	{
		return ResolveName() != null;
	}

	public string ResolveName()
	{
		for (int i = 0; i < collection.lxt(); i++)
		{
			RecordEntry entry = collection.lxu(i);
			// Compares the candidate's level with this entry's full flags, so flags 3 matches a
			// group entry with flags 0x1000003; the first match wins.
			if (entry.HasGroupFlag() && entry.GetLevel() == GetFlags())
			{
				return (string)entry.GetValue();
			}
		}
		return null;
	}

	public ValueKind2 GetValueKind()
	{
		if (value is string)
		{
			return ValueKind2.String;
		}
		if (value is bool)
		{
			return ValueKind2.Boolean;
		}
		if (value is DateTime)
		{
			return ValueKind2.DateTime;
		}
		// Int and uint both count as Integer; AsInt and AsLong accept either.
		if (value is int || value is uint)
		{
			return ValueKind2.Integer;
		}
		if (value is double)
		{
			return ValueKind2.Double;
		}
		if (value is byte[])
		{
			return ValueKind2.Binary;
		}
		throw new Exception(RecordTableEnumerator.b("", 13));
	}

	public bool IsCached()
	{
		return cached;
	}

	internal int GetFlags()
	{
		return flags;
	}

	internal int GetLevel()
	{
		// -16777217 equals ~0x1000000, so only the group bit is cleared.
		return flags & -16777217;
	}

	internal bool HasGroupFlag()
	{
		return (flags & 0x1000000) != 0;
	}

	internal RecordKind5 GetKind()
	{
		return kind;
	}

	public override string ToString()
	{
		int num = 9;
		switch (GetValueKind())
		{
		case ValueKind2.Boolean:
			if ((bool)value)
			{
				return RecordTableEnumerator.b("", num);
			}
			return RecordTableEnumerator.b("", num);
		case ValueKind2.DateTime:
			// ToShortDateString follows the current culture, while doubles below use the invariant
			// culture.
			return ((DateTime)value).ToShortDateString();
		case ValueKind2.Double:
			return ((double)value).ToString(CultureInfo.InvariantCulture);
		case ValueKind2.Integer:
			return value.ToString();
		case ValueKind2.String:
			return (string)value;
		case ValueKind2.Binary:
			return value.ToString();
		}
		throw new Exception(RecordTableEnumerator.b("", num));
	}

	public int AsInt()
	{
		if (GetValue() is uint)
		{
			// In an unchecked context, uint values above int.MaxValue wrap around: 4294967295
			// becomes -1.
			return (int)(uint)GetValue();
		}
		return (int)GetValue();
	}

	internal long AsLong()
	{
		if (GetValue() is uint)
		{
			// A uint widens to long without loss, so 4294967295 stays positive.
			return (uint)GetValue();
		}
		return (int)GetValue();
	}

	/// <summary>
	/// Unboxing needs the exact boxed type, so a boxed int here throws InvalidCastException.
	/// </summary>
	public double AsDouble()
	{
		return (double)GetValue();
	}

	public DateTime AsDateTime()
	{
		return (DateTime)GetValue();
	}

	public bool AsBool()
	{
		return (bool)GetValue();
	}

	internal RecordEntry Clone()
	{
		// The copy is shallow: it shares the collection and the value object, such as a byte
		// array, with the original.
		return (RecordEntry)MemberwiseClone();
	}
}
