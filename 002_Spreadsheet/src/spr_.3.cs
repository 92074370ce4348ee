/// <summary>
/// Packs row and column into one uint, column in the low ten bits; row 3, column 5 gives 3077.
/// </summary>
internal class sprḄ
{
	private sprḄ()
	{
	}
	public static uint Pack(int row, int column)
	{
		return (uint)((row << 10) + column);
	}
	public static int Row(uint key)
	{
		return (int)(key >> 10);
	}
	public static int Column(uint key)
	{
		return (int)key & 1023;
	}
}
