/// <summary>
/// Keeps two bytes that are set at construction, passes the cell flags to SizedBase, and returns
/// each byte as an int from 0 to 255.
/// </summary>
internal class ByteValueSized : SizedBase
{
	private readonly byte firstByte;
	private readonly byte secondByte;
	public ByteValueSized(CellFlag flag, byte first, byte second)
		: base(flag)
	{
		firstByte = first;
		secondByte = second;
	}
	public ByteValueSized(CellFlag flag, CellFlag left, CellFlag right, byte first, byte second)
		: base(flag, left, right)
	{
		firstByte = first;
		secondByte = second;
	}
	public ByteValueSized(CellFlag flag, CellFlag[] left, CellFlag[] right, byte first, byte second)
		: base(flag, left, right)
	{
		firstByte = first;
		secondByte = second;
	}
	/// <summary>
	/// A C# byte is unsigned, so the value stays between 0 and 255, for example 200 gives 200.
	/// </summary>
	public override int SecondByteValue()
	{
		return secondByte & 0xFF;
	}
	public override int FirstByteValue()
	{
		return firstByte & 0xFF;
	}
	/// <summary>
	/// Returns false whichever constructor built the instance.
	/// </summary>
	public override bool IsExtended()
	{
		return false;
	}
}
