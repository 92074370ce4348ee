/*
 * Serializes a cell style into one record payload. WriteRecords checks which parts of the style
 * are flagged as set and turns each one into a small typed entry through the CreateEntry
 * overloads. It then packs those entries behind a 6-byte header into hsb. Every entry starts with
 * its 2-byte type and has a length at offset 2, so a reader can walk the entries one after
 * another. The color and border builders also write into hsb, so the final buffer must be
 * allocated only after every entry exists.
 */
using System;
using System.Text;
using System.Collections;

internal class BiffRecordWriter : BiffRecordBase
{
	private ArrayList entries;
		
	/// <summary>
	/// Sets the record type to 507; the payload stays unset until WriteRecords runs.
	/// </summary>
	internal BiffRecordWriter()
	{
		hsc = 507;
	}
		
	internal void WriteRecords(CellStyle4 style, bool flag, Workbook3 workbook)
	{
		// Created anew on each call, so entries from an earlier style never carry into this
		// record.
		entries = new ArrayList();
		// Header size: bytes 0 and 1 carry flag bits, bytes 2-3 stay zero, and bytes 4-5 hold the
		// entry count.
		int size = 6;
		if (style.apbu() != null && style.apaq(RecordKind.Font))
		{
			CellInfo3 font = style.apbv();
			if (style.apaq(RecordKind.FontColor))
			{
				entries.Add(CreateEntry(5, font.xon, font.xpd(), false, workbook));
			}
			if (style.apaq(RecordKind.FontName) && font.xpt() != null)
			{
				entries.Add(CreateEntry(24, font.xpt()));
			}
			if (style.apaq(RecordKind.FontWeight))
			{
				entries.Add(CreateEntry(25, (ushort)font.xpr()));
			}
			if (style.apaq(RecordKind.Underline))
			{
				entries.Add(CreateEntry(26, (ushort)ByteConverter.bbkm(font.xps())));
			}
			if (style.apaq(RecordKind.Script))
			{
				entries.Add(CreateEntry(27, (ushort)font.xpf()));
			}
			// Unlike its neighbours, this entry depends only on the value being non-null, not on a
			// style flag.
			if (style.apbv().xoz() != null)
			{
				entries.Add(CreateEntry(37, ByteConverter.bbkm(style.apbv().xoz())));
			}
			if (style.apaq(RecordKind.Italic))
			{
				entries.Add(CreateEntry(28, font.xph()));
			}
			if (style.apaq(RecordKind.Strikeout))
			{
				entries.Add(CreateEntry(29, font.xpl()));
			}
			if (style.apaq(RecordKind.FontFamily))
			{
				entries.Add(CreateEntry(35, font.xpq()));
			}
			if (style.apaq(RecordKind.FontSize))
			{
				entries.Add(CreateEntry(36, font.xpx()));
			}
		}
		if (style.apaq(RecordKind.NumberFormat))
		{
			int formatIndex = style.apcc();
			entries.Add(CreateEntry(38, style.apce()));
			entries.Add(CreateEntry(41, (ushort)formatIndex));
		}
		// A fill is written either as pattern, fore and back entries or, when apck() is true, as
		// one gradient entry followed by its stops.
		if (style.apaq(RecordKind.FillPattern) || style.apaq(RecordKind.ForeColor) || style.apaq(RecordKind.BackColor) || style.apck())
		{
			if (!style.apck())
			{
				int pattern = ByteConverter.bbkm(style.apay());
				if (style.apaq(RecordKind.FillPattern))
				{
					entries.Add(CreateEntry(0, (byte)pattern));
				}
				if (style.apaq(RecordKind.ForeColor))
				{
					entries.Add(CreateEntry(1, style.aozz, style.apau(), false, workbook));
				}
				if (style.apaq(RecordKind.BackColor))
				{
					entries.Add(CreateEntry(2, style.aozy, style.apar(), false, workbook));
				}
			}
			else
			{
				SharedStringEntry sharedEntry = SharedStringEntry.FromCell(style);
				FormattingRuns gradient = sharedEntry.Formatting;
				entries.Add(CreateEntry(3, gradient));
				if (gradient.apqc != null)
				{
					int count = gradient.apqc.Length;
					// Each stop pairs apqc[i] with apqd[i], so apqd must hold at least as many
					// items as apqc.
					for (int i = 0; i < count; i++)
					{
						entries.Add(CreateEntry(4, gradient.apqc[i], gradient.apqd[i], workbook));
					}
				}
			}
		}
		if (style.apaq(RecordKind.Alignment))
		{
			entries.Add(CreateEntry(15, (byte)ByteConverter.bbkm(style.apbz())));
			entries.Add(CreateEntry(16, (byte)ByteConverter.bbkn(style.apby())));
			int rotation = style.apbw();
			// Negative rotations are mapped past 90, so -45 becomes 135 and -90 becomes 180;
			// values from 0 to 90 pass through unchanged.
			if (rotation < 0)
			{
				rotation = 90 - rotation;
			}
			entries.Add(CreateEntry(17, (byte)rotation));
			entries.Add(CreateEntry(18, (ushort)style.apbt()));
			// The reading order entry is written only for these two kinds; any other value leaves
			// it out.
			if (style.apci() == BorderKind.LeftToRight)
			{
				entries.Add(CreateEntry(19, (byte)1));
			}
			else if (style.apci() == BorderKind.RightToLeft)
			{
				entries.Add(CreateEntry(19, (byte)2));
			}
			entries.Add(CreateEntry(20, style.apca()));
			entries.Add(CreateEntry(22, style.apbj()));
		}
		if (style.apaq(RecordKind.Borders) && style.apaz() != null)
		{
			CellStyle borders = style.apaz();
			// Each side is looked up even when its flag is clear, but only flagged sides produce
			// an entry.
			AttributeValue border = borders.aayy(PropertyKind3.Top);
			if (style.apaq(RecordKind.TopBorder))
			{
				entries.Add(CreateEntry(6, PropertyKind3.Top, border, style, false, workbook));
			}
			border = borders.aayy(PropertyKind3.Bottom);
			if (style.apaq(RecordKind.BottomBorder))
			{
				entries.Add(CreateEntry(7, PropertyKind3.Bottom, border, style, false, workbook));
			}
			border = borders.aayy(PropertyKind3.Left);
			if (style.apaq(RecordKind.LeftBorder))
			{
				entries.Add(CreateEntry(8, PropertyKind3.Left, border, style, false, workbook));
			}
			border = borders.aayy(PropertyKind3.Right);
			if (style.apaq(RecordKind.RightBorder))
			{
				entries.Add(CreateEntry(9, PropertyKind3.Right, border, style, false, workbook));
			}
			border = borders.aayy(PropertyKind3.DiagonalUp);
			if (style.apaq(RecordKind.DiagonalUp))
			{
				entries.Add(CreateEntry(13, PropertyKind3.DiagonalUp, border, style, false, workbook));
			}
			border = borders.aayy(PropertyKind3.DiagonalDown);
			if (style.apaq(RecordKind.DiagonalDown))
			{
				entries.Add(CreateEntry(14, PropertyKind3.DiagonalDown, border, style, false, workbook));
			}
		}
		if (style.apaq(RecordKind.Protection))
		{
			entries.Add(CreateEntry(43, style.apcd()));
			entries.Add(CreateEntry(44, style.apaq()));
		}
		foreach (byte[] current in entries)
		{
			size += current.Length;
		}
		// Allocated after every CreateEntry call, because the color and border builders overwrite
		// hsb.
		hsb = new byte[size];
		if (flag)
		{
			hsb[0] = 64;
		}
		int offset = 2;
		if (!style.apbe())
		{
			hsb[1] = 128;
		}
		offset += 2;
		// Only the first two bytes of the 4-byte count are copied, which is the low half on
		// little-endian hosts.
		Array.Copy(BitConverter.GetBytes(entries.Count), 0, hsb, offset, 2);
		offset += 2;
		foreach (byte[] current2 in entries)
		{
			Array.Copy(current2, 0, hsb, offset, current2.Length);
			offset += current2.Length;
		}
	}
		
