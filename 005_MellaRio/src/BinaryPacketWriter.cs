/*
 * Serializes a property bag into a binary record whose layout depends on which properties are
 * present. The constructor calls CalculateSize, which runs the same presence checks as
 * WriteRecordData to total the byte length and set one group bit per present group in formatFlags.
 * It then allocates the eok buffer through eoo and eon and calls WriteRecordData to fill it. While
 * it writes, WriteRecordData adds a further formatFlags bit for each absent sub-property, so both
 * flag words go into the first six bytes only after every group is written. The two methods must
 * keep the same group order, guards and sizes, or writes land outside the buffer or at the wrong
 * offsets.
 */
using System;
using MellaRio;

/// <summary>
/// Builds its record in the eok buffer inherited from PacketBase, and the record is complete once
/// the constructor returns.
/// </summary>
class BinaryPacketWriter : PacketBase
{
    /// <summary>
    /// Source of every value written; when it is null the constructor leaves eok unallocated.
    /// </summary>
    private PropertyBag2 properties;
    /// <summary>
    /// Written to offsets 0 to 3 once all groups are done; its high bits mark which groups are
    /// present and its other bits mark absent sub-properties inside them.
    /// </summary>
    private uint formatFlags;
    /// <summary>
    /// Starts from a preset value, gains bit 1 for a non-empty group 24 string and bit 4 from the
    /// border flag, and is written to offsets 4 and 5.
    /// </summary>
    private ushort extraFlags = 32774;

    internal BinaryPacketWriter(PropertyBag2 properties)
    {
        this.eos((short)244);
        this.properties = properties;
        // With null properties no size is set and eok stays unallocated.
        if (properties != null)
        {
            this.CalculateSize();
        }
    }

    private void CalculateSize()
    {
        // These six bytes are the formatFlags and extraFlags header that WriteRecordData writes
        // last.
        int i = 6;
        // Each block below adds exactly what the matching block in WriteRecordData advances past.
        // For example, groups 38 and 32 alone give 6 + 8 + 4 = 18 bytes and formatFlags
        // 0x28000000.
        if (this.properties.amik((ColorRole)24))
        {
            string text = this.properties.amjs();
            if (text != null && text.Length > 0)
            {
                this.extraFlags |= 1;
                // Four bytes of overhead plus the encoded string length; the writer reserves two
                // of them at offsets 6 and 7 for a length value.
                i += 4 + WorkbookHelper.GetStringByteLength(text);
            }
            else
            {
                // An empty or null string takes two bytes, a zero and the amjq value.
                i += 2;
            }
            this.formatFlags |= 33554432u;
        }
        if (this.properties.amik((ColorRole)11))
        {
            this.formatFlags |= 67108864u;
            i += 118;
        }
        if (this.properties.amik((ColorRole)38))
        {
            this.formatFlags |= 134217728u;
            i += 8;
        }
        if (this.properties.amik((ColorRole)1))
        {
            this.formatFlags |= 268435456u;
            i += 8;
        }
        if (this.properties.amik((ColorRole)32))
        {
            this.formatFlags |= 536870912u;
            i += 4;
        }
        if (this.properties.amjf())
        {
            this.formatFlags |= 1073741824u;
            i += 2;
        }
        // The total is stored through eoo and read back through eon to size eok, and only then is
        // the buffer filled.
        this.eoo((short)i);
        this.eok = new byte[(int)this.eon()];
        this.WriteRecordData();
    }

