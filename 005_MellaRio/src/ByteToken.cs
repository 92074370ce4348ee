internal partial class ByteToken : PackedTernaryArray
{
	public ByteToken(TextAlignment2 A_0, byte A_1)
		: base(A_0)
	{
		// The byte is kept raw. Both accessors widen it with a 0xFF mask, so they return 0 to 255
		// and never a negative value.
		aoyp = A_1;
	}

	public ByteToken(TextAlignment2 A_0, TextAlignment2 A_1, TextAlignment2 A_2, byte A_3)
		: base(A_0, A_1, A_2)
	{
		aoyp = A_3;
	}

	public ByteToken(TextAlignment2 A_0, TextAlignment2[] A_1, TextAlignment2[] A_2, byte A_3)
		: base(A_0, A_1, A_2)
	{
		aoyp = A_3;
	}

	public override int __n5feceb66ffc86f38d952786c()
	{
		return aoyp & 0xFF;
	}

	public override int GetSubCode()
	{
		return aoyp & 0xFF;
	}

	public override bool IsFixed()
	{
		// Instances always report themselves as fixed.
		return true;
	}
}
