/*
 * These methods parse binary records from a RecordReader4 into spreadsheet model objects. Most of
 * them first call agfm and then read fields from the shared buffer agez at fixed byte offsets with
 * BitConverter and Encoding. Results go into the node's collection through aftf().aqdd, or into
 * lists and handlers held by ager. Some methods read ahead by record id with badb and step back
 * with bada(-2L) when the id does not match, so the caller sees that record again. The fields
 * agew, agex and agez are overwritten by every read, so each method uses them only until the next
 * read.
 */
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Parses two value slots of 10 bytes each, the first at byte 4 and the second at byte 14. Each
    /// slot holds a kind byte, a type byte and a payload from slot+2. Text for either slot comes
    /// after byte 24, and the second slot's text follows the first slot's.
    /// </summary>
    private void ReadCellRecord(RecordReader4 reader, ElementNode node)
    {
        CellRecord5 cellRecord = null;
        try
        {
            this.agfm(reader);
            ushort rw = System.BitConverter.ToUInt16(this.agez, 0);
            cellRecord = new CellRecord5(rw);
            cellRecord.almh = System.BitConverter.ToUInt16(this.agez, 2);
            int offset = 4;
            // textOffset is shared by both slots. For example, if the first slot holds 5 ASCII
            // characters, it moves from 24 to 30, and the second slot reads its encoding flag at
            // byte 30.
            int textOffset = 24;
            bool skipType = false;
            int length;
            byte kind = this.agez[offset];
            switch (kind)
            {
                case 0:
                    // Kind 0 in the first slot only skips the type byte, and parsing still goes on
                    // to the second slot. In the second slot, kind 0 returns at once.
                    skipType = true;
                    break;
                case 2:
                    // Reads a 32-bit integer from slot+2, which is bytes 6 to 9 for the first
                    // slot, and converts it with IntegerValueFactory.babk.
                    cellRecord.alml = IntegerValueFactory.babk(System.BitConverter.ToInt32(this.agez, offset + 2));
                    break;
                case 4:
                    // The 8-byte double runs from slot+2 to slot+9 and so fills the rest of the
                    // slot.
                    cellRecord.alml = System.BitConverter.ToDouble(this.agez, offset + 2);
                    break;
                case 6:
                {
                    // The character count is at slot+6. The byte at textOffset is a flag: 0 means
                    // one byte per character, and any other value means two-byte UTF-16.
                    length = this.agez[offset + 6];
                    if (this.agez[textOffset] == 0)
                    {
                        cellRecord.alml = Encoding.ASCII.GetString(this.agez, textOffset + 1, length);
                        textOffset += 1 + length;
                        break;
                    }
                    // For example, 3 UTF-16 characters take 6 bytes, so textOffset moves past the
                    // flag by 7.
                    cellRecord.alml = Encoding.Unicode.GetString(this.agez, textOffset + 1, length * 2);
                    textOffset += 1 + length * 2;
                    break;
                }
                case 8:
                    // If byte slot+3 is not 1, byte slot+2 is a boolean where only 1 is true.
                    // Otherwise slot+2 is a code that picks a string. Codes other than the seven
                    // listed leave alml unset.
                    if (this.agez[offset + 3] != 1)
                    {
                        cellRecord.alml = this.agez[offset + 2] == 1;
                        break;
                    }
                    switch (this.agez[offset + 2])
                    {
                        case 0:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 7:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 15:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 23:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 29:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 36:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 42:
                            cellRecord.alml = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                    }
                    break;
                case 12:
                    // Kinds 12 and 13 set the type directly and return, so the type byte and the
                    // second slot are never read. The finally block still runs.
                    cellRecord.almi = CellValueType.Text;
                    return;
                case 13:
                    cellRecord.almi = CellValueType.Error;
                    return;
            }
            if (!skipType)
            {
                // The type byte at slot+1 maps values 0 to 6 to a CellValueType. Any other value
                // leaves almi as it was.
                switch (this.agez[offset + 1])
                {
                    case 0:
                        cellRecord.almi = CellValueType.Blank;
                        break;
                    case 1:
                        cellRecord.almi = CellValueType.Number;
                        break;
                    case 2:
                        cellRecord.almi = CellValueType.Text;
                        break;
                    case 3:
                        cellRecord.almi = CellValueType.General;
                        break;
                    case 4:
                        cellRecord.almi = CellValueType.Boolean;
                        break;
                    case 5:
                        cellRecord.almi = CellValueType.Error;
                        break;
                    case 6:
                        cellRecord.almi = CellValueType.Formula;
                        break;
                }
            }
            // Moves to the second slot at byte 14. From here the same layout is repeated into almk
            // and almj.
            offset += 10;
            byte secondKind = this.agez[offset];
            switch (secondKind)
            {
                case 0:
                    return;
                case 2:
                    cellRecord.almk = IntegerValueFactory.babk(System.BitConverter.ToInt32(this.agez, offset + 2));
                    break;
                case 4:
                    cellRecord.almk = System.BitConverter.ToDouble(this.agez, offset + 2);
                    break;
                case 6:
                {
                    length = this.agez[offset + 6];
                    if (this.agez[textOffset] == 0)
                    {
                        cellRecord.almk = Encoding.ASCII.GetString(this.agez, textOffset + 1, length);
                        textOffset += 1 + length;
                        break;
                    }
                    cellRecord.almk = Encoding.Unicode.GetString(this.agez, textOffset + 1, length * 2);
                    textOffset += 1 + length * 2;
                    break;
                }
                case 8:
                    if (this.agez[offset + 3] != 1)
                    {
                        cellRecord.almk = this.agez[offset + 2] == 1;
                        break;
                    }
                    switch (this.agez[offset + 2])
                    {
                        case 0:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 7:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 15:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 23:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 29:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 36:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                        case 42:
                            cellRecord.almk = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                            break;
                    }
                    break;
                case 12:
                    cellRecord.almj = CellValueType.Text;
                    return;
                case 13:
                    cellRecord.almj = CellValueType.Error;
                    return;
            }
            switch (this.agez[offset + 1])
            {
                case 0:
                    cellRecord.almj = CellValueType.Blank;
                    break;
                case 1:
                    cellRecord.almj = CellValueType.Number;
                    break;
                case 2:
                    cellRecord.almj = CellValueType.Text;
                    break;
                case 3:
                    cellRecord.almj = CellValueType.General;
                    break;
                case 4:
                    cellRecord.almj = CellValueType.Boolean;
                    break;
                case 5:
                    cellRecord.almj = CellValueType.Error;
                    break;
                case 6:
                    cellRecord.almj = CellValueType.Formula;
                    break;
            }
        }
        finally
        {
            // This runs on every exit, early returns included, so a record that was only partly
            // filled is still converted through almm and added, and afss is cleared.
            ItemModel item = cellRecord.almm(node.aftf());
            node.aftf().aqdd(item);
            node.afss = false;
        }
    }

    /// <summary>
    /// Reads a header with the id at byte 12 and a flag at byte 14, where only 1 is true. It then
    /// reads textCount text records followed by formatCount format records. Each of them must carry
    /// id 2175.
    /// </summary>
    private void ReadFormattedRecord(RecordReader4 reader, ElementNode node)
    {
        this.agfm(reader);
        int id = System.BitConverter.ToUInt16(this.agez, 12);
        ItemModel itemModel = new ItemModel(node.aftc(), id);
        itemModel.aqdo(System.BitConverter.ToInt32(this.agez, 14) == 1);
        int firstLength = System.BitConverter.ToInt32(this.agez, 18);
        int secondLength = System.BitConverter.ToInt32(this.agez, 22);
        // If either length field is nonzero, the method returns without adding anything.
        if (firstLength != 0 || secondLength != 0)
        {
            return;
        }
        int textCount = System.BitConverter.ToInt32(this.agez, 26);
        int formatCount = System.BitConverter.ToInt32(this.agez, 30);
        DataBlock dataBlock = new DataBlock();
        for (int index = 0; index < textCount; index++)
        {
            this.agew = reader.badb(this.agey);
            if (this.agew != 2175)
            {
                // Steps back over the id just read so that the caller can dispatch that record,
                // and drops itemModel without adding it.
                reader.bada(-2L);
                return;
            }
            this.agfm(reader);
            byte kind = this.agez[12];
            // Only kind 6 with subtype 2 produces text: the character count is at byte 14, the
            // encoding flag at byte 22 and the characters start at byte 23. Kinds other than 6 and
            // 12 add nothing.
            if (kind == 6)
            {
                if (this.agez[13] == 2)
                {
                    if (this.agez[22] == 0)
                    {
                        dataBlock.awts(Encoding.ASCII.GetString(this.agez, 23, (int)this.agez[14]));
                    }
                    else
                    {
                        dataBlock.awts(Encoding.Unicode.GetString(this.agez, 23, (int)this.agez[14] * 2));
                    }
                }
            }
            else if (kind == 12)
            {
                // Kind 12 adds a true marker to the block through awtr.
                dataBlock.awtr(true);
            }
        }
        for (int index = 0; index < formatCount; index++)
        {
            this.agew = reader.badb(this.agey);
            if (this.agew != 2175)
            {
                reader.bada(-2L);
                return;
            }
            this.agfm(reader);
            FormatRecord formatRecord = new FormatRecord();
            // The fields between bytes 12 and 25 are 16-bit, except for the 32-bit value at byte
            // 16.
            formatRecord.xdt((int)System.BitConverter.ToInt16(this.agez, 12));
            formatRecord.xdu((int)System.BitConverter.ToInt16(this.agez, 14));
            formatRecord.xdv(System.BitConverter.ToInt32(this.agez, 16));
            // xdp gets the 16-bit value from byte 20 here, and below it gets an Alignment2 chosen
            // from byte 32.
            formatRecord.xdp((int)System.BitConverter.ToInt16(this.agez, 20));
            formatRecord.xdr((int)System.BitConverter.ToInt16(this.agez, 22));
            formatRecord.xdw((int)System.BitConverter.ToInt16(this.agez, 24));
            byte alignment = this.agez[32];
            // Values 1 to 5 map to named alignments. Any other value, 0 included, gives
            // Distributed.
            switch (alignment)
            {
                case 1:
                    formatRecord.xdp(Alignment2.General);
                    break;
                case 2:
                    formatRecord.xdp(Alignment2.Left);
                    break;
                case 3:
                    formatRecord.xdp(Alignment2.Center);
                    break;
                case 4:
                    formatRecord.xdp(Alignment2.Right);
                    break;
                case 5:
                    formatRecord.xdp(Alignment2.Justify);
                    break;
                default:
                    formatRecord.xdp(Alignment2.Distributed);
                    break;
            }
            dataBlock.awtr(formatRecord);
        }
        // The item is added only when every text and format record has been read.
        itemModel.aqdm(dataBlock);
        itemModel.aqdp(HorizontalAlignment2.Justify);
        node.aftf().aqdd(itemModel);
    }

    /// <summary>
    /// Finds the first shape from ager.ljw() whose ftz() equals the 16-bit id at byte 6. The record
    /// is ignored if no shape matches or if the match is not a FormulaCell.
    /// </summary>
    private void ReadEnumeratedRecords(RecordReader4 reader)
    {
        this.agfm(reader);
        int id = System.BitConverter.ToUInt16(this.agez, 6);
        IShapeNode shapeNode = null;
        foreach (IShapeNode candidate in this.ager.ljw())
        {
            if (candidate.ftz() == id)
            {
                shapeNode = candidate;
                break;
            }
        }
        if (shapeNode == null)
        {
            return;
        }
        if (shapeNode is FormulaCell)
        {
            FormulaWriter writer = ((FormulaCell)shapeNode).akzc();
            // Passes bytes 0–1 to taf and byte 2 to tah, then sets tah(true), then passes the
            // text. The text's character count is at byte 8, its encoding flag at byte 10 and its
            // characters start at byte 11.
            writer.taf((int)System.BitConverter.ToUInt16(this.agez, 0));
            writer.tah((int)this.agez[2]);
            writer.tah(true);
            int length = System.BitConverter.ToUInt16(this.agez, 8);
            if (this.agez[10] == 0)
            {
                writer.tah(Encoding.ASCII.GetString(this.agez, 11, length));
            }
            else
            {
                writer.tah(Encoding.Unicode.GetString(this.agez, 11, length * 2));
            }
        }
    }

    /// <summary>
    /// Collects one record and its continuations, then passes the list to ager.lhm.
    /// </summary>
    private void ReadRecordChain(RecordReader4 reader)
    {
        ArrayList arrayList = new ArrayList();
        // Steps back over the id so that WriteRecordId rereads the record from its start.
        reader.bada(-2L);
        this.WriteRecordId(reader);
        arrayList.Add(this.agez);
        int headerLength = this.agez.Length - 12;
        // The declared total is at byte 8, and the first record counts for its length minus 12.
        // For example, a total of 100 with a 62-byte first record leaves 50. A 34-byte
        // continuation then subtracts 30, which leaves 20.
        int remaining = System.BitConverter.ToInt32(this.agez, 8);
        remaining -= headerLength;
        while (remaining > 0)
        {
            this.WriteRecordId(reader);
            int recordId = System.BitConverter.ToInt16(this.agez, 0);
            // A continuation must have id 233 or 60. Any other id makes the method throw an
            // IOException.
            if (recordId != 233 && recordId != 60)
            {
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
            arrayList.Add(this.agez);
            remaining -= this.agez.Length - 4;
        }
        this.ager.lhm(arrayList);
    }

    private void ReadStringRecord2(RecordReader4 reader)
    {
        this.agfm(reader);
        // If byte 2 is 0, the rest of the buffer from byte 3 is decoded with BlobCodec.akeu.
        // Otherwise it is read as UTF-16.
        bool flag = (int)this.agez[2] == 0;
        if (flag)
        {
            this.ager.lio(BlobCodec.akeu(this.agez, 3, this.agez.Length - 3));
        }
        else
        {
            this.ager.lio(Encoding.Unicode.GetString(this.agez, 3, this.agez.Length - 3));
        }
    }

    private void ProcessRecord(RecordReader4 reader)
    {
        // Each call creates a new RecordProcessor and hands it agep, ager, this reader object and
        // the stream.
        RecordProcessor processor = new RecordProcessor();
        processor.avsa(this.agep, this.ager, this, reader);
    }

    private void ReadStyleRecord2(RecordReader4 reader)
    {
        // If ljv() is null, a SheetRecordHandler over ager is registered through lhl before the
        // record is parsed.
        if (this.ager.ljv() == null)
        {
            this.ager.lhl(new SheetRecordHandler(this.ager));
        }
        this.agfm(reader);
        StyleRecord2 styleRecord = new StyleRecord2((int)this.agez[0]);
        // nxb gets byte 0 first and then the 16-bit value at byte 1.
        styleRecord.nxb((int)this.agez[0]);
        styleRecord.nxb((int)System.BitConverter.ToUInt16(this.agez, 1));
        styleRecord.nxf((int)System.BitConverter.ToInt16(this.agez, 3));
        styleRecord.nxg((int)System.BitConverter.ToUInt16(this.agez, 5));
        // Entries start at byte 9 and are 6 bytes each: two 16-bit values and then two bytes. A
        // tail shorter than 6 bytes is ignored. For example, a 27-byte buffer gives entries at 9,
        // 15 and 21, and the loop stops when i reaches 27.
        int i = 9;
        while (i + 6 <= this.agez.Length)
        {
            Bounds2 item = default(Bounds2);
            item.adff = System.BitConverter.ToUInt16(this.agez, i);
            item.adfg = System.BitConverter.ToUInt16(this.agez, i + 2);
            item.adfh = this.agez[i + 4];
            item.adfi = this.agez[i + 5];
            styleRecord.nxd().Add(item);
            i += 6;
        }
        this.ager.ljv().Add(styleRecord);
    }

    /// <summary>
    /// Steps back over the id, then stores raw records in ager.ljt() until it meets id 442, 10, 239
    /// or 432. That id is unread so that the caller can handle it.
    /// </summary>
    private void ReadNextRecord(RecordReader4 reader)
    {
        reader.bada(-2L);
        if (this.ager.ljt() == null)
        {
            this.ager.lhl(new ArrayList());
        }
        while (true)
        {
            this.agew = reader.badb(this.agey);
            if (this.agew == 442 || this.agew == 10 || this.agew == 239 || this.agew == 432)
            {
                reader.bada(-2L);
                return;
            }
            this.agex = reader.badb(this.agey);
            // Steps back past both the id and the length, so the copy into agez includes the
            // 4-byte header. For example, a length of 20 gives a 24-byte array.
            reader.bada(-4L);
            int length = (int)this.agex;
            this.agez = new byte[length + 4];
            reader.bada(this.agez);
            this.ager.ljt().Add(this.agez);
        }
    }
}
