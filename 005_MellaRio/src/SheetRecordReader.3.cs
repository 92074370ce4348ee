/*
 * Finishes a sheet's setup once its records are read, and parses one nested block of records from
 * a stream. WriteSheetRecords picks a RecordKind from the counts and flags of agmo.rpe() and
 * agmo.rpd(), passes it to agmo.roj, then updates notes, chart shapes, validation rules and, when
 * agng is non-zero, cell positions through LinkCellRecords. ReadRecordBody reads a header chunk,
 * then loops over record codes from recordStream, handing each to a helper, keeping the current
 * target in a local and counting nesting through codes 4147 and 4148. GetRecordPayload,
 * HasMatchingFormat, GetStyleByIndex and FindNameById are the small lookups that loop relies on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SheetRecordReader
{
    private void WriteSheetRecords()
    {
        // These two rph settings are changed only when agnb is false; otherwise they stay as they
        // were read.
        if (!this.agnb)
        {
            this.agmo.rph().rkf().oqu((BorderStyle8)1);
            this.agmo.rph().rkd().arfl(false);
        }
        // kind starts as the akuc of rpd().mjv(false) and is replaced only in the exact
        // combinations below. For example, three rpe entries, one rpd item of kind 37 and
        // rmn.mjv(0).akui() true give 65; any other shape keeps the first kind.
        RecordKind kind = this.agmo.rpd().mjv(false).akuc();
        int count = this.agmo.rpd().Count;
        if (this.agmo.rpe().Count == 3 && count == 1 && kind == (RecordKind)37)
        {
            if (this.agmo.rmn.mjv(0).akui())
            {
                kind = (RecordKind)65;
            }
        }
        else if (this.agmo.rpe().Count == 4)
        {
            // With four rpe entries, one rpd item of kind 37 whose akus is true gives 66. Two
            // items where only the second has akug set, the first has kind 14 and the second kind
            // 37 give 67.
            if (count == 1)
            {
                if (kind == (RecordKind)37 && this.agmo.rpd().mjv(0).akus())
                {
                    kind = (RecordKind)66;
                }
            }
            else if (count == 2
                && !this.agmo.rpd().mjv(0).akug()
                && this.agmo.rpd().mjv(1).akug()
                && kind == (RecordKind)14
                && this.agmo.rpd().mjv(1).akuc() == (RecordKind)37)
            {
                kind = (RecordKind)67;
            }
        }
        else if (this.agmo.rpe().Count == 5
            && count == 2
            && !this.agmo.rpd().mjv(0).akug()
            && this.agmo.rpd().mjv(1).akug()
            && kind == (RecordKind)14
            && this.agmo.rpd().mjv(1).akuc() == (RecordKind)37
            && this.agmo.rpd().mjv(1).akus())
        {
            // Reached only with five rpe entries and the same two-item pattern as 67, plus akus
            // true on the second item.
            kind = (RecordKind)68;
        }

        this.agmo.roj(kind);
        // kgm is called only on cells that have both a formula and notes.
        foreach (RangeCell cell in this.agmo.rpe())
        {
            if (cell.GetFormula() != null && cell.PeekNotes() != null)
            {
                cell.PeekNotes().kgm();
            }
        }

        // Shapes are touched only when rpa is non-null and non-empty. Each shape whose mode is not
        // 2 gets 2 set on its properties through fqs and then its own mode set to 1.
        if (this.agmo.rpa() != null && this.agmo.rpa().Count != 0)
        {
            foreach (ChartShape shape in this.agmo.roz())
            {
                if (shape.Mode() != (AnchorKind2)2)
                {
                    shape.GetProperties().awxj().fqs((AnchorKind2)2);
                    shape.ApplyMode((AnchorKind2)1);
                }
            }
        }

        // record starts as currentDrawing. Each non-null agne slot is then merged: if record is
        // already set, the slot's hcy bits are ORed into it, otherwise the slot becomes record.
        // For example, with currentDrawing null, agne[0] null and agne[1] set, record ends up as
        // agne[1].
        if (this.currentDrawing != null || this.agnf != 0)
        {
            BinaryRecord record = this.currentDrawing;
            if (this.agne != null)
            {
                if (this.agne[0] != null)
                {
                    if (record != null)
                    {
                        record.adyq().hcy |= ((BinaryRecord)this.agne[0]).adyq().hcy;
                    }
                    else
                    {
                        record = (BinaryRecord)this.agne[0];
                    }
                }
                if (this.agne[1] != null)
                {
                    if (record != null)
                    {
                        record.adyq().hcy |= ((BinaryRecord)this.agne[1]).adyq().hcy;
                    }
                    else
                    {
                        record = (BinaryRecord)this.agne[1];
                    }
                }
            }

            // Only aref-0 entries are handled. index is the entry's position in agnd, which is the
            // value RowInfo.hcv is compared with.
            for (int index = 0; index < this.agnd.Count; index++)
            {
                CellEntry2 entry = (CellEntry2)this.agnd[index];
                if (entry.aref != 0)
                {
                    continue;
                }
                RangeCell target = (RangeCell)entry.aree;
                bool skip = false;
                if (this.agnc != null)
                {
                    // An entry is skipped when any RowInfo in agnc has hcv equal to this index and
                    // hcw equal to 65535.
                    for (int rowIndex = 0; rowIndex < this.agnc.Count; rowIndex++)
                    {
                        RowInfo row = (RowInfo)this.agnc[rowIndex];
                        if (row.hcv == index && row.hcw == 65535)
                        {
                            skip = true;
                            break;
                        }
                    }
                }
                if (skip)
                {
                    continue;
                }
                BorderRecord2 rule = target.ValidationRule();
                // When a record exists, it is applied to the rule with -1 and agnc, and agnf is
                // not read for this entry.
                if (record != null)
                {
                    record.adyn(rule, -1, this.agnc);
                    continue;
                }
                // Without a record, bits 1, 2, 16 and 32 of agnf map to BorderEdge 1 to 4, and
                // aean is called only for set bits, always with true. For example, agnf = 17 sets
                // edges 1 and 3.
                bool flag = (this.agnf & 1) != 0;
                if (flag)
                {
                    rule.aean((BorderEdge)1, flag);
                }
                flag = (this.agnf & 2) != 0;
                if (flag)
                {
                    rule.aean((BorderEdge)2, flag);
                }
                flag = (this.agnf & 16) != 0;
                if (flag)
                {
                    rule.aean((BorderEdge)3, flag);
                }
                flag = (this.agnf & 32) != 0;
                if (flag)
                {
                    rule.aean((BorderEdge)4, flag);
                }
            }
        }

        // rnu takes agng even when it is zero; linking runs only for a non-zero value.
        this.agmo.rnu = this.agng;
        if (this.agng != 0)
        {
            this.LinkCellRecords();
        }
        // When amnf holds for rpc, rqf's style is reset to 0 unless agni is set, and rqf is then
        // passed to rqm().ori.
        if (AttributeRules.amnf(this.agmo.rpc()))
        {
            if (!this.agni)
            {
                this.agmo.rqf().oqu((BorderStyle8)0);
            }
            this.agmo.rqm().ori(this.agmo.rqf());
        }
    }

    /// <summary>
    /// One counter runs over two passes: aref-0 entries get 0, 1, 2… in agnd order, and aref-1
    /// entries continue from there. Entries with any other aref get no position.
    /// </summary>
    private void LinkCellRecords()
    {
        int position = 0;
        for (int index = 0; index < this.agnd.Count; index++)
        {
            CellEntry2 entry = (CellEntry2)this.agnd[index];
            if (entry.aref != 0)
            {
                continue;
            }
            if (entry.arek != null)
            {
                // ttv is called only where arek is set, but the counter still advances for every
                // entry in the group.
                entry.arek.ttv(position);
            }
            position++;
        }
        int cellCount = this.agmo.rpe().Count;
        for (int index = 0; index < this.agnd.Count; index++)
        {
            CellEntry2 entry = (CellEntry2)this.agnd[index];
            if (entry.aref != 1)
            {
                continue;
            }
            if (entry.arek != null)
            {
                entry.arek.ttv(position);
            }
            Cell cell = (Cell)entry.aree;
            // augj gets the position minus rpe().Count. With three aref-0 entries and three rpe
            // cells, the first aref-1 entry gets ttv(3) and augj(0).
            cell.augj(position - cellCount);
            position++;
        }
    }

    private void ReadRecordBody()
    {
        int nameIndex = 0;
        CellData3 format = null;
        ushort code = 0;
        byte kind = 0;
        this.LoadChunk();
        // A first byte of 1 marks the block as primary. This chooses between rpm/rpl and rpj/rpk
        // below and is passed on to ParseCellNode and WriteWindowState.
        bool primary = this.recordData[0] == 1;
        // The four values are signed 16-bit reads at offsets 2, 6, 10 and 14, so raw values above
        // 32767 arrive as negatives.
        int value1 = BitConverter.ToInt16(this.recordData, 2);
        int value2 = BitConverter.ToInt16(this.recordData, 6);
        int value3 = BitConverter.ToInt16(this.recordData, 10);
        int value4 = BitConverter.ToInt16(this.recordData, 14);
        this.agmo.rph().abas(value1, value2, value3, value4);
        CellData target = null;
        int depth = 0;
        Color color = Color.Empty;
        bool hasColor = true;
        BinaryRecord record = null;
        NameEntry name;
        // The loop ends only through the return on the closing depth code or through an exception.
        while (true)
        {
            this.agms = this.recordStream.bbkt(this.recordBuffer);
            code = this.agms;
            switch (code)
            {
                // Either of these codes ends parsing with an IOException.
                case 10:
                case 574:
                    throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                case 2134:
                    this.ReadFlagsBlock(target);
                    break;
                case 2135:
                    // adyn is applied to the target only when the parsed record has a non-null
                    // adyq.
                    record = this.ParseRecord(target, false);
                    if (record.adyq() != null)
                    {
                        record.adyn(target, target.tyu(), this.agna);
                    }
                    break;
                case 2206:
                    // Payloads are kept only at depth 2, in target.tvl, which is created on first
                    // use. At other depths the length is read and handed to bbkr, as for unknown
                    // codes.
                    if (depth == 2)
                    {
                        if (target.tvl == null)
                        {
                            target.tvl = new ArrayList();
                        }
                        target.tvl.Add((object)this.GetRecordPayload());
                    }
                    else
                    {
                        this.recordLength = this.recordStream.bbkt(this.recordBuffer);
                        this.recordStream.bbkr((int)this.recordLength);
                    }
                    break;
                case 4116:
                    this.ParseCellNode(primary);
                    break;
                // color and hasColor are reset so that a color read for one target does not carry
                // into the next.
                case 4125:
                    this.LoadChunk();
                    hasColor = true;
                    color = Color.Empty;
                    kind = this.recordData[0];
                    // Kind 2 ignores primary. For any other kind byte, target keeps its previous
                    // value.
                    switch (kind)
                    {
                        case 0:
                            target = primary ? this.agmo.rpm() : this.agmo.rpj();
                            break;
                        case 1:
                            target = primary ? this.agmo.rpl() : this.agmo.rpk();
                            break;
                        case 2:
                            target = this.agmo.rpn();
                            break;
                    }
                    target.txw(true);
                    break;
                case 4126:
                    // The color read here is what code 4134 later checks against the chosen
                    // format.
                    color = this.ReadColor(target, out hasColor);
                    break;
                case 4127:
                    this.agof(target);
                    break;
                case 4128:
                    this.agnu(target);
                    break;
                case 4129:
                    this.agog(target);
                    break;
                case 4133:
                    // Each 4133 builds a new BinaryRecord, fills it through agnl and applies it to
                    // agmo only when its adyn is non-null.
                    record = new BinaryRecord(this.styleTable, this.agmo);
                    this.agnl(record, true);
                    if (record.adyn() != null)
                    {
                        record.adyn(this.agmo, primary);
                    }
                    break;
                case 4134:
                    // A result of -1 leaves the target unchanged. Otherwise akro records whether
                    // any NameEntry has this id, and the color is pushed to the format only when
                    // HasMatchingFormat reports no match.
                    nameIndex = this.ReadRecordCount();
                    if (nameIndex != -1)
                    {
                        target.tyo().akrk(nameIndex);
                        name = this.FindNameById(nameIndex);
                        target.tyo().akro(!(name == null));
                        format = this.GetStyleByIndex(nameIndex);
                        if (!HasMatchingFormat(format, color))
                        {
                            target.tyo().akrk().xpu(color);
                        }
                    }
                    break;
                case 4147:
                    // depth rises before WriteRecordTrailer and falls after WriteRecordFooter.
                    // Since depth starts at 0, a 4148 before any 4147 takes it to -1 and the loop
                    // continues.
                    depth++;
                    this.WriteRecordTrailer();
                    break;
                case 4148:
                    this.WriteRecordFooter();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4149:
                    this.agoj();
                    break;
                case 4174:
                    this.ReadTextValue(target);
                    break;
                case 4175:
                    this.WriteWindowState((RecordBase5)this.agmo.rph(), !primary);
                    break;
                case 4194:
                    this.agnq(target);
                    break;
                default:
                    // Unknown codes have their length read and passed to bbkr, and nothing else is
                    // done with them.
                    this.recordLength = this.recordStream.bbkt(this.recordBuffer);
                    this.recordStream.bbkr((int)this.recordLength);
                    break;
            }
        }
    }

    private byte[] GetRecordPayload()
    {
        this.LoadChunk();
        // The length is an Int32 at offset 12 and the payload starts at offset 16. The check keeps
        // the copy inside recordData: with 40 bytes, lengths 0 to 24 are accepted.
        int length = BitConverter.ToInt32(this.recordData, 12);
        if (length < 0 || length > this.recordData.Length - 16)
        {
            throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        byte[] payload = new byte[length];
        Array.Copy((Array)this.recordData, 16, (Array)payload, 0, length);
        return payload;
    }

    internal static bool HasMatchingFormat(CellData3 format, Color color)
    {
        // With a color given, the result is whether the format's xqo equals it.
        if (!color.IsEmpty)
        {
            Color current = format.xqo();
            return current.Equals((object)color);
        }
        // Without a color, the result is true when xps is -1 or above 56, and false for 0 to 56
        // and other negatives.
        if (format.xps() == -1)
        {
            return true;
        }
        return format.xps() > 56;
    }

    private CellData3 GetStyleByIndex(int index)
    {
        return this.styleTable.tce(index);
    }

    private NameEntry FindNameById(int id)
    {
        // This is a linear search that returns the first entry whose aedj matches, or null.
        // ReadRecordBody uses only the null test.
        foreach (NameEntry entry in this.agmo.rqz())
        {
            if (entry.aedj == id)
            {
                return entry;
            }
        }
        return null;
    }
}
