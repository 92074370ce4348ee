/*
 * Parses a summary-info record from a byte buffer in a fixed order: a 28-byte version header, then
 * length-prefixed ASCII name and label, then a 32-bit signature, and only when that signature
 * matches, length-prefixed UTF-16 caption, comment and note. The stream constructor buffers the
 * whole stream and hands it to the inherited ReadFrom, while the parameterless constructor builds
 * an empty record with a fresh header. Save writes the header, three ASCII strings and sixteen
 * zero bytes. The nested VersionInfo reads and writes the header.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SummaryInfoRecord : RecordReader
{
    #region Items
    /// <summary>
    /// ReadFields stops after the ASCII fields unless the signature read from the buffer equals
    /// this value; new records also start with it.
    /// </summary>
    private const uint DefaultSignature = 0x71B239F4;

    /// <summary>
    /// Byte length of the last parsed buffer; while it is zero, GetRecordSize reports 93.
    /// </summary>
    int TotalLength;
    VersionInfo Header;

    string Name;
    string Title;
    string Label;
    uint Signature;
    string Caption;
    string Comment;
    string Note;
    #endregion

    #region Constructors
    internal SummaryInfoRecord(InputStream stream)
    {
        Name = string.Empty;
        Title = string.Empty;
        Label = string.Empty;
        Signature = DefaultSignature;
        Caption = string.Empty;
        Comment = string.Empty;
        Note = string.Empty;

        // The stream is read into one array sized by its Length, and parsing starts at offset 0.
        Byte[] bytes = new Byte[stream.Length];
        stream.Read(bytes, 0, bytes.Length);

        ReadFrom(bytes, 0);
    }
    internal SummaryInfoRecord()
    {
        Name = string.Empty;
        Title = string.Empty;
        Label = string.Empty;
        Signature = DefaultSignature;
        Caption = string.Empty;
        Comment = string.Empty;
        Note = string.Empty;
        const int ID = 0x0E;
        Header = new VersionInfo();
        // Replaces the empty Name set above with the string that RecordTableEnumerator returns for
        // ID 0x0E.
        Name = RecordTableEnumerator.GetString("", ID);
    }
    #endregion

    #region Properties
    internal string GetName()
    {
        return Name;
    }
    internal string GetLabel()
    {
        return Label;
    }
    #endregion

    #region IRecord Members
    internal override int GetRecordSize()
    {
        // Zero means nothing was parsed, so the fixed 93 is cached and returned.
        if (TotalLength == 0)
        {
            TotalLength = 93;
        }
        return TotalLength;
    }
    internal override void ReadFields(byte[] bytes, int position)
    {
        // TotalLength is the whole buffer length, even when parsing starts at a nonzero position.
        TotalLength = bytes.Length;
        int offset = 0;
        uint marker;
        ASCIIEncoding encoding = new ASCIIEncoding();
        UnicodeEncoding uEncoding = new UnicodeEncoding();

        Header = new VersionInfo();
        Header.ReadFrom(bytes, position);

        // VersionInfo.ReadFrom takes position by value, so it is advanced here by the header's
        // fixed 28 bytes.
        position += Header.GetRecordSize();

        // Each string is preceded by a 32-bit byte count; zero or a negative count keeps the
        // default, and CheckLength throws if the bytes would run past the end.
        offset = GetInt(bytes, ref position);
        if (offset > 0)
        {
            CheckLength(bytes, position, offset);
            Name = encoding.GetString(GetData(bytes, offset, ref position));
        }

        // The marker is read whether or not a name was present, but is checked only when the name
        // length was positive; 0xFFFFFFFF or 0xFFFFFFFE makes the next 4 bytes replace Name, and
        // other values above 400 throw.
        marker = GetUInt(bytes, ref position);
        if (offset > 0)
        {
            switch (marker)
            {
                case 0xFFFFFFFF:
                case 0xFFFFFFFE:
                    Name = encoding.GetString(GetData(bytes, 4, ref position));
                    break;
                default:
                    if (marker > 400)
                    {
                        throw new InvalidDataException(RecordTableEnumerator.GetString("", 0x11));
                    }
                    break;
            }
        }

        offset = GetInt(bytes, ref position);
        // A length outside 1 to 40 leaves Label empty and does not move position past those bytes.
        if (offset > 0 && offset <= 40)
        {
            CheckLength(bytes, position, offset);
            Label = encoding.GetString(GetData(bytes, offset, ref position));
        }

        Signature = GetUInt(bytes, ref position);
        // Any other signature ends parsing, leaving Caption, Comment and Note empty.
        if (Signature != DefaultSignature)
        {
            return;
        }

        offset = GetInt(bytes, ref position);
        if (offset > 0)
        {
            CheckLength(bytes, position, offset);
            // These strings are UTF-16 little-endian, so a 10-byte count yields 5 characters.
            Caption = uEncoding.GetString(GetData(bytes, offset, ref position));
        }

        marker = GetUInt(bytes, ref position);
        // This marker is checked regardless of the caption length; 0 means no comment follows.
        switch (marker)
        {
            case 0:
                break;
            case 0xFFFFFFFF:
            case 0xFFFFFFFE:
                Comment = uEncoding.GetString(GetData(bytes, 4, ref position));
                break;
            default:
                if (marker > 400)
                {
                    throw new InvalidDataException(RecordTableEnumerator.GetString("", 0x11));
                }
                break;
        }

        offset = GetInt(bytes, ref position);
        if (offset > 0 && offset <= 40)
        {
            CheckLength(bytes, position, offset);
            Note = uEncoding.GetString(GetData(bytes, offset, ref position));
        }
    }
    private static void CheckLength(byte[] bytes, int position, int length)
    {
        // Comparing length with bytes.Length - position avoids int overflow; with 100 bytes,
        // position 96 and length 8 it throws, since only 4 remain.
        if (position < 0 || position > bytes.Length || length > bytes.Length - position)
        {
            throw new InvalidDataException(RecordTableEnumerator.GetString("", 0x11));
        }
    }
    internal void Save(OutputStream writer)
    {
        // After the header and the three strings, four 4-byte zero blocks add 16 bytes.
        const int PaddingSize = 4;
        Header.Save(writer);
        WriteString(writer, Name);
        WriteString(writer, Title);
        WriteString(writer, Label);
        WritePadding(writer, PaddingSize);
        WritePadding(writer, PaddingSize);
        WritePadding(writer, PaddingSize);
        WritePadding(writer, PaddingSize);
    }
    private void WritePadding(OutputStream writer, int count)
    {
        byte[] bytes = new byte[count];
        writer.Write(bytes, 0, count);
    }
    private void WriteString(OutputStream writer, string str)
    {
        // SaveData fills the 4-byte prefix with the encoded byte count; an empty string writes
        // only the prefix.
        byte[] bytes = new byte[4];
        ASCIIEncoding encoding = new ASCIIEncoding();
        int length = 0;
        // ASCIIEncoding turns each non-ASCII character into '?', so the byte count equals the
        // character count.
        byte[] data = encoding.GetBytes(str);
        SaveData(bytes, ref length, data.Length);
        writer.Write(bytes, 0, bytes.Length);
        if (data.Length > 0)
        {
            writer.Write(data, 0, data.Length);
        }
    }

    /// <summary>
    /// Fixed 28-byte header: two 32-bit integers followed by a 20-byte class identifier.
    /// </summary>
    private class VersionInfo : RecordReader
    {
        #region Items
        int VersionOne;
        int VersionTwo;
        byte[] ClassId;
        #endregion

        #region Constructors
        internal VersionInfo()
        {
            // These defaults equal the constants that Save(byte[], int) writes; ClassId starts as
            // 20 zero bytes.
            VersionOne = -131071;
            VersionTwo = 0x0A03;
            ClassId = new byte[20];
        }
        #endregion

        #region IRecord Members
        internal override int GetRecordSize()
        {
            // 0x1C is 28, which is 4 + 4 + 20.
            return 0x1C;
        }
        internal override void ReadFrom(byte[] bytes, int position)
        {
            VersionOne = GetInt(bytes, ref position);
            VersionTwo = GetInt(bytes, ref position);
            ClassId = GetData(bytes, 20, ref position);
        }
        internal override int Save(byte[] bytes, int position)
        {
            // Writes fixed constants instead of the fields, and overwrites ClassId before writing
            // it; returns the position just after the 28 bytes.
            SaveData(bytes, ref position, -131071);
            SaveData(bytes, ref position, 0x0A03);
            ClassId = new byte[]{ 0xff,0xff,0xff,0xff,0x65,0xca,0x01,0xb8,0xfc,0xa1,0xd0,0x11,
                                 0x85,0xad,0x44,0x45,0x53,0x54,0x00,0x00};
            SaveData(bytes, ref position, ClassId);
            return position;
        }
        internal void Save(OutputStream writer)
        {
            // BitConverter follows the machine's byte order, unlike the byte[] overload, which
            // goes through SaveData.
            byte[] bytes = System.BitConverter.GetBytes(VersionOne);
            writer.Write(bytes, 0, 4);
            bytes = System.BitConverter.GetBytes(VersionTwo);
            writer.Write(bytes, 0, 4);

            // A null ClassId is written as 20 zero bytes, keeping the header at 28 bytes.
            if (ClassId != null)
                writer.Write(ClassId, 0, 20);
            else
                writer.Write(new byte[20], 0, 20);
        }
        #endregion
    }
    #endregion
}
