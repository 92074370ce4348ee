/*
 * Builds a 24-byte record with code 652. It holds four 4-byte cell values at offsets 0–15 when
 * wgh() holds, a 2-byte value at 16 unless whh() holds, a flag word at 18 and four 0xff bytes.
 */
using System;
internal class ValueRecord : BiffRecordBase
{
	#region constructors

	internal ValueRecord(Cell6 cell)
	{
		hsc = 652;
		hsb = new byte[24];
		ushort flags = 0;
		if (cell.wgh())
		{
			// Flag 1 is set only here, when whb() is zero; if wfx() is also true, the flags come
			// to 5.
			if ((int)cell.whb() == 0)
				flags = (ushort)(flags | 1);
			Array.Copy(BitConverter.GetBytes(cell.wgy()), 0, hsb, 0, 4);
			Array.Copy(BitConverter.GetBytes(cell.wfw()), 0, hsb, 4, 4);
			Array.Copy(BitConverter.GetBytes(cell.whj()), 0, hsb, 8, 4);
			Array.Copy(BitConverter.GetBytes(cell.whl()), 0, hsb, 12, 4);
		}
		if (!cell.whh())
		{
			Array.Copy(BitConverter.GetBytes((ushort)cell.wgs()), 0, hsb, 16, 2);
			flags = (ushort)(flags | 16);
		}
		if (cell.wfx())
			flags = (ushort)(flags | 4);
		if (cell.wge())
			flags = (ushort)(flags | 32);
		Array.Copy(BitConverter.GetBytes(flags), 0, hsb, 18, 2);
		byte[] trailer = {
			0xff,
			0xff,
			0xff,
			0xff
		};
		Array.Copy(trailer, 0, hsb, 20, 4);
	}

	#endregion
}
