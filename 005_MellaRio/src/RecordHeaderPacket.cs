/*
 * Record 65 with a 10-byte body that either write method fills from a RangeCursor in the same
 * layout.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;

internal class RecordHeaderPacket : BiffRecord3
{
	internal RecordHeaderPacket()
	{
		fwg(65);
	}

	internal void WriteRecordHeader(RangeCursor cursor)
	{
		fwc(10);
		buffer = new byte[10];
		// lnw, lnv, lnp and lnu fill bytes 0 to 7 as 16-bit values, lns goes in byte 8, and byte 9
		// stays zero.
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnw()), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnv()), 0, buffer, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnp()), 0, buffer, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnu()), 0, buffer, 6, 2);
		buffer[8] = cursor.lns();
	}

	internal void WriteRecordHeaderCopy(RangeCursor cursor)
	{
		// Same layout as WriteRecordHeader.
		fwc(10);
		buffer = new byte[10];
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnw()), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnv()), 0, buffer, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnp()), 0, buffer, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.lnu()), 0, buffer, 6, 2);
		buffer[8] = cursor.lns();
	}
}
