/*
 * Builds a font descriptor payload from optional font settings in the context, plus an optional
 * trailing string.
 */
using System;

internal class FontDescriptorMessage : TaggedPayload
{
    internal FontDescriptorMessage()
    {
        base.typeCode = 0x99;
    }

    internal void WriteFontDescriptor(EvaluationContext context)
    {
        // Stays in the payload when afna or pfr is null.
        int baseValue = 124226;
        int firstOption = 0;
        int secondOption = 0;
        int modeOption = 0;
        int thirdOption = 0;
        if (context.afna != null)
        {
            FontInfo2 font = context.afna.hvd;
            if (font.pfr != null)
            {
                baseValue = ValueFormatter.anhs(font.pfr);
            }
            if (font.pfs != null)
            {
                firstOption = ValueFormatter.anhs(font.pfs);
            }
            if (font.pft != null)
            {
                secondOption = ValueFormatter.anhs(font.pft);
            }
            // Only read when bbjk accepts it; otherwise it stays 0 and sets no bit.
            if ((font.pfu != null) && NameValidator2.bbjk(font.pfu))
            {
                modeOption = ValueFormatter.anhs(font.pfu);
            }
            if (font.pfv != null)
            {
                thirdOption = ValueFormatter.anhs(font.pfv);
            }
        }
        // Header of 8 bytes plus a 4-byte string prefix and two bytes per character. A 5-character
        // string gives 22 bytes; no string gives 12, with the last 4 bytes zero.
        int size = 8;
        if (context.afnx().tcf() != null)
        {
            size += 4 + (context.afnx().tcf().Length * 2);
        }
        else
        {
            size += 4;
        }
        this.payload = new byte[size];
        this.payload[0] = 0x20;
        if (context.afnp().zqe())
        {
            this.payload[0] = (byte)(this.payload[0] | 1);
        }
        // Each option counts only when it converts to exactly 1; any other value leaves its bit
        // clear.
        if (firstOption == 1)
        {
            this.payload[0] = (byte)(this.payload[0] | 8);
        }
        if (secondOption == 1)
        {
            this.payload[1] = (byte)(this.payload[1] | 4);
        }
        if (thirdOption == 1)
        {
            this.payload[1] = (byte)(this.payload[1] | 8);
        }
        // Mode 2 sets bit 0 of byte 1 and mode 1 sets 0x80 in byte 0; these two cannot both apply.
        if (modeOption == 2)
        {
            this.payload[1] = (byte)(this.payload[1] | 1);
        }
        else if (modeOption == 1)
        {
            this.payload[0] = (byte)(this.payload[0] | 0x80);
        }
        this.payload[2] = 1;
        Array.Copy(BitConverter.GetBytes(baseValue), 0, this.payload, 4, 4);
        // tcf() is called again here, so the size computed earlier only fits if it returns the
        // same string.
        if (context.afnx().tcf() != null)
        {
            int offset = 8;
            PacketSerializer.WriteString(this.payload, ref offset, context.afnx().tcf());
        }
    }
}
