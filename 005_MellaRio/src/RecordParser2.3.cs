/*
 * Decodes spreadsheet records from a RecordStream into the workbook held in ahed and the sheet in
 * ahee. Each reader calls ahfa and then takes fields at fixed little-endian offsets from ahen.
 * Readers that take a run of records call stream.bblo for the next id, loop while it matches their
 * own id, and pass -2 to bblm on the first id that doesn't. ReadRawBlocks, ReadStringBlocks and
 * the pendingBlocks list only buffer raw blocks. FlushPending later turns them into fonts and cell
 * styles first, then applies the string blocks, because those look styles up by index.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class RecordParser2
{
    /// <summary>
    /// When neither raw blocks (aher) nor pending style blocks exist, it only does the trailing
    /// ahfa/ahfc calls. Otherwise it builds the fonts, then the styles, then the strings, and ends
    /// with the same two calls.
    /// </summary>
    private void FlushPending(RecordStream stream)
    {
        if (this.aher == null && this.pendingBlocks == null)
        {
            this.ahfa(stream);
            this.ahfc(stream);
            return;
        }
        // Buffered blocks become fonts through AddRecord; with none buffered, tev().aazj() is
        // called instead.
        if (this.aher != null)
        {
            for (int j = 0; j < this.aher.Count; j++)
            {
                byte[] fontData = (byte[])this.aher[j];
                this.AddRecord(fontData);
            }
        }
        else
        {
            this.ahed.tev().aazj();
        }
        this.aher = null;
        // Styles are added in list order, so a block's position i is also the slot that
        // entryTable[i] refers to.
        for (int i = 0; i < this.pendingBlocks.Count; i++)
        {
            byte[] styleData = (byte[])this.pendingBlocks[i];
            CellStyle2 cellStyle = new CellStyle2(this.ahed);
            cellStyle.apce(styleData);
            this.ahed.tev().aazk(cellStyle);
            if (this.entryTable != null && this.entryTable[i] != null)
            {
                bool restored = ((EntryCollection)this.entryTable[i]).RestoreState(cellStyle);
                // Only slot 15, and only when RestoreState reports true, replaces entry 0 of tch()
                // with the style's apdg() value.
                if (restored && i == 15)
                {
                    this.ahed.tch()[0] = cellStyle.apdg();
                }
            }
        }
        // String blocks run after every style is added, since ReadStringRecord resolves its target
        // through tev().aazj(index).
        if (this.stringBlocks != null)
        {
            for (int k = 0; k < this.stringBlocks.Count; k++)
            {
                byte[] stringData = (byte[])this.stringBlocks[k];
                this.ReadStringRecord(stringData);
            }
        }
        this.ahed.tff();
        this.pendingBlocks = null;
        this.ahfa(stream);
        this.ahfc(stream);
    }

    /// <summary>
    /// The first ushort packs a flag and an index. For example, 0x8010 has bit 0x8000 set, which
    /// takes the built-in branch, and masking with 4095 keeps index 16.
    /// </summary>
    private void ReadStringRecord(byte[] data)
    {
        ushort index = System.BitConverter.ToUInt16(data, 0);
        int builtIn = (int)(index & 32768);
        index &= 4095;
        string text = "";
        if (builtIn != 0)
        {
            // data[2] picks one of ten fixed texts. Cases 1 and 2 append data[3] in decimal, and
            // any value above 9 leaves the text empty, so nothing is applied.
            switch (data[2])
            {
            case 0:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 1:
                text = RecordTableEnumerator.b("", 8) + data[3].ToString();
                break;
            case 2:
                text = RecordTableEnumerator.b("", 8) + data[3].ToString();
                break;
            case 3:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 4:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 5:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 6:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 7:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 8:
                text = RecordTableEnumerator.b("", 8);
                break;
            case 9:
                text = RecordTableEnumerator.b("", 8);
                break;
            }
        }
        else
        {
            // A zero at data[2] means the record carries no custom text.
            if (data[2] == 0)
            {
                return;
            }
            // data[4] == 0 marks one byte per character from offset 5 on. Each byte becomes the
            // low byte of a UTF-16 unit with a zero high byte. For example, an 8-byte record gives
            // 3 characters in a 6-byte buffer (2 * 8 - 10).
            if (data[4] == 0)
            {
                byte[] wideBytes = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; i++)
                {
                    wideBytes[2 * i] = data[i + 5];
                }
                text = System.Text.Encoding.Unicode.GetString(wideBytes);
            }
            else
            {
                text = System.Text.Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
        }
        // Empty results leave the style untouched. Otherwise the indexed style is passed to
        // tdt().xpt before its text is set.
        if (text == null || text == "")
        {
            return;
        }
        CellStyle2 cellStyle = this.ahed.tev().aazj((int)index);
        this.ahed.tdt().xpt(cellStyle);
        cellStyle.apce(text);
    }

    /// <summary>
    /// The list is created on first use and kept, so later calls append to the same list. Every
    /// consecutive record with id 659 is collected.
    /// </summary>
    private void ReadStringBlocks(RecordStream stream)
    {
        this.ahfa(stream);
        if (this.stringBlocks == null)
        {
            this.stringBlocks = new ArrayList();
        }
        this.stringBlocks.Add(this.ahen);
        this.recordId = stream.bblo(this.ahem);
        while (this.recordId == 659)
        {
            this.ahfa(stream);
            this.stringBlocks.Add(this.ahen);
            this.recordId = stream.bblo(this.ahem);
        }
        stream.bblm(-2);
    }

    /// <summary>
    /// Two character counts sit at offsets 16 and 18, and both UTF-16 strings start at offset 20.
    /// </summary>
    private void ReadSheetName(RecordStream stream)
    {
        this.ahfa(stream);
        CellList2 cellList = this.ahed.tfv();
        int firstLength = (int)BitConverter.ToUInt16(this.ahen, 16);
        int secondLength = (int)BitConverter.ToUInt16(this.ahen, 18);
        int offset = 20;
        cellList.atue(Encoding.Unicode.GetString(this.ahen, offset, firstLength * 2));
        // The offset moves past the first string only when atue() returns non-null after being
        // set. Otherwise the second string is read from offset 20.
        if (cellList.atue() != null)
        {
            offset += firstLength * 2;
        }
        cellList.atuf(Encoding.Unicode.GetString(this.ahen, offset, secondLength * 2));
        this.recordId = stream.bblo(this.ahem);
        ushort nextId = this.recordId;
        // Only a following record with id 2191 carries properties for this list. Any other id is
        // handed back through bblm(-2).
        if (nextId != 2191)
        {
            stream.bblm(-2);
            return;
        }
        this.ReadSheetProperties(stream);
    }

    /// <summary>
    /// The name at offset 20, with its character count at offset 18, finds the ChartFormat by way
    /// of atuj. Bits 2 and 4 of byte 12 become two boolean settings.
    /// </summary>
    private void ReadSheetProperties(RecordStream stream)
    {
        this.ahfa(stream);
        ChartFormat chartFormat = null;
        int nameLength = (int)BitConverter.ToUInt16(this.ahen, 18);
        int offset = 20;
        string name = Encoding.Unicode.GetString(this.ahen, offset, nameLength * 2);
        int index = this.ahed.tfv().atuj(name);
        chartFormat = this.ahed.tfv().atuf(index);
        chartFormat.akjg(!((this.ahen[12] & 2) == 0));
        chartFormat.akje(!((this.ahen[12] & 4) == 0));
        ChartBorder chartBorder = new ChartBorder(chartFormat);
        chartFormat.akje(chartBorder);
        // Each consecutive record with id 2192 adds one series binding to the new ChartBorder.
        this.recordId = stream.bblo(this.ahem);
        while (this.recordId == 2192)
        {
            this.AddSeries(chartFormat, stream);
            this.recordId = stream.bblo(this.ahem);
        }
        stream.bblm(-2);
    }

    /// <summary>
    /// Three Int32 values at offsets 12, 16 and 20 give the kind, which is converted by
    /// NumericHelper.bbmo, and two values for the binding.
    /// </summary>
    private void AddSeries(ChartFormat format, RecordStream stream)
    {
        this.ahfa(stream);
        int kind = BitConverter.ToInt32(this.ahen, 12);
        int first = BitConverter.ToInt32(this.ahen, 16);
        int second = BitConverter.ToInt32(this.ahen, 20);
        // An exception while building or adding the binding is caught and ignored. That series is
        // dropped and reading goes on.
        try
        {
            BindingSlot binding = new BindingSlot(format.akje(), NumericHelper.bbmo(kind));
            binding.aaiq(first);
            binding.aaip = second;
            format.akje().axbj(binding);
        }
        catch
        {
        }
    }

    /// <summary>
    /// aher is replaced on each call. It holds the current block plus every directly following
    /// record with id 49, for FlushPending to turn into fonts.
    /// </summary>
    private void ReadRawBlocks(RecordStream stream)
    {
        this.aher = new ArrayList();
        this.ahfa(stream);
        this.aher.Add(this.ahen);
        for (;;)
        {
            this.recordId = stream.bblo(this.ahem);
            if (this.recordId != 49)
            {
                break;
            }
            this.ahfa(stream);
            this.aher.Add(this.ahen);
        }
        stream.bblm(-2);
    }

    private void AddRecord(byte[] data)
    {
        FontInfo4 font = new FontInfo4(this.ahed, null, false);
        font.xqp(data);
        // The index given to a font skips one value once more than three fonts exist. Counts 0 to
        // 3 give indices 0 to 3, a count of 4 gives 5, so index 4 is never assigned here.
        if (this.ahed.tch().Count > 3)
        {
            font.xqm(this.ahed.tch().Count + 1);
        }
        else
        {
            font.xqm(this.ahed.tch().Count);
        }
        this.ahed.tch().Add(font);
    }

    /// <summary>
    /// Four ushorts at offsets 0 to 6 are numeric settings. Byte 8 holds flag bits 1, 2, 8, 16 and
    /// 32, each mapped to a boolean, and bit 4 is not read.
    /// </summary>
    private void ReadDisplayFlags(RecordStream stream)
    {
        this.ahfa(stream);
        this.ahed.tdi().afok().zrj((int)BitConverter.ToUInt16(this.ahen, 0));
        this.ahed.tdi().afok().zrz((int)BitConverter.ToUInt16(this.ahen, 2));
        this.ahed.tdi().afok().zra((int)BitConverter.ToUInt16(this.ahen, 4));
        this.ahed.tdi().afok().zrs((int)BitConverter.ToUInt16(this.ahen, 6));
        byte flags = this.ahen[8];
        byte bit = (byte)(flags & 1);
        this.ahed.tdi().afok().zrs(!(bit == 0));
        bit = (byte)(flags & 2);
        this.ahed.tdi().afok().zsa(!(bit == 0));
        bit = (byte)(flags & 8);
        if (bit != 0)
        {
            this.ahed.tdi().afok().zrl(true);
        }
        else
        {
            this.ahed.tdi().afok().zrl(false);
        }
        bit = (byte)(flags & 16);
        if (bit != 0)
        {
            this.ahed.tdi().afok().zsb(true);
        }
        else
        {
            this.ahed.tdi().afok().zsb(false);
        }
        bit = (byte)(flags & 32);
        if (bit != 0)
        {
            this.ahed.tdi().afok().zrz(true);
        }
        else
        {
            this.ahed.tdi().afok().zrz(false);
        }
        // The ushorts at offsets 10, 12 and 16 are read, and offsets 14 and 15 are skipped.
        this.ahed.tdk((int)BitConverter.ToUInt16(this.ahen, 10));
        this.ahed.tct((int)BitConverter.ToUInt16(this.ahen, 12));
        this.ahed.tdi().afok().zrb((int)BitConverter.ToUInt16(this.ahen, 16));
    }

    /// <summary>
    /// The text goes onto the most recently added entry of tcs(). With no entries the record is
    /// read but ignored.
    /// </summary>
    private void ReadNameRecord(RecordStream stream)
    {
        CellReference4 reference = null;
        this.ahfa(stream);
        if (this.ahed.tcs().Count > 0)
        {
            reference = this.ahed.tcs().qqj(this.ahed.tcs().Count - 1);
            int nameLength = (int)BitConverter.ToUInt16(this.ahen, 12);
            int textLength = (int)BitConverter.ToUInt16(this.ahen, 14);
            if (textLength != 0)
            {
                // Byte 16 gives the name's width, and the byte right after the name gives the
                // text's width (0 for ASCII, otherwise UTF-16). For example, nameLength 5 with
                // byte 16 non-zero puts that flag at offset 27 and the text at 28.
                int offset = 0;
                if (this.ahen[16] == 0)
                {
                    offset = 17 + nameLength;
                }
                else
                {
                    offset = 17 + nameLength * 2;
                }
                if (offset >= this.ahen.Length)
                {
                    return;
                }
                if (this.ahen[offset] == 0)
                {
                    // The text is set only when its full length fits in the buffer after the flag
                    // byte. A truncated record leaves the reference unchanged.
                    if (textLength <= this.ahen.Length - offset - 1)
                    {
                        reference.aafg(Encoding.ASCII.GetString(this.ahen, offset + 1, textLength));
                    }
                }
                else
                {
                    if (textLength * 2 <= this.ahen.Length - offset - 1)
                    {
                        reference.aafg(Encoding.Unicode.GetString(this.ahen, offset + 1, textLength * 2));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first record and each directly following record with id 24 each become one
    /// CellReference4.
    /// </summary>
    private void ReadFormulaBlocks(RecordStream stream)
    {
        this.ahfa(stream);
        this.ReadNames();
        this.recordId = stream.bblo(this.ahem);
        while (this.recordId == 24)
        {
            this.ahfa(stream);
            this.ReadNames();
            this.recordId = stream.bblo(this.ahem);
        }
        stream.bblm(-2);
    }

    /// <summary>
    /// Every reference is added to tcs(). Only the two fixed names compared below also set values
    /// on a sheet.
    /// </summary>
    private void ReadNames()
    {
        CellReference4 reference = new CellReference4(this.ahed);
        reference.aaev(this.ahen);
        this.ahed.tcs().qqi(reference, false);
        string text = reference.aafj();
        if (text == null)
        {
            return;
        }
        string first;
        string second;
        if (text == RecordTableEnumerator.b("\x0389\x9f5b\xba90\x98a9\xa133\x9864\xadae\xa21c\x6ed3\xb119\xa9c8\x3f16\xad7b\x729c\xf546\x944c\x7655\x247a\x2089\x1389\x90a5\xa6bc\x29dc\x238c\x4e55\xfec2\x2fc5\xf482\x7b89\x04e0\x2c33\x4df9\x20bb\x46bc\x9a9f\xafb4\xeaf4\x2371\x4e98\x8b1e\x066e\x2033\x805a\x5138\xb882\x4720\xb60a\x14d7\x6414\x5656\x5646\x387d", 11))
        {
            // aaft() is treated as one-based, since tdj is indexed with aaft() - 1. Zero or less,
            // or aafr() being true, skips the update.
            if (reference.aaft() <= 0 || reference.aafr())
            {
                return;
            }
            // Existing values are kept, so the first matching reference for a sheet wins.
            if (this.ahed.tdj(reference.aaft() - 1).lpz().wja() != null)
            {
                return;
            }
            ChannelRouter.RouteDocument(reference, true, out first, out second);
            this.ahed.tdj(reference.aaft() - 1).lpz().wgx(first);
            this.ahed.tdj(reference.aaft() - 1).lpz().why(false);
        }
        else if (text == RecordTableEnumerator.b("\x0389\x9f5b\xba90\x98a9\xa133\x9864\xadae\xa21c\x6ed3\xb119\xa9c8\x3f16\xad7b\x72a0\xf546\x944c\x7655\x247a\x2089\x1389\x90a5\xa6bc\x29dc\x238c\x4e55\xfec2\x2fc5\xf482\x7b89\x04e0\x2c33\x4df9\x20bb\x46bc\x9a9f\xafb4\xeaf4\x2371\x4e98\x8b1e\x066e\x2033\x805a\x5138\xb882\x4720\xb60a\x14d7\x6414\x5656\x5646\x3879", 11))
        {
            if (reference.aaft() <= 0 || reference.aafr())
            {
                return;
            }
            if (this.ahed.tdj(reference.aaft() - 1).lpz().whd() != null)
            {
                return;
            }
            if (this.ahed.tdj(reference.aaft() - 1).lpz().whb() != null)
            {
                return;
            }
            // This branch takes both outputs of RouteDocument, while the first branch uses only
            // the first.
            ChannelRouter.RouteDocument(reference, false, out first, out second);
            this.ahed.tdj(reference.aaft() - 1).lpz().whe(first);
            this.ahed.tdj(reference.aaft() - 1).lpz().whc(second);
            this.ahed.tdj(reference.aaft() - 1).lpz().whg(false);
        }
    }

    /// <summary>
    /// After the ushort count come 6-byte entries from offset 2, each a value, a start and an end.
    /// The loop stops at the count or at the first entry that would run past the buffer. A 14-byte
    /// buffer, for example, allows entries 0 and 1 (8 &lt;= 14, 14 &lt;= 14) and stops at 2.
    /// </summary>
    private void ReadMergedRanges(RecordStream stream)
    {
        this.ahfa(stream);
        ushort count = BitConverter.ToUInt16(this.ahen, 0);
        for (int i = 0; i < (int)count && 6 * i + 8 <= this.ahen.Length; i++)
        {
            int value = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 2);
            int start = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 4);
            int end = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 6);
            // Start and end are reordered so the smaller one always comes first.
            if (start > end)
            {
                int swap = start;
                start = end;
                end = swap;
            }
            this.ahee.agqg().qpz(value, start, end);
        }
    }

    /// <summary>
    /// The layout and bounds check match ReadMergedRanges, but amfo takes the arguments as start,
    /// end, value.
    /// </summary>
    private void ReadRowRanges(RecordStream stream)
    {
        this.ahfa(stream);
        ushort count = BitConverter.ToUInt16(this.ahen, 0);
        for (int i = 0; i < (int)count && 6 * i + 8 <= this.ahen.Length; i++)
        {
            int value = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 2);
            int start = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 4);
            int end = (int)BitConverter.ToUInt16(this.ahen, 6 * i + 6);
            if (start > end)
            {
                int swap = start;
                start = end;
                end = swap;
            }
            this.ahee.agqh().amfo(start, end, value);
        }
    }

    /// <summary>
    /// The row, column and position ushorts at offsets 0, 2 and 4 find the cell and place it before
    /// the following record ids decide which extra data it gets.
    /// </summary>
    private void ReadSheet(RecordStream stream)
    {
        Cell4 cell = null;
        this.ahfa(stream);
        ushort row = BitConverter.ToUInt16(this.ahen, 0);
        ushort column = BitConverter.ToUInt16(this.ahen, 2);
        ushort position = BitConverter.ToUInt16(this.ahen, 4);
        cell = this.ahew((int)row, (int)column);
        cell.SetPosition((int)position);
        cell.uaw(this.ahen, this.formatOptions);
        this.recordId = stream.bblo(this.ahem);
        ushort nextId = this.recordId;
        if (nextId == 519)
        {
            string text = this.ReadName(stream);
            cell.StoreValue(text);
            return;
        }
        // After a 545 record, a directly following 519 record supplies the stored text.
        if (nextId == 545)
        {
            this.ReadSizedPacket(cell, stream);
            this.recordId = stream.bblo(this.ahem);
            if (this.recordId == 519)
            {
                string text = this.ReadName(stream);
                cell.StoreValue(text);
                return;
            }
            stream.bblm(-2);
            return;
        }
        if (nextId == 566)
        {
            // Here the 519 record is decoded inline. Byte 2 selects ASCII (0) or UTF-16, and the
            // text runs from offset 3 to the end of the buffer.
            this.ParseRecords(cell, stream);
            this.recordId = stream.bblo(this.ahem);
            if (this.recordId == 519)
            {
                this.ahfa(stream);
                string text2 = "";
                if (this.ahen[2] == 0)
                {
                    text2 = Encoding.ASCII.GetString(this.ahen, 3, this.ahen.Length - 3);
                }
                else
                {
                    text2 = Encoding.Unicode.GetString(this.ahen, 3, this.ahen.Length - 3);
                }
                cell.StoreValue(text2);
                return;
            }
            stream.bblm(-2);
            return;
        }
        if (nextId == 1212)
        {
            this.ParseBlock(cell, stream);
            this.recordId = stream.bblo(this.ahem);
            ushort followingId = this.recordId;
            if (followingId == 519)
            {
                string text3 = this.ReadName(stream);
                cell.StoreValue(text3);
                return;
            }
            // In this branch, a 545 record following the 1212 block ends the cell's records
            // without checking for a 519 afterwards.
            if (followingId == 545)
            {
                this.ReadSizedPacket(cell, stream);
                return;
            }
            stream.bblm(-2);
            return;
        }
        stream.bblm(-2);
    }
}
