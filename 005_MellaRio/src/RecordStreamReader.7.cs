/*
 * Decodes binary records into the workbook model reached through ager, reading fixed offsets out
 * of the shared buffer agez. Each parser decodes one record layout. ReadData or BuildPayload fills
 * agez, except in ParseRecords and ParseSections, which expect it already filled. Variable-length
 * parts move a running offset forward, and nested sub-records go to ProcessNestedRecord, which
 * returns the offset after them. ReceiveLoop runs ParseBody for as long as the reader yields id
 * 2162, and ParseNodeList pushes node settings down through group nodes recursively.
 */
using System;
using System.Collections;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Walks the collection depth-first, copying each node's own fqr value onto the node and
    /// descending into group nodes; a null collection does nothing.
    /// </summary>
    private void ParseNodeList(ChildCollection nodes)
    {
        Workbook4 workbook;
        int i;
        IShapeNode node;
        if(nodes != null)
        {
            for(i = 0; i < nodes.Count; i++)
            {
                node = nodes.veq(i);
                // Inherit values are skipped, so only explicit settings are applied through fss.
                if(node.fuc().avqv().fqr != FlagKind.Inherit)
                {
                    node.fss(node.fuc().avqv().fqr);
                }
                if(node.fuu() == NodeKind.Group)
                {
                    // Group nodes are cast to ClipNode, which throws InvalidCastException for any
                    // other node type; recursion continues on the child collection of that node's
                    // workbook.
                    workbook = ((ClipNode)node).alld();
                    this.ParseNodeList(workbook.rhb());
                }
            }
        }
    }

    /// <summary>
    /// The workbook from ljx() is loaded whatever the value of skipMode; skipMode only suppresses
    /// the calc-mode step after it.
    /// </summary>
    private void ApplyLinkState(bool skipMode)
    {
        this.LoadWorkbook(this.ager.ljx());
        if(skipMode)
            return;
        // Manual and Automatic both pass 100 to lin; any other mode, such as
        // AutomaticExceptTables, leaves lin uncalled.
        switch(this.ager.lkj())
        {
            case CalcMode.Manual:
                this.ager.lin(100);
                break;

            case CalcMode.Automatic:
                this.ager.lin(100);
                break;
        }
    }

    private void ParseHeader(RecordReader4 reader)
    {
        this.ReadData(reader);
        // lkh() may be null; when it is present, slot 2 receives the unsigned 16-bit value at
        // bytes 12–13.
        if(this.ager.lkh() != null)
            this.ager.lkh()[2] = BitConverter.ToUInt16(this.agez, 12);
        // Bit 0 of byte 14 sets AutomaticExceptTables; when the bit is clear, the current mode is
        // kept, not reset.
        if((this.agez[14] & 1) != 0)
            this.ager.lhl(CalcMode.AutomaticExceptTables);
        // Bit 1 of byte 14 is passed as a bool, so this call runs whether the bit is set or clear.
        this.ager.lin((this.agez[14] & 2) != 0);
    }

    /// <summary>
    /// Reads a bounds list into the row that lkd().tkc(index) returns for the index lkd().tkc()
    /// gives, then stores a trailing 32-bit value in aztv.
    /// </summary>
    private void ParseRecords()
    {
        int rowIndex;
        RowInfo row;
        int offset;
        int count;
        int i;
        Bounds2 bounds;
        rowIndex = this.ager.lkd().tkc();
        row = this.ager.lkd().tkc(rowIndex);
        offset = 19;
        // The count sits at 19 while entries start at 27, so bytes 21–26 are skipped; each entry
        // takes 8 bytes.
        count = BitConverter.ToUInt16(this.agez, offset);
        offset += 8;
        for(i = 0; i < count; i++)
        {
            bounds = new Bounds2();
            bounds.adff = BitConverter.ToUInt16(this.agez, offset);
            bounds.adfg = BitConverter.ToUInt16(this.agez, offset + 2);
            // adfh and adfi are read signed here, so bytes FF FF give -1 rather than 65535.
            bounds.adfh = BitConverter.ToInt16(this.agez, offset + 4);
            bounds.adfi = BitConverter.ToInt16(this.agez, offset + 6);
            row.aztw(bounds);
            offset += 8;
        }
        // The offset now points just past the list; with a count of 2 this value is read at 27 +
        // 16 = 43.
        row.aztv = BitConverter.ToInt32(this.agez, offset);
    }

    /// <summary>
    /// Builds a new ItemInfo from the same bounds layout as ParseRecords. It then reads a flag
    /// field, a 16-bit value, a prefixed string and an optional blob, and only then adds the item
    /// to lkc().
    /// </summary>
    private void ParseSections()
    {
        ItemInfo item;
        int offset;
        int count;
        int i;
        Bounds2 bounds;
        bool hasData;
        int length;
        item = new ItemInfo(this.ager.lkc());
        offset = 19;
        count = BitConverter.ToUInt16(this.agez, offset);
        offset += 8;
        for(i = 0; i < count; i++)
        {
            bounds = new Bounds2();
            bounds.adff = BitConverter.ToUInt16(this.agez, offset);
            bounds.adfg = BitConverter.ToUInt16(this.agez, offset + 2);
            bounds.adfh = BitConverter.ToUInt16(this.agez, offset + 4);
            bounds.adfi = BitConverter.ToUInt16(this.agez, offset + 6);
            item.ziz(bounds);
            offset += 8;
        }
        // Bit 0 of the byte after the list decides whether a blob follows; the flag field takes 4
        // bytes.
        hasData = (this.agez[offset] & 1) != 0;
        offset += 4;
        // When fewer than 4 bytes remain before agex, the method returns before ajct, so a
        // truncated record adds no item.
        if(offset + 4 > this.agex)
            return;
        // Reads 16 bits but moves 4 bytes forward.
        item.ziz(BitConverter.ToUInt16(this.agez, offset));
        offset += 4;
        item.zja(this.ReadPrefixedString(this.agez, ref offset));
        if(hasData)
        {
            // The blob keeps its own 4-byte length prefix: for length 10, 14 bytes are copied from
            // the prefix on. A negative or overlong length leaves ziy unset, but the item is still
            // added.
            length = BitConverter.ToInt32(this.agez, offset);
            if(length >= 0 && length <= this.agez.Length - offset - 4)
            {
                item.ziy = new byte[length + 4];
                Array.Copy(this.agez, offset, item.ziy, 0, length + 4);
            }
        }
        this.ager.lkc().ajct(item);
    }

    private void ParseDescriptors(RecordReader4 reader)
    {
        this.ReadData(reader);
        // kind is a signed 16-bit value at 12, and the group index is a 32-bit value at 14; an
        // index that tct does not resolve ends the method quietly.
        int kind = BitConverter.ToInt16(this.agez, 12);

        int groupIndex = BitConverter.ToInt32(this.agez, 14);

        RecordGroup group = this.ager.liq().tct(groupIndex);
        if(group == null)
            return;

        int offset = 18;
        // Kind 0 reads three 32-bit lengths 8 bytes apart, with nested data from 54. Each nonzero
        // length consumes data at the running offset, so the first, second and third calls must
        // run in that order.
        if(kind == 0)
        {
            int firstLength = BitConverter.ToInt32(this.agez, 18);
            int secondLength = BitConverter.ToInt32(this.agez, 26);
            int thirdLength = BitConverter.ToInt32(this.agez, 34);
            offset = 54;
            if(firstLength != 0)
            {
                offset = this.ProcessNestedRecord(offset, group.qkp(), firstLength);
            }

            if(secondLength != 0)
            {
                offset = this.ProcessNestedRecord(offset, group.qlo(), secondLength);
            }

            if(thirdLength != 0)
            {
                offset = this.ProcessNestedRecord(offset, group.qls(), thirdLength);
            }
        }else if(kind == 1)
        {
            // Kind 1 takes four booleans from the low bits of byte 18, then a prefixed string
            // starting at 20.
            byte flags = this.agez[18];
            group.qlh((flags & 1) != 0);
            group.qla((flags & 2) != 0);
            group.qjz((flags & 4) != 0);
            group.qjt((flags & 8) != 0);
            offset += 2;
            group.qjo(this.ReadPrefixedString(this.agez, ref offset));
        }else if(kind == 2)
        {
            // Kind 2 reads two prefixed strings back to back; the ref offset makes the second
            // start where the first ended. Other kinds are ignored.
            group.qkf(this.ReadPrefixedString(this.agez, ref offset));
            group.qjz(this.ReadPrefixedString(this.agez, ref offset));
        }
    }

    private void ParseBody(RecordReader4 reader)
    {
        int boundsCount;
        int offset;
        ArrayList boundsList;
        int i;
        Bounds2 bounds;
        int entryCount;
        ReferenceEntry entry;
        int firstLength;
        uint flags;
        int secondLength;
        int length;
        uint extraFlags;
        int size;
        this.agez = this.BuildPayload(reader);
        // The group is created and registered before any check, so records that are not decoded
        // still get a group.
        RecordGroup group = new RecordGroup(this.ager.liq());
        this.ager.liq().tct(group);
        // Only layout 5 is decoded; any other value stores the whole payload raw in qig.
        if(this.agez[12] != 5)
        {
            group.qig = this.agez;
            return;
        }

        boundsCount = BitConverter.ToUInt16(this.agez, 19);
        offset = 27;
        boundsList = new ArrayList();
        for(i = 0; i < boundsCount; i++)
        {
            bounds = new Bounds2();
            bounds.adff = BitConverter.ToUInt16(this.agez, offset);
            bounds.adfg = BitConverter.ToUInt16(this.agez, offset + 2);
            bounds.adfh = BitConverter.ToUInt16(this.agez, offset + 4);
            bounds.adfi = BitConverter.ToUInt16(this.agez, offset + 6);
            offset += 8;
            boundsList.Add(bounds);
        }

        // Only the first bounds entry is copied into the group's four fields; the rest are read
        // and then dropped.
        if(boundsList.Count > 0)
        {
            Bounds2 first = (Bounds2)boundsList[0];
            group.qjo(first.adff);
            group.qjt(first.adfg);
            group.qjr(first.adfh);
            group.qju(first.adfi);
        }
        // The byte after the bounds selects the tag: 2 gives Internal, 3 gives External, and
        // anything else gives None.
        switch(this.agez[offset])
        {
            case 2:
                group.qjo(TagKind.Internal);
                break;

            case 3:
                group.qjo(TagKind.External);
                break;

            default:
                group.qjo(TagKind.None);
                break;
        }

        // When qki() reports nonzero, the payload is kept raw in qig and decoding stops.
        if((int)group.qki() != 0)
        {
            group.qig = this.agez;
            return;
        }

        // A 64-byte fixed block follows the tag byte: 32-bit fields at +4 and +28 to +44, and 16
        // bytes at +48.
        group.qkp(BitConverter.ToInt32(this.agez, offset + 4));
        group.qjo(BitConverter.ToUInt32(this.agez, offset + 28));
        if((group.qkj() & 2u) != 0)
            group.qlb().afsy(group.qlt());
        group.qkl(BitConverter.ToInt32(this.agez, offset + 32));
        group.qkn(BitConverter.ToInt32(this.agez, offset + 36));
        group.qkg(BitConverter.ToInt32(this.agez, offset + 40));
        group.qjz(BitConverter.ToInt32(this.agez, offset + 44));
        group.qjo(new byte[0x10]);
        // The copy writes into whatever qkf() returns after the 16-byte array has been assigned.
        Array.Copy(this.agez, offset + 48, group.qkf(), 0, 0x10);
        offset += 64;
        group.qka(this.ReadPrefixedString(this.agez, ref offset));
        // The entry count is read before the optional strings that qkq() and qkr() enable, so
        // those strings sit between the count and the entries.
        entryCount = BitConverter.ToUInt16(this.agez, offset);
        offset += 2;
        if(group.qkq())
            group.qkg(this.ReadPrefixedString(this.agez, ref offset));
        if(group.qkr())
            group.qkp(this.ReadPrefixedString(this.agez, ref offset));

        for(i = 0; i < entryCount; i++)
        {
            // Each entry is added to its collection before its fields are read; zpi first takes
            // the index and later a string. The fixed header is 36 bytes.
            entry = new ReferenceEntry(group.qjv());
            group.qjv().asoc(entry);
            entry.zpi(i);
            entry.zpe = BitConverter.ToInt32(this.agez, offset);
            entry.zpd = BitConverter.ToInt32(this.agez, offset + 4);
            entry.zor = BitConverter.ToInt32(this.agez, offset + 8);
            entry.zpo((Mode)this.agez[offset + 12]);
            firstLength = BitConverter.ToInt32(this.agez, offset + 16);
            flags = BitConverter.ToUInt32(this.agez, offset + 24);
            entry.zpf = flags;
            secondLength = BitConverter.ToInt32(this.agez, offset + 28);
            offset += 36;
            entry.zpi(this.ReadPrefixedString(this.agez, ref offset));
            if(!group.qko())
                entry.zpl(this.ReadPrefixedString(this.agez, ref offset));
            if(firstLength > 0)
                offset = this.ProcessNestedRecord(offset, entry.zpv(), firstLength);
            if(secondLength > 0)
                offset = this.ProcessNestedRecord(offset, entry.zpu(), secondLength);
            // The optional sections follow in flag-bit order 1, 4, 8, 128, 1024. Bit 1 skips a
            // 32-bit length plus 2 more bytes, and bit 4 skips a 16-bit length and its data.
            if((flags & 1u) != 0)
            {
                length = BitConverter.ToInt32(this.agez, offset);
                offset += 6 + length;
            }
            if((flags & 4u) != 0)
            {
                length = BitConverter.ToUInt16(this.agez, offset);
                offset += 2 + length;
            }
            if((flags & 8u) != 0)
            {
                length = BitConverter.ToUInt16(this.agez, offset);
                // For bits 8 and 128, the blob and its 2-byte prefix are copied together. A length
                // past the buffer end stops the whole parse, leaving any later entries unread.
                if(length > this.agez.Length - offset - 2)
                    return;
                entry.zop = new byte[length + 2];
                Array.Copy(this.agez, offset, entry.zop, 0, length + 2);
                offset += length + 2;
            }
            if((flags & 128u) != 0)
            {
                length = BitConverter.ToUInt16(this.agez, offset);
                if(length > this.agez.Length - offset - 2)
                    return;
                entry.zoq = new byte[length + 2];
                Array.Copy(this.agez, offset, entry.zoq, 0, length + 2);
                offset += length + 2;
            }
            if((flags & 1024u) != 0)
                entry.zpo(this.ReadPrefixedString(this.agez, ref offset));
            if(this.agez[12] == 1)
            {
                offset += 12;
                extraFlags = BitConverter.ToUInt32(this.agez, offset);
                offset += 4;
                if((extraFlags & 16u) != 0)
                {
                    switch(entry.zpd)
                    {
                        case 1:
                        case 8:
                        case 11:
                            size = BitConverter.ToUInt16(this.agez, offset);
                            offset += 2;
                            if(this.agez[offset + 2] == 0)
                                offset += size + 3;
                            else
                                offset += size * 2 + 3;
                            break;

                        case 2:
                        case 4:
                        case 6:
                            offset += 8;
                            break;

                        case 3:
                            offset += 4;
                            break;
                    }
                }
                if((extraFlags & 64u) != 0)
                {
                    length = BitConverter.ToUInt16(this.agez, offset);
                    offset += 2 + length;
                }
                offset += 4;
            }
        }
    }

    /// <summary>
    /// Calls ParseBody once for each id 2162 that badb returns; on any other id it calls bada(-2)
    /// and returns.
    /// </summary>
    private void ReceiveLoop(RecordReader4 reader)
    {
        while(true)
        {
            this.agew = reader.badb(this.agey);
            if(this.agew != 2162)
            {
                reader.bada(-2);
                return;
            }
            this.ParseBody(reader);
        }
    }

}
