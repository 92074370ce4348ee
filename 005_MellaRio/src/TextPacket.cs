/*
 * Builds a kind-153 payload from a workbook context. Bytes 0-1 are flags, byte 2 is 1, bytes 4-7
 * hold a translated code, and an optional string follows at byte 8. Up to five header/footer
 * fields are translated by CodeTranslator.anin, and results of 1 or 2 turn on single flag bits.
 */
using System;
internal class TextPacket : SerializableRecord
{
    internal TextPacket()
    {
        this.Kind = 153;
    }
    internal void WriteHeaderFooter(WorkbookContext3 context)
    {
        int primary = 0;
        int secondary = 0;
        int tertiary = 0;
        int named = 0;
        int extra = 0;
        // Without afnv, or with a null pgm, primary falls back to 124226. The other codes stay 0
        // and set no bits.
        if (context.afnv == null)
        {
            primary = 124226;
        }
        else
        {
            HeaderFooter headerFooter = context.afnv.hvy;
            if (headerFooter.pgm == null)
            {
                primary = 124226;
            }
            else
            {
                primary = CodeTranslator.anin(headerFooter.pgm);
            }
            if (headerFooter.pgn != null)
            {
                secondary = CodeTranslator.anin(headerFooter.pgn);
            }
            if (headerFooter.pgo != null)
            {
                tertiary = CodeTranslator.anin(headerFooter.pgo);
            }
            // pgp is translated only when bbkf accepts it; otherwise named stays 0.
            if (headerFooter.pgp != null && NameValidator.bbkf(headerFooter.pgp))
            {
                named = CodeTranslator.anin(headerFooter.pgp);
            }
            if (headerFooter.pgq != null)
            {
                extra = CodeTranslator.anin(headerFooter.pgq);
            }
        }
        // Eight fixed bytes plus 4, plus two per character when a string exists. A 5-character
        // string gives 8+4+10 = 22 bytes; with no string, 12 bytes.
        int size = 8;
        if (context.afos().tda() != null)
        {
            size += 4 + context.afos().tda().Length * 2;
        }
        else
        {
            size += 4;
        }
        this.Payload = new byte[size];
        // Bit 5 of byte 0 is always set; the following bits are ORed onto it.
        this.Payload[0] = 32;
        if (context.afok().zqz())
        {
            this.Payload[0] |= 1;
        }
        if (secondary == 1)
        {
            this.Payload[0] |= 8;
        }
        if (tertiary == 1)
        {
            this.Payload[1] |= 4;
        }
        if (extra == 1)
        {
            this.Payload[1] |= 8;
        }
        // named 2 sets bit 0 of byte 1, and named 1 sets bit 7 of byte 0; other values set
        // neither.
        if (named == 2)
        {
            this.Payload[1] |= 1;
        }
        else if (named == 1)
        {
            this.Payload[0] |= 128;
        }
        this.Payload[2] = 1;
        Array.Copy(BitConverter.GetBytes(primary), 0, this.Payload, 4, 4);
        if (context.afos().tda() != null)
        {
            int offset = 8;
            // Offset starts at 8, just past the four-byte code, and is advanced by the writer.
            BinarySerializer.WriteString(this.Payload, ref offset, context.afos().tda());
        }
    }
}
