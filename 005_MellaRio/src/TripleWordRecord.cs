/// <summary>
/// Record with code 513 that holds three 16-bit values; Serialize writes the code, the length 6,
/// then the three values in constructor order, without using Data.
/// </summary>
internal class TripleWordRecord : PacketBase
{
	private ushort firstValue;
	private ushort secondValue;
	private ushort thirdValue;

	internal TripleWordRecord(ushort first, ushort second, ushort third)
	{
		base.SetCode(513);
		base.SetLength(6);
		this.firstValue = first;
		this.secondValue = second;
		this.thirdValue = third;
	}

	internal override void Serialize(RecordWriter6 writer)
	{
		writer.Write(this.GetCode());
		writer.Write(this.GetLength());
		writer.Write(this.firstValue);
		writer.Write(this.secondValue);
		writer.Write(this.thirdValue);
	}
}
