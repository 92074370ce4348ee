internal partial class RangeInfo
{
	internal byte Kind;
	internal ushort FirstIndex;
	internal ushort LastIndex;
	internal bool IsHidden;
	internal byte Level;
	internal string Label;

	/// <summary>
	/// Only Kind 4 is tested; for any other Kind both this and IsBounded return false, so they are
	/// not opposites.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsUnbounded()
	{
		if (Kind == 4)
		{
			return LastIndex == 65535;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsBounded()
	{
		if (Kind == 4)
		{
			return LastIndex != 65535;
		}
		return false;
	}
}
