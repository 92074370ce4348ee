internal class CellKey
{
	private CellKey()
	{
	}

	public static uint Pack(int A_0, int A_1)
	{
		return (uint)((A_0 << 10) + A_1);
	}

	public static int UnpackRow(uint A_0)
	{
		return (int)(A_0 >> 10);
	}

	public static int UnpackColumn(uint A_0)
	{
		return (int)(A_0 & 0x3FFu);
	}
}
