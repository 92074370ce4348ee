/*
 * Record 426: avfw writes the range into bytes 0-16, and the record's data is copied in from
 * offset 17.
 */
using System;

internal class PrefixedRecord : BiffRecordBase
{
	internal PrefixedRecord(CellRecord record)
	{
		hsc = 426;
		int num = record.Data().Length;
		hsb = new byte[17 + num];
		BinaryHelper2.avfw(record.Range(), hsb, 0);
		Array.Copy(record.Data(), 0, hsb, 17, num);
	}
}
