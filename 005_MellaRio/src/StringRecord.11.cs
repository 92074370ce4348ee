/*
 * Builds records after passing 60 to ᜁ, with the body set from a byte slice, a string split into
 * chunks, or row-range data.
 */
using System;
using System.Collections;
using System.Text;

internal class StringRecord : PacketBase
{
	internal StringRecord()
	{
		ᜁ((short)60);
	}

	internal void WriteBytes(byte[] A_0, int A_1, int A_2)
	{
		ᜂ((short)A_2);
		epv = new byte[A_2];
		Array.Copy(A_0, A_1, epv, 0, A_2);
	}

	/// <summary>
	/// Uses one byte per character when every UTF-16 high byte is zero, and two otherwise. Each
	/// body starts with a flag byte, 0 or 1, for that choice.
	/// </summary>
	internal void WriteString(string A_0, ByteSink A_1)
	{
		bool flag = true;
		byte[] bytes = Encoding.Unicode.GetBytes(A_0);
		for (int num = 0; num < bytes.Length / 2; num++)
		{
			if (bytes[2 * num + 1] != 0)
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			byte[] array2 = new byte[A_0.Length];
			for (int i = 0; i < A_0.Length; i++)
			{
				array2[i] = bytes[2 * i];
			}
			bytes = array2;
		}
		int num4 = 0;
		int num5 = bytes.Length - num4;
		// Each full chunk is written to A_1 before the next is built, and the last part stays in
		// this record unwritten. For example, 10,000 single-byte characters emit one 8224-byte
		// body and keep 1,777 bytes plus the flag.
		while (num5 + 1 > 8224)
		{
			if (!flag)
			{
				ᜂ(8223);
				epv = new byte[ᜋ()];
				epv[0] = 1;
			}
			else
			{
				ᜂ(8224);
				epv = new byte[ᜋ()];
				epv[0] = 0;
			}
			Array.Copy(bytes, num4, epv, 1, ᜋ() - 1);
			num4 += ᜋ() - 1;
			ᜀ(A_1);
			num5 = bytes.Length - num4;
		}
		ᜂ((short)(num5 + 1));
		epv = new byte[ᜋ()];
		epv[0] = (byte)(flag ? 0 : 1);
		Array.Copy(bytes, num4, epv, 1, ᜋ() - 1);
	}

	internal void WriteRange(ushort A_0, ushort A_1)
	{
		ᜂ(16);
		epv = new byte[16];
		Array.Copy(BitConverter.GetBytes(A_0), 0, epv, 2, 2);
		Array.Copy(BitConverter.GetBytes(A_1), 0, epv, 8, 2);
		Array.Copy(BitConverter.GetBytes(A_0), 0, epv, 10, 2);
	}

	internal void WriteRangeList(ArrayList A_0)
	{
		ᜂ((short)(A_0.Count * 8));
		epv = new byte[ᜋ()];
		int num = 0;
		foreach (RowRange item in A_0)
		{
			Array.Copy(BitConverter.GetBytes((ushort)item.ᜀ), 0, epv, num, 2);
			Array.Copy(BitConverter.GetBytes((ushort)item.ᜁ), 0, epv, num + 2, 2);
			num += 8;
		}
	}
}
