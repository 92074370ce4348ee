/*
 * Builds a record with ᜁ set to 176 whose 16-byte body packs four integers from a cell range, four
 * bytes each.
 */
using System;

internal class AnchorRecord2 : BaseRecord
{
	internal AnchorRecord2(CellRange A_0)
	{
		ᜁ = 176;
		flv = new byte[16];
		Array.Copy(BitConverter.GetBytes(A_0.nwh), 0, flv, 0, 4);
		Array.Copy(BitConverter.GetBytes(A_0.ᜁ), 0, flv, 4, 4);
		Array.Copy(BitConverter.GetBytes(A_0.ᜂ), 0, flv, 8, 4);
		Array.Copy(BitConverter.GetBytes(A_0.ᜃ), 0, flv, 12, 4);
	}
}
