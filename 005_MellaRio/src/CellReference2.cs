/*
 * Represents one entry of an ElementList, with option bits in Flags, an optional Text override and
 * a position in _index that is -1 until it is assigned. Value reads Sheet.Owner.Format, where a
 * non-null slot at this index in PendingValues.dst wins over the same slot in Values. GetString,
 * GetDouble and GetDateTime convert that result, or fall back to "", 0.0 or DateTime.MinValue.
 * Move shifts the entry within Sheet by a signed offset.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellReference2
{
	internal ElementList Sheet;

	internal ushort Ordinal;

	internal ushort Flags;

	internal string Text;

	internal CellEntry3 Parent;

	/// <summary>
	/// Slot used for this entry in Sheet and in the Format value lists; -1 means not yet placed.
	/// </summary>
	private int _index;

	internal bool IsDirty;

	internal bool IsReadOnly;

	internal bool IsHidden;

	internal object cachedValue;

	internal CellReference2(ElementList sheet)
	{
		Sheet = sheet;
		Ordinal = 0;
		_index = -1;
	}

	internal CellReference2(ElementList sheet, CellEntry3 parent)
	{
		Sheet = sheet;
		Parent = parent;
		_index = -1;
	}

	/// <summary>
	/// Copies only ordinal, option bits and text override; Sheet, Parent, index and the state
	/// fields keep their values.
	/// </summary>
	internal void CopyPropertiesFrom(CellReference2 source)
	{
		Ordinal = source.Ordinal;
		Flags = source.Flags;
		Text = source.Text;
	}

	public bool AlwaysCalculate
	{
		get
		{
			return GetOption(1);
		}
		set
		{
			SetOption(value, 1);
		}
	}

	public void Move(int offset)
	{
		// A negative offset copies toward the front and is clamped at 0, so index 2 with offset -5
		// copies from 2 to 0.
		if (offset < 0)
		{
			int from = Index;
			int to = Index + offset;
			if (to < 0)
			{
				to = 0;
			}
			Sheet.CopyItem(from, to);
			return;
		}
		int current = Index;
		// One is added past the offset, so index 1 with offset 2 gives target 4, and any result
		// past the end is clamped to Count() - 1.
		int target = current + offset + 1;
		if (target >= Sheet.Count())
		{
			target = Sheet.Count() - 1;
		}
		Sheet.MoveItem(current, target);
	}

	internal bool Option2
	{
		get
		{
			return GetOption(2);
		}
		set
		{
			SetOption(value, 2);
		}
	}

	internal bool Option8
	{
		get
		{
			return GetOption(8);
		}
		set
		{
			SetOption(value, 8);
		}
	}

	internal bool Option16
	{
		get
		{
			return GetOption(16);
		}
		set
		{
			SetOption(value, 16);
		}
	}

	internal bool GetOption(int mask)
	{
		return (Flags & mask) != 0;
	}

	internal void SetOption(bool value, int mask)
	{
		// Clears the mask bits, then ORs the mask back only when value is true, leaving other bits
		// alone; Flags 1011 binary with mask 2 and false gives 1001.
		Flags &= (ushort)(~mask);
		ushort num = Flags;
		int num2;
		if (value)
		{
			num2 = mask;
		}
		else
		{
			num2 = 0;
		}
		Flags = (ushort)(num | (ushort)num2);
	}

	internal ChartFormat2 Format
	{
		get
		{
			return Sheet.Owner.Format;
		}
	}

	public string GetString()
	{
		object obj = Value;
		if (obj == null)
		{
			return "";
		}
		return obj.ToString();
	}

	public double GetDouble()
	{
		object value = Value;
		if (value == null)
		{
			return 0.0;
		}
		// Only double, int and DateTime give a number; any other type, such as a string, gives 0.0
		// and is not parsed.
		if (value is double)
		{
			return (double)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		if (value is DateTime)
		{
			return DateConverter.Convert((DateTime)value, false);
		}
		return 0.0;
	}

	public DateTime GetDateTime()
	{
		object value = Value;
		if (value == null)
		{
			return DateTime.MinValue;
		}
		if (value is DateTime)
		{
			return (DateTime)value;
		}
		if (value is double)
		{
			return DateConverter.Convert((double)value, false);
		}
		if (value is int)
		{
			return DateConverter.Convert((double)(int)value, false);
		}
		return DateTime.MinValue;
	}

	public object Value
	{
		get
		{
			if (Format != null && Format.PendingValues != null && Format.PendingValues.dst != null && _index < Format.PendingValues.dst.Count && Format.PendingValues.dst[_index] != null)
			{
				return ((PendingWriteState)Format.PendingValues.dst[_index]).Value;
			}
			if (Format == null || Format.Values == null || _index >= Format.Values.Count || Format.Values[_index] == null)
			{
				return null;
			}
			return ((PendingWriteState)Format.Values[_index]).Value;
		}
	}

	public string StringValue
	{
		get
		{
			if (Text != null)
			{
				return Text;
			}
			if (Index == -1)
			{
				// An unplaced entry takes the next document label into Text, so later reads return
				// it at once.
				Text = Sheet.Owner.Document.Labels.NextLabel();
				if (Text == null)
				{
					return RecordTableEnumerator.GetString("", 11);
				}
			}
			// When pending values exist, only the pending slot is read, with no fallback to Values
			// as in Value.
			if (Format.HasPendingValues())
			{
				if (Format.PendingValues == null || Format.PendingValues.dst == null)
				{
					return null;
				}
				if (Format.PendingValues.dst[Index] != null)
				{
					return ((PendingWriteState)Format.PendingValues.dst[_index]).Value.ToString();
				}
				return null;
			}
			if (Format.Values == null || Format.Values[Index] == null)
			{
				return null;
			}
			if (((PendingWriteState)Format.Values[Index]).Value != null)
			{
				return ((PendingWriteState)Format.Values[Index]).Value.ToString();
			}
			return null;
		}
	}

	internal string CurrentText
	{
		get
		{
			if (Text != null)
			{
				return Text;
			}
			// Unlike StringValue, this reads only Values and never PendingValues.
			if (Format.Values[Index] != null)
			{
				return ((PendingWriteState)Format.Values[Index]).Value.ToString();
			}
			return RecordTableEnumerator.GetString("", 3);
		}
	}

	public int Index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}
}
