/*
 * Builds a record storing a string of at most 255 characters as UTF-16 after a 4-byte header whose
 * byte 2 holds the character count; null or empty text yields only that header.
 */
using System;

internal partial class StringRecord5 : PacketBase
{
	internal StringRecord5(BlockKind3 kind, string text)
	{
		SetType((short)4109);
		Kind = kind;
		if (text == null || text == "")
		{
			SetLength(4);
			Data = new byte[4];
			return;
		}
		if (text.Length > 255)
		{
			throw new FormulaException(ErrorCode3.InvalidArgument, "传入的字符串长度大于255！");
		}
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
		SetLength((short)(4 + bytes.Length));
		Data = new byte[(int)GetLength()];
		Data[2] = (byte)text.Length;
		Data[3] = 1;
		Array.Copy(bytes, 0, Data, 4, bytes.Length);
	}
}
