/*
 * Builds a binary payload from a ColumnFinder: the constructor tags the record with 241, and
 * CalculateSize sizes and fills the buffer. The payload is a 24-byte header followed by up to six
 * blobs written by BlobCodec.akeu. The header's length fields and the blob order both follow akzr,
 * akzs, akzt, akzx, akzy, akzz, so the two must stay in step.
 */
using System;

internal class ConditionRecord : BaseRecord
{
	private ColumnFinder columnFinder;

	internal ConditionRecord(ColumnFinder finder)
	{
		this.fyn(241);
		this.columnFinder = finder;
		this.CalculateSize();
	}

	internal void CalculateSize()
	{
		// The 24 bytes are the header WriteData fills: 2 for akzq, 6 for three lengths, 6 for akzu
		// plus count and flag, 4 for akzv and akzw, and 6 for three more lengths.
		int num = 24;
		num += RangeHelper.baby(this.columnFinder.akzr);
		num += RangeHelper.baby(this.columnFinder.akzs);
		num += RangeHelper.baby(this.columnFinder.akzt);
		num += RangeHelper.baby(this.columnFinder.akzx);
		num += RangeHelper.baby(this.columnFinder.akzy);
		num += RangeHelper.baby(this.columnFinder.akzz);
		this.fyj((short)num);
		// The buffer is allocated from the size just stored, so fyj must run first and WriteData
		// only after.
		this.fyf = new byte[(int)this.fyi()];
		this.WriteData();
	}

	private void WriteData()
	{
		int num = 0;
		short num2 = 0;
		Array.Copy(BitConverter.GetBytes(columnFinder.akzq), 0, fyf, num, 2);
		num += 2;

		// A null array is recorded as length -1, and its blob is skipped further down.
		num2 = (short)(columnFinder.akzr != null ? columnFinder.akzr.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num, 2);
		num2 = (short)(columnFinder.akzs != null ? columnFinder.akzs.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num + 2, 2);
		num2 = (short)(columnFinder.akzt != null ? columnFinder.akzt.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num + 4, 2);
		num += 6;

		Array.Copy(BitConverter.GetBytes(columnFinder.akzu), 0, fyf, num, 2);
		RecordTable iTs = columnFinder.alaa.gcd();
		Array.Copy(BitConverter.GetBytes((short)iTs.Count()), 0, fyf, num + 2, 2);
		// 1 when the table has any entries, 0 when it is empty.
		short hasEntries = (short)(iTs.Count() == 0 ? 0 : 1);
		Array.Copy(BitConverter.GetBytes(hasEntries), 0, fyf, num + 4, 2);
		num += 6;

		Array.Copy(BitConverter.GetBytes(columnFinder.akzv), 0, fyf, num, 2);
		Array.Copy(BitConverter.GetBytes(columnFinder.akzw), 0, fyf, num + 2, 2);
		num += 4;

		num2 = (short)(columnFinder.akzx != null ? columnFinder.akzx.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num, 2);
		num2 = (short)(columnFinder.akzy != null ? columnFinder.akzy.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num + 2, 2);
		num2 = (short)(columnFinder.akzz != null ? columnFinder.akzz.Length : -1);
		Array.Copy(BitConverter.GetBytes(num2), 0, fyf, num + 4, 2);
		num += 6;

		// akeu returns the number of bytes it wrote, which moves num to the start of the next
		// blob.
		if (columnFinder.akzr != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzr);
		if (columnFinder.akzs != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzs);
		if (columnFinder.akzt != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzt);
		if (columnFinder.akzx != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzx);
		if (columnFinder.akzy != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzy);
		if (columnFinder.akzz != null)
			num += BlobCodec.akeu(fyf, num, columnFinder.akzz);
	}
}
