/*
 * A range token that stores one byte value, reports it through two accessors, and always reports
 * itself as wide. The three constructors differ only in the argument-kind signature passed to
 * RangeBase.
 */
using MellaRio;

internal partial class FlaggedToken : RangeBase
{
	public FlaggedToken(ArgumentKind kind, byte offset)
		: base(kind)
	{
		afij = offset;
	}

	public FlaggedToken(ArgumentKind kind, ArgumentKind firstKind, ArgumentKind secondKind, byte offset)
		: base(kind, firstKind, secondKind)
	{
		afij = offset;
	}

	public FlaggedToken(ArgumentKind kind, ArgumentKind[] firstKinds, ArgumentKind[] secondKinds, byte offset)
		: base(kind, firstKinds, secondKinds)
	{
		afij = offset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n5feceb66ffc86f38d952786c()
	{
		// Masking with 255 keeps the returned value between 0 and 255.
		return afij & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Offset()
	{
		return afij & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsWide()
	{
		return true;
	}
}
