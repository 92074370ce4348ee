/*
 * Builds the code-153 payload from the workbook context. It parses up to five optional numeric
 * strings from aema.htc into flag bits in bytes 0 and 1, sets byte 2 to 1, and places a number at
 * offset 4. The srj() string, when present, is written from offset 8.
 */
#region

using System;

#endregion

internal class ItemInfoPacket : PacketBase
{
    internal ItemInfoPacket()
    {
        hqq = 153;
    }

    internal void BuildItemDetails(WorkbookContext context)
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        int num5 = 0;
        // 124226 is used when aema is null or owe is null. Other values that are missing stay 0
        // and set no bit.
        if (context.aema == null)
        {
            num = 124226;
        }
        else
        {
            ItemView ursHeaderFooter = context.aema.htc;
            if (ursHeaderFooter.owe != null)
            {
                num = CodeMapper.ParseInvariantInt(ursHeaderFooter.owe);
            }
            else
            {
                num = 124226;
            }
            if (ursHeaderFooter.owf != null)
            {
                num3 = CodeMapper.ParseInvariantInt(ursHeaderFooter.owf);
            }
            if (ursHeaderFooter.owg != null)
            {
                num2 = CodeMapper.ParseInvariantInt(ursHeaderFooter.owg);
            }
            // owh is parsed only when IsNumberText accepts it, so text that isn't a number counts
            // as 0.
            if (ursHeaderFooter.owh != null && SpreadsheetMetrics.IsNumberText(ursHeaderFooter.owh))
            {
                num4 = CodeMapper.ParseInvariantInt(ursHeaderFooter.owh);
            }
            if (ursHeaderFooter.owi != null)
            {
                num5 = CodeMapper.ParseInvariantInt(ursHeaderFooter.owi);
            }
        }
        // The size is 8 bytes plus 4 plus 2 per srj() character. For example, a 5-character string
        // gives 8 + 4 + 10 = 22 bytes, and a null string gives 12.
        int num6 = 0;
        if (context.aemy().srj() != null)
        {
            num6 += 4 + context.aemy().srj().Length * 2;
        }
        else
        {
            num6 += 4;
        }
        int num7 = 8 + num6;
        hqp = new byte[num7];
        // Byte 0 starts at 0x20 before the optional flag bits are ORed in.
        hqp[0] = 32;
        if (context.aemp().yuc())
        {
            hqp[0] |= 1;
        }
        if (num3 == 1)
        {
            hqp[0] |= 8;
        }
        if (num2 == 1)
        {
            hqp[1] |= 4;
        }
        if (num5 == 1)
        {
            hqp[1] |= 8;
        }
        // owh value 2 sets bit 1 of byte 1, value 1 sets 0x80 of byte 0, and any other value sets
        // neither.
        if (num4 == 2)
        {
            hqp[1] |= 1;
        }
        else if (num4 == 1)
        {
            hqp[0] |= 128;
        }
        hqp[2] = 1;
        Array.Copy(BitConverter.GetBytes(num), 0, hqp, 4, 4);
        if (context.aemy().srj() != null)
        {
            int index = 8;
            ByteWriter.atyn(this.hqp, ref index, context.aemy().srj());
        }
    }
}
