/// <summary>
/// Holds a first and a last byte value together with the composition modes passed to the base
/// class, reports each byte as an int from 0 to 255, and never reports itself empty; the three
/// constructors differ only in how leading and trailing modes are given.
/// </summary>
internal class ByteRangeSegment : SegmentBase
{
	private byte firstByte;

	private byte lastByte;

	public ByteRangeSegment(CompositionMode mode, byte firstByte, byte lastByte) : base(mode)
	{
		byte value = firstByte;
		this.firstByte = value;
		this.lastByte = lastByte;
	}

	public ByteRangeSegment(CompositionMode mode, CompositionMode leading, CompositionMode trailing, byte firstByte, byte lastByte) : base(mode, leading, trailing)
	{
		byte value = firstByte;
		this.firstByte = value;
		this.lastByte = lastByte;
	}

	public ByteRangeSegment(CompositionMode mode, CompositionMode[] leading, CompositionMode[] trailing, byte firstByte, byte lastByte) : base(mode, leading, trailing)
	{
		byte value = firstByte;
		this.firstByte = value;
		this.lastByte = lastByte;
	}

	public override int LastByteValue()
	{
		// A byte already lies in 0 to 255, so the mask leaves it unchanged; for example, 0xFF
		// yields 255.
		return (int)(this.lastByte & byte.MaxValue);
	}

	public override int FirstByteValue()
	{
		return (int)(this.firstByte & byte.MaxValue);
	}

	public override bool IsEmpty()
	{
		// Returns false whatever the two bytes hold, even when firstByte exceeds lastByte.
		return false;
	}
}
