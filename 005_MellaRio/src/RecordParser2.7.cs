/*
 * Parses binary records from a RecordStream into the workbook model reached through ahef, reading
 * fields at fixed offsets of the shared buffer ahen with BitConverter. Variable-length parts are
 * consumed by ReadPrefixedString and ahew, which move a running cursor forward. ReceiveLoop hands
 * each record with id 2162 to ParseBody, which loads ahen through ReadPayload, while ParseSection
 * and ApplyFlags load it through ahfa. ReadEntries and ReadRecord never load ahen themselves, so
 * the caller must fill it before calling them. WalkNodes and WaitUntilReady walk the drawing-shape
 * tree separately from the record parsing.
 */
using System;
using System.Collections;
internal partial class RecordParser2
{
    /// <summary>
    /// Depth-first walk: a shape whose frd value is not Unset gets it through SetMode before any
    /// Group descent, so a group is updated before its children. A null or empty list ends the
    /// recursion.
    /// </summary>
    private void WalkNodes(ItemList2 A_0)
    {
        if (A_0 == null || A_0.Count <= 0)
        {
            return;
        }
        for (int num = 0; num < A_0.Count; num++)
        {
            DrawingShape val = A_0.vza(num);
            if (val.Commands().awye().frd != CellKind7.Unset)
            {
                val.SetMode(val.Commands().awye().frd);
            }
            if (val.GetAlignment() == NodeKind.Group)
            {
                // The cast to BaseRecord reaches Target(), whose rpv() list holds the group's
                // child shapes.
                WorkbookContext2 val2 = ((BaseRecord)val).Target();
                WalkNodes(val2.rpv());
            }
        }
    }

    /// <summary>
    /// Shape modes are always applied first. When A_0 is false, loa(100) runs only if lrc() reports
    /// Pending or Loading. Any other state, or A_0 true, leaves the book as it is.
    /// </summary>
    private void WaitUntilReady(bool A_0)
    {
        WalkNodes(ahef.lqq());
        if (!A_0)
        {
            switch (ahef.lrc())
            {
            case BookState.Pending:
                ahef.loa(100);
                break;
            case BookState.Loading:
                ahef.loa(100);
                break;
            }
        }
    }

    /// <summary>
    /// Loads the record into ahen through ahfa. Byte 14 bit 0 marks the book Loaded and bit 1 goes
    /// to lor, so byte 14 = 3 sets Loaded and passes true, while 2 only passes true.
    /// </summary>
    private void ApplyFlags(RecordStream A_0)
    {
        ahfa(A_0);
        if (ahef.lra() != null)
        {
            // The write happens only when lra() returns an array; a null result skips the uint16
            // at offset 12.
            ahef.lra()[2] = BitConverter.ToUInt16(ahen, 12);
        }
        if (((uint)ahen[14] & 1u) != 0)
        {
            ahef.loa(BookState.Loaded);
        }
        ahef.lor(((uint)ahen[14] & 2u) != 0);
    }

    /// <summary>
    /// The target list is lqw().ttm(index), using the index that ttm() returns.
    /// </summary>
    private void ReadEntries()
    {
        int val = ahef.lqw().ttm();
        ListData val2 = ahef.lqw().ttm(val);
        // The count is a uint16 at 19, and entries start 8 bytes later at 27. Each entry is 8
        // bytes: two uint16 then two signed int16. With count 2 the entries sit at 27 and 35, and
        // bbch is read from 43.
        int num = 19;
        int num2 = BitConverter.ToUInt16(ahen, num);
        num += 8;
        for (int i = 0; i < num2; i++)
        {
            CellBounds val3 = default(CellBounds);
            val3.Left = BitConverter.ToUInt16(ahen, num);
            val3.aeer = BitConverter.ToUInt16(ahen, num + 2);
            val3.aees = BitConverter.ToInt16(ahen, num + 4);
            val3.Bottom = BitConverter.ToInt16(ahen, num + 6);
            CellBounds val4 = val3;
            val2.bbci(val4);
            num += 8;
        }
        val2.bbch = BitConverter.ToInt32(ahen, num);
        num += 4;
    }

