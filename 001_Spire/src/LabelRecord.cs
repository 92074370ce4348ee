/*
 * Represents a record made of eight 32-bit fields (32 bytes) followed by null-terminated UTF-16
 * text. The constructor sets defaults. GetSize and WriteTo serialize that layout. Read parses it,
 * given the total record size. IsValid accepts only two flag values.
 */
using System;
using System.IO;
using System.Text;

internal class LabelRecord
{
	public RecordHeader Header;

	public uint Reserved;

	public int Type;

	public int Flags;

	public uint DataOffset;

	public uint Count;

	public uint Index;

	public uint Padding;

	public string Text;

	public uint Capacity;

	public LabelRecord()
	{
		Header.Reset(true);
		Reserved = 0u;
		Type = 26625;
		Flags = 32772;
		// Read also falls back to this default of 40 when it reads a zero DataOffset.
		DataOffset = 40u;
		Count = 1u;
		Index = 0u;
		Padding = 0u;
		Text = "";
		Capacity = 118u;
	}

	internal int GetSize()
	{
		// The size is 32 header bytes plus two bytes per character plus a two-byte terminator, so
		// "abc" gives 40.
		return 32 + (Text.Length * 2 + 2);
	}

	internal void WriteTo(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, (int)Header.Value);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 4, (int)Reserved);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 8, Type);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 12, Flags);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 16, (int)DataOffset);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 20, (int)Count);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 24, (int)Index);
		EndianBinaryCodec.WriteInt32At(buffer, offset + 28, (int)Padding);
		// UnicodeEncoding writes little-endian UTF-16 without a byte order mark. The terminator
		// goes straight after the text.
		UnicodeEncoding encoding = new UnicodeEncoding();
		byte[] textBytes = encoding.GetBytes(Text.ToCharArray());
		Array.Copy(textBytes, 0, buffer, offset + 32, textBytes.Length);
		EndianBinaryCodec.WriteInt16At(buffer, offset + 32 + textBytes.Length, (short)0);
	}

	public static LabelRecord Read(Stream stream, uint size)
	{
		LabelRecord record = new LabelRecord();
		record.Header = RecordHeader.Read(stream);
		record.Reserved = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		record.Type = EndianBinaryCodec.ReadInt32FromStream(stream);
		record.Flags = EndianBinaryCodec.ReadInt32FromStream(stream);
		record.DataOffset = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		if (record.DataOffset == 0u)
		{
			record.DataOffset = 40u;
		}

		record.Count = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		record.Index = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
		record.Padding = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);

		// size includes the 32 header bytes and the terminator. For example, size 40 gives
		// textSize 8 and charCount 3, so 6 text bytes are read and then 2 terminator bytes.
		uint textSize = size - 32u;
		int charCount = (int)(textSize / 2u) - 1;
		UnicodeEncoding encoding = new UnicodeEncoding();
		char[] chars = encoding.GetChars(EndianBinaryCodec.ReadBytesFromStream(stream, charCount * 2), 0, charCount * 2);
		// The two terminator bytes are read and discarded so the stream ends positioned after the
		// record.
		EndianBinaryCodec.ReadBytesFromStream(stream, 2);
		record.Text = new string(chars);
		return record;
	}

	public bool IsValid()
	{
		if (Header.IsInvalid())
		{
			return false;
		}

		// Only 0 and the constructor's default 32772 count as valid flags.
		return Flags == 0 || Flags == 32772;
	}
}
