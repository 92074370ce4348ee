/*
 * Serializes a counter's entries into one fixed-layout little-endian record of type 0x879: a
 * 26-byte header followed by one 8-byte block per entry. BuildPacket sizes the buffer from
 * counter.acps(), writes the header fields and entries in one pass, then writes the bounds it
 * gathered during that pass back into the header. WriteEntry writes each entry block.
 */
using System;

internal class TablePacketBuilder : RecordBase2
{
    internal TablePacketBuilder()
    {
        this.RecordType((short)0x879);
    }

    internal void BuildPacket(Counter counter, int id, int options)
    {
        var count = counter.acps();
        // The header is 26 bytes, so three entries give 26 + 3*8 = 50 bytes.
        this.DataSize((short)(0x1a + (count * 8)));
        this.RecordData = new byte[(int)this.DataSize()];
        this.RecordData[0] = 0x79;
        this.RecordData[1] = 0x08;
        this.RecordData[2] = 1;
        var startIndex = 12;
        byte[] sourceArray = BitConverter.GetBytes((short)id);
        Array.Copy(sourceArray, 0, this.RecordData, startIndex, sourceArray.Length);
        startIndex += sourceArray.Length;
        // The options move up one bit and the low bit carries counter.acpi; for example, options 3
        // with acpi true gives 7.
        var flags = options << 1;
        if (counter.acpi)
        {
            flags |= 1;
        }
        else
        {
            flags |= 0;
        }

        sourceArray = BitConverter.GetBytes((short)flags);
        Array.Copy(sourceArray, 0, this.RecordData, startIndex, sourceArray.Length);
        // The index jumps from 14 to 24, past the flags and bytes 16 to 23, which the final copy
        // fills, so the count lands at bytes 24 to 25 and entries start at 26.
        startIndex += 10;
        sourceArray = BitConverter.GetBytes((ushort)count);
        Array.Copy(sourceArray, 0, this.RecordData, startIndex, sourceArray.Length);
        startIndex += sourceArray.Length;

        // With zero entries these starting values are written as the bounds, and minThird starts
        // at 0xff, so only pje values below 255 replace it.
        var minFirst = 0xffff;
        var minThird = 0xff;
        var maxSecond = 0;
        var maxFourth = 0;
        var buffer = this.RecordData;
        for (var index = 0; index < count; index++)
        {
            var entry = (ArrowTheme)counter.acph[index];
            if (entry.pjc < minFirst)
            {
                minFirst = entry.pjc;
            }
            if (entry.pje < minThird)
            {
                minThird = entry.pje;
            }
            if (entry.pjd > maxSecond)
            {
                maxSecond = entry.pjd;
            }
            if (entry.pjf > maxFourth)
            {
                maxFourth = entry.pjf;
            }
            startIndex += WriteEntry(buffer, startIndex, entry);
        }

        sourceArray = BitConverter.GetBytes((ushort)minFirst);
        Array.Copy(sourceArray, 0, this.RecordData, 4, sourceArray.Length);
        sourceArray = BitConverter.GetBytes((ushort)maxSecond);
        Array.Copy(sourceArray, 0, this.RecordData, 6, sourceArray.Length);
        sourceArray = BitConverter.GetBytes((ushort)minThird);
        Array.Copy(sourceArray, 0, this.RecordData, 8, sourceArray.Length);
        sourceArray = BitConverter.GetBytes((ushort)maxFourth);
        Array.Copy(sourceArray, 0, this.RecordData, 10, sourceArray.Length);
        // Duplicates the four bounds, bytes 4 to 11, into bytes 16 to 23.
        Array.Copy(this.RecordData, 4, this.RecordData, 0x10, 8);
    }

    /// <summary>
    /// Writes pjc, pjd, pje and pjf as ushorts at offsets 0, 2, 4 and 6, and returns the 8 bytes
    /// this uses.
    /// </summary>
    internal static int WriteEntry(byte[] buffer, int offset, ArrowTheme entry)
    {
        var array = BitConverter.GetBytes((ushort)entry.pjc);
        Array.Copy(array, 0, buffer, offset, array.Length);
        array = BitConverter.GetBytes((ushort)entry.pjd);
        Array.Copy(array, 0, buffer, offset + 2, array.Length);
        array = BitConverter.GetBytes((ushort)entry.pje);
        Array.Copy(array, 0, buffer, offset + 4, array.Length);
        array = BitConverter.GetBytes((ushort)entry.pjf);
        Array.Copy(array, 0, buffer, offset + 6, array.Length);
        return 8;
    }
}
