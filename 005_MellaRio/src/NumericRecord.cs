/*
 * Holds a record with code 368 whose 12-byte payload, filled by WriteRecord, is 4 bytes of
 * cell.rax followed by cell.ray as a double.
 */
using System;
internal class NumericRecord : BiffRecordBase
{
	#region constructors

	internal NumericRecord()
	{
		hsc = 368;
	}

	#endregion

	#region methods

	internal void WriteRecord(CellRecord6 cell)
	{
		hsb = new byte[4 + sizeof(double)];
		Array.Copy(BitConverter.GetBytes(cell.rax), 0, hsb, 0, 4);
		Array.Copy(BitConverter.GetBytes((double)cell.ray), 0, hsb, 4, sizeof(double));
	}

	#endregion
}
