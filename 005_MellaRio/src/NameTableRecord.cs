/*
 * Builds a record with code 359 whose payload is a 4-byte string count followed by the strings
 * from sheetEntry.aoij().
 */
using System;
internal class NameTableRecord : BiffRecordBase
{
	#region constructors

	internal NameTableRecord(SheetEntry sheetEntry)
	{
		hsc = 359;
		int size = sheetEntry.aoij().Length;
		int len = sizeof(int);

		// Each string is sized as 4 bytes plus two per character, so "ab" and "xyz" give
		// 4+8+10=22.
		for (int i = 0; i < size; i++)
			len += sizeof(int) + sheetEntry.aoij()[i].Length * 2;

		hsb = new byte[len];
		Array.Copy(BitConverter.GetBytes(size), 0, hsb, 0, sizeof(int));
		int index = sizeof(int);
		for (int i = 0; i < size; i++)
			BinaryHelper2.avfw(hsb, ref index, sheetEntry.aoij()[i]);
	}

	#endregion
}
