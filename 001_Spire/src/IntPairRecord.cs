/*
 * Stores two 32-bit integers as a fixed-size record of type 61460, reading and writing them in the
 * same order: first, then second.
 */
using System.IO;

internal partial class IntPairRecord : RecordBase2
{
	private int firstValue;

	private int secondValue;

	internal IntPairRecord() : base(61460, 0)
	{
	}

	protected override void ReadBody(BinaryReader reader)
	{
		firstValue = reader.ReadInt32();
		secondValue = reader.ReadInt32();
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(firstValue);
		writer.Write(secondValue);
	}

	/// <summary>
	/// 16 bytes: an 8-byte header plus two 4-byte integers.
	/// </summary>
	internal override int GetSize()
	{
		return 16;
	}

	public int GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(int value)
	{
		firstValue = value;
	}

	public int GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(int value)
	{
		secondValue = value;
	}
}
