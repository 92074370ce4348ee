using System;
using System.Collections;
using System.Text;
using System.IO;

partial class PacketSerializer
{
    #region public functions

    internal static void ApplyRecords(SheetContext3 sheet, Hashtable fontMap, CellValueSource source, byte[] data, int offset)
    {
        // Bit 0 of the first byte says whether run records follow the string.
        bool hasRuns =
          ((data[offset] & 0x1) != 0);

        offset++;
        source.vxd(ReadString(data, ref offset));

        if (!hasRuns)
        {
            return;
        }

        int count = BitConverter.ToInt32(data, offset);
        offset += 4;

        int end = 0;
        int start = 0;
        int fontIndex = 0;

        int position = offset;
        int index = 0;

        // Each run is 4 bytes: start position then font index; the end of a run is the start of
        // the next one.
        while (index < count)
        {
            start = BitConverter.ToUInt16(data, position);

            // For the last run no next start exists, so the run extends to the end of the text.
            if (position + 4 == data.Length)
            {
                end = source.vxl().Length;
            }
            else
            {
                end = BitConverter.ToUInt16(data, position + 4);
            }

            GridCell cell = source.vxf(start, end - start);

            fontIndex = BitConverter.ToUInt16(data, position + 2);
            // Font indexes outside the map are left with their default font instead of throwing.
            if (fontIndex < fontMap.Count)
            {
                fontIndex = (int)fontMap[fontIndex];
                cell.GetEntry().xqd(sheet.tce(fontIndex));
            }

            position += 4;
            index++;
        }
    }
    internal static CellRange4 ReadScreenRegion(byte[] data, int offset)
    {
        return new CellRange4()
        {
            aedv = BitConverter.ToInt32(data, offset),
            aedw = BitConverter.ToInt32(data, offset + 4),
            aedx = BitConverter.ToInt32(data, offset + 8),
            aedy = BitConverter.ToInt32(data, offset + 12)
        };
    }
    internal static ArrayList ReadScreenRegions(byte[] data, int offset)
    {

        // Layout is a 4-byte count then 16 bytes per region, as WriteScreenRegions writes it.
        int count = BitConverter.ToInt32(data, offset);
        ArrayList regions = new ArrayList();
        offset += 4;
        int index = 0;
        while (index < count)
        {
            CellRange4 region = new CellRange4();
            region.aedv = BitConverter.ToInt32(data, offset);
            region.aedw = BitConverter.ToInt32(data, offset + 4);
            region.aedx = BitConverter.ToInt32(data, offset + 8);
            region.aedy = BitConverter.ToInt32(data, offset + 12);

            regions.Add(region);

            offset += 16;
            index++;
        }
        return regions;
    }
    
    /// <summary>
    /// The caller must size data to at least offset + 4 + 16 * count.
    /// </summary>
    internal static void WriteScreenRegions(ArrayList regions, byte[] data, int offset)
    {

        Array.Copy(BitConverter.GetBytes(regions.Count), 0, data, offset, 4);
        offset += 4;
        int index = 0;

        while (index < regions.Count)
        {

            CellRange4 region = (CellRange4)regions[index];

            Array.Copy(BitConverter.GetBytes(region.aedv), 0, data, offset, 4);
            Array.Copy(BitConverter.GetBytes(region.aedw), 0, data, offset + 4, 4);
            Array.Copy(BitConverter.GetBytes(region.aedx), 0, data, offset + 8, 4);
            Array.Copy(BitConverter.GetBytes(region.aedy), 0, data, offset + 12, 4);

            offset += 16;
            index++;
        }
    }

    internal static void WriteScreenRegion(CellRange4 region, byte[] data, int offset)
    {
        Array.Copy(BitConverter.GetBytes(region.aedv), 0, data, offset, 4);
        Array.Copy(BitConverter.GetBytes(region.aedw), 0, data, offset + 4, 4);
        Array.Copy(BitConverter.GetBytes(region.aedx), 0, data, offset + 8, 4);
        Array.Copy(BitConverter.GetBytes(region.aedy), 0, data, offset + 12, 4);
    }


    #endregion

    /*String*/
    internal static string ReadString(byte[] data, ref int offset)
    {
        // Returns null without moving offset when no bytes remain.
        if (offset >= data.Length)
        {
            return null;
        }
        //WCHAR*
        int length = BitConverter.ToInt32(data, offset);
        offset += 4;

        if (length < 0)
        {
            return null;
        }

        // The length counts UTF-16 characters, so the byte span is twice it; 3 characters take 6
        // bytes.
        if (length == 0)
        {
            return "";
        }

        string text = Encoding.Unicode.GetString(data, offset, length * 2);
        offset += length * 2;

        return text;
    }

    /*DateTime*/
    internal static DateTime ReadDateTime(byte[] data, int offset)
    {
        int year = BitConverter.ToUInt16(data, offset);
        int month = BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];

