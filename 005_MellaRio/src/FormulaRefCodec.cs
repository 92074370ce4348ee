/*
 * Converts between sheet references and their binary encoding in formula data. BuildSheetReference
 * turns an extern sheet index into the text prefix of a reference, quoting names and bracketing
 * the workbook for other books. The read and write helpers pack rows into 20-bit fields and
 * columns into 14-bit fields; relative references store the difference from an origin, and the
 * readers add the origin back, wrapping past the field maximum, so a negative difference
 * round-trips.
 */
using System;
using System.Collections;
using System.Text;

internal class FormulaRefCodec
{
	internal static string BuildSheetReference(int index, SheetContext3 context, int mode, Hashtable bookNames)
	{
		CellAddress address = context.ExternSheets().GetAddress(index);
		int bookIndex = address.BookIndex;
		int firstSheet = address.FirstSheet;
		int lastSheet = address.LastSheet;
		// Sheets in the local book are named directly, and a range of sheets gives First:Last.
		if (bookIndex == context.LocalBookIndex())
		{
			if (firstSheet < 0 || firstSheet >= context.Count)
			{
				return "#REF!";
			}
			string text = context.GetSheet(firstSheet).Name();
			if (firstSheet != lastSheet)
			{
				text = text + ":" + context.GetSheet(lastSheet).Name();
			}
			// A name containing an apostrophe is quoted with each apostrophe doubled, so it's
			// becomes 'it''s'; otherwise TextHelper2.NeedsQuotes decides.
			if (text.IndexOf('\'') != -1)
			{
				text = "'" + text.Replace("'", "''") + "'";
				return text;
			}
			if (TextHelper2.NeedsQuotes(text))
			{
				text = "'" + text + "'";
			}
			return text;
		}
		StringBuilder stringBuilder = new StringBuilder();
		SheetEntry sheetEntry = context.ExternBooks().GetBook(bookIndex);
		// An add-in book gets an empty prefix, while missing sheet names or a first sheet out of
		// range give #REF!.
		if (sheetEntry.Kind() == CellKind5.AddIn)
		{
			return "";
		}
		if (sheetEntry.SheetNames() == null)
		{
			return "#REF!";
		}
		if (firstSheet < 0)
		{
			return "#REF!";
		}
		if (firstSheet >= sheetEntry.SheetNames().Length)
		{
			return "#REF!";
		}
		string text2 = sheetEntry.SheetNames()[firstSheet];
		stringBuilder.Append('\'');
		// Mode 1 takes the book text from bookNames keyed by book index; otherwise the stored path
		// is split so its folder stays outside the brackets, as in C:\dir\[Book.xls]Sheet1.
		if (mode == 1)
		{
			stringBuilder.Append('[');
			stringBuilder.Append(bookNames[bookIndex]);
		}
		else
		{
			string text3 = sheetEntry.GetPath(context.FilePath());
			text3 = text3.Replace('/', '\\');
			int num = text3.LastIndexOf('\\');
			if (num != -1)
			{
				stringBuilder.Append(text3.Substring(0, num + 1));
				stringBuilder.Append('[');
				stringBuilder.Append(text3.Substring(num + 1));
			}
			else if (text3.Length > 2 && text3[1] == ':')
			{
				stringBuilder.Append(text3.Substring(0, 3));
				stringBuilder.Append('[');
				stringBuilder.Append(text3.Substring(3));
			}
			else
			{
				stringBuilder.Append('[');
				stringBuilder.Append(text3);
			}
		}
		stringBuilder.Append(']');
		// The whole external prefix is wrapped in apostrophes, so names inside only need their
		// apostrophes doubled.
		if (text2.IndexOf('\'') != -1)
		{
			text2 = text2.Replace("'", "''");
		}
		stringBuilder.Append(text2);
		if (firstSheet != lastSheet)
		{
			stringBuilder.Append(':');
			text2 = sheetEntry.SheetNames()[lastSheet];
			if (text2.IndexOf('\'') != -1)
			{
				text2 = text2.Replace("'", "''");
			}
			stringBuilder.Append(text2);
		}
		stringBuilder.Append('\'');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Low 14 bits of a 16-bit value in machine byte order; the top two bits, which the writers
	/// preserve, are masked off.
	/// </summary>
	internal static int ReadUInt14(byte[] data, int offset)
	{
		return BitConverter.ToUInt16(data, offset) & 0x3FFF;
	}

	/// <summary>
	/// Low 20 bits of a 32-bit value.
	/// </summary>
	internal static int ReadInt20(byte[] data, int offset)
	{
		return BitConverter.ToInt32(data, offset) & 0xFFFFF;
	}

	/// <summary>
	/// Flag bit 0x80 marks a relative row: the stored value is added to origin and wraps past
	/// 1048575. Example: row 3 written from origin 5 is stored as 1048574; reading with origin 5
	/// gives 1048579, which wraps to 3. Without the flag the full 32-bit value is returned.
	/// </summary>
	internal static int ReadRelativeRow(byte[] data, int offset, int origin, byte flags)
	{
		if ((flags & 0x80) == 0)
		{
			return BitConverter.ToInt32(data, offset);
		}
		int num = BitConverter.ToInt32(data, offset);
		if (num + origin > 1048575)
		{
			return num + origin - 1048575 - 1;
		}
		return num + origin;
	}

	internal static void WriteInt32Field(byte[] data, int offset, int value, int origin, bool isAbsolute, bool isRelative)
	{
		// Relative only when not absolute and isRelative. A negative difference is cut to 20 bits:
		// -2 is FE FF FF FF, becoming FE FF 0F 00, that is 1048574.
		if (!isAbsolute && isRelative)
		{
			int num = value - origin;
			byte[] bytes = BitConverter.GetBytes(num);
			if (num < 0)
			{
				bytes[3] = 0;
				bytes[2] &= 0xF;
			}
			Array.Copy(bytes, 0, data, offset, 4);
		}
		else
		{
			Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
		}
	}

	/// <summary>
	/// Writes a 14-bit value and keeps the top two bits of the second byte. Relative example: value
	/// 2 from origin 5 gives -3, stored as 0x3FFD (16381); ReadUInt14Relative with origin 5 sums to
	/// 16386, which wraps to 2.
	/// </summary>
	internal static void WriteInt16Field(byte[] data, int offset, int value, int origin, bool isAbsolute, bool isRelative)
	{
		byte[] array;
		if (!isAbsolute && isRelative)
		{
			array = BitConverter.GetBytes((short)(value - origin));
		}
		else
		{
			array = BitConverter.GetBytes((short)value);
		}
		data[offset] = array[0];
		data[offset + 1] = (byte)((array[1] & 0x3F) | (data[offset + 1] & 0xC0));
	}

	/// <summary>
	/// Same encoding as WriteInt16Field.
	/// </summary>
	internal static void WriteInt16Relative(byte[] data, int offset, int value, int origin, bool isAbsolute, bool isRelative)
	{
		byte[] array;
		if (!isAbsolute && isRelative)
		{
			array = BitConverter.GetBytes((short)(value - origin));
		}
		else
		{
			array = BitConverter.GetBytes((short)value);
		}
		data[offset] = array[0];
		data[offset + 1] = (byte)((array[1] & 0x3F) | (data[offset + 1] & 0xC0));
	}

	/// <summary>
	/// Flag bit 0x40 marks a relative column; the sum with origin wraps past 16383.
	/// </summary>
	internal static int ReadUInt14Relative(byte[] data, int offset, int origin, byte flags)
	{
		if ((flags & 0x40) == 0)
		{
			return BitConverter.ToUInt16(data, offset) & 0x3FFF;
		}
		int num = BitConverter.ToUInt16(data, offset) & 0x3FFF;
		if (num + origin > 16383)
		{
			return num + origin - 16383 - 1;
		}
		return num + origin;
	}
}
