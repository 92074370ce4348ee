/*
 * Builds a group record with a fixed 60-byte body and a list of child packets, then writes the
 * record followed by those children. WriteGroup fills the body, with WriteBounds supplying its
 * first 12 bytes. It then builds the children in a set order: non-attribute columns first, then an
 * optional header, then attribute columns. The write override emits nothing until WriteGroup has
 * run.
 */
using System;
using System.Text;

internal class GroupWriter2 : PacketBase
{

	private PacketBase[] pdh;
	internal GroupWriter2()
	{

		fyz(((short)(0x87E)));
	}

	internal override void __n5feceb66ffc86f38d952786c(ByteSink A_0)
	{

		// Writing is skipped entirely, with no base record, when WriteGroup has not built the
		// children.
		if (pdh == null)
			return;
		base.__n5feceb66ffc86f38d952786c(A_0);
		PacketBase[] packets = pdh;
		for (int i = 0; i < packets.Length; i++)
		{

			PacketBase packet = packets[i];
			packet.__n5feceb66ffc86f38d952786c(A_0);
		}

	}

	internal void WriteGroup(CellEntry4 A_0)
	{

		int num = 0;
		int num2 = 0;
		int num3 = 0;
		// Children are cleared first, so calling WriteGroup again rebuilds them from scratch.
		pdh = null;
		ColumnBuilder columns = (ColumnBuilder)A_0.arjl();
		fyv(60);
		fyr = new byte[fyu()];
		num = WriteBounds(A_0);
		fyr[num] = (byte)(A_0.arjn());
		num += 2;
		if (A_0.arji())
		{

			fyr[num] = (byte)1;
		}

		// The offset moves from 14 to 26, which leaves bytes 15–25 zero.
		num += 4;
		num += 8;
		num2 = columns.Count;
		num3 = 0;
		foreach (object obj2 in columns)
		{

			if (obj2 is AttributeItem)
			{

				num3++;
			}

		}

		// For example, 5 columns with 2 attribute items give 3, or 4 when aybc() is true. The
		// child array then holds 6 packets.
		num2 -= num3;
		if (columns.aybc())
		{

			num2++;
		}

		// The non-attribute count goes at offset 26 and the attribute count at offset 30.
		System.Array.Copy(BitConverter.GetBytes(num2), 0, fyr, num, 4);
		num += 4;

		System.Array.Copy(BitConverter.GetBytes(num3), 0, fyr, num, 4);
		num += 4;
		// 8 is stored at offset 34, and -1 fills bytes 40–43. Bytes 44–59 stay zero.
		fyr[num] = (byte)8;
		num++;
		num += 5;
		System.Array.Copy(BitConverter.GetBytes(-1), 0, fyr, num, 4);
		pdh = new PacketBase[num2 + num3];
		int index = 0;
		foreach (object obj in columns)
		{

			if (obj is AttributeItem)
				continue;
			AttributePacket packet = new AttributePacket();
			packet.WriteValueItem(A_0, obj);
			pdh[index++] = packet;
		}

		if (columns.aybc())
		{

			AttributePacket header = new AttributePacket();
			header.WriteHeader(A_0);
			pdh[index++] = header;
		}

		// Attribute packets come last, after the header, which matches the order the counts above
		// describe.
		foreach (object obj3 in columns)
		{

			if (!(obj3 is AttributeItem))
				continue;
			AttributePacket packet = new AttributePacket();
			packet.WriteAttributeRecord(A_0, (AttributeItem)obj3);
			pdh[index++] = packet;
		}

	}

	/// <summary>
	/// Writes fixed bytes 0–2 and then four 2-byte bound fields at offsets 4, 6, 8 and 10. It
	/// returns 12, the next free offset.
	/// </summary>
	private int WriteBounds(CellEntry4 A_0)
	{

		fyr[0] = (byte)(126);
		fyr[1] = (byte)(8);
		fyr[2] = (byte)(1);
		CellBounds bounds = A_0.arjj().arix().agsy();
		System.Array.Copy(BitConverter.GetBytes(bounds.Left), 0, fyr, 4, 2);
		System.Array.Copy(BitConverter.GetBytes(bounds.aeer), 0, fyr, 6, 2);
		System.Array.Copy(BitConverter.GetBytes(bounds.aees), 0, fyr, 8, 2);
		System.Array.Copy(BitConverter.GetBytes(bounds.Bottom), 0, fyr, 10, 2);
		return 12;
	}

}
