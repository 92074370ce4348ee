/*
 * Fills the hsw buffer with little groups of 4 bytes taken from the cell and sets the hsx code to
 * match the layout.
 */
using System.Collections;

internal class HeaderBuilder : EncoderFlagsBase
{
	internal HeaderBuilder()
	{
	}

	internal void BuildHeader(bool withPrefix, Cell2 cell, Hashtable indexTable)
	{
		int num = 0;
		// With the prefix, the buffer is 12 bytes: trz at 0, the index at 4 and tsg at 8; without
		// it, the buffer is 8 bytes and trz is left out.
		if (withPrefix)
		{
			hsx = 7;
			hsw = new byte[12];
			byte[] bytes = System.BitConverter.GetBytes(cell.trz());
			System.Array.Copy(bytes, 0, hsw, 0, 4);
			num = 4;
		}
		else
		{
			hsx = 18;
			hsw = new byte[8];
		}
		// If the key is missing, the Hashtable returns null, and unboxing null to int throws.
		int value = (int)indexTable[cell.tsy()];
		byte[] bytes2 = System.BitConverter.GetBytes(value);
		System.Array.Copy(bytes2, 0, hsw, num, 4);
		num += 4;
		byte[] bytes3 = System.BitConverter.GetBytes(cell.tsg());
		System.Array.Copy(bytes3, 0, hsw, num, 4);
	}
}
