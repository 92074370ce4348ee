/*
 * Builds a record holding Left and Top as ushorts and Right and Bottom as single bytes, followed
 * by UTF-16 text.
 */
using System;
using System.Text;

internal class TextMetric : PacketBase
{
internal TextMetric()
{
	SetRecordType(2048);
}
internal void WriteTextRecord(CellBounds bounds, string text)
{
	byte[] textBytes = Encoding.Unicode.GetBytes(text);
	// For the text "Hi", the length is 4 + 12 = 16.
	SetDataLength((short)(textBytes.Length + 12));
	Data = new byte[(int)GetDataLength()];
	Data[1] = 8;
	Array.Copy(BitConverter.GetBytes((ushort)bounds.Left), 0, Data, 2, 2);
	Array.Copy(BitConverter.GetBytes((ushort)bounds.Top), 0, Data, 4, 2);
	// Right and Bottom keep only their low byte.
	Data[6] = (byte)(bounds.Right);
	Data[8] = (byte)(bounds.Bottom);
	Array.Copy(textBytes, 0, Data, 10, textBytes.Length);
}
}
