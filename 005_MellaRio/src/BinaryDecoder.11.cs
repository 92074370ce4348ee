/*
 * Two overloads walk a byte buffer as a chain of one-byte tags, each followed by a payload of
 * fixed or length-prefixed size, and report whether any tag meets a condition. The position moves
 * forward by a size chosen per tag value. The four-argument overload returns true at the first tag
 * from the 57–61, 89–93 or 121–125 groups. The six-argument overload looks up 16-bit indices from
 * some tags in sheets and names and returns true on the first hit. Both return false on an
 * unlisted tag value or when the position passes end.
 */
using System;
using System.Collections;

internal partial class BinaryDecoder {

    /// <summary>
    /// Checks some tags for sheets keys and the 35, 67 and 99 tags for names entries, which must be
    /// bools. An early true ends the scan without looking at later tags.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int start, int end, SheetContext3 rows, Hashtable sheets, Hashtable names)
    {
        int position = start;
        int index;
        int count;
        ushort length;
        byte option;

        // A start of -1 means the buffer begins with a 32-bit payload length, so scanning starts
        // at offset 4. For example, a stored length of 10 gives end 14.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        index = 0;

        // Every branch adds at least one byte, so the loop ends; a skip that jumps past end also
        // ends it with false.
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                case 2:
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 68:
                case 72:
                case 74:
                case 76:
                case 100:
                case 104:
                case 106:
                case 108:
                    // Skips seven bytes: the tag and a six-byte payload.
                    position += 7;
                    continue;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    // These tags have no payload, so only the tag byte is consumed.
                    position++;
                    continue;
                case 23:
                    // A count of 5 here skips 5 * 2 + 3 = 13 bytes: the tag, the two-byte count,
                    // and ten data bytes.
                    count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    continue;
                case 24:
                    // The byte after the tag selects the form. Only the form marked 25 carries a
                    // sheets index, read two bytes in.
                    if (data[position + 1] == 25)
                    {
                        index = BitConverter.ToUInt16(data, position + 2);
                        if (sheets[index] != null)
                            return true;
                        // No hit for the index in the 25 form, so the whole 14-byte form is
                        // skipped.
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        // For other second bytes only the tag is consumed, so the next byte is
                        // read as a tag.
                        position++;
                    }
                    continue;
                case 25:
                    // The byte after the tag selects between the counted and fixed-size layouts.
                    option = data[position + 1];
                    if (option == 4)
                    {
                        length = BitConverter.ToUInt16(data, position + 2);
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        position += length * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    continue;
                case 28:
                case 29:
                    position += 2;
                    continue;
                // These tags carry a two-byte payload.
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    continue;
                case 31:
                    position += 9;
                    continue;
                // These tags span 15 bytes, with nothing looked up.
                case 32:
                case 64:
                case 96:
                    position += 15;
                    continue;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    continue;
                case 35:
                case 67:
                case 99:
                    // The stored value is one-based, so bytes 35 03 00 look up names[2], and a
                    // stored 0 gives key -1. Hashtable returns null for a missing key, so only an
                    // entry holding true gives a hit.
                    index = BitConverter.ToUInt16(data, position + 1) - 1;
                    if (names[index] != null && (bool)names[index])
                        return true;
                    position += 5;
                    continue;
                // These tags span 13 bytes and are skipped without lookup.
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 13;
                    continue;
                case 57:
                case 89:
                case 121:
                    // The 16-bit index right after the tag is a sheets key. Any non-null value
                    // counts as a hit, whatever it holds.
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (sheets[index] != null)
                        return true;
                    position += 7;
                    continue;
                // Same lookup as the group above, but these tags span 9 bytes.
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (sheets[index] != null)
                        return true;
                    position += 9;
                    continue;
                // Same lookup again, with a 15-byte span.
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (sheets[index] != null)
                        return true;
                    position += 15;
                    continue;
                // An unlisted tag value stops the scan, because its size is unknown and no later
                // offset can be trusted.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the same skip sizes as the six-argument overload. It needs no tables, since any tag
    /// from the 57–61, 89–93 or 121–125 groups alone gives true.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int start, int end, SheetContext3 rows)
    {
        int position = start;
        int count;
        ushort length;
        byte option;

        // Same length-prefix rule as the other overload when start is -1.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                case 2:
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 68:
                case 72:
                case 74:
                case 76:
                case 100:
                case 104:
                case 106:
                case 108:
                    position += 7;
                    continue;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    continue;
                case 23:
                    count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    continue;
                // The same three forms as in the other overload are skipped here without any index
                // lookup.
                case 24:
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    continue;
                case 25:
                    option = data[position + 1];
                    if (option == 4)
                    {
                        length = BitConverter.ToUInt16(data, position + 2);
                        // A count of 3 skips 3 * 2 + 6 = 12 bytes.
                        position += length * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    continue;
                case 28:
                case 29:
                    position += 2;
                    continue;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    continue;
                case 31:
                    position += 9;
                    continue;
                case 32:
                case 64:
                case 96:
                    position += 15;
                    continue;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    continue;
                // These tags skip 5 bytes here, since no names lookup is done in this overload.
                case 35:
                case 67:
                case 99:
                    position += 5;
                    continue;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 13;
                    continue;
                // These tag groups carry sheets indices in the other overload; here finding one is
                // enough, so the scan stops before reading its payload.
                case 57:
                case 58:
                case 59:
                case 60:
                case 61:
                case 89:
                case 90:
                case 91:
                case 92:
                case 93:
                case 121:
                case 122:
                case 123:
                case 124:
                case 125:
                    return true;
                // An unlisted tag gives false, as in the other overload, even if a later tag would
                // have matched.
                default:
                    return false;
            }
        }
        // The end was reached with no matching tag.
        return false;
    }
}
