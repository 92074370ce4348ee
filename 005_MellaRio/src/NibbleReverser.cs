/// <summary>
/// Reverses the bit order of a 16-bit value. Each nibble is bit-reversed through a 16-entry lookup
/// table, and the four nibbles are placed in mirrored positions, so 0x0001 becomes 0x8000 and
/// 0x0012 becomes 0x4800.
/// </summary>
internal class NibbleReverser
{
	public static short ReverseNibbles(int value)
	{
		return (short)((int)NibbleReverser.NibbleTable[value & 15] << 12 | (int)NibbleReverser.NibbleTable[value >> 4 & 15] << 8 | (int)NibbleReverser.NibbleTable[value >> 8 & 15] << 4 | (int)NibbleReverser.NibbleTable[value >> 12]);
	}

	public NibbleReverser()
	{
	}

	private static readonly byte[] NibbleTable = new byte[]
	{
		0,
		8,
		4,
		12,
		2,
		10,
		6,
		14,
		1,
		9,
		5,
		13,
		3,
		11,
		7,
		15
	};

	public static readonly int[] BitPermutationTable = new int[]
	{
		16,
		17,
		18,
		0,
		8,
		7,
		9,
		6,
		10,
		5,
		11,
		4,
		12,
		3,
		13,
		2,
		14,
		1,
		15
	};
}
