/*
 * Serializes a set of cell ranges into record 432: a 14-byte header holding a rule count, a
 * flagged id and the ranges' bounding box, then 8 bytes per range. WriteCellTable lays out the
 * header and calls WriteCellEntry once per range, advancing by the size it returns.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellTableRecord : PacketBase
{
	internal CellTableRecord()
	{
		SetRecordType((short)432);
	}

	internal void WriteCellTable(CellRecordSet records, int ruleCount, int id)
	{
		int rangeCount = records.GetRangeCount();
		int length = 14 + rangeCount * 8;
		// Each range costs 8 bytes, so 1026 ranges give 8222 bytes and fit, while 1027 give 8230
		// and throw.
		if (length > 8224)
		{
			throw new FormulaException(ErrorCode2.RecordTooLarge, RecordTableEnumerator.Decode("\\l\\Sv\\Xt[~Y~B~Y~Tw\0<;83!k1l~WcPdPm\f0'(<ddj4ij0{\"c_mf}hyiii8iii!iiiliiii\f|\\|Cy\\\\Nv\\Ot[~Y~c", 17));
		}
		SetLength((short)length);
		Data = new byte[(int)GetLength()];
		int offset = 0;
		Array.Copy(BitConverter.GetBytes((short)ruleCount), 0, Data, offset, 2);
		// Bit 0 carries the recalc flag and the id moves up one bit, e.g. id 5 with the flag set
		// writes 11.
		int shiftedId = id << 1;
		int recalcFlag;
		if (records.IsToughRecalc)
		{
			recalcFlag = 1;
		}
		else
		{
			recalcFlag = 0;
		}
		Array.Copy(BitConverter.GetBytes((short)(shiftedId | recalcFlag)), 0, Data, offset + 2, 2);
		offset = 12;
		Array.Copy(BitConverter.GetBytes((ushort)rangeCount), 0, Data, offset, 2);
		offset += 2;
		// The starting values are the largest row and column, so the loop can take minima and
		// maxima; with no ranges, 65535, 0, 255, 0 are written.
		int firstRow = 65535;
		int firstColumn = 255;
		int lastRow = 0;
		int lastColumn = 0;
		byte[] buffer = Data;
		for (int index = 0; index < rangeCount; index++)
		{
			CellBounds bounds = (CellBounds)records.Ranges[index];
			if (bounds.FirstRow < firstRow)
			{
				firstRow = bounds.FirstRow;
			}
			if (bounds.FirstColumn < firstColumn)
			{
				firstColumn = bounds.FirstColumn;
			}
			if (bounds.LastRow > lastRow)
			{
				lastRow = bounds.LastRow;
			}
			if (bounds.LastColumn > lastColumn)
			{
				lastColumn = bounds.LastColumn;
			}
			offset += WriteCellEntry(buffer, offset, bounds);
		}
		// The bounding box is written only after the loop, because it needs every range.
		Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, Data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, Data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, Data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, Data, 10, 2);
	}

	internal static int WriteCellEntry(byte[] buffer, int offset, CellBounds bounds)
	{
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstRow), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.LastRow), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstColumn), 0, buffer, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.LastColumn), 0, buffer, offset + 6, 2);
		return 8;
	}
}
