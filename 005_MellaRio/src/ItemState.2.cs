/*
 * Holds an item's flags, kind, priority, level, label, tag, context and position, with a routine
 * that copies one item's values into another and bit helpers for the flags.
 */
using System;

internal partial class ItemState
{
	internal ushort Flags;

	internal byte Kind;

	internal byte Priority;

	internal short Level;

	internal string LabelText;

	internal PivotField2 Context;

	internal string Tag;

	internal short Position;

	internal short SlotIndex;

	internal string Label
	{
		get
		{
			return LabelText;
		}
		set
		{
			LabelText = value;
		}
	}

	internal short Slot => SlotIndex;

	internal ItemState(PivotField2 context)
	{
		Context = context;
		Flags = 5150;
		Priority = 10;
		// Position and SlotIndex both start at -1.
		short num = (Position = -1);
		SlotIndex = num;
	}

	internal void CopyFrom(ItemState other)
	{
		Flags = other.Flags;
		Kind = other.Kind;
		Tag = other.Tag;
		Level = other.Level;
		LabelText = other.LabelText;
		Priority = other.Priority;
		// Runs in the middle of the copy, so this call sees the new flags and label but the old
		// Position and SlotIndex.
		Context.qlw.aqsq.gbv();
		Position = other.Position;
		SlotIndex = other.SlotIndex;
	}

	internal bool HasFlag(int mask)
	{
		// True when any bit of the mask is set, not only when all of them are.
		return (Flags & mask) != 0;
	}

	internal void SetFlag(bool value, int mask)
	{
		// Clears every bit of the mask first, so false leaves them cleared; for example, mask 4
		// with false turns off bit 2 only.
		Flags &= (ushort)(~mask);
		Flags |= (value ? ((ushort)mask) : ((ushort)0));
	}
}