    /// <summary>
    /// Uses the same bounds layout as ReadEntries, but all four fields are read unsigned. The
    /// CellColor is added to lqv() only at the end, so any early return drops it.
    /// </summary>
    private void ReadRecord()
    {
        CellColor val = new CellColor(ahef.lqv());
        int num = 19;
        ushort num2 = BitConverter.ToUInt16(ahen, num);
        num += 8;
        for (int i = 0; i < num2; i++)
        {
            CellBounds val2 = default(CellBounds);
            val2.Left = BitConverter.ToUInt16(ahen, num);
            val2.aeer = BitConverter.ToUInt16(ahen, num + 2);
            val2.aees = BitConverter.ToUInt16(ahen, num + 4);
            val2.Bottom = BitConverter.ToUInt16(ahen, num + 6);
            val.aadq(val2);
            num += 8;
        }
        // The low bit of the byte after the entries tells whether a raw block follows. The whole
        // four-byte slot is then skipped.
        bool flag = (ahen[num] & 1u) != 0;
        num += 4;
        // ahel bounds the valid data, so a record too short for the next uint16 stops here with
        // nothing stored.
        if (num + 4 > ahel)
        {
            return;
        }
        val.aadq(BitConverter.ToUInt16(ahen, num));
        num += 4;
        val.aadr(ReadPrefixedString(ahen, ref num));
        if (flag)
        {
            // The length must fit within both ahel and the array, counting its own 4-byte prefix.
            // A negative or oversized value abandons the record. The copy keeps the prefix, so a
            // length of 10 stores 14 bytes.
            int num3 = BitConverter.ToInt32(ahen, num);
            if (num3 < 0 || num3 > ahel - num - 4 || num3 > ahen.Length - num - 4)
            {
                return;
            }
            val.aadp = new byte[num3 + 4];
            Array.Copy(ahen, num, val.aadp, 0, num3 + 4);
        }
        ahef.lqv().akep(val);
    }

    /// <summary>
    /// The int16 at 12 selects the kind, and the int32 at 14 looks up an existing attribute record
    /// through tlz. An unknown id, or a kind other than 0, 1 or 2, changes nothing.
    /// </summary>
    private void ParseSection(RecordStream A_0)
    {
        ahfa(A_0);
        short num2 = BitConverter.ToInt16(ahen, 12);
        int num3 = BitConverter.ToInt32(ahen, 14);
        AttributeRecord2 val = ahef.lpk().tlz(num3);
        if (val == null)
        {
            return;
        }
        int num = 18;
        // Kind 0 holds nine int32 fields at offsets 18 through 50, and only those at 18, 26 and 34
        // are kept as counts. Each nonzero count lets ahew consume that many items from the
        // cursor, in this fixed order, starting at 54.
        if (num2 == 0)
        {
            int num4 = BitConverter.ToInt32(ahen, 18);
            BitConverter.ToInt32(ahen, 22);
            int num5 = BitConverter.ToInt32(ahen, 26);
            BitConverter.ToInt32(ahen, 30);
            int num6 = BitConverter.ToInt32(ahen, 34);
            BitConverter.ToInt32(ahen, 38);
            BitConverter.ToInt32(ahen, 42);
            BitConverter.ToInt32(ahen, 46);
            BitConverter.ToInt32(ahen, 50);
            num = 54;
            if (num4 != 0)
            {
                num = this.ahew(num, val.qsq(), num4);
            }
            if (num5 != 0)
            {
                num = this.ahew(num, val.quk(), num5);
            }
            if (num6 != 0)
            {
                num = this.ahew(num, val.qub(), num6);
            }
        }
        else if (num2 == 1)
        {
            // Kind 1 maps bits 0 to 3 of byte 18 to four flags, then skips two bytes so the string
            // starts at 20.
            byte b = ahen[18];
            val.qtp(((uint)b & 1u) != 0);
            val.qub(((uint)b & 2u) != 0);
            val.qsn(((uint)b & 4u) != 0);
            val.qtb(((uint)b & 8u) != 0);
            num += 2;
            val.qtf(ReadPrefixedString(ahen, ref num));
        }
        else if (num2 == 2)
        {
            // Kind 2 reads two strings back to back from offset 18.
            val.qtp(ReadPrefixedString(ahen, ref num));
            val.qtm(ReadPrefixedString(ahen, ref num));
        }
    }

