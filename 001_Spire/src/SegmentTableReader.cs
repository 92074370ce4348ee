/*
 * Reads and writes a TrueType cmap table that carries one format 4 subtable. The constructor scans
 * the encoding records for a Windows record (platform 3, encoding 1 or 0) whose subtable is format
 * 4, then parses that subtable into segment arrays. ReadTableHeader builds the same arrays from a
 * glyph map instead, with one single-code segment per entry. LookupByName walks every code of
 * every segment, and WriteHeader writes a one-record table followed by the subtable, using the
 * same fields.
 */
using System;

using Spire.Presentation.Collections;

internal partial class SegmentTableReader : spr3975
{
    internal SegmentTableReader(FontDataReader reader)
    {
        int textId = 17;
        // tableStart is kept because each record offset counts from the start of the cmap table.
        int tableStart = (int)reader.__ne7f6c011776e8db7cd330b54().Position;
        int version = reader.__n19581e27de7ced00ff1ce50b();
        if (version == 0)
        {
            int tableCount = reader.__n19581e27de7ced00ff1ce50b();
            for (int index = 0; index < tableCount; index++)
            {
                // gra and grb are overwritten by every record read, so after a match they hold
                // that record's platform and encoding, which WriteHeader writes back.
                this.gra = reader.__n19581e27de7ced00ff1ce50b();
                this.grb = reader.__n19581e27de7ced00ff1ce50b();
                int offset = reader.__n4b227777d4dd1fc61c6f884f();
                // The first qualifying record whose subtable is format 4 wins, and later records
                // are not read.
                if (this.gra != 3 || (this.grb != 1 && this.grb != 0))
                    continue;
                int position = (int)reader.__ne7f6c011776e8db7cd330b54().Position;
                int subtableStart = tableStart + offset;
                reader.__ne7f6c011776e8db7cd330b54().Position = subtableStart;
                int format = reader.__n19581e27de7ced00ff1ce50b();
                if (format != 4)
                {
                    // Restoring the position lets the loop read the next encoding record after
                    // peeking at a subtable that is not format 4.
                    reader.__ne7f6c011776e8db7cd330b54().Position = position;
                    continue;
                }
                // Rewinds to the subtable start because ReadSubtable reads and checks the format
                // again.
                reader.__ne7f6c011776e8db7cd330b54().Position = subtableStart;
                this.ReadSubtable(reader);
                return;
            }
            // Reached when no record matches; a nonzero version throws with the same text id.
            throw new InvalidOperationException(TextLineFormatCollection.b("", textId));
        }
        else
        {
            throw new InvalidOperationException(TextLineFormatCollection.b("", textId));
        }
    }

    private void ReadSubtable(FontDataReader reader)
    {
        int textId = 15;
        int subtableStart = (int)reader.__ne7f6c011776e8db7cd330b54().Position;
        int format = reader.__n19581e27de7ced00ff1ce50b();
        if (format != 4)
            throw new InvalidOperationException(TextLineFormatCollection.b("", textId));
        int length = reader.__n19581e27de7ced00ff1ce50b();
        // Header fields follow format 4 order: language into grc, doubled segment count into grd,
        // then search range, entry selector and range shift.
        this.grc = reader.__n19581e27de7ced00ff1ce50b();
        this.grd = reader.__n19581e27de7ced00ff1ce50b();
        this.gre = reader.__n19581e27de7ced00ff1ce50b();
        this.grf = reader.__n19581e27de7ced00ff1ce50b();
        this.grg = reader.__n19581e27de7ced00ff1ce50b();
        // Format 4 stores the segment count doubled, so a grd of 8 means 4 segments.
        int segmentCount = this.grd / 2;
        // Arrays follow format 4 order: end codes into grh, one reserved pad value skipped, start
        // codes into gri, signed deltas into grj and range offsets into grk.
        this.grh = SegmentTableReader.ReadUnsignedValues(reader, segmentCount);
        reader.__n19581e27de7ced00ff1ce50b();
        this.gri = SegmentTableReader.ReadUnsignedValues(reader, segmentCount);
        this.grj = SegmentTableReader.ReadSignedValues(reader, segmentCount);
        this.grk = SegmentTableReader.ReadUnsignedValues(reader, segmentCount);
        int subtableEnd = subtableStart + length;
        int remaining = subtableEnd - (int)reader.__ne7f6c011776e8db7cd330b54().Position;
        // What remains up to the declared length is the glyph index array, at 2 bytes per entry.
        // For example, length 56 at offset 12 read up to 60 leaves 8 bytes, which is 4 entries.
        int glyphCount = remaining > 0 ? remaining / 2 : 0;
        // When the stream holds at least 4 bytes past the declared end, two more entries are read
        // beyond it.
        if (subtableEnd + 4 <= reader.__ne7f6c011776e8db7cd330b54().Length)
            glyphCount += 2;
        this.grl = SegmentTableReader.ReadUnsignedValues(reader, glyphCount);
    }

