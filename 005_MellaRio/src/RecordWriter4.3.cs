/*
 * Builds the payload for record id 2175, whose base length is 12. Each Write method adds its own
 * size to the current length, allocates epv, and fills the 12-byte header from the owner's cell
 * range through WriteHeader. It then writes a text value, a field record or an empty entry after
 * the header. The length is added rather than set, so only one Write call per instance gives the
 * expected size.
 */
using System;
using System.Text;

internal class RecordWriter4 : PacketBase
{
	internal RecordWriter4()
	{
		ᜁ((short)2175);
		ᜂ(12);
	}

	internal void WriteValue(spr᭄ owner, object value)
	{
		string text = value.ToString();
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		// 12 header bytes plus 11 fixed bytes plus the UTF-16 text, e.g. "abc" gives 12+11+6 = 29
		// bytes.
		ᜂ((short)(ᜋ() + (short)(11 + bytes.Length)));
		epv = new byte[ᜋ()];
		int offset = WriteHeader(owner.ᜆ().ᜀ().ᜇ());
		epv[offset] = 6;
		epv[offset + 1] = 2;
		epv[offset + 2] = (byte)(bytes.Length / 2);
		// The flag is set only for text with no '?' or '*'.
		if (text.IndexOf('?') < 0 && text.IndexOf('*') < 0)
		{
			epv[offset + 3] = 1;
		}
		offset += 10;
		epv[offset] = 1;
		offset++;
		// The text starts at byte 23, right after the marker byte written at 22.
		Array.Copy(bytes, 0, epv, offset, bytes.Length);
	}

	internal void WriteRecord(spr᭄ owner, spr᫆ entry)
	{
		// 36 bytes in total: six fields in bytes 12–25, bytes 26–31 left zero, and a four-byte
		// kind at 32.
		ᜂ((short)(ᜋ() + 24));
		epv = new byte[ᜋ()];
		int offset = WriteHeader(owner.ᜆ().ᜀ().ᜇ());
		Array.Copy(BitConverter.GetBytes((short)entry.ᜇ()), 0, epv, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)entry.ᜃ()), 0, epv, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes(entry.ᜄ()), 0, epv, offset + 4, 4);
		Array.Copy(BitConverter.GetBytes((short)entry.ᜅ()), 0, epv, offset + 8, 2);
		Array.Copy(BitConverter.GetBytes((short)entry.ᜁ()), 0, epv, offset + 10, 2);
		Array.Copy(BitConverter.GetBytes((short)entry.ᜀ()), 0, epv, offset + 12, 2);
		offset += 20;
		int kind = 0;
		switch (entry.ᜂ())
		{
		case CellStyleKind.Date2:
			kind = 2;
			break;
		case CellStyleKind.Hour2:
			kind = 3;
			break;
		case CellStyleKind.Minute2:
			kind = 4;
			break;
		case CellStyleKind.Month2:
			kind = 1;
			break;
		case CellStyleKind.Second:
			kind = 5;
			break;
		}
		// A kind of 0 would only rewrite bytes that are already zero, so the copy is skipped.
		if (kind != 0)
		{
			Array.Copy(BitConverter.GetBytes(kind), 0, epv, offset, 4);
		}
	}

	internal void WriteNull(spr᭄ owner)
	{
		ᜂ((short)(ᜋ() + 10));
		epv = new byte[ᜋ()];
		int offset = WriteHeader(owner.ᜆ().ᜀ().ᜇ());
		epv[offset] = 12;
		epv[offset + 1] = 2;
	}

	private int WriteHeader(CellRange range)
	{
		epv[0] = 127;
		epv[1] = 8;
		epv[2] = 1;
		Array.Copy(BitConverter.GetBytes(range.nwh), 0, epv, 4, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜁ), 0, epv, 6, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜂ), 0, epv, 8, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜃ), 0, epv, 10, 2);
		return 12;
	}

	private int WriteShortHeader()
	{
		epv[0] = 127;
		epv[1] = 8;
		return 12;
	}
}
