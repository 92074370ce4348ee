/*
 * Reads and writes numbered entries on the object reached through the shape's Commands().awxz()
 * chain, and returns each one as a typed value. Every accessor calls ResolveDevice again, so the
 * device is never stored. Entries 512 to 529 are read with a second argument, and some of the
 * results are divided by AngleUnits.mjm. Entry 575 is read through a three-argument form that
 * returns a bool.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ParameterAccessor
{
	/// <summary>
	/// Assigned once in the constructor and used by every lookup through ResolveDevice.
	/// </summary>
	private DrawingShape shape;

	public ParameterAccessor(DrawingShape shape)
	{
		this.shape = shape;
	}

	[SpecialName]
	internal BitFlagHelper2 ResolveDevice()
	{
		return shape.Commands().awxz();
	}

	[SpecialName]
	public spr8628 GetMode()
	{
		return (spr8628)ResolveDevice().baoo(512, 0);
	}

	[SpecialName]
	public void SetMode(spr8628 mode)
	{
		// Writes the same entry 512 that GetMode reads, storing the mode as its int value.
		ResolveDevice().baok(512, default(PropertyKind), (int)mode);
	}

	[SpecialName]
	internal Color GetShadowColor()
	{
		return ResolveDevice().baok(513, Color.FromArgb(8421504));
	}

	[SpecialName]
	internal Color GetHighlightColor()
	{
		return ResolveDevice().baok(514, Color.FromArgb(13355979));
	}

	[SpecialName]
	internal double GetScaleFactor()
	{
		return ResolveDevice().baoo(516, 1f);
	}

	[SpecialName]
	internal double GetWidthInches()
	{
		// The value read with 25400 as the second argument is divided by AngleUnits.mjm. Entries
		// 518 to 520 follow the same pattern, while 528 and 529 pass 0 instead.
		return ResolveDevice().baoo(517, 25400) / AngleUnits.mjm;
	}

	[SpecialName]
	internal double GetHeightInches()
	{
		return ResolveDevice().baoo(518, 25400) / AngleUnits.mjm;
	}

	[SpecialName]
	internal double GetMarginInches()
	{
		return ResolveDevice().baoo(519, 25400) / AngleUnits.mjm;
	}

	[SpecialName]
	internal double GetOffsetInches()
	{
		return ResolveDevice().baoo(520, 25400) / AngleUnits.mjm;
	}

	[SpecialName]
	internal double GetRatio()
	{
		return ResolveDevice().baoo(521, 1f);
	}

	[SpecialName]
	internal double GetMinimum()
	{
		return ResolveDevice().baoo(522, 0f);
	}

	[SpecialName]
	internal double GetMaximum()
	{
		return ResolveDevice().baoo(523, 0f);
	}

	[SpecialName]
	internal double GetStep()
	{
		return ResolveDevice().baoo(524, 1f);
	}

	[SpecialName]
	internal double GetGain()
	{
		return ResolveDevice().baoo(525, 0f);
	}

	[SpecialName]
	internal double GetOffset()
	{
		return ResolveDevice().baoo(526, 0f);
	}

	[SpecialName]
	internal double GetDepth()
	{
		return ResolveDevice().baoo(527, 256);
	}

	[SpecialName]
	internal double GetTopInches()
	{
		return ResolveDevice().baoo(528, 0) / AngleUnits.mjm;
	}

	[SpecialName]
	internal double GetBottomInches()
	{
		return ResolveDevice().baoo(529, 0) / AngleUnits.mjm;
	}

	[SpecialName]
	internal bool IsEnabled()
	{
		// Reads the same entry 575 as IsLocked, differing only in the second argument: 1 here and
		// 0 there.
		return ResolveDevice().baoo(575, 1, false);
	}

	[SpecialName]
	internal bool IsLocked()
	{
		return ResolveDevice().baoo(575, 0, false);
	}
}
