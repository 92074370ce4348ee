/// <summary>
/// Packs a row and column into one uint, the column in the low ten bits; for example, row 3 and
/// column 5 give 3072 + 5 = 3077.
/// </summary>
internal class CellKey
{
	private CellKey()
	{
	}

	public static uint Pack(int row, int column)
	{
		return (uint)((row << 10) + column);
	}

	public static int UnpackRow(uint key)
	{
		return (int)(key >> 10);
	}

	public static int UnpackColumn(uint key)
	{
		return (int)(key & 0x3FFu);
	}
}
