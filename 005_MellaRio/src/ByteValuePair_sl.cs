/*
 * Holds two bytes alongside a cell value and returns each as an int from 0 to 255. The three
 * constructors differ only in what they pass to the base class.
 */
using System.Runtime.CompilerServices;

internal partial class ByteValuePair : ValueBase
{
	public ByteValuePair(CellValue value, byte first, byte second) : base(value)
	{
		this.ajsb = first;
		this.ajsc = second;
	}

	public ByteValuePair(CellValue value, CellValue left, CellValue right, byte first, byte second) : base(value, left, right)
	{
		this.ajsb = first;
		this.ajsc = second;
	}

	public ByteValuePair(CellValue value, CellValue[] left, CellValue[] right, byte first, byte second) : base(value, left, right)
	{
		this.ajsb = first;
		this.ajsc = second;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n5feceb66ffc86f38d952786c()
	{
		// Masking with 255 keeps the result in 0 to 255, so the int equals the stored byte; for
		// example, 200 gives 200.
		return this.ajsc & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int FirstByteValue()
	{
		return this.ajsb & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsFlagged()
	{
		// Always reports unflagged, whatever bytes are stored.
		return false;
	}
}
