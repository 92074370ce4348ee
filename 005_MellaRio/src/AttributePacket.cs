/*
 * Builds binary records that describe a cell range and one attribute of that range. Each writer
 * adds its own size to the length of 12 set by the constructor and allocates the buffer at that
 * size. WriteBounds then fills the first 12 bytes with the range, and the writer puts its own
 * fields after offset 12. Calling a second writer on the same instance adds to the length again
 * and replaces the earlier buffer.
 */
using System;
using System.Text;

internal class AttributePacket : PacketBase
{
	internal AttributePacket()
	{
		fyz((short)0x87f);
		fyv(12);
	}
	internal void WriteValueItem(CellEntry4 entry, object value)
	{
		string text = value.ToString();
		byte[] textBytes = Encoding.Unicode.GetBytes(text);
		// The payload is 12 bounds bytes, 11 fixed bytes and the UTF-16 text, so "abc" gives 12 +
		// 11 + 6 = 29.
		fyv((short)(fyu() + (short)(11 + textBytes.Length)));
		fyr = new byte[fyu()];
		int offset = this.WriteBounds(entry.arjj().arix().agsy());
		fyr[offset] = 6;
		fyr[offset + 1] = 2;
		// Character count: the UTF-16 byte count halved.
		fyr[offset + 2] = (byte)(textBytes.Length / 2);
		// The flag is set only when the text has no '?' or '*' character.
		if (text.IndexOf('?') < 0 && text.IndexOf('*') < 0)
		{
			fyr[offset + 3] = 1;
		}
		// Bytes 16 to 21 stay zero, the marker goes at 22 and the text starts at 23.
		offset += 10;
		fyr[offset] = 1;
		offset++;
		Array.Copy(textBytes, 0, fyr, offset, textBytes.Length);
	}
	internal void WriteAttributeRecord(CellEntry4 entry, AttributeItem item)
	{
		int offset;
		int kindCode;
		// 12 bounds bytes plus 24 gives 36. The item fields fill bytes 12 to 25, and the kind code
		// goes at 32.
		fyv((short)(fyu() + 24));
		fyr = new byte[fyu()];
		offset = this.WriteBounds(entry.arjj().arix().agsy());
		Array.Copy(BitConverter.GetBytes((short)item.xxy()), 0, fyr, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)item.xya()), 0, fyr, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes(item.xyb()), 0, fyr, offset + 4, 4);
		Array.Copy(BitConverter.GetBytes((short)item.xxz()), 0, fyr, offset + 8, 2);
		Array.Copy(BitConverter.GetBytes((short)item.xxv()), 0, fyr, offset + 10, 2);
		Array.Copy(BitConverter.GetBytes((short)item.xyc()), 0, fyr, offset + 12, 2);
		offset += 20;
		kindCode = 0;
		switch (item.xxx())
		{
		case AttributeKind.Values:
			kindCode = 2;
			break;
		case AttributeKind.CellColor:
			kindCode = 3;
			break;
		case AttributeKind.FontColor:
			kindCode = 4;
			break;
		case AttributeKind.Icon:
			kindCode = 1;
			break;
		case AttributeKind.Top10:
			kindCode = 5;
			break;
		}
		// An unmapped kind leaves bytes 32 to 35 zero.
		if (kindCode == 0)
		{
			return;
		}
		Array.Copy(BitConverter.GetBytes(kindCode), 0, fyr, offset, 4);
	}
	internal void WriteHeader(CellEntry4 entry)
	{
		// The total is 22 bytes: the bounds plus two marker bytes at 12 and 13.
		fyv((short)(fyu() + 10));
		fyr = new byte[fyu()];
		int offset = this.WriteBounds(entry.arjj().arix().agsy());
		fyr[offset] = 12;
		fyr[offset + 1] = 2;
	}
	/// <summary>
	/// The caller must allocate fyr first. This writes three fixed bytes and four 2-byte bounds
	/// values at 4 to 11, then returns 12 as the start of the payload.
	/// </summary>
	private int WriteBounds(CellBounds bounds)
	{
		fyr[0] = 127;
		fyr[1] = 8;
		fyr[2] = 1;
		Array.Copy(BitConverter.GetBytes(bounds.Left), 0, fyr, 4, 2);
		Array.Copy(BitConverter.GetBytes(bounds.aeer), 0, fyr, 6, 2);
		Array.Copy(BitConverter.GetBytes(bounds.aees), 0, fyr, 8, 2);
		Array.Copy(BitConverter.GetBytes(bounds.Bottom), 0, fyr, 10, 2);
		return 12;
	}
}
