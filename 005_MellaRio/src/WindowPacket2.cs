/// <summary>
/// Stores a row and column range, turning the inclusive end bounds into exclusive ones, and writes
/// it after two values taken from inherited members, followed by a zero.
/// </summary>
internal class WindowPacket2 : PacketBase
{
	private int firstRow;

	private int lastRowExclusive;

	private ushort firstColumn;

	private ushort lastColumnExclusive;

	internal WindowPacket2(Connection A_0)
	{
		fxv = A_0;
		fye((short)512);
		fya(14);
	}

	internal void SetRegion(int A_0, int A_1, ushort A_2, ushort A_3)
	{
		firstRow = A_0;
		// The inclusive last row becomes exclusive, so a last row of 9 is stored as 10.
		lastRowExclusive = A_1 + 1;
		firstColumn = A_2;
		// The ushort cast wraps, so a last column of 65535 is stored as 0.
		lastColumnExclusive = (ushort)(A_3 + 1);
	}

	internal override void Write(RecordWriter6 A_0)
	{
		A_0.abqh(fyd());
		A_0.abqh(fxz());
		A_0.abqh(firstRow);
		A_0.abqh(lastRowExclusive);
		A_0.abqh(firstColumn);
		A_0.abqh(lastColumnExclusive);
		// A zero ushort is always written after the column bounds.
		A_0.abqh((ushort)0);
	}
}
