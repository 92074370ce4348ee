/*
 * Holds one record's fields, tied to an owning BlockNode whose book cache CopyFrom invalidates.
 */
using System;

internal class RecordEntry3
{
	internal ushort Flags;

	internal byte Kind;

	internal byte Weight;

	internal short Offset;

	internal string Name;

	internal BlockNode Owner;

	internal string Path;

	internal short Column;

	internal short Row;

	internal RecordEntry3(BlockNode owner)
	{
		this.Owner = owner;
		this.Flags = 5150;
		this.Weight = 10;
		// Row and column start at -1 rather than 0.
		this.Row = -1;
		this.Column = -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetName()
	{
		return this.Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetName(string value)
	{
		this.Name = value;
	}

	/// <summary>
	/// Copies every field except Owner; this record's Owner must be non-null, since its book cache
	/// is invalidated midway.
	/// </summary>
	internal void CopyFrom(RecordEntry3 source)
	{
		this.Flags = source.Flags;
		this.Kind = source.Kind;
		this.Path = source.Path;
		this.Offset = source.Offset;
		this.Name = source.Name;
		this.Weight = source.Weight;
		this.Owner.Book.Cache.Invalidate();
		this.Column = source.Column;
		this.Row = source.Row;
	}

	/// <summary>
	/// Returns true if any bit of the mask is set, so a multi-bit mask matches partially.
	/// </summary>
	internal bool HasFlag(int flag)
	{
		return (this.Flags & flag) != 0;
	}

	/// <summary>
	/// Clears the mask bits, then sets them back only when value is true; e.g. flags 6 with flag 2
	/// and false gives 4.
	/// </summary>
	internal void SetFlag(bool value, int flag)
	{
		this.Flags &= (ushort)~flag;
		this.Flags = (ushort)(this.Flags | (value ? flag : 0));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetRow()
	{
		return this.Row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetColumn()
	{
		return this.Column;
	}
}
