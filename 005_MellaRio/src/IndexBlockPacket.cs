/*
 * Builds the body of record 229 from cell ranges: a 2-byte count, then one 8-byte entry per range.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;

internal class IndexBlockPacket : BiffRecord3
{
	internal IndexBlockPacket(CellRangeCollection ranges)
	{
		fwg(229);
		// The body length is 2 plus 8 per range, so three ranges give 26 bytes.
		fwc((short)(ranges.Count * 8 + 2));
		buffer = new byte[(int)fwb()];
		Array.Copy(BitConverter.GetBytes((short)ranges.Count), buffer, 2);
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange4 range = ranges.loc(i);
			// From base 8*i+2, the rows are 16-bit values at +0 and +2, and the columns are single
			// bytes at +4 and +6, with the byte after each column left zero.
			Array.Copy(BitConverter.GetBytes((ushort)range.adcy), 0, buffer, 8 * i + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, buffer, 8 * i + 4, 2);
			buffer[8 * i + 6] = (byte)range.adda;
			buffer[8 * i + 8] = (byte)range.LastColumn;
		}
	}

	/// <summary>
	/// Writes only the ranges from start up to, but not including, end, placing entries relative to
	/// start.
	/// </summary>
	internal IndexBlockPacket(CellRangeCollection ranges, int start, int end)
	{
		fwg(229);
		fwc((short)((end - start) * 8 + 2));
		buffer = new byte[(int)fwb()];
		Array.Copy(BitConverter.GetBytes((short)(end - start)), buffer, 2);
		for (int i = start; i < end; i++)
		{
			CellRange4 range = ranges.loc(i);
			Array.Copy(BitConverter.GetBytes((ushort)range.adcy), 0, buffer, 8 * (i - start) + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, buffer, 8 * (i - start) + 4, 2);
			buffer[8 * (i - start) + 6] = (byte)range.adda;
			buffer[8 * (i - start) + 8] = (byte)range.LastColumn;
		}
	}
}