    internal spr5684 LookupByName(CharacterMap characterMap, string name)
    {
        spr5684 result = new spr5684();
        int segmentCount = this.grh.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = this.gri[segment]; code <= this.grh[segment]; code++)
            {
                int glyphIndex;
                // Code 65535 maps to glyph 0, as does any code in a segment whose range offset is
                // 65535.
                if (code == 65535)
                {
                    glyphIndex = 0;
                }
                else
                {
                    int rangeOffset = this.grk[segment];
                    if (rangeOffset == 0)
                    {
                        // With range offset 0, the glyph is the code plus the delta, masked to 16
                        // bits; code 65 with delta -29 gives 36. A result of 65535 becomes 0.
                        glyphIndex = code + this.grj[segment] & 65535;
                        if (glyphIndex == 65535)
                            glyphIndex = 0;
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyphIndex = 0;
                    }
                    else
                    {
                        int delta = code - this.gri[segment];
                        // Format 4 counts the offset from the range-offset entry itself, and the
                        // glyph array follows all segmentCount offsets, so this subtracts
                        // segmentCount - segment. For 4 segments, segment 1, offset 8 and a code 2
                        // past the start, the index is 4 + 2 - 4 + 1 = 3.
                        int arrayIndex = this.grk[segment] / 2 + delta - segmentCount + segment;
                        // An index outside the glyph array gives glyph 0 instead of throwing, and
                        // a nonzero glyph from the array still gets the segment delta added.
                        glyphIndex = (arrayIndex >= 0 && arrayIndex < this.grl.Length) ? this.grl[arrayIndex] : 0;
                        if (glyphIndex != 0)
                            glyphIndex = glyphIndex + this.grj[segment] & 65535;
                    }
                }
                spr9370 metrics = characterMap.asub(glyphIndex);
                long character = code;
                // When astz has fewer than 255 entries, codes above 61440 keep only their low 12
                // bits, so 61505 becomes 65; 65535 is left unchanged.
                if (characterMap.astz.Length < 255 && code > 61440 && code != 65535)
                    character &= 4095L;
                GlyphInfo glyph = new GlyphInfo((char)character, glyphIndex, metrics.aqnv, metrics.aqnw);
                result.sig(glyph);
                if (glyph.uat() == 0)
                    result.sih(glyph);
            }
        }
        return result;
    }

    internal void ReadTableHeader(GlyphMap glyphMap)
    {
        int textId = 7;
        // Throws unless the last map entry is code 65535 mapped to glyph 0, because format 4
        // requires a final segment ending at 65535.
        int last = glyphMap.aqnl() - 1;
        if (glyphMap.aqnt(last) != 65535)
            throw new InvalidOperationException(TextLineFormatCollection.b("", textId));
        if ((int)glyphMap.aqns(last) != 0)
            throw new InvalidOperationException(TextLineFormatCollection.b("", textId));
        int count = glyphMap.aqnl();
        this.grd = count << 1;
        // The search fields follow the format 4 formulas; for 5 entries, gre = 2 << 2 = 8, grf =
        // log2(4) = 2 and grg = 10 - 8 = 2.
        this.gre = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        this.grf = (int)(Math.Log((double)this.gre / 2.0) / Math.Log(2d));
        this.grg = (count << 1) - this.gre;
        this.grh = new int[count];
        this.gri = new int[count];
        this.grj = new int[count];
        this.grk = new int[count];
        // The range offsets stay 0 from array creation and the glyph array is empty, so each code
        // maps through its delta alone.
        this.grl = new int[0];
        for (int index = 0; index < glyphMap.aqnl(); index++)
        {
            int character = glyphMap.aqnt(index);
            int glyph = (int)glyphMap.aqns(index);
            this.grh[index] = character;
            this.gri[index] = character;
            // Each entry becomes a one-code segment whose delta is glyph minus code; code 65
            // mapped to glyph 36 stores -29.
            this.grj[index] = glyph - character;
        }
    }

    internal override void WriteHeader(FontDataWriter writer)
    {
        // Writes table version 0 and one record. The offset 12 is the 4-byte table header plus the
        // 8-byte record, so the subtable follows directly.
        writer.__n4e07408562bedb8b60ce05c1(0);
        writer.__n4e07408562bedb8b60ce05c1(1);
        writer.__n4e07408562bedb8b60ce05c1(this.gra);
        writer.__n4e07408562bedb8b60ce05c1(this.grb);
        writer.__n6b86b273ff34fce19d6b804e(12u);
        this.WriteSubtable(writer);
    }

    private void WriteSubtable(FontDataWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(4);
        // The length counts 16 bytes for the header fields and pad, then four 2-byte arrays of
        // segment count entries (grd << 2), then the glyph array. A grd of 10 with no glyphs gives
        // 56.
        int length = 16 + (this.grd << 2) + (this.grl.Length << 1);
        writer.__n4e07408562bedb8b60ce05c1(length);
        writer.__n4e07408562bedb8b60ce05c1(this.grc);
        writer.__n4e07408562bedb8b60ce05c1(this.grd);
        writer.__n4e07408562bedb8b60ce05c1(this.gre);
        writer.__n4e07408562bedb8b60ce05c1(this.grf);
        writer.__n4e07408562bedb8b60ce05c1(this.grg);
        SegmentTableReader.WriteValues(this.grh, writer);
        // This 0 is the reserved pad that sits between the end codes and the start codes.
        writer.__n4e07408562bedb8b60ce05c1(0);
        SegmentTableReader.WriteValues(this.gri, writer);
        SegmentTableReader.WriteValues(this.grj, writer);
        SegmentTableReader.WriteValues(this.grk, writer);
        SegmentTableReader.WriteValues(this.grl, writer);
    }

    private static int[] ReadUnsignedValues(FontDataReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.__n19581e27de7ced00ff1ce50b();
        }
        return values;
    }

    private static int[] ReadSignedValues(FontDataReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.__n6b86b273ff34fce19d6b804e();
        }
        return values;
    }

    private static void WriteValues(int[] values, FontDataWriter writer)
    {
        for (int index = 0; index < values.Length; index++)
        {
            int value = values[index];
            writer.__n4e07408562bedb8b60ce05c1(value);
        }
    }
}