    /// <summary>
    /// The new record is registered through tlz before parsing, so it stays in lpk() even when
    /// parsing stops early. In that case qqz keeps the raw payload. Only records with byte 12 equal
    /// to 5 are decoded.
    /// </summary>
    private void ParseBody(RecordStream A_0)
    {
        ahen = ReadPayload(A_0);
        AttributeRecord2 val = new AttributeRecord2(ahef.lpk());
        ahef.lpk().tlz(val);
        if (ahen[12] != 5)
        {
            val.qqz = ahen;
            return;
        }
        ushort num10 = BitConverter.ToUInt16(ahen, 19);
        BitConverter.ToInt32(ahen, 21);
        // The bounds count is at 19, the int32 at 21 is skipped, and 8-byte entries start at 27.
        // Only the first entry is applied to the record.
        int num = 27;
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < num10; i++)
        {
            CellBounds val2 = default(CellBounds);
            val2.Left = BitConverter.ToUInt16(ahen, num);
            val2.aeer = BitConverter.ToUInt16(ahen, num + 2);
            val2.aees = BitConverter.ToUInt16(ahen, num + 4);
            val2.Bottom = BitConverter.ToUInt16(ahen, num + 6);
            CellBounds val3 = val2;
            num += 8;
            arrayList.Add(val3);
        }
        if (arrayList.Count > 0)
        {
            CellBounds val6 = (CellBounds)arrayList[0];
            val.qsj(val6.Left);
            val.qsh(val6.aeer);
            val.qsl(val6.aees);
            val.qsn(val6.Bottom);
        }
        // The byte after the entries selects alignment: 2 gives Center, 3 gives Right, and any
        // other value gives General.
        switch (ahen[num])
        {
        case 2:
            val.qsh(AlignKind2.Center);
            break;
        case 3:
            val.qsh(AlignKind2.Right);
            break;
        default:
            val.qsh(AlignKind2.General);
            break;
        }
        // A nonzero qtc() keeps the raw payload and stops decoding.
        if ((int)val.qtc() != 0)
        {
            val.qqz = ahen;
            return;
        }
        // A fixed 64-byte block starts at num: an int32 at +4, a uint32 at +28, four int32 from
        // +32 to +44, and 16 raw bytes at +48.
        val.qsy(BitConverter.ToInt32(ahen, num + 4));
        val.qsh(BitConverter.ToUInt32(ahen, num + 28));
        if ((val.qtd() & 2u) != 0)
        {
            val.qtu().agso(val.qul());
        }
        val.qtk(BitConverter.ToInt32(ahen, num + 32));
        val.qsz(BitConverter.ToInt32(ahen, num + 36));
        val.qtf(BitConverter.ToInt32(ahen, num + 40));
        val.qtp(BitConverter.ToInt32(ahen, num + 44));
        val.qsh(new byte[16]);
        Array.Copy(ahen, num + 48, val.qtt(), 0, 16);
        num += 64;
        val.qsz(ReadPrefixedString(ahen, ref num));
        // A uint16 item count follows the string. The two optional strings are read only when
        // qtj() or qtl() is true, so their presence depends on fields already set.
        ushort num2 = BitConverter.ToUInt16(ahen, num);
        num += 2;
        if (val.qtj())
        {
            val.qtb(ReadPrefixedString(ahen, ref num));
        }
        if (val.qtl())
        {
            val.qsh(ReadPrefixedString(ahen, ref num));
        }
        // Each item has a 36-byte fixed part, then strings and optional parts in a fixed order.
        // The cursor must step exactly over each part, or every later item is misread.
        for (int j = 0; j < num2; j++)
        {
            XmlMappedCell val5 = new XmlMappedCell(val.qso());
            val.qso().atul(val5);
            val5.aajz(j);
            val5.aajv = BitConverter.ToInt32(ahen, num);
            val5.aaju = BitConverter.ToInt32(ahen, num + 4);
            val5.aaji = BitConverter.ToInt32(ahen, num + 8);
            val5.aakc((LevelKind2)ahen[num + 12]);
            int num8 = BitConverter.ToInt32(ahen, num + 16);
            BitConverter.ToInt32(ahen, num + 20);
            uint num9 = BitConverter.ToUInt32(ahen, num + 24);
            val5.aajw = num9;
            int num11 = BitConverter.ToInt32(ahen, num + 28);
            BitConverter.ToInt32(ahen, num + 32);
            num += 36;
            val5.aaka(ReadPrefixedString(ahen, ref num));
            if (!val.qti())
            {
                val5.aakc(ReadPrefixedString(ahen, ref num));
            }
            if (num8 > 0)
            {
                num = this.ahew(num, val5.aakm(), num8);
            }
            if (num11 > 0)
            {
                num = this.ahew(num, val5.aakl(), num11);
            }
            // Flag bit 1 skips an int32 length, two more bytes, and the data, so a length of 10
            // advances 16 bytes.
            if ((num9 & 1) != 0)
            {
                int num12 = BitConverter.ToInt32(ahen, num);
                num += 6 + num12;
            }
            // Bit 4 skips a uint16-prefixed block. Bits 8 and 0x80 copy such a block including its
            // 2-byte prefix, so a length of 6 stores 8 bytes.
            if ((num9 & 4) != 0)
            {
                ushort num13 = BitConverter.ToUInt16(ahen, num);
                num += 2 + num13;
            }
            if ((num9 & 8) != 0)
            {
                ushort num14 = BitConverter.ToUInt16(ahen, num);
                val5.aajg = new byte[num14 + 2];
                Array.Copy(ahen, num, val5.aajg, 0, num14 + 2);
                num += num14 + 2;
            }
            if ((num9 & 0x80) != 0)
            {
                ushort num15 = BitConverter.ToUInt16(ahen, num);
                val5.aajh = new byte[num15 + 2];
                Array.Copy(ahen, num, val5.aajh, 0, num15 + 2);
                num += num15 + 2;
            }
            if ((num9 & 0x400) != 0)
            {
                val5.aajz(ReadPrefixedString(ahen, ref num));
            }
            // This tail reads four uint32 values and uses only the last one as flags for the
            // optional parts.
            if (ahen[12] == 1)
            {
                BitConverter.ToInt32(ahen, num);
                num += 4;
                BitConverter.ToInt32(ahen, num);
                num += 4;
                BitConverter.ToUInt32(ahen, num);
                num += 4;
                uint by = BitConverter.ToUInt32(ahen, num);
                num += 4;
                if ((by & 0x10) != 0)
                {
                    switch (val5.aaju)
                    {
                    case 1:
                    case 8:
                    case 11:
                    {
                        int cr = BitConverter.ToUInt16(ahen, num);
                        num += 2;
                        // With count cr, a zero byte at num+2 advances cr+3 bytes and any other
                        // value advances cr*2+3. For example, cr = 5 gives 8 or 13.
                        int num16 = num;
                        if (ahen[num + 2] == 0)
                        {
                            int num5 = cr + 3;
                            num = num16 + num5;
                        }
                        else
                        {
                            int num6 = cr * 2 + 3;
                            num = num16 + num6;
                        }
                        break;
                    }
                    case 2:
                    case 6:
                        num += 8;
                        break;
                    case 3:
                        num += 4;
                        break;
                    case 4:
                        num += 8;
                        break;
                    }
                }
                if ((by & 0x40) != 0)
                {
                    ushort num17 = BitConverter.ToUInt16(ahen, num);
                    num += 2 + num17;
                }
                num += 4;
            }
        }
    }

    /// <summary>
    /// Parses consecutive records while bblo(ahem) returns 2162, keeping the last id in recordId.
    /// The first other id ends the loop after bblm(-2) is applied to the stream.
    /// </summary>
    private void ReceiveLoop(RecordStream A_0)
    {
        while (true)
        {
            recordId = A_0.bblo(ahem);
            if (recordId == 2162)
            {
                ParseBody(A_0);
                continue;
            }
            A_0.bblm(-2);
            break;
        }
    }
}
