internal partial class ByteCodePair : BytePairBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override int SecondaryCode()
	{
		// Masking with 255 keeps only the low eight bits, so the result lies in 0 to 255 whatever
		// the field holds.
		return secondaryCode & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int PrimaryCode()
	{
		return primaryCode & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsClosed()
	{
		return false;
	}

	/// <summary>
	/// Each constructor passes the mode, plus any first and second modes, to the base and stores
	/// the two codes exactly as given.
	/// </summary>
	public ByteCodePair(EvalMode mode, byte primary, byte secondary)
		: base(mode)
	{
		primaryCode = primary;
		secondaryCode = secondary;
	}

	public ByteCodePair(EvalMode mode, EvalMode first, EvalMode second, byte primary, byte secondary)
		: base(mode, first, second)
	{
		primaryCode = primary;
		secondaryCode = secondary;
	}

	public ByteCodePair(EvalMode mode, EvalMode[] first, EvalMode[] second, byte primary, byte secondary)
		: base(mode, first, second)
	{
		primaryCode = primary;
		secondaryCode = secondary;
	}
}
