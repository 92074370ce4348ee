/*
 * Lays out 12 bytes plus the UTF-16 name: first row at 2–3, first column at 4–5, right-to-left at
 * 6, view mode at 8 and the name from byte 10.
 */
using System;

internal partial class NamedPacket : PacketBase
{
    internal void WriteName(CellRange value, string name)
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);

        SetLength((short)( bytes.Length + 12));

        _data = new byte[ GetLength() ];
        _data[1] = 0x8;

        Array.Copy(BitConverter.GetBytes((ushort)value.FirstRow), 0, _data, 2, 2); 
        Array.Copy(BitConverter.GetBytes((ushort)value.FirstColumn), 0, _data, 4, 2); 

        _data[6] = (byte)value.RightToLeft;
        _data[8] = (byte)value.ViewMode;

        Array.Copy(bytes , 0 , _data , 10 , bytes.Length );
    }

}
