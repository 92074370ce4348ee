/*
 * Holds an int value, a short value and an int of bit flags, each with its own getter and setter.
 * Each flag getter masks a single bit. Each flag setter ANDs with the complement of its bit and
 * then ORs the new state back in. The short value starts at 4095.
 */
using System.Runtime.CompilerServices;

internal class StatusRegister
{
	private int primaryValue;

	private int flags;

	private short shortValue;

	internal StatusRegister(NodeKind kind, int primaryValue, int flags)
	{
		this.primaryValue = primaryValue;
		this.flags = flags;
		shortValue = 4095;
	}

	/// <summary>
	/// Copies only the short value and the flags, so primaryValue keeps its current value.
	/// </summary>
	internal void CopyFrom(StatusRegister other)
	{
		shortValue = other.shortValue;
		flags = other.flags;
	}

	[SpecialName]
	internal int GetShortValue()
	{
		return shortValue;
	}

	[SpecialName]
	internal void SetShortValue(int value)
	{
		// The cast keeps only the low 16 bits, so 70000 is stored as 4464.
		shortValue = (short)value;
	}

	[SpecialName]
	internal int GetPrimaryValue()
	{
		return primaryValue;
	}

	[SpecialName]
	internal void SetPrimaryValue(int value)
	{
		primaryValue = value;
	}

	[SpecialName]
	internal int GetFlags()
	{
		return flags;
	}

	[SpecialName]
	internal void SetFlags(int value)
	{
		flags = value;
	}

	[SpecialName]
	internal bool IsActive()
	{
		return (flags & 1) != 0;
	}

	[SpecialName]
	internal void SetActive(bool value)
	{
		// -2 is ~1, so with flags 3 and false the result is 3 & -2 = 2, and bit 2 is left as it
		// was.
		flags = (flags & -2) | (value ? 1 : 0);
	}

	[SpecialName]
	internal bool IsLinked()
	{
		return (flags & 2) != 0;
	}

	[SpecialName]
	internal void SetLinked(bool value)
	{
		flags = (flags & -3) | (value ? 2 : 0);
	}

	[SpecialName]
	internal bool IsHidden()
	{
		return (flags & 0x10) != 0;
	}

	[SpecialName]
	internal void SetHidden(bool value)
	{
		flags = (flags & -17) | (value ? 16 : 0);
	}

	[SpecialName]
	internal bool IsLocked()
	{
		// Tests bit 8, the same mask that GetLockMask returns.
		return (flags & 8) != 0;
	}

	[SpecialName]
	internal void SetInverted(bool value)
	{
		// -257 is ~256, so only bit 256 is cleared before the new state is ORed in.
		flags = (flags & -257) | (value ? 256 : 0);
	}

	[SpecialName]
	public bool IsSelected()
	{
		return (flags & 0x80) != 0;
	}

	[SpecialName]
	public void SetSelected(bool value)
	{
		flags = (flags & -129) | (value ? 128 : 0);
	}

	[SpecialName]
	public bool IsMarked()
	{
		return (flags & 0x40) != 0;
	}

	[SpecialName]
	public void SetMarked(bool value)
	{
		flags = (flags & -65) | (value ? 64 : 0);
	}

	[SpecialName]
	internal int GetLockMask()
	{
		return 8;
	}
}