	/// <summary>
	/// Gradient stop of 22 bytes: the position is a double at bytes 6-13, and hsd writes the color
	/// from offset 14.
	/// </summary>
	private byte[] CreateEntry(int type, double position, ColorValue color, Workbook3 workbook)
	{
		byte[] rst = new byte[22];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, rst, 0, 2);
		rst[2] = 22;
		Array.Copy(BitConverter.GetBytes(position), 0, rst, 6, 8);
		hsd(rst, 14, color, 64, workbook);
		return rst;
	}
		
	/// <summary>
	/// Gradient entry of 48 bytes: bytes 4-7 hold 1 only when apqa equals "UTF-16LE", otherwise 0,
	/// and five doubles follow at 8, 16, 24, 32 and 40.
	/// </summary>
	private byte[] CreateEntry(int type, FormattingRuns gradient)
	{
		byte[] array = new byte[48];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 48;
		if (gradient.apqa == "UTF-16LE")
		{
			Array.Copy(BitConverter.GetBytes(1), 0, array, 4, 4);
		}
		Array.Copy(BitConverter.GetBytes(gradient.apqb), 0, array, 8, 8);
		Array.Copy(BitConverter.GetBytes(gradient.appw), 0, array, 16, 8);
		Array.Copy(BitConverter.GetBytes(gradient.appx), 0, array, 24, 8);
		Array.Copy(BitConverter.GetBytes(gradient.appy), 0, array, 32, 8);
		Array.Copy(BitConverter.GetBytes(gradient.appz), 0, array, 40, 8);
		return array;
	}
		
	/// <summary>
	/// Stored as a one-byte 1 or 0 through the byte overload.
	/// </summary>
	private byte[] CreateEntry(int type, bool value)
	{
		int num;
		if (value)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return CreateEntry(type, (byte)num);
	}
		
	/// <summary>
	/// Smallest entry: type, length 5, a zero byte at 3 and the value at 4.
	/// </summary>
	private byte[] CreateEntry(int type, byte value)
	{
		byte[] array = new byte[5];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 5;
		array[4] = value;
		return array;
	}
		
	/// <summary>
	/// 6-byte entry with the value at bytes 4-5.
	/// </summary>
	private byte[] CreateEntry(int type, ushort value)
	{
		byte[] array = new byte[6];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 6;
		Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 2);
		return array;
	}
		
	/// <summary>
	/// 8-byte entry with the value at bytes 4-7.
	/// </summary>
	private byte[] CreateEntry(int type, int value)
	{
		byte[] array = new byte[8];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		array[2] = 8;
		Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 4);
		return array;
	}
		
	/// <summary>
	/// 12-byte color entry; when automatic, only byte 4 is set to 4 and the color bytes are
	/// skipped. It builds in hsb itself, so each call replaces that field.
	/// </summary>
	private byte[] CreateEntry(int type, ColorValue color, int value, bool automatic, Workbook3 workbook)
	{
		hsb = new byte[12];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, hsb, 0, 2);
		hsb[2] = 12;
		if (automatic)
		{
			hsb[4] = 4;
			return hsb;
		}
		hsd(hsb, 4, color, 64, workbook);
		return hsb;
	}
		
	private byte[] CreateEntry(int type, string value)
	{
		// Encoding.Unicode gives two bytes per char, so "Arial" makes 16 bytes: the total 16 at
		// 2-3, the char count 5 at 4-5, and the text from offset 6.
		byte[] array = new byte[6 + value.Length * 2];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)array.Length), 0, array, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, array, 4, 2);
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		Array.Copy(bytes, 0, array, 6, bytes.Length);
		return array;
	}
		
	private byte[] CreateEntry(int type, PropertyKind3 kind, AttributeValue value, 
		CellStyle4 style, bool automatic, Workbook3 workbook)
	{
		// 14-byte border entry: the color goes at 4 (or byte 4 is set to 4 when automatic), and a
		// 16-bit value from bbkm(value.bbar()) goes at 12-13. Like the color builder, it writes
		// into hsb.
		hsb = new byte[14];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, hsb, 0, 2);
		hsb[2] = 14;
		if (automatic)
		{
			hsb[4] = 4;
		}
		else
		{
			hsd(hsb, 4, value.bban, 64, workbook);
		}
		int tint = ByteConverter.bbkm(value.bbar());
		Array.Copy(BitConverter.GetBytes((ushort)tint), 0, hsb, 12, 2);
		return hsb;
	}
}
