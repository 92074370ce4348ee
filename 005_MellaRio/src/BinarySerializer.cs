/*
 * Reads and writes fields at given offsets in byte arrays: 16-byte bounds records and lists of
 * them, length-prefixed UTF-16 strings, packed dates and 7-bit variable-length integers, all in
 * BitConverter's machine byte order. Readers and writers come in matching pairs, so a layout
 * change must be made on both sides. No writer grows its buffer, so callers must size it.
 * RestoreRecords uses ReadString and a run table to set A_2's text and attach items from A_0 to
 * runs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

internal class BinarySerializer
{
	/// <summary>
	/// The blob holds a flag byte whose bit 0 says a run table follows, then a string in
	/// ReadString's layout for A_2. The table is an int32 count and 4-byte records of ushort start
	/// and ushort index into A_1.
	/// </summary>
	internal static void RestoreRecords(Workbook2 A_0, Hashtable A_1, AttributeInfo A_2, byte[] A_3, int A_4)
	{
		bool hasRuns = (A_3[A_4] & 1) != 0;
		A_4++;
		A_2.vxy(ReadString(A_3, ref A_4));
		if (!hasRuns)
		{
			return;
		}
		int num = BitConverter.ToInt32(A_3, A_4);
		A_4 += 4;
		int position = A_4;
		for (int i = 0; i < num; i++)
		{
			int start = BitConverter.ToUInt16(A_3, position);
			int end;
			// A run ends where the next record starts, and a record that ends exactly at the
			// buffer end runs to the text's length. With records (0,3),(5,1) and a 9-character
			// text, the runs are 0-5 and 5-9.
			if (position + 4 == A_3.Length)
			{
				end = A_2.vyg().Length;
			}
			else
			{
				end = BitConverter.ToUInt16(A_3, position + 4);
			}
			TextRun2 run = A_2.vya(start, end - start);
			int index = BitConverter.ToUInt16(A_3, position + 2);
			// An index at or above A_1.Count leaves the run with no item attached.
			if (index < A_1.Count)
			{
				index = (int)A_1[index];
				run.amlu().xqy(A_0.tcz(index));
			}
			position += 4;
		}
	}

	internal static CellBounds ReadBounds(byte[] A_0, int A_1)
	{
		return new CellBounds
		{
			Left = BitConverter.ToInt32(A_0, A_1),
			aeer = BitConverter.ToInt32(A_0, A_1 + 4),
			aees = BitConverter.ToInt32(A_0, A_1 + 8),
			Bottom = BitConverter.ToInt32(A_0, A_1 + 12)
		};
	}

	/// <summary>
	/// An int32 count comes first, then count 16-byte records, so 4 + 16 × count bytes are read
	/// from A_1, the same layout WriteBoundsList writes.
	/// </summary>
	internal static ArrayList ReadBoundsList(byte[] A_0, int A_1)
	{
		int num = BitConverter.ToInt32(A_0, A_1);
		ArrayList arrayList = new ArrayList();
		A_1 += 4;
		int num2 = 0;
		num2 = 0;
		while (num2 < num)
		{
			CellBounds item = default(CellBounds);
			item.Left = BitConverter.ToInt32(A_0, A_1);
			item.aeer = BitConverter.ToInt32(A_0, A_1 + 4);
			item.aees = BitConverter.ToInt32(A_0, A_1 + 8);
			item.Bottom = BitConverter.ToInt32(A_0, A_1 + 12);
			arrayList.Add(item);
			A_1 += 16;
			num2++;
		}
		return arrayList;
	}

	internal static void WriteBoundsList(ArrayList A_0, byte[] A_1, int A_2)
	{
		Array.Copy(BitConverter.GetBytes(A_0.Count), 0, A_1, A_2, 4);
		A_2 += 4;
		for (int i = 0; i < A_0.Count; i++)
		{
			CellBounds bounds = (CellBounds)A_0[i];
			Array.Copy(BitConverter.GetBytes(bounds.Left), 0, A_1, A_2, 4);
			Array.Copy(BitConverter.GetBytes(bounds.aeer), 0, A_1, A_2 + 4, 4);
			Array.Copy(BitConverter.GetBytes(bounds.aees), 0, A_1, A_2 + 8, 4);
			Array.Copy(BitConverter.GetBytes(bounds.Bottom), 0, A_1, A_2 + 12, 4);
			A_2 += 16;
		}
	}

	internal static void WriteBounds(CellBounds A_0, byte[] A_1, int A_2)
	{
		Array.Copy(BitConverter.GetBytes(A_0.Left), 0, A_1, A_2, 4);
		Array.Copy(BitConverter.GetBytes(A_0.aeer), 0, A_1, A_2 + 4, 4);
		Array.Copy(BitConverter.GetBytes(A_0.aees), 0, A_1, A_2 + 8, 4);
		Array.Copy(BitConverter.GetBytes(A_0.Bottom), 0, A_1, A_2 + 12, 4);
	}

	/// <summary>
	/// Moves A_1 past what it reads, and an offset at or past the end gives null without moving. A
	/// negative char count means null and zero means empty.
	/// </summary>
	internal static string ReadString(byte[] A_0, ref int A_1)
	{
		if (A_1 >= A_0.Length)
		{
			return null;
		}
		int num = BitConverter.ToInt32(A_0, A_1);
		A_1 += 4;
		if (num < 0)
		{
			return null;
		}
		if (num == 0)
		{
			return "";
		}
		string result = Encoding.Unicode.GetString(A_0, A_1, num * 2);
		A_1 += num * 2;
		return result;
	}

	/// <summary>
	/// Day zero gives the first of the month at midnight. Otherwise bytes 5-7 after A_1 supply
	/// hour, minute and second.
	/// </summary>
	internal static DateTime ReadDate(byte[] A_0, int A_1)
	{
		int year = BitConverter.ToUInt16(A_0, A_1);
		int month = BitConverter.ToUInt16(A_0, 2 + A_1);
		byte b = A_0[4 + A_1];
		DateTime result = new DateTime(1900, 1, 1);
		if (b != 0)
		{
			result = new DateTime(year, month, A_0[4 + A_1], A_0[5 + A_1], A_0[6 + A_1], A_0[7 + A_1]);
		}
		else
		{
			result = new DateTime(year, month, 1);
		}
		return result;
	}

	/// <summary>
	/// Mirrors ReadString: null writes -1 as four 0xFF bytes and empty writes 0. Otherwise the char
	/// count is followed by UTF-16 bytes, so "ab" takes 4 + 4 = 8 bytes.
	/// </summary>
	internal static void WriteString(byte[] A_0, ref int A_1, string A_2)
	{
		if (A_2 == null)
		{
			int num = 0;
			while (num < 4)
			{
				A_0[A_1++] = 255;
				num++;
			}
		}
		else if (A_2.Length == 0)
		{
			int num3 = 0;
			while (num3 < 4)
			{
				A_0[A_1++] = 0;
				num3++;
			}
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(A_2.Length), 0, A_0, A_1, 4);
			A_1 += 4;
			byte[] bytes = Encoding.Unicode.GetBytes(A_2);
			Array.Copy(bytes, 0, A_0, A_1, bytes.Length);
			A_1 += bytes.Length;
		}
	}

	/// <summary>
	/// Same layout as ReadString, but the offset is passed by value, so the caller must skip 4 + 2
	/// × length bytes.
	/// </summary>
	internal static string ReadSizedString(byte[] A_0, int A_1)
	{
		int num = BitConverter.ToInt32(A_0, A_1);
		A_1 += 4;
		if (num < 0)
		{
			return null;
		}
		if (num == 0)
		{
			return "";
		}
		return Encoding.Unicode.GetString(A_0, A_1, num * 2);
	}

	internal static string ReadShortString(byte[] A_0, int A_1)
	{
		int num = BitConverter.ToInt16(A_0, A_1);
		A_1 += 2;
		if (num < 0)
		{
			return null;
		}
		if (num == 0)
		{
			return "";
		}
		return Encoding.Unicode.GetString(A_0, A_1, num * 2);
	}

	/// <summary>
	/// A byte below 128 is the value. Otherwise the low 7 bits are added to the next byte times
	/// 128, so 0xAC 0x02 reads as 44 + 256 = 300.
	/// </summary>
	internal static int ReadVarInt(byte[] A_0, ref int A_1)
	{
		int num = 0;
		if (A_0[A_1] < 128)
		{
			num = A_0[A_1++];
		}
		else
		{
			num += A_0[A_1++] & 0x7f;
			num += A_0[A_1++] * 128;
		}
		return num;
	}

	internal static int ReadVarIntFromStream(BinaryReader A_0)
	{
		int num = A_0.ReadByte();
		if (num >= 128)
		{
			num &= 0x7f;
			num += A_0.ReadByte() << 7;
		}
		return num;
	}

	/// <summary>
	/// The second byte is cut to 8 bits, so only values from 0 to 32767 round-trip through
	/// ReadVarInt.
	/// </summary>
	internal static void WriteVarInt(byte[] A_0, ref int A_1, int A_2)
	{
		A_0[A_1++] = (byte)(A_2 & 0x7f);
		A_2 >>= 7;
		if (A_2 <= 0)
		{
			return;
		}
		A_0[A_1 - 1] |= 0x80;
		A_0[A_1++] = (byte)A_2;
	}

	internal static int ReadVarIntBytes(byte[] A_0, ref int A_1)
	{
		int num = 0;
		int num2 = 0;
		while (num2 < 4)
		{
			// A byte below 128 ends the value and is added whole, matching the layout of
			// WriteVarIntBytes.
			if (A_0[A_1] < 128)
			{
				num += A_0[A_1++] << num2 * 7;
				break;
			}
			num += (A_0[A_1++] & 0x7f) << num2 * 7;
			num2++;
		}
		return num;
	}

	internal static int ReadVarIntStream(BinaryReader A_0)
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			byte b = A_0.ReadByte();
			if (b < 128)
			{
				num += b << i * 7;
				break;
			}
			num += (b & 0x7f) << i * 7;
		}
		return num;
	}

	/// <summary>
	/// Writes up to four 7-bit groups, low group first, with the high bit marking that more follow.
	/// 300 becomes 0xAC 0x02, as with WriteVarInt, and values below 2^28 round-trip.
	/// </summary>
	internal static void WriteVarIntBytes(byte[] A_0, ref int A_1, int A_2)
	{
		for (int i = 0; i < 4; i++)
		{
			A_0[A_1] = (byte)(A_2 & 0x7f);
			A_2 >>= 7;
			if (A_2 <= 0)
			{
				A_1++;
				return;
			}
			A_0[A_1++] |= 0x80;
		}
	}
}
