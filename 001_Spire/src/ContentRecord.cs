/*
 * Reads and writes a record of type 4086 that carries a version, an integer level and a short
 * text. LoadFromResource takes a payload with a header in front of it from a blob in the current
 * record and passes it to the record factory. ParseHeader reads the fields from the same byte
 * offsets that WriteRecord writes them to, and GetSize gives the total size.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal partial class ContentRecord : BinaryRecord
{
    internal ContentRecord()
    {
        text = "";
        RecordType = 4086;
    }

    internal ContentRecord(object owner, int type, int options, int offset, byte[] data) : base(owner, type, options, offset, data)
    {
        text = "";
    }

    public static ContentRecord LoadFromResource(PresentationFile file, object owner)
    {
        try
        {
            Stream stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().Find(AnimationEffectCollection.b("", 19))).GetData());
            short type = EndianBinaryCodec.ReadInt16FromStream(stream);
            short options = EndianBinaryCodec.ReadInt16FromStream(stream);
            int length = EndianBinaryCodec.ReadInt32FromStream(stream);
            // The blob begins with an 8-byte header: a 16-bit type, 16-bit options and a 32-bit
            // payload length. A negative length, or one longer than the bytes left, is rejected
            // before any allocation.
            if (length < 0 || length > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
            byte[] data = new byte[length];
            stream.Read(data, 0, length);
            // The factory picks the class from the type, so any other record class makes this cast
            // throw. Like every failure here, that exception is rewrapped as
            // InvalidFormatException.
            ContentRecord record = (ContentRecord)RecordFactory.CreateRecord(owner, type, options, 0, length, data);
            stream.Close();
            return record;
        }
        catch (Exception ex)
        {
            throw new InvalidFormatException(AnimationEffectCollection.b("", 19), ex);
        }
    }

    protected override void ParseHeader(byte[] data, int offset, int length)
    {
        version = (uint)EndianBinaryCodec.ReadInt32At(data, offset + 4);
        level2 = EndianBinaryCodec.ReadInt32At(data, offset + 8);
        short textLength = EndianBinaryCodec.ReadInt16At(data, offset + 12);
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        // The text starts at byte 20, and textLength bytes are decoded, which matches the length
        // that WriteRecord stores at offset 12.
        char[] chars = encoding.GetChars(data, offset + 20, textLength);
        if (chars != null)
        {
            text = new string(chars);
        }
    }

    /// <summary>
    /// The layout is: 20 at 0, version at 4, level2 at 8, text length at 12, 1012 at 14, byte 3 and
    /// three zeros at 16, text from 20, then a 32-bit 8. For "abc" the size is 27, as GetSize
    /// reports.
    /// </summary>
    internal override int WriteRecord(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, 20);
        EndianBinaryCodec.WriteUInt32At(buffer, offset + 4, version);
        EndianBinaryCodec.WriteInt32At(buffer, offset + 8, level2);
        EndianBinaryCodec.WriteInt16At(buffer, offset + 12, (short)text.Length);
        EndianBinaryCodec.WriteInt16At(buffer, offset + 14, (short)1012);
        buffer[offset + 16] = 3;
        buffer[offset + 17] = 0;
        buffer[offset + 18] = 0;
        buffer[offset + 19] = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // Each char is cut to its low byte.
            buffer[offset + i + 20] = (byte)text[i];
        }
        EndianBinaryCodec.WriteInt32At(buffer, 20 + text.Length + offset, 8);
        return GetSize();
    }

    internal override int GetSize()
    {
        return 24 + text.Length;
    }

    internal override int GetRecordType()
    {
        return 4086;
    }

    internal int Level2
    {
        get { return level2; }
        set { level2 = value; }
    }

    internal string Text
    {
        get { return text; }
        // Null is stored as an empty string, so text.Length in GetSize and WriteRecord never
        // throws.
        set { text = value ?? ""; }
    }

    public uint Version
    {
        get { return version; }
    }
}
