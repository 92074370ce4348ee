/*
 * Writes a 2-byte record 0xD8 from an SxRng. Byte 0 packs fOutAbsRows in bit 0, fOutAbsItems in
 * bit 1, and the compressed iGrbitRw from bit 2 upward.
 */
using System;

#pragma warning disable
internal partial class PivotRangeRecord : BiffRecord3
{
	internal PivotRangeRecord(MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range)
	{
		SetRecordType((short)0xD8);
		SetLength(2);

		this.buffer = new byte[2];
		byte bOptions = 0;
		if (range.fOutAbsItems)
		{
			bOptions = (byte)((int)bOptions | 0x02);
		}
		if (range.fOutAbsRows)
		{
			bOptions |= 0x01;
		}
		int iGrbitRw = BitHelper.CompressTypeOfNID(range.iGrbitRw);
		bOptions |= (byte)(iGrbitRw << 2);
		// Only byte 1 of iGrbitColumn survives, because byte 0 is overwritten next.
		System.Array.Copy(range.iGrbitColumn, this.buffer, 2);
		this.buffer[0] = bOptions;
	}
}