    /// <summary>
    /// Fills eok group by group in the fixed order 24, 11, 38, 1, 32, then the amjf block,
    /// advancing num by each group's size so the offsets match those counted in CalculateSize. It
    /// needs eok already allocated.
    /// </summary>
    private void WriteRecordData()
    {
        int num = 6;
        if (this.properties.amik((ColorRole)24))
        {
            string text = this.properties.amjs();
            if (text != null && text.Length > 0)
            {
                // Skips the two-byte length slot at offsets 6 and 7, which is filled after the
                // string is written.
                num += 2;
                int num5 = StringCodec.WritePrefixedString(this.eok, ref num, text);
                // The slot gets the count returned by WritePrefixedString plus two, so a return of
                // 10 stores 12.
                Array.Copy(BitConverter.GetBytes((short)(num5 + 2)), 0, this.eok, 6, 2);
            }
            else
            {
                this.eok[num++] = 0;
                this.eok[num++] = (byte)this.properties.amjq();
            }
        }
        // A fixed 118-byte block. A field absent from amjk leaves its own bytes at zero and
        // instead sets a default further on: a 1 at num+92, num+96 or num+100, or bit 2 or 128 at
        // num+88.
        if (this.properties.amik((ColorRole)11))
        {
            // Clears the 64-byte name area before the optional string is written into it.
            for (int num6 = 0; num6 < 64; num6++)
            {
                this.eok[num + num6] = 0;
            }
            if (this.properties.amik((ColorRole)13))
            {
                // Writes the string from num+1 and stores the count that WriteMarkedString returns
                // in the first byte of the block.
                int num7 = StringCodec.WriteMarkedString(this.eok, num + 1, this.properties.amjk().viy());
                this.eok[num] = (byte)num7;
            }
            if (this.properties.amik((ColorRole)12))
            {
                // Stores vjn() times 20, so 11 becomes 220; -1 is written when the value is
                // absent.
                Array.Copy(BitConverter.GetBytes(this.properties.amjk().vjn() * 20), 0, this.eok, num + 64, 4);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes(-1), 0, this.eok, num + 64, 4);
            }
            if (this.properties.amik((ColorRole)18))
            {
                if (this.properties.amjk().vix())
                {
                    this.eok[num + 68] |= 2;
                }
            }
            else
            {
                this.eok[num + 88] |= 2;
            }
            if (this.properties.amik((ColorRole)17))
            {
                Array.Copy(BitConverter.GetBytes((ushort)this.properties.amjk().vji()), 0, this.eok, num + 72, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes(1), 0, this.eok, num + 100, 4);
            }
            if (this.properties.amik((ColorRole)20))
            {
                if (this.properties.amjk().vjd())
                {
                    this.eok[num + 68] |= 128;
                }
            }
            else
            {
                this.eok[num + 88] |= 128;
            }
            if (this.properties.amik((ColorRole)23))
            {
                short num8 = 1;
                if (this.properties.amjk().vjh())
                {
                    num8 = 2;
                }
                Array.Copy(BitConverter.GetBytes(num8), 0, this.eok, num + 74, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes(1), 0, this.eok, num + 92, 4);
            }
            if (this.properties.amik((ColorRole)19))
            {
                byte underline = 0;
                // Maps kinds 1 to 4 onto codes 1, 2, 33 and 34; any other kind leaves 0.
                switch (this.properties.amjk().vjj())
                {
                    case (ValueKind2)1:
                        underline = 1;
                        break;
                    case (ValueKind2)2:
                        underline = 2;
                        break;
                    case (ValueKind2)3:
                        underline = 33;
                        break;
                    case (ValueKind2)4:
                        underline = 34;
                        break;
                }
                this.eok[num + 76] = underline;
            }
            else
            {
                Array.Copy(BitConverter.GetBytes(1), 0, this.eok, num + 96, 4);
            }
            // Stays -1 when role 16 is absent; otherwise the value comes from amik, called with
            // 32767.
            int fontColor = -1;
            if (this.properties.amik((ColorRole)16))
            {
                fontColor = this.properties.amik(this.properties.amjk().vie, 32767);
            }
            Array.Copy(BitConverter.GetBytes(fontColor), 0, this.eok, num + 80, 4);
            // This 1 at num+116 is written whichever fields are present.
            Array.Copy(BitConverter.GetBytes((short)1), 0, this.eok, num + 116, 2);
            num += 118;
        }
        if (this.properties.amik((ColorRole)38))
        {
            if (this.properties.amik((ColorRole)25))
            {
                // The amjo code fills the low bits of byte num, and the amjn code is shifted to
                // bit 4 and up, next to bit 8 from amjp.
                this.eok[num] |= (byte)BitPacking.wau(this.properties.amjo(), false);
            }
            else
            {
                this.formatFlags |= 1u;
            }
            if (this.properties.amik((ColorRole)26))
            {
                this.eok[num] |= (byte)(BitPacking.wau(this.properties.amjn(), true) << 4);
            }
            else
            {
                this.formatFlags |= 2u;
            }
            if (this.properties.amik((ColorRole)29))
            {
                if (this.properties.amjp())
                {
                    this.eok[num] |= 8;
                }
            }
            else
            {
                this.formatFlags |= 4u;
            }
            if (this.properties.amik((ColorRole)28))
            {
                this.eok[num + 1] = (byte)this.properties.amjl();
            }
            else
            {
                this.formatFlags |= 8u;
            }
            // Bits 16 and 128 are set whatever the properties hold.
            this.formatFlags |= 16u;
            if (this.properties.amik((ColorRole)27))
            {
                // Values above 15 go whole into num+4; smaller ones go into the low bits of num+2
                // with 255 at num+4. So 3 gives num+2 |= 3 and num+4 = 255, while 20 gives num+4 =
                // 20.
                if (this.properties.amji() > 15)
                {
                    this.eok[num + 4] = (byte)this.properties.amji();
                }
                else
                {
                    this.eok[num + 2] |= (byte)this.properties.amji();
                    this.eok[num + 4] = byte.MaxValue;
                }
            }
            else
            {
                this.formatFlags |= 32u;
            }
            if (this.properties.amik((ColorRole)30))
            {
                if (this.properties.amjv())
                {
                    this.eok[num + 2] |= 16;
                }
            }
            else
            {
                this.formatFlags |= 64u;
            }
            this.formatFlags |= 128u;
            if (this.properties.amik((ColorRole)31))
            {
                byte b2 = 0;
                switch (this.properties.amjw())
                {
                    case (Orientation)1:
                        b2 = 1;
                        break;
                    case (Orientation)2:
                        b2 = 2;
                        break;
                }
                // The orientation code 0, 1 or 2 goes into the top two bits of num+2, next to the
                // amji bits and bit 16.
                this.eok[num + 2] |= (byte)(b2 << 6);
            }
            else
            {
                this.formatFlags |= 2147483648u;
            }
            num += 8;
        }
        // Packs the borders into eight bytes. num4 holds four 4-bit line styles for edges 1, 2, 4
        // and 8 at shifts 0, 4, 8 and 12. num2 holds the colors of edges 1 and 2 at bits 0 and 7,
        // and num3 holds those of edges 4 and 8 at bits 0 and 7.
        if (this.properties.amik((ColorRole)1))
        {
            if (this.properties.amip().yrp)
            {
                // The yrp flag is carried in extraFlags bit 4 rather than in the border bytes.
                this.extraFlags |= 4;
            }
            ushort num4 = 0;
            ushort num2 = 0;
            uint num3 = 0u;
            int num10;
            if (this.properties.amik((ColorRole)2))
            {
                num4 |= (ushort)this.properties.amip().yrw((BorderEdge)1).ayeb();
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)1).aydw, 64);
                num2 |= (ushort)num10;
            }
            else
            {
                this.formatFlags |= 1024u;
            }
            if (this.properties.amik((ColorRole)3))
            {
                num4 |= (ushort)((int)this.properties.amip().yrw((BorderEdge)2).ayeb() << 4);
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)2).aydw, 64);
                num2 |= (ushort)(num10 << 7);
            }
            else
            {
                this.formatFlags |= 2048u;
            }
            if (this.properties.amik((ColorRole)4))
            {
                num4 |= (ushort)((int)this.properties.amip().yrw((BorderEdge)4).ayeb() << 8);
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)4).aydw, 64);
                num3 |= (uint)num10;
            }
            else
            {
                this.formatFlags |= 4096u;
            }
            if (this.properties.amik((ColorRole)5))
            {
                num4 |= (ushort)((int)this.properties.amip().yrw((BorderEdge)8).ayeb() << 12);
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)8).aydw, 64);
                num3 |= (uint)(num10 << 7);
            }
            else
            {
                this.formatFlags |= 8192u;
            }
            // Edges 16 and 32 each set their own flag, bit 14 or 15 of num2, and put their color
            // at bit 14 and style at bit 21 of num3; both edges use those same num3 positions.
            if (this.properties.amik((ColorRole)9))
            {
                num2 |= 16384;
                num3 |= (uint)this.properties.amip().yrw((BorderEdge)16).ayeb() << 21;
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)16).aydw, 64);
                num3 |= (uint)(num10 << 14);
            }
            else
            {
                this.formatFlags |= 16384u;
            }
            if (this.properties.amik((ColorRole)10))
            {
                num2 |= 32768;
                num3 |= (uint)this.properties.amip().yrw((BorderEdge)32).ayeb() << 21;
                num10 = this.properties.amik(this.properties.amip().yrw((BorderEdge)32).aydw, 64);
                num3 |= (uint)(num10 << 14);
            }
            else
            {
                this.formatFlags |= 32768u;
            }
            // Layout is num4 at num, num2 at num+2 and num3 at num+4.
            Array.Copy(BitConverter.GetBytes(num4), 0, this.eok, num, 2);
            Array.Copy(BitConverter.GetBytes(num2), 0, this.eok, num + 2, 2);
            Array.Copy(BitConverter.GetBytes(num3), 0, this.eok, num + 4, 4);
            num += 8;
        }
        // Four bytes: a pattern short at num and a colors short at num+2.
        if (this.properties.amik((ColorRole)32))
        {
            int pattern = 0;
            int colors = 0;
            if (this.properties.amik((ColorRole)33))
            {
                // The pattern goes from bit 10 up, so a pattern of 1 gives 1024.
                pattern |= (int)this.properties.amio() << 10;
            }
            else
            {
                this.formatFlags |= 65536u;
            }
            Array.Copy(BitConverter.GetBytes((short)pattern), 0, this.eok, num, 2);
            if (this.properties.amik((ColorRole)34))
            {
                // The amhq color fills bits 0 to 6 and the amhp color goes from bit 7 up; amik is
                // called with 64 and 65 respectively.
                colors |= this.properties.amik(this.properties.amhq, 64);
            }
            else
            {
                this.formatFlags |= 131072u;
            }
            if (this.properties.amik((ColorRole)35))
            {
                colors |= this.properties.amik(this.properties.amhp, 65) << 7;
            }
            else
            {
                this.formatFlags |= 262144u;
            }
            Array.Copy(BitConverter.GetBytes((short)colors), 0, this.eok, num + 2, 2);
            num += 4;
        }
        // This block is guarded by amjf, as CalculateSize is, so the two bytes written here match
        // the two bytes counted there.
        if (this.properties.amjf())
        {
            if (this.properties.amik((ColorRole)36))
            {
                if (this.properties.amjr())
                {
                    this.eok[num] |= 1;
                }
            }
            else
            {
                this.formatFlags |= 256u;
            }
            if (this.properties.amik((ColorRole)37))
            {
                if (this.properties.amik())
                {
                    this.eok[num] |= 2;
                }
            }
            else
            {
                this.formatFlags |= 512u;
            }
            num += 2;
        }
        // The flag words come last because the absent-field bits were ORed into formatFlags during
        // the writes above.
        Array.Copy(BitConverter.GetBytes(this.formatFlags), 0, this.eok, 0, 4);
        Array.Copy(BitConverter.GetBytes(this.extraFlags), 0, this.eok, 4, 2);
    }
}
