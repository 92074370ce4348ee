/*
 * Holds a font file header made of an unsigned 32-bit version followed by sixteen 16-bit fields.
 * The header is read from a FontDataReader and written back through a FontDataWriter. The
 * constructor accepts only version 0x00010000 and fills the fields in declaration order. WriteTo
 * emits them in that same order, so the read and write sequences must stay aligned field by field.
 * ToBytes wraps WriteTo to produce the header in a new MemoryStream.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal class FontFileHeader
{
    internal uint Version;
    internal short Value1;
    internal short Value2;
    internal short Value3;
    internal ushort Value4;
    internal short Value5;
    internal short Value6;
    internal short Value7;
    internal short Value8;
    internal short Value9;
    internal short Value10;
    internal short Value11;
    internal short Value12;
    internal short Value13;
    internal short Value14;
    internal short Value15;
    internal ushort Value16;

    internal FontFileHeader(FontDataReader reader)
    {
        int messageIndex = 0;
        Version = reader.ᜆ();
        // Any other version throws before the remaining fields are read, so a rejected header has
        // made only the single version read.
        if (Version != 0x00010000)
            throw new NotSupportedException(TextLineFormatCollection.b("", messageIndex));
        Value1 = reader.ᜅ();
        Value2 = reader.ᜅ();
        Value3 = reader.ᜅ();
        // Value4 and Value16 are the only unsigned fields; they are read with ᜈ() and written with
        // ᜁ() rather than the signed pair.
        Value4 = reader.ᜈ();
        Value5 = reader.ᜅ();
        Value6 = reader.ᜅ();
        Value7 = reader.ᜅ();
        Value8 = reader.ᜅ();
        Value9 = reader.ᜅ();
        Value10 = reader.ᜅ();
        Value11 = reader.ᜅ();
        Value12 = reader.ᜅ();
        Value13 = reader.ᜅ();
        Value14 = reader.ᜅ();
        Value15 = reader.ᜅ();
        Value16 = reader.ᜈ();
    }

    internal void WriteTo(FontDataWriter writer)
    {
        // The version is written without a check, so a Version changed after construction is
        // written as is.
        writer.ᜀ(Version);
        writer.ᜃ(Value1);
        writer.ᜃ(Value2);
        writer.ᜃ(Value3);
        writer.ᜁ(Value4);
        writer.ᜃ(Value5);
        writer.ᜃ(Value6);
        writer.ᜃ(Value7);
        writer.ᜃ(Value8);
        writer.ᜃ(Value9);
        writer.ᜃ(Value10);
        writer.ᜃ(Value11);
        writer.ᜃ(Value12);
        writer.ᜃ(Value13);
        writer.ᜃ(Value14);
        writer.ᜃ(Value15);
        writer.ᜁ(Value16);

    }

    internal MemoryStream ToBytes()
    {
        MemoryStream stream;
        stream = new MemoryStream();
        FontDataWriter writer;
        writer = new FontDataWriter(stream);
        WriteTo(writer);
        // ᜁ() is called only after every field has been written; the caller receives and owns the
        // returned stream.
        writer.ᜁ();
        return stream;
    }
}
