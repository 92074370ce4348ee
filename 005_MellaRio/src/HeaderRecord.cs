/*
 * Holds a fixed-layout record that is read field by field from a ByteReader and written back in
 * the same order to a ByteWriter. The constructor rejects any record whose leading Signature is
 * not 65536, then fills the sixteen remaining fields. WriteFields emits all seventeen fields in
 * matching order, and ToStream wraps WriteFields to put the record into a new MemoryStream.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class HeaderRecord
{
    internal uint Signature;
    internal short Slot02;
    internal short Slot03;
    internal short Slot04;
    internal ushort Slot05;
    internal short Slot06;
    internal short Slot07;
    internal short Slot08;
    internal short Slot09;
    internal short Slot10;
    internal short Slot11;
    internal short Slot12;
    internal short Slot13;
    internal short Slot14;
    internal short Slot15;
    internal short Slot16;
    internal ushort Slot17;

    internal HeaderRecord(ByteReader reader)
    {
        this.Signature = reader.aknv();
        // Only this single signature value is accepted, and the exception's message text comes
        // from RecordTableEnumerator.b.
        if (this.Signature != 65536u)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("šôØ\udc4fÄľ\udccay\udcc0Ž\udd74âÀŠàÄõ", 14));
        }
        // The field order here defines the layout: Slot05 and Slot17 are read with aknx and every
        // other slot with aknw, and WriteFields must keep this exact sequence.
        this.Slot02 = reader.aknw();
        this.Slot03 = reader.aknw();
        this.Slot04 = reader.aknw();
        this.Slot05 = reader.aknx();
        this.Slot06 = reader.aknw();
        this.Slot07 = reader.aknw();
        this.Slot08 = reader.aknw();
        this.Slot09 = reader.aknw();
        this.Slot10 = reader.aknw();
        this.Slot11 = reader.aknw();
        this.Slot12 = reader.aknw();
        this.Slot13 = reader.aknw();
        this.Slot14 = reader.aknw();
        this.Slot15 = reader.aknw();
        this.Slot16 = reader.aknw();
        this.Slot17 = reader.aknx();
    }

    internal void WriteFields(ByteWriter writer)
    {
        writer.aknr(this.Signature);
        // The int casts route each short field to the aknr overload that takes an int, while
        // Signature, Slot05 and Slot17 go to the overloads that match their own types.
        writer.aknr((int)this.Slot02);
        writer.aknr((int)this.Slot03);
        writer.aknr((int)this.Slot04);
        writer.aknr(this.Slot05);
        writer.aknr((int)this.Slot06);
        writer.aknr((int)this.Slot07);
        writer.aknr((int)this.Slot08);
        writer.aknr((int)this.Slot09);
        writer.aknr((int)this.Slot10);
        writer.aknr((int)this.Slot11);
        writer.aknr((int)this.Slot12);
        writer.aknr((int)this.Slot13);
        writer.aknr((int)this.Slot14);
        writer.aknr((int)this.Slot15);
        writer.aknr((int)this.Slot16);
        writer.aknr(this.Slot17);
    }

    internal MemoryStream ToStream()
    {
        MemoryStream result;
        ByteWriter writer;
        this.WriteFields(writer = new ByteWriter(result = new MemoryStream()));
        // The parameterless aknr call runs after all the fields are written and before the stream
        // is returned.
        writer.aknr();
        return result;
    }
}