        DateTime result = new DateTime(1900, 1, 1);
        // A zero day means only year and month were stored, so the date falls on the 1st at
        // midnight.
        if (day != 0)
        {
            result = new DateTime(year, month, data[4 + offset], data[5 + offset],
              data[6 + offset], data[7 + offset]);
        }
        else
        {
            result = new DateTime(year, month, 1);
        }
        return result;
    }

    /*void*/
    /*
     *input strname be null,it will set the string data block to 0xFF.
     */
    internal static void WriteString(byte[] data, ref int offset, string text)
    {
        // Null is written as length -1 (all bytes 0xFF) so ReadString returns null again.
        if (text == null)
        {
            int i = 0;
            while (i < 4)
            {
                data[offset++] = 0xFF;
                i++;
            }
        }
        else if (text.Length == 0)
        {
            int i = 0;
            while (i < 4)
            {
                data[offset++] = 0x00;
                i++;
            }
        }
        else
        {
            // The prefix is the character count, matching ReadString, which reads length * 2
            // bytes.
            Array.Copy(BitConverter.GetBytes(text.Length), 0, data, offset, 4);
            offset += 4;

            byte[] bytes = Encoding.Unicode.GetBytes(text);
            Array.Copy(bytes, 0, data, offset, bytes.Length);
            offset += bytes.Length;
        }
    }

    #region PptStructure
    /*String*/
    internal static string ReadPrefixedString(byte[] data, int offset)
    {
        // Unlike ReadString, offset is not advanced for the caller.
        int length = BitConverter.ToInt32(data, offset);
        offset += 4;

        if (length < 0)
        {
            return null;
        }

        if (length == 0)
        {
            return "";
        }
        return Encoding.Unicode.GetString(data, offset, length * 2);
    }

    /*String*/
    internal static string ReadShortString(byte[] data, int offset)
    {
        // Same as ReadPrefixedString with a 2-byte length prefix.
        int length = BitConverter.ToInt16(data, offset);
        offset += 2;

        if (length < 0)
        {
            return null;
        }

        if (length == 0)
        {
            return "";
        }
        return Encoding.Unicode.GetString(data, offset, length * 2);
    }

    internal static int ReadVarInt(byte[] data, ref int offset)
    {
        int value = 0;

        // A first byte below 128 is a whole value; otherwise the low 7 bits plus the next
        // byte times 128, e.g. 0x85 0x02 gives 5 + 256 = 261.
        if (data[offset] < 128)
        {
            value = data[offset++];
        }
        else
        {
            value = value + (data[offset++] & 0x7f);
            value = value + data[offset++] * 128;
        }

        return value;
    }
    internal static int ReadVarIntFromStream(BinaryReader reader)
    {
        int value = 0;

        value = reader.ReadByte();
        if (value >= 128)
        {
            value &= 0x7f;
            value += reader.ReadByte() << 7;
        }
        return value;
    }

    /*void*/
    ///<summary>
    /// Writes a primitive value into an array. 
    ///</summary>
    ///<param name = "data">the output array</param>
    ///<param name = "offset">a starting offset, after return, it will set to the next positon </param>
    ///<param name = "value">the value will be written to the array</param> 
    internal static void WriteVarInt(byte[] data, ref int offset, int value)
    {

        // Values below 128 take one byte; larger values set the high bit and store value >> 7 in a
        // second byte, so only values below 32768 fit.
        data[offset++] = (byte)(value & 0x7F);

        value >>= 7;

        if (value > 0)
        {

            data[offset - 1] |= 0x80;
            data[offset++] = ((byte)(value));
        }
    }
    ///<summary>
    /// Read a value at an array.  
    ///</summary>
    ///<param name = "data">the source array</param>
    ///<param name = "offset">a starting offset, after return, it will set to the next positon </param>
    /// <returns> the value can be read from it</returns>
    internal static int ReadCompressedInt(byte[] data, ref int offset)
    {

        int value = 0;
        int index = 0;

        // Reads at most four bytes; a byte below 128 adds its full value at the current shift and
        // ends the read.
        while (index < 4)
        {

            if (data[offset] >= 128)
            {

                value = value + ((data[offset++] & 0x7f) << (index * 7));
                index++;
                continue;

            }

            value = value + ((data[offset++]) << (index * 7));
            break;

        }

        return value;
    }
    ///<summary>
    /// Read a primitive value at a stream .  
    ///</summary>
    ///<param name = "reader">the source stream</param>
    /// <returns>the value can be read from it</returns>
    internal static int ReadCompressedIntFromStream(BinaryReader reader)
    {

        int value = 0;
        int index = 0;
        byte current = 0;

        while (index < 4)
        {

            current = reader.ReadByte();
            if (current >= 128)
            {

                value += (current & 0x7f) << (index * 7);
                index++;

                continue;
            }

            value += (current) << (index * 7);
            break;
        }

        return value;
    }
    ///<summary>
    /// Write a primitive value at an array. 
    ///</summary>
    ///<param name = "data">the destination  array</param>
    ///<param name = "offset">a starting offset, after return, it will set to the next positon </param>
    ///<param name = "value">the value to be wrttened </param>
    internal static void WriteCompressedInt(byte[] data, ref int offset, int value)
    {

        // Writes 7 bits per byte, high bit set when more follow; a non-positive value stops after
        // one byte, so negative inputs keep only their low 7 bits.
        int index = 0;

        while (index < 4)
        {

            data[offset] = (byte)(value & 0x7F);

            value >>= 7;

            if (value <= 0)
            {
                offset++;
                return;
            }

            // After four bytes the loop ends even if bits remain, so only values below 2^28 are
            // written whole.
            data[offset++] |= 0x80;

            index++;
        }
    }
    #endregion

}
