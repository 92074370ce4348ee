/*
 * Holds one text record: eight 4-byte fields followed by UTF-16 text and a two-byte zero
 * terminator. WriteTo lays out the fields at offsets 0 through 28 and the text from 32. GetSize
 * reports the matching byte count. Read takes the fields from a stream in the same order, then
 * derives the character count from the size the caller passes.
 */
using System;
using System.IO;
using System.Text;

internal class TextRecord
{
	public RecordHeader Header;

	public uint Flags;

	public int Kind;

	public int Tag;

	public uint Length;

	public uint ReservedOne;

	public uint ReservedTwo;

	public uint ReservedThree;

	public string Text;

	public uint Marker;

	public TextRecord()
	{
		Header.ᜁ(true);
		Flags = 0u;
		Kind = 26625;
		Tag = 32772;
		Length = 40u;
		ReservedOne = 1u;
		ReservedTwo = 0u;
		ReservedThree = 0u;
		Text = "";
		Marker = 118u;
	}

	internal int GetSize()
	{
		// For Text "abc" this gives 32 + 3 * 2 + 2 = 40 bytes.
		return 32 + (Text.Length * 2 + 2);
	}

	/// <summary>
	/// buffer needs GetSize() bytes from offset, or Array.Copy throws; UnicodeEncoding.GetBytes
	/// writes no byte order mark.
	/// </summary>
	internal void WriteTo(int offset, byte[] buffer)
	{
		sprᩣ.ᜂ(buffer, offset, (int)Header.xnn);
		sprᩣ.ᜂ(buffer, offset + 4, (int)Flags);
		sprᩣ.ᜂ(buffer, offset + 8, Kind);
		sprᩣ.ᜂ(buffer, offset + 12, Tag);
		sprᩣ.ᜂ(buffer, offset + 16, (int)Length);
		sprᩣ.ᜂ(buffer, offset + 20, (int)ReservedOne);
		sprᩣ.ᜂ(buffer, offset + 24, (int)ReservedTwo);
		sprᩣ.ᜂ(buffer, offset + 28, (int)ReservedThree);
		byte[] bytes = new UnicodeEncoding().GetBytes(Text.ToCharArray());
		Array.Copy(bytes, 0, buffer, offset + 32, bytes.Length);
		sprᩣ.ᜁ(buffer, offset + 32 + bytes.Length, (short)0);
	}

	public static TextRecord Read(Stream stream, uint size)
	{
		TextRecord result = new TextRecord();
		result.Header = RecordHeader.ᜀ(stream);
		result.Flags = (uint)sprᩣ.ᜁ(stream);
		result.Kind = sprᩣ.ᜁ(stream);
		result.Tag = sprᩣ.ᜁ(stream);
		result.Length = (uint)sprᩣ.ᜁ(stream);
		// A zero Length is replaced by the constructor's default of 40.
		if (result.Length == 0)
		{
			result.Length = 40u;
		}
		result.ReservedOne = (uint)sprᩣ.ᜁ(stream);
		result.ReservedTwo = (uint)sprᩣ.ᜁ(stream);
		result.ReservedThree = (uint)sprᩣ.ᜁ(stream);
		// 34 is the 32 fixed bytes plus the terminator; the check runs after the fixed fields are
		// read, so a throw leaves the stream past them.
		if (size < 34)
		{
			throw new InvalidDataException("Text record size is too small.");
		}
		uint textBytes = size - 32;
		// Non-seekable streams skip this check, and the remaining length is measured from the
		// position after the fixed fields.
		if (stream.CanSeek && textBytes > stream.Length - stream.Position)
		{
			throw new InvalidDataException("Text record size exceeds the available data.");
		}
		// The terminator is excluded: size 40 gives 8 text bytes and 3 characters, and an odd size
		// such as 41 also gives 3.
		int charCount = (int)(textBytes / 2u) - 1;
		char[] chars = new UnicodeEncoding().GetChars(sprᩣ.ᜀ(stream, charCount * 2), 0, charCount * 2);
		sprᩣ.ᜀ(stream, 2);
		result.Text = new string(chars);
		return result;
	}

	public bool CanContinue()
	{
		// CanContinue is false whenever Header.ᜂ() is true, and otherwise true only for Tag 0 or
		// the default Tag 32772.
		if (Header.ᜂ())
		{
			return false;
		}
		int tag = Tag;
		return tag == 0 || tag == 32772;
	}
}
