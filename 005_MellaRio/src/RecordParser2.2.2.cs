/*
 * Decodes binary spreadsheet records into cell values, row and column pairs, flags and nested
 * object state. Each reader calls ReadRecord or ReadRecordAt, then takes fields at fixed byte
 * offsets from the shared buffer afls. Record codes and lengths come from reader.baap and are
 * stored in aflr and aflt, while reader.baao is given lengths and offsets to move through the
 * stream. ProcessRecordStream follows nested records by depth, and ReadBlockRecords and
 * ReadPrimaryRecords loop over a run of accepted codes and stop at the first other code.
 * CollectRecordGroups turns per-block entry lists into padded value lists and hands each one to
 * the object its block descriptor holds.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
    private void CollectRecordGroups(ArrayList[] groups, byte mode)
    {
        // Group index i pairs with blockDescriptors[i]; a null or empty group is skipped and no
        // cell is built for it.
        for (int index = 0; index < groups.Length; index++)
        {
            if (groups[index] == null || groups[index].Count == 0)
            {
                continue;
            }
            BlockDescriptor descriptor = (BlockDescriptor)this.blockDescriptors[index];
            RangeDataSource cell = WriterFactory.Create(this.cellContext, this.formulaContext);
            DataType3 type = DataType3.Number;
            int position = 0;
            // The gap filling below expects entries in ascending oir order, so the sort has to
            // come first or padding and slot positions would not line up.
            groups[index].Sort(new EntryOrderComparer());
            ArrayList values = new ArrayList();
            // One entry with both oiu and oit false makes the whole group String; otherwise it
            // stays Number.
            for (int i = 0; i < groups[index].Count; i++)
            {
                CellEntry4 entry = (CellEntry4)groups[index][i];
                if (!entry.oiu && !entry.oit)
                {
                    type = DataType3.String;
                    break;
                }
            }
            for (int i = 0; i < groups[index].Count; i++)
            {
                CellEntry4 entry = (CellEntry4)groups[index][i];
                // oir acts as a 1-based slot: with oir values 3 and 5, two pads are added, then
                // the value, then one pad, then the value, giving five items. Entries that share
                // an oir are both added with no padding.
                while (position < entry.oir - 1)
                {
                    if (type != DataType3.String)
                    {
                        values.Add(0d);
                    }
                    else
                    {
                        values.Add(RecordTableEnumerator.b("", 7));
                    }
                    position++;
                }
                values.Add(entry.ois);
                position = entry.oir;
            }
            // The cell gets the value list and then the type through two calls with the same name.
            cell.__n5feceb66ffc86f38d952786c(values);
            cell.__n5feceb66ffc86f38d952786c(type);
            // apwz picks how apwy is cast: 0 means CellValue2 and 2 means CellFormatRecord; other
            // values do nothing further.
            if (descriptor.apwz == 0)
            {
                CellValue2 value = (CellValue2)descriptor.apwy;
                // Mode 1, 2 or 3 picks a slot pair; when the slot already holds an object, only
                // the values are pushed into it, otherwise the new cell is stored. Other modes
                // change nothing.
                switch (mode)
                {
                    case 1:
                        if (value.atbo() != null)
                        {
                            value.atbo().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            value.atbp(cell);
                        }
                        break;
                    case 2:
                        if (value.atbr() != null)
                        {
                            value.atbr().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            value.atat(cell);
                        }
                        break;
                    case 3:
                        if (value.atbt() != null)
                        {
                            value.atbt().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            value.atbn(cell);
                        }
                        break;
                }
            }
            else if (descriptor.apwz == 2)
            {
                CellFormatRecord format = (CellFormatRecord)descriptor.apwy;
                // apxa chooses which of the two format slots gets the values or the new cell.
                if (descriptor.apxa)
                {
                    if (format.apzs() != null)
                    {
                        format.apzs().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        format.apzk(cell);
                    }
                }
                else
                {
                    if (format.apzu() != null)
                    {
                        format.apzu().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        format.apzn(cell);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offsets 0 and 2 hold row and column and offset 6 holds the double, so bytes 4 and 5 are not
    /// read. BitConverter uses host byte order.
    /// </summary>
    private double ReadNumericCell(out ushort row, out ushort column)
    {
        this.ReadRecord();
        row = BitConverter.ToUInt16(this.afls, 0);
        column = BitConverter.ToUInt16(this.afls, 2);
        return BitConverter.ToDouble(this.afls, 6);
    }

    /// <summary>
    /// Row and column use the same offsets as the other cell readers; the byte at offset 6 selects
    /// the branch.
    /// </summary>
    private string ReadLabelCell(out ushort row, out ushort column)
    {
        this.ReadRecord();
        row = BitConverter.ToUInt16(this.afls, 0);
        column = BitConverter.ToUInt16(this.afls, 2);
        byte code = this.afls[6];
        switch (code)
        {
            case 0:
                return RecordTableEnumerator.b("", 7);
            case 7:
                return RecordTableEnumerator.b("", 7);
            case 15:
                return RecordTableEnumerator.b("", 7);
            case 23:
                return RecordTableEnumerator.b("", 7);
            case 29:
                return RecordTableEnumerator.b("", 7);
            case 36:
                return RecordTableEnumerator.b("", 7);
            case 42:
                return RecordTableEnumerator.b("", 7);
            default:
                return RecordTableEnumerator.b("", 7);
        }
    }

    private string ReadFormattedString(out ushort row, out ushort column)
    {
        this.ReadRecord();
        row = BitConverter.ToUInt16(this.afls, 0);
        column = BitConverter.ToUInt16(this.afls, 2);
        // length counts characters, not bytes. When it is 0, "" is returned before the flag byte
        // at offset 8 is read.
        int length = BitConverter.ToUInt16(this.afls, 6);
        if (length == 0)
        {
            return "";
        }
        // A nonzero flag means two bytes per character, so a length of 3 reads 6 bytes from offset
        // 9; a zero flag reads 3 single-byte ASCII characters.
        if (this.afls[8] != 0)
        {
            return Encoding.Unicode.GetString(this.afls, 9, 2 * length);
        }
        return Encoding.ASCII.GetString(this.afls, 9, length);
    }

    private void ProcessRecordStream()
    {
        this.context.SetShown(true);
        // ApplySheetFlags reads the next record itself, so it has to run before the loop reads any
        // codes.
        this.ApplySheetFlags();
        // Code 4147 raises depth and 4148 lowers it. The method returns only when a 4148 brings
        // depth back to 0, after passing shapes to record.acxq.
        int depth = 0;
        ColorReference shapes = this.context.Shapes();
        CellRecord record = new CellRecord(this.cellContext, this.context);
        while (true)
        {
            this.aflr = this.reader.baap(this.aflp);
            ushort code = this.aflr;
            switch (code)
            {
                case 10:
                case 574:
                    // Codes 10 and 574 end parsing with an IOException.
                    throw new IOException(RecordTableEnumerator.b("", 7));
                case 4133:
                    this.ReadObjectBody(record, false);
                    break;
                case 4146:
                    // The cast throws InvalidCastException if the CellRecord instance is not an
                    // ElementState.
                    this.ReadShapeProperties((ElementState)record);
                    break;
                case 4147:
                    depth++;
                    this.WriteSeparator();
                    break;
                case 4148:
                    this.WriteDefaultRecord();
                    depth--;
                    if (depth == 0)
                    {
                        if (record != null)
                        {
                            record.acxq(shapes);
                        }
                        return;
                    }
                    break;
                default:
                    // Any other code has its length word read into aflt, which is then passed to
                    // reader.baao.
                    this.aflt = this.reader.baap(this.aflp);
                    this.reader.baao((int)this.aflt);
                    break;
            }
        }
    }

    /// <summary>
    /// Each of the four low bits of the first byte drives one setter on the Shapes object. For
    /// example, 0x05 sets xaz and xba to true and xap and xax to false.
    /// </summary>
    private void ApplySheetFlags()
    {
        this.ReadRecord();
        this.context.Shapes().xaz((this.afls[0] & 1) != 0);
        this.context.Shapes().xap((this.afls[0] & 2) != 0);
        this.context.Shapes().xba((this.afls[0] & 4) != 0);
        this.context.Shapes().xax((this.afls[0] & 8) != 0);
    }

    private void ReadBlockRecords()
    {
        // The record already identified by aflr is read first. Its buffer heads a new list that is
        // assigned to context.Columns before the loop adds the buffers of following 2129, 2132 and
        // 2133 records.
        this.ReadRecordAt((int)this.aflr);
        ArrayList blocks = new ArrayList();
        this.context.Columns = blocks;
        blocks.Add(this.afls);
        while (true)
        {
            this.aflr = this.reader.baap(this.aflp);
            ushort code = this.aflr;
            if (code == 2129 || code == 2132 || code == 2133)
            {
                this.ReadRecordAt((int)this.aflr);
                blocks.Add(this.afls);
                continue;
            }
            break;
        }
        // The loop stops after reading a code it does not accept, and reader.baao is then called
        // with -2.
        this.reader.baao(-2);
    }

    private void ReadPrimaryRecords()
    {
        this.reader.baao(-2);
        int length = 0;
        while (true)
        {
            this.aflr = this.reader.baap(this.aflp);
            ushort code = this.aflr;
            switch (code)
            {
                case 2129:
                    {
                        // The length read here covers the 4 bytes passed to baao and the 2-byte
                        // inner code, so the remaining length - 6 bytes are skipped. A length of
                        // 20 skips 14.
                        length = this.reader.baap(this.aflp);
                        this.reader.baao(4);
                        this.aflr = this.reader.baap(this.aflp);
                        ushort inner = this.aflr;
                        if (inner == 10 || inner == 574)
                        {
                            throw new IOException(RecordTableEnumerator.b("", 17));
                        }
                        if (inner != 4192)
                        {
                            this.reader.baao(length - 6);
                        }
                        else
                        {
                            // Only inner code 4192 is decoded, and each decoded record adds one
                            // Item to rangeRefs.
                            this.ReadWindowSettings(this.rangeRefs);
                        }
                        break;
                    }
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    this.aflt = this.reader.baap(this.aflp);
                    this.reader.baao((int)this.aflt);
                    break;
                // The first code outside 2129 to 2133 ends the loop, and baao is called with -2
                // before returning.
                default:
                    this.reader.baao(-2);
                    return;
            }
        }
    }

    private void ReadWindowSettings(ArrayList list)
    {
        this.ReadRecord();
        // Five ushorts are read at offsets 0 to 8. adcl and adcm come from 6 and 8, after adcn at
        // 4, so the offsets do not follow the field names.
        Item item = new Item(this.context, 0, false);
        item.adcj = BitConverter.ToUInt16(this.afls, 0);
        item.adck = BitConverter.ToUInt16(this.afls, 2);
        item.adcn = BitConverter.ToUInt16(this.afls, 4);
        item.adcl = BitConverter.ToUInt16(this.afls, 6);
        item.adcm = BitConverter.ToUInt16(this.afls, 8);
        list.Add(item);
    }

    private int ReadIndexValue()
    {
        this.ReadRecord();
        int result = BitConverter.ToUInt16(this.afls, 0);
        // 65535 is mapped to 0, so callers cannot tell it apart from a stored 0.
        if (result == 65535)
        {
            result = 0;
        }
        return result;
    }
}
