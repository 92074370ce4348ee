/*
 * Builds a binary record for one cell style as a byte buffer. The constructor calls Prepare, and
 * Prepare works out the total length one optional section at a time: name, font, alignment,
 * borders, fill and protection. It then allocates the buffer and calls WriteData to fill it at
 * matching offsets. Both methods ask the style the same presence questions in the same order.
 * WriteData writes the shared flags and options header last, because it keeps adding bits to flags
 * while it writes.
 */
using System;

internal class TableRecord : PacketBase {
    /// <summary>
    /// Source of every value written; when it is null, Prepare never runs and no buffer is
    /// allocated.
    /// </summary>
    private CellStyle2 style;

    /// <summary>
    /// Header word written at byte 0. Bit values 0x02000000 and above mark which sections are
    /// present. The lower bits are set inside a present section for each attribute the style leaves
    /// unset.
    /// </summary>
    private uint flags;

    /// <summary>
    /// Written at bytes 4–5 after a fixed starting value; bit value 1 is added for a non-empty
    /// style name and 4 when the border object's abae is set.
    /// </summary>
    private ushort options = 32774;

    internal TableRecord(CellStyle2 cellStyle) {
        fyz(244);
        style = cellStyle;
        if (cellStyle != null)
            Prepare();
    }

    /// <summary>
    /// The starting length of 6 covers the 4-byte flags and 2-byte options header. For example, a
    /// style with only font and fill gives 6 + 118 + 4 = 128.
    /// </summary>
    private void Prepare() {
        int size = 6;
        if (style.apcb((CellFlag)24)) {
            string name = style.apdp();
            if (name != null && name.Length > 0) {
                options |= 1;
                // Reserves 4 bytes besides the name's measured size, although WriteData uses a
                // 2-byte length slot plus whatever algp writes.
                size += 4 + NameValidator.bbkk(name);
            } else {
                size += 2;
            }

            flags |= 33554432U;
        }

        if (style.apcb((CellFlag)11)) {
            flags |= 67108864U;
            size += 118;
        }

        if (style.apcb((CellFlag)38)) {
            flags |= 134217728U;
            size += 8;
        }

        if (style.apcb((CellFlag)1)) {
            flags |= 268435456U;
            size += 8;
        }

        if (style.apcb((CellFlag)32)) {
            flags |= 536870912U;
            size += 4;
        }

        if (style.apcb((CellFlag)36)) {
            flags |= 1073741824U;
            size += 2;
        }

        // The computed length goes to fyv, and the buffer length comes back from fyu, so
        // WriteData's offsets assume they agree.
        fyv((short)size);
        fyr = new byte[(int)fyu()];
        WriteData();
    }

