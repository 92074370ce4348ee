/*
 * Fills a 16-byte record, code 0x208, with a sheet's number, column span, default row height and
 * row flags; bytes 8–11 are never written and stay zero.
 */
using System;
using System.Text;

internal class HeaderEncoder : BiffRecord3
{
	internal HeaderEncoder()
	{
		this.SetCode((short)0x208);
		this.SetDataLength(0x10);
		this.buffer = new byte[this.GetDataLength()];
	}

	internal void WriteHeader(CellCursor iSheet)
	{
		if (iSheet.LastRow > 0)
		{
			// The column end is exclusive, hence LastCol + 1; a sheet whose LastRow is 0 gets an
			// empty 0–0 span.
			WriteHeader(iSheet, iSheet.FirstCol, iSheet.LastCol + 1);
		}
		else
		{
			WriteHeader(iSheet, 0, 0);
		}
	}

	internal void WriteHeader(CellCursor iSheet, int firstCol, int lastCol)
	{
		System.Array.Copy(System.BitConverter.GetBytes((ushort)iSheet.SheetNumber), 0, this.buffer, 0x00, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)firstCol), 0, this.buffer, 0x02, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)lastCol), 0, this.buffer, 0x04, 2);
		System.Array.Copy(System.BitConverter.GetBytes(iSheet.DefaultRowHeight), 0, this.buffer, 0x06, 2);
		int flags = iSheet.DefaultRowFlags;
		// Moves bits 12–15 up to bits 28–31 and clears the originals, so 0x1234 becomes
		// 0x10000234.
		flags = (flags & 0xF000) << 16 | flags & 0x0FFF0FFF;
		System.Array.Copy(System.BitConverter.GetBytes(flags), 0, this.buffer, 0x0C, 4);
	}
}
