/*
 * Reads and writes a fixed block of a 32-bit version followed by sixteen 16-bit parameters,
 * through ExcelBinaryReader and ExcelBinaryWriter. The constructor rejects any version other than
 * 65536 with NotSupportedException before reading any parameter. WriteTo emits the fields in the
 * same order the constructor read them, and ToStream runs WriteTo into a new MemoryStream that it
 * hands to the caller.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;

internal class PropertyBlock
{
    internal uint Version;
    internal short Parameter01;
    internal short Parameter02;
    internal short Parameter03;
    internal ushort Parameter04;
    internal short Parameter05;
    internal short Parameter06;
    internal short Parameter07;
    internal short Parameter08;
    internal short Parameter09;
    internal short Parameter10;
    internal short Parameter11;
    internal short Parameter12;
    internal short Parameter13;
    internal short Parameter14;
    internal short Parameter15;
    internal ushort Parameter16;

    internal PropertyBlock(ExcelBinaryReader reader)
    {
        Version = reader.ahtl();
        // 65536 is 0x00010000, the only version accepted; any other value throws before a single
        // parameter is read.
        if (Version != 65536u)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 14));
        }
        Parameter01 = reader.ahtm();
        Parameter02 = reader.ahtm();
        Parameter03 = reader.ahtm();
        Parameter04 = reader.ahtn();
        Parameter05 = reader.ahtm();
        Parameter06 = reader.ahtm();
        Parameter07 = reader.ahtm();
        Parameter08 = reader.ahtm();
        Parameter09 = reader.ahtm();
        Parameter10 = reader.ahtm();
        Parameter11 = reader.ahtm();
        Parameter12 = reader.ahtm();
        Parameter13 = reader.ahtm();
        Parameter14 = reader.ahtm();
        Parameter15 = reader.ahtm();
        Parameter16 = reader.ahtn();
    }

    /// <summary>
    /// The write order must stay identical to the constructor's read order, because the fields are
    /// located purely by position. Parameter04 and Parameter16 are the two unsigned fields and are
    /// the only parameters passed without a cast.
    /// </summary>
    internal void WriteTo(ExcelBinaryWriter writer)
    {
        writer.ahtg(Version);
        writer.ahtg((int)Parameter01);
        writer.ahtg((int)Parameter02);
        writer.ahtg((int)Parameter03);
        writer.ahtg(Parameter04);
        writer.ahtg((int)Parameter05);
        writer.ahtg((int)Parameter06);
        writer.ahtg((int)Parameter07);
        writer.ahtg((int)Parameter08);
        writer.ahtg((int)Parameter09);
        writer.ahtg((int)Parameter10);
        writer.ahtg((int)Parameter11);
        writer.ahtg((int)Parameter12);
        writer.ahtg((int)Parameter13);
        writer.ahtg((int)Parameter14);
        writer.ahtg((int)Parameter15);
        writer.ahtg(Parameter16);
    }

    internal MemoryStream ToStream()
    {
        MemoryStream stream = new MemoryStream();
        ExcelBinaryWriter writer = new ExcelBinaryWriter(stream);
        WriteTo(writer);
        writer.ahth();
        return stream;
    }
}
