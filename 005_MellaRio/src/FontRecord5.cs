/*
 * Builds a record holding a cell row and column, an object id, a visibility flag, and an author
 * name stored as a character count, a byte of 1, then UTF-16 text.
 */
using System;
using System.Text;

internal class FontRecord5 : PacketBase
{
internal FontRecord5()
{
	SetRecordType(28);
}

internal void WriteLabeledData(ushort row, byte column, ushort objectId, bool visible, string author)
{
	byte[] authorBytes = Encoding.Unicode.GetBytes(author);
	// For the author "Ann", the length is 12 + 6 = 18.
	SetDataLength((short)(12 + authorBytes.Length));
	Data = new byte[(int)GetDataLength()];
	Array.Copy(BitConverter.GetBytes(row), 0, Data, 0, 2);
	Data[2] = column;
	if (visible)
	{
		Data[4] = 2;
	}
	Array.Copy(BitConverter.GetBytes(objectId), 0, Data, 6, 2);
	Array.Copy(BitConverter.GetBytes((ushort)author.Length), 0, Data, 8, 2);
	Data[10] = 1;
	Array.Copy(authorBytes, 0, Data, 11, authorBytes.Length);
}
}
