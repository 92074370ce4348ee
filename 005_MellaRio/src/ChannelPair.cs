/// <summary>
/// Holds a first and a second byte-sized channel number in amhr and amhs and reports them through
/// ChannelBase overrides, never reporting a payload. The three constructors store the channels the
/// same way and differ only in the reference data they pass to the base constructor.
/// </summary>
internal class ChannelPair : ChannelBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override int GetSecondChannel()
	{
		// Masking with 255 keeps only the low 8 bits, so the result is always 0 to 255; for
		// example, 0x1FF reads as 255.
		return this.amhs & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetFirstChannel()
	{
		// Uses the same 0 to 255 masking as GetSecondChannel.
		return this.amhr & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool HasPayload()
	{
		return false;
	}
    public ChannelPair(ReferenceKind reference, byte firstChannel, byte secondChannel)
        : base(reference)
	{
		this.amhr = firstChannel;
		this.amhs = secondChannel;
	}

	public ChannelPair(ReferenceKind reference, ReferenceKind firstReference, ReferenceKind secondReference, byte firstChannel, byte secondChannel)
        : base(reference, firstReference, secondReference)
	{
		this.amhr = firstChannel;
		this.amhs = secondChannel;
    }

	public ChannelPair(ReferenceKind reference, ReferenceKind[] firstReferences, ReferenceKind[] secondReferences, byte firstChannel, byte secondChannel)
        : base(reference, firstReferences, secondReferences)
	{
		this.amhr = firstChannel;
		this.amhs = secondChannel;
	}
}
