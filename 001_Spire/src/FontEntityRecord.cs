/*
 * Maps a fixed 68-byte record: a font name stored as 64 bytes of UTF-16 text, then single bytes
 * for character set, clip precision, quality and a combined pitch-and-family value. Decode and
 * Encode share this layout. The Pitch and Family properties split the last byte into its low and
 * high nibbles.
 */
using System;
using System.Text;

internal class FontEntityRecord : RecordBase
{
	internal const int RecordTypeCode = 4023;

	private string fontName;

	private byte charSet;

	private byte clipPrecision;

	private byte quality;

	private byte pitchAndFamily;

	internal FontEntityRecord()
	{
		RecordType = 4023;
	}

	internal FontEntityRecord(object parent, int recordType, int offset, int length, byte[] data)
		: base(parent, recordType, offset, length, data)
	{
	}

	protected override void Decode(byte[] data, int offset, int length)
	{
		fontName = "";
		System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding();
		char[] array = unicodeEncoding.GetChars(data, offset, 64);
		if (array != null)
		{
			fontName = new string(array);
			// The name field holds at most 32 characters, and anything after the first NUL is
			// padding that gets cut off. A full 32-character name has no NUL, so IndexOf returns
			// -1 and the whole name is kept.
			int num = fontName.IndexOf('\0');
			if (num >= 0)
			{
				fontName = fontName.Substring(0, num);
			}
		}
		charSet = data[offset + 64];
		clipPrecision = data[offset + 65];
		quality = data[offset + 66];
		pitchAndFamily = data[offset + 67];
	}

	internal override int Encode(int offset, byte[] data)
	{
		System.Text.UnicodeEncoding unicodeEncoding = new System.Text.UnicodeEncoding();
		byte[] array = unicodeEncoding.GetBytes(fontName.ToCharArray());
		// Clearing all 68 bytes first leaves NUL padding after shorter names, and names longer
		// than 32 characters are cut to their first 64 bytes. FontName must be non-null before
		// Encode, since ToCharArray is called on it.
		Array.Clear(data, offset, 68);
		Array.Copy(array, 0, data, offset, Math.Min(array.Length, 64));
		data[offset + 64] = charSet;
		data[offset + 65] = clipPrecision;
		data[offset + 66] = quality;
		data[offset + 67] = pitchAndFamily;
		return Size();
	}

	internal override int Size()
	{
		return 68;
	}

	internal override int Kind()
	{
		return 4023;
	}

	internal string FontName
	{
		get
		{
			return fontName;
		}
		set
		{
			fontName = value;
		}
	}

	internal byte CharSet
	{
		get
		{
			return charSet;
		}
		set
		{
			charSet = value;
		}
	}

	internal byte Quality
	{
		get
		{
			return quality;
		}
		set
		{
			quality = value;
		}
	}

	internal byte Family
	{
		get
		{
			return (byte)(pitchAndFamily & 0xF0u);
		}
		set
		{
			pitchAndFamily = (byte)(pitchAndFamily & 0xFu);
			// The value is ORed in unmasked, so it should carry only high-nibble bits or it also
			// changes the pitch. With a stored 0x22, setting 0x30 gives 0x32. The Pitch setter
			// works the same way on the low nibble.
			pitchAndFamily = (byte)(pitchAndFamily | value);
		}
	}

	internal byte Pitch
	{
		get
		{
			return (byte)(pitchAndFamily & 0xFu);
		}
		set
		{
			pitchAndFamily = (byte)(pitchAndFamily & 0xF0u);
			pitchAndFamily = (byte)(pitchAndFamily | value);
		}
	}
}
