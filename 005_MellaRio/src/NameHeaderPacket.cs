/*
 * Builds the body of a packet with code 48 for a named entry. The body holds the entry id, a flag
 * byte, the name's index when the name is known, a numeric suffix, and the full name. A trailing
 * "_<number>" is split off so that the base name can be looked up.
 */
using System;

internal class NameHeaderPacket : PacketBase
{
    internal NameHeaderPacket()
    {
        code = (short)48;
    }

    internal void WriteNameHeader(EntryInfo entry)
    {
        string name = entry.Name;
        // The size allows 12 bytes plus two bytes per character of the name.
        data = new byte[12 + name.Length * 2];
        int suffix = 0;
        int separator = name.LastIndexOf('_');
        // An underscore at position 0 is never treated as a separator. A name such as "Print_3"
        // gives suffix 3 and base "Print" when IsNumberText accepts "3". Tails that contain a dot
        // are rejected.
        if (separator != -1 && separator != 0)
        {
            string tail = name.Substring(separator + 1);
            if (SpreadsheetMetrics.IsNumberText(tail) && tail.IndexOf('.') == -1)
            {
                suffix = int.Parse(tail);
                name = name.Substring(0, separator);
            }
        }

        int nameIndex = SpreadsheetRecordMapper.IndexOfName(name);
        Array.Copy(BitConverter.GetBytes(entry.Id), 0, data, 0, 4);
        int flags = 0;
        if (nameIndex != -1)
        {
            flags |= 1;
        }
        data[4] = (byte)flags;
        if (nameIndex != -1)
        {
            data[6] = (byte)nameIndex;
        }
        data[7] = (byte)suffix;
        int position = 8;
        // The entry's full name, suffix included, is written from offset 8 onwards, not the
        // stripped base name.
        ByteWriter.WriteString(data, ref position, entry.Name);
    }
}
