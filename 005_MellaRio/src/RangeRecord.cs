using System;

/// <summary>
/// Builds a 16-byte body for a data table formula: the range as 16-bit rows and 8-bit columns, a
/// flag byte at offset 6, then the input cell references from offset 8.
/// </summary>
internal class RangeRecord : RecordBase
{
	internal RangeRecord(DataTableFormula formula)
	{
		SetCode(566);
		data = new byte[16];
		SetLength(16);
		CellArea2 area = formula.range;
		Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, data, 2, 2);
		// Columns are cut to one byte, so column 300 is stored as 44.
		data[4] = (byte)area.StartColumn;
		data[5] = (byte)area.EndColumn;
		data[6] = formula.Flags();
		// A two-variable table stores the row input cell at 8–11 and the column input cell at
		// 12–15. A one-variable table stores only its one input cell at 8–11 and leaves 12–15
		// zero.
		if (formula.IsTwoVariable())
		{
			Array.Copy(BitConverter.GetBytes((ushort)formula.rowInputRow), 0, data, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.rowInputColumn), 0, data, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.columnInputRow), 0, data, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.columnInputColumn), 0, data, 14, 2);
		}
		else if (formula.IsRowInput())
		{
			Array.Copy(BitConverter.GetBytes((ushort)formula.rowInputRow), 0, data, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.rowInputColumn), 0, data, 10, 2);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes((ushort)formula.columnInputRow), 0, data, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)formula.columnInputColumn), 0, data, 10, 2);
		}
	}
}