    private void WriteData() {
        // Sections start after the 6-byte header and are written in the same order Prepare sized
        // them.
        int offset = 6;
        if (style.apcb((CellFlag)24)) {
            string name = style.apdp();
            if (name != null && name.Length > 0) {
                // Skips bytes 6–7, which are filled after the name is written with the written
                // length plus 2.
                offset += 2;
                int length = StringDecoder.algp(fyr, ref offset, name);
                Array.Copy(BitConverter.GetBytes((short)(length + 2)), 0, fyr, 6, 2);
            } else {
                // Without a name, the section is two bytes: a zero and the value from apdm.
                fyr[offset++] = 0;
                fyr[offset++] = (byte)style.apdm();
            }
        }

        // Within the 118-byte font block, offsets 68 and 72–80 hold set values, and offsets 88–100
        // hold markers for attributes the style leaves unset.
        if (style.apcb((CellFlag)11)) {
            for (int index = 0; index < 64; index++)
                fyr[offset + index] = 0;

            if (style.apcb((CellFlag)13)) {
                // The name text goes from offset+1, and its written length is stored in the
                // block's first byte.
                int length = StringDecoder.algp(fyr, offset + 1, style.apdg().xrd());
                fyr[offset] = (byte)length;
            }

            // The value from xrg is scaled by 20, so 12 becomes 240; an unset value is written as
            // -1.
            if (style.apcb((CellFlag)12))
                Array.Copy(BitConverter.GetBytes(style.apdg().xrg() * 20), 0, fyr, offset + 64, 4);
            else
                Array.Copy(BitConverter.GetBytes(-1), 0, fyr, offset + 64, 4);

            if (style.apcb((CellFlag)18)) {
                if (style.apdg().xqr())
                    fyr[offset + 68] |= 2;
            } else {
                fyr[offset + 88] |= 2;
            }

            if (style.apcb((CellFlag)17))
                Array.Copy(BitConverter.GetBytes((ushort)style.apdg().xrb()), 0, fyr, offset + 72, 2);
            else
                Array.Copy(BitConverter.GetBytes(1), 0, fyr, offset + 100, 4);

            if (style.apcb((CellFlag)20)) {
                if (style.apdg().xqv())
                    fyr[offset + 68] |= 128;
            } else {
                fyr[offset + 88] |= 128;
            }

            if (style.apcb((CellFlag)23)) {
                short script = 1;
                if (style.apdg().xqz())
                    script = 2;
                Array.Copy(BitConverter.GetBytes(script), 0, fyr, offset + 74, 2);
            } else {
                Array.Copy(BitConverter.GetBytes(1), 0, fyr, offset + 92, 4);
            }

            // Maps ColorKind 1–4 to the bytes 1, 2, 33 and 34; any other kind leaves 0.
            if (style.apcb((CellFlag)19)) {
                byte underline = 0;
                switch (style.apdg().xrc()) {
                    case (ColorKind)1:
                        underline = 1;
                        break;
                    case (ColorKind)2:
                        underline = 2;
                        break;
                    case (ColorKind)3:
                        underline = 33;
                        break;
                    case (ColorKind)4:
                        underline = 34;
                        break;
                }

                fyr[offset + 76] = underline;
            } else {
                Array.Copy(BitConverter.GetBytes(1), 0, fyr, offset + 96, 4);
            }

            int fontColor = -1;
            if (style.apcb((CellFlag)16))
                fontColor = style.apce(style.apdg().xpx, 32767);
            Array.Copy(BitConverter.GetBytes(fontColor), 0, fyr, offset + 80, 4);
            Array.Copy(BitConverter.GetBytes((short)1), 0, fyr, offset + 116, 2);
            offset += 118;
        }

        // Packs alignment into 8 bytes. Byte 0 holds two converted record types, with the second
        // in the high nibble, and bit 8 for apdl. Byte 2 holds apde's low values, bit 16 and a
        // 2-bit order field.
        if (style.apcb((CellFlag)38)) {
            if (style.apcb((CellFlag)25))
                fyr[offset] |= (byte)CodeConverter.RecordTypeToInt(style.apdk(), false);
            else
                flags |= 1U;

            if (style.apcb((CellFlag)26))
                fyr[offset] |= (byte)(CodeConverter.RecordTypeToInt(style.apdj(), true) << 4);
            else
                flags |= 2U;

            if (style.apcb((CellFlag)29)) {
                if (style.apdl())
                    fyr[offset] |= 8;
            } else {
                flags |= 4U;
            }

            if (style.apcb((CellFlag)28))
                fyr[offset + 1] = (byte)style.apdh();
            else
                flags |= 8U;

            // Bits 16 and 128 are set whenever this section is written, whatever the style holds.
            flags |= 16U;

            if (style.apcb((CellFlag)27)) {
                // Values above 15 go whole into byte 4, so 20 is stored as 20. Smaller ones share
                // byte 2's low nibble and byte 4 becomes 255, so 3 gives byte 2 |= 3.
                if (style.apde() > 15) {
                    fyr[offset + 4] = (byte)style.apde();
                } else {
                    fyr[offset + 2] |= (byte)style.apde();
                    fyr[offset + 4] = 255;
                }
            } else {
                flags |= 32U;
            }

            if (style.apcb((CellFlag)30)) {
                if (style.apcu())
                    fyr[offset + 2] |= 16;
            } else {
                flags |= 64U;
            }

            flags |= 128U;

            if (style.apcb((CellFlag)31)) {
                byte order = 0;
                switch (style.apdt()) {
                    case (ProtectionKind)1:
                        order = 1;
                        break;
                    case (ProtectionKind)2:
                        order = 2;
                        break;
                }

                // Order 0–2 lands in bits 6–7 of byte 2.
                fyr[offset + 2] |= (byte)(order << 6);
            } else {
                flags |= 2147483648U;
            }

            offset += 8;
        }

        if (style.apcb((CellFlag)1)) {
            if (style.apcl().abae)
                options |= 4;

            // lineStyles takes one nibble per side for sides 1, 2, 4 and 8. sideColors holds 7-bit
            // colours for sides 1 and 2. otherColors holds sides 4 and 8 in bits 0–13, and the
            // shared diagonal colour and line style from bit 14 and bit 21.
            ushort lineStyles = 0;
            ushort sideColors = 0;
            uint otherColors = 0U;
            int color;

            if (style.apcb((CellFlag)2)) {
                lineStyles |= (ushort)style.apcl().abai((BorderSide)1).bbce();
                color = style.apce(style.apcl().abai((BorderSide)1).bbca, 64);
                sideColors |= (ushort)color;
            } else {
                flags |= 1024U;
            }

            if (style.apcb((CellFlag)3)) {
                lineStyles |= (ushort)((int)style.apcl().abai((BorderSide)2).bbce() << 4);
                color = style.apce(style.apcl().abai((BorderSide)2).bbca, 64);
                sideColors |= (ushort)(color << 7);
            } else {
                flags |= 2048U;
            }

            if (style.apcb((CellFlag)4)) {
                lineStyles |= (ushort)((int)style.apcl().abai((BorderSide)4).bbce() << 8);
                color = style.apce(style.apcl().abai((BorderSide)4).bbca, 64);
                otherColors |= (uint)color;
            } else {
                flags |= 4096U;
            }

            if (style.apcb((CellFlag)5)) {
                lineStyles |= (ushort)((int)style.apcl().abai((BorderSide)8).bbce() << 12);
                color = style.apce(style.apcl().abai((BorderSide)8).bbca, 64);
                otherColors |= (uint)(color << 7);
            } else {
                flags |= 8192U;
            }

            if (style.apcb((CellFlag)9)) {
                // Sides 16 and 32 mark themselves in bits 14 and 15 of sideColors. They OR into
                // the same otherColors fields, so when both are set their values merge.
                sideColors |= 16384;
                otherColors |= (uint)style.apcl().abai((BorderSide)16).bbce() << 21;
                color = style.apce(style.apcl().abai((BorderSide)16).bbca, 64);
                otherColors |= (uint)(color << 14);
            } else {
                flags |= 16384U;
            }

            if (style.apcb((CellFlag)10)) {
                sideColors |= 32768;
                otherColors |= (uint)style.apcl().abai((BorderSide)32).bbce() << 21;
                color = style.apce(style.apcl().abai((BorderSide)32).bbca, 64);
                otherColors |= (uint)(color << 14);
            } else {
                flags |= 32768U;
            }

            Array.Copy(BitConverter.GetBytes(lineStyles), 0, fyr, offset, 2);
            Array.Copy(BitConverter.GetBytes(sideColors), 0, fyr, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(otherColors), 0, fyr, offset + 4, 4);
            offset += 8;
        }

        if (style.apcb((CellFlag)32)) {
            int pattern = 0;
            int fillColors = 0;
            int value;

            // The pattern value is shifted into bits 10 and up of a 2-byte field.
            if (style.apcb((CellFlag)33))
                pattern |= (int)style.apcj() << 10;
            else
                flags |= 65536U;

            Array.Copy(BitConverter.GetBytes((short)pattern), 0, fyr, offset, 2);

            // Two 7-bit colours share one 16-bit field: apbk in bits 0–6 and apbj in bits 7–13.
            if (style.apcb((CellFlag)34)) {
                value = style.apce(style.apbk, 64);
                fillColors |= value;
            } else {
                flags |= 131072U;
            }

            if (style.apcb((CellFlag)35)) {
                value = style.apce(style.apbj, 65);
                fillColors |= value << 7;
            } else {
                flags |= 262144U;
            }

            Array.Copy(BitConverter.GetBytes((short)fillColors), 0, fyr, offset + 2, 2);
            offset += 4;
        }

        // This section is written when apdc() is true, while Prepare sized it on the CellFlag 36
        // check.
        if (style.apdc()) {
            if (style.apcb((CellFlag)36)) {
                if (style.apdo())
                    fyr[offset] |= 1;
            } else {
                flags |= 256U;
            }

            if (style.apcb((CellFlag)37)) {
                if (style.apcb())
                    fyr[offset] |= 2;
            } else {
                flags |= 512U;
            }

            offset += 2;
        }

        // The header is written only after every section has finished adding its flag bits.
        Array.Copy(BitConverter.GetBytes(flags), 0, fyr, 0, 4);
        Array.Copy(BitConverter.GetBytes(options), 0, fyr, 4, 2);
    }
}
