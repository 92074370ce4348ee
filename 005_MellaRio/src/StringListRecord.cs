/*
 * Writes ranges.Count as four bytes, then atss and then atst, each through BinaryHelper2.avfw. A
 * null array is written as four 0xFF bytes instead.
 */
using System;

internal class StringListRecord : BiffRecordBase
{
	internal StringListRecord(CellRangeList ranges)
	{
		this.hsc = 508;
		// The size counts 4 per array plus two per element, or 4 for the 0xFF marker. For example,
		// an atss of 3 elements and a null atst give 4 + 10 + 4 = 18.
		int size = 4;
		if (ranges.atst() != null)
		{
			size += 4 + ranges.atst().Length * 2;
		}
		else
		{
			size += 4;
		}
		if (ranges.atss() != null)
		{
			size += 4 + ranges.atss().Length * 2;
		}
		else
		{
			size += 4;
		}
		this.hsb = new byte[size];
		byte[] empty = new byte[4]
		{
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue
		};
		Array.Copy(BitConverter.GetBytes(ranges.Count), 0, this.hsb, 0, 4);
		int offset = 4;
		if (ranges.atss() != null)
		{
			BinaryHelper2.avfw(this.hsb, ref offset, ranges.atss());
		}
		else
		{
			Array.Copy(empty, 0, this.hsb, offset, 4);
			offset += 4;
		}
		if (ranges.atst() != null)
		{
			BinaryHelper2.avfw(this.hsb, ref offset, ranges.atst());
		}
		else
		{
			Array.Copy(empty, 0, this.hsb, offset, 4);
			offset += 4;
		}
	}
}
