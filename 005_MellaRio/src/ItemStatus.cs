/// <summary>
/// Holds one item's settings: a 16-bit flag set, kind, priority, offset, label, tag and a
/// row/column pair, tied to an owning CellEntry3. CopyFrom takes every field from another instance
/// except Owner, which stays fixed.
/// </summary>
internal class ItemStatus
{
	internal ushort Flags;

	internal byte Kind;

	internal byte Priority;

	internal short Offset;

	internal string Label;

	internal CellEntry3 Owner;

	internal string Tag;

	internal short Row;

	internal short Column;

	internal ItemStatus(CellEntry3 owner)
	{
		Owner = owner;
		Flags = 5150;
		Priority = 10;
		// Row and Column both start at -1, not 0.
		short num = (Column = -1);
		Row = num;
	}

	internal string get_Label()
	{
		return Label;
	}

	internal void set_Label(string value)
	{
		Label = value;
	}

	internal void CopyFrom(ItemStatus other)
	{
		Flags = other.Flags;
		Kind = other.Kind;
		Tag = other.Tag;
		Offset = other.Offset;
		Label = other.Label;
		Priority = other.Priority;
		Owner.qmr.aqtl.gcq();
		Row = other.Row;
		Column = other.Column;
	}

	internal bool HasFlag(int mask)
	{
		return (Flags & mask) != 0;
	}

	internal void SetFlag(bool value, int mask)
	{
		// Clearing the masked bits first lets a false value turn them off; a true value then sets
		// every masked bit, so mask 6 on flags 1 gives 7.
		Flags = (ushort)(Flags & ~mask);
		Flags = (ushort)((!value) ? Flags : ((ushort)((uint)Flags | (uint)mask)));
	}

	internal short get_Column()
	{
		return Column;
	}

	internal short get_Row()
	{
		return Row;
	}
}
