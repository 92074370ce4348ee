/*
 * Reads a stream of id-tagged records in a loop and sends each one to a handler chosen by its
 * numeric id, until record id 10 ends the parse. Many cases call ahfa and then decode the bytes
 * left in ahen; others hand the stream to a dedicated reader method that consumes the record
 * itself. Decoded values go to objects reached through ahed, ahee and ahef, while the fields
 * recordId, ahel and ahen carry the current record between steps. A 256-entry table and a flag set
 * by record 160 are shared across iterations and passed on to later handlers.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    private void ParseRecords(RecordStream stream)
    {
        // Table shared by ReadSlots (id 125) and ReadIdList (id 190) across the whole parse; every
        // entry starts at 15.
        ushort[] array = new ushort[256];
        for (int num = 0; num < array.Length; num++)
        {
            array[num] = 15;
        }
        // Both are reset here, so state from an earlier parse is not carried into this one.
        aheg = null;
        indexMap = new Hashtable();
        bool flag = false;
        while (true)
        {
            // Each pass reads the next id into the recordId field, so handlers and later peeks can
            // compare or rewrite it.
            recordId = stream.bblo(ahem);
            ushort hashKey = recordId;
            switch (hashKey)
            {
                case 6:
                case 1030:
                    ReadSheet(stream);
                    break;
                case 10:
                    // Id 10 is the only return from this loop; the flag passed on is true only if
                    // record 160 appeared earlier.
                    stream.bblm(2);
                    this.WaitUntilReady(flag);
                    return;
                case 12:
                    ahfa(stream);
                    ahed.tdi().afok().zrq((int)BitConverter.ToUInt16(ahen, 0));
                    break;
                case 13:
                    {
                        ahfa(stream);
                        ushort mode = BitConverter.ToUInt16(ahen, 0);
                        // Mode 0 maps to Manual and 1 to Automatic; any other value, such as 2 or
                        // 7, falls through to AutomaticExceptTables.
                        if (mode == 0)
                        {
                            ahed.tdi().afok().zrm(FlagState.Manual);
                        }
                        else if (mode == 1)
                        {
                            ahed.tdi().afok().zrm(FlagState.Automatic);
                        }
                        else
                        {
                            ahed.tdi().afok().zrm(FlagState.AutomaticExceptTables);
                        }
                        break;
                    }
                case 15:
                    ahfa(stream);
                    // The boolean is inverted here: a stored value of 0 passes true.
                    ahed.tdi().afok().zrq(BitConverter.ToUInt16(ahen, 0) == 0);
                    break;
                case 16:
                    ahfa(stream);
                    ahed.tdi().afok().zrs(BitConverter.ToDouble(ahen, 0));
                    break;
                case 17:
                    ahfa(stream);
                    ahed.tdi().afok().zro(ahen[0] == 1);
                    break;
                case 18:
                    ahfa(stream);
                    ahef.lny().qlm(ahen[0] == 0);
                    break;
                case 19:
                    ahfa(stream);
                    ahef.lny().qkl(BitConverter.ToUInt16(ahen, 0));
                    break;
                case 20:
                    ahfa(stream);
                    // Empty or null payloads are dropped, so wgx and wha only ever receive bytes.
                    if (ahen != null && ahen.Length != 0)
                    {
                        ahee.agqm().wgx(ahen);
                    }
                    break;
                case 21:
                    ahfa(stream);
                    if (ahen != null && ahen.Length != 0)
                    {
                        ahee.agqm().wha(ahen);
                    }
                    break;
                case 26:
                    ReadRowRanges(stream);
                    break;
                case 27:
                    ReadMergedRanges(stream);
                    break;
                case 28:
                    ReadNamedItems(stream);
                    break;
                case 29:
                    ReadEntries(stream);
                    break;
                case 38:
                    {
                        ahfa(stream);
                        double e = BitConverter.ToDouble(ahen, 0);
                        // Values outside 0 to 49 are replaced by 0: 12.5 is kept, while 50 or -1
                        // becomes 0. The three cases below apply the same clamp before calling a
                        // different setter.
                        if (e < 0d || e > 49d)
                        {
                            e = 0d;
                        }
                        ahee.agqm().wgx(e);
                        break;
                    }
                case 39:
                    {
                        ahfa(stream);
                        double g = BitConverter.ToDouble(ahen, 0);
                        if (g < 0d || g > 49d)
                        {
                            g = 0d;
                        }
                        ahee.agqm().whi(g);
                        break;
                    }
                case 40:
                    {
                        ahfa(stream);
                        double i = BitConverter.ToDouble(ahen, 0);
                        if (i < 0d || i > 49d)
                        {
                            i = 0d;
                        }
                        ahee.agqm().whc(i);
                        break;
                    }
                case 41:
                    {
                        ahfa(stream);
                        double l = BitConverter.ToDouble(ahen, 0);
                        if (l < 0d || l > 49d)
                        {
                            l = 0d;
                        }
                        ahee.agqm().whm(l);
                        break;
                    }
                case 42:
                    ahfa(stream);
                    // True when either of the first two bytes is non-zero, which is the same as
                    // the 16-bit value being non-zero.
                    ahee.agqm().wic(ahen[0] != 0 || ahen[1] != 0);
                    break;
                case 43:
                    ahfa(stream);
                    ahee.agqm().wha(ahen[0] != 0 || ahen[1] != 0);
                    break;
                case 65:
                    ReadDimensions(stream);
                    break;
                case 77:
                    {
                        // A non-zero second field means the rest of the record, ahel minus the two
                        // bytes already read, is skipped without being collected.
                        ahel = stream.bblo(ahem);
                        int n = stream.bblo(ahem);
                        if (n != 0)
                        {
                            stream.bblm(ahel - 2);
                            break;
                        }
                        byte[] o = new byte[ahel - 2];
                        stream.bblm(o);
                        ArrayList r = new ArrayList();
                        r.Add(o);
                        int s = o.Length;
                        // Collects the run of following 77 and 60 records. For example, a first
                        // record with ahel 10 gives 8 bytes, and a 60 record with ahel 6 then
                        // raises s to 14.
                        while (true)
                        {
                            recordId = stream.bblo(ahem);
                            if (recordId == 77)
                            {
                                ahel = stream.bblo(ahem);
                                n = stream.bblo(ahem);
                                o = new byte[ahel - 2];
                                stream.bblm(o);
                                r.Add(o);
                                s += o.Length;
                            }
                            else if (recordId == 60)
                            {
                                ahfa(stream);
                                r.Add(ahen);
                                s += ahel;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // The id that ended the run has already been read, so the stream steps
                        // back two bytes to let the outer loop read it again.
                        stream.bblm(-2);
                        byte[] t = new byte[s];
                        s = 0;
                        // Joins the collected parts in order into one buffer of the summed length
                        // before passing it to whc.
                        for (int w = 0; w < r.Count; w++)
                        {
                            o = (byte[])r[w];
                            Array.Copy(o, 0, t, s, o.Length);
                            s += o.Length;
                        }
                        ahef.loi().agqm().whc(t);
                        break;
                    }
                case 85:
                    ReadScaled(stream);
                    break;
                case 95:
                    ahfa(stream);
                    ahed.tdi().afok().zrp(ahen[0] == 1);
                    break;
                case 99:
                    ahfa(stream);
                    ahef.lny().qko(ahen[0] == 0);
                    break;
                case 125:
                    this.ReadSlots(stream, array);
                    break;
                case 129:
                    ahfa(stream);
                    ahef.lmz = BitConverter.ToInt16(ahen, 0);
                    // Only bit 256 controls whm, and it is inverted: set gives false. Bits 64 and
                    // 128 can only clear qqc and qqd, never set them. For example, 320 sets 256
                    // and 64, so whm gets false, qqc is left alone and qqd becomes false.
                    if ((ahef.lmz & 256) != 0)
                    {
                        ahee.agqm().whm(false);
                    }
                    else
                    {
                        ahee.agqm().whm(true);
                    }
                    if ((ahef.lmz & 64) == 0)
                    {
                        ahef.lqx().qqc = false;
                    }
                    if ((ahef.lmz & 128) == 0)
                    {
                        ahef.lqx().qqd = false;
                    }
                    break;
                case 131:
                    ahfa(stream);
                    ahee.agqm().whc(ahen[0] != 0 || ahen[1] != 0);
                    break;
                case 132:
                    ahfa(stream);
                    ahee.agqm().whl(ahen[0] != 0 || ahen[1] != 0);
                    break;
                case 144:
                    ahfa(stream);
                    ahef.loa(new FontRecord2());
                    ahef.lqn().fyz(ahen);
                    break;
                case 153:
                    {
                        ahfa(stream);
                        ushort c = BitConverter.ToUInt16(ahen, 0);
                        // Subtracts the value from tdj and divides by 256, with negative results
                        // clamped to 0. For example, c = 2560 and tdj = 512 give 2048 / 256 = 8.
                        double x = (c - ahed.tdj()) / 256d;
                        if (x < 0d)
                        {
                            x = 0d;
                        }
                        ahee.agqw(x);
                        break;
                    }
                case 155:
                    stream.bblm(2);
                    break;
                case 157:
                    {
                        ahfa(stream);
                        CellReference4 reference = ahed.tcs().qqj(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ahef.lqs());
                        // Only a non-null reference is passed to agso.
                        if (reference != null)
                        {
                            ahef.lod().agso(reference);
                        }
                        break;
                    }
                case 158:
                    ReadCell(stream, ahef.lod());
                    break;
                case 160:
                    {
                        ahfa(stream);
                        flag = true;
                        ushort numerator = BitConverter.ToUInt16(ahen, 0);
                        ushort denominator = BitConverter.ToUInt16(ahen, 2);
                        // Stores an integer percentage, so 3 over 4 gives 75 and 1 over 3 gives
                        // 33. A zero denominator skips the store but still leaves the flag set.
                        if (denominator != 0)
                        {
                            this.ahef.loa(numerator * 100 / denominator);
                        }
                        break;
                    }
                case 161:
                    ahfa(stream);
                    // Only the first such record is stored, because wgz(true) blocks the ones that
                    // follow.
                    if (!ahee.agqm().wgy())
                    {
                        ahee.agqm().whe(ahen);
                        ahee.agqm().wgz(true);
                    }
                    // Peeks at the next id. Only 2204 is consumed here; any other id is rewound
                    // two bytes for the main loop.
                    recordId = stream.bblo(ahem);
                    if (recordId == 2204)
                    {
                        this.ReadStringTables(ahee.agqm(), stream, null);
                    }
                    else
                    {
                        stream.bblm(-2);
                    }
                    break;
                case 176:
                    DispatchRecord(stream);
                    break;
                case 189:
                    ReadArrayEntries(stream);
                    break;
                case 190:
                    ReadIdList(stream, array);
                    break;
                case 215:
                    // afps runs before the record is skipped, so this case changes state without
                    // reading its bytes.
                    ahed.tdi().afps();
                    ahel = stream.bblo(ahem);
                    stream.bblm((int)ahel);
                    break;
                case 221:
                    ahfa(stream);
                    ahef.lny().qlq(ahen[0] == 0);
                    break;
                case 229:
                    ReadColumnEntries(stream);
                    break;
                case 233:
                    ReadContinuedRecords(stream);
                    break;
                case 236:
                    {
                        WorkbookRecordReader reader = new WorkbookRecordReader(this, stream, ahed, ahef, ahef);
                        reader.ReadRecords();
                        break;
                    }
                case 253:
                    ReadRecord(stream);
                    break;
                case 426:
                    ahha(stream);
                    break;
                case 429:
                    ReadNextRecord(stream);
                    break;
                case 432:
                    RegisterRecord(stream);
                    break;
                case 434:
                    {
                        ahfa(stream);
                        ahef.lqu().bbdt(ahen);
                        // The count of follow-on parts is read as a 32-bit value at offset 14 of
                        // the first payload. Before each part, two bytes are stepped over, and
                        // only parts that decode to a non-null value are added.
                        int count = BitConverter.ToInt32(ahen, 14);
                        for (int dv = 0; dv < count; dv++)
                        {
                            stream.bblm(2);
                            ahfa(stream);
                            ObjectCodec codec = new ObjectCodec(ahef);
                            BoolValue value = codec.Decode(ahen);
                            if (value != null)
                            {
                                ahef.lqu().bbdt(value);
                            }
                        }
                        break;
                    }
                case 440:
                    ProcessFrames(stream);
                    break;
                case 442:
                    ReadStringRecord(stream);
                    break;
                case 513:
                    ReadIntPacket(stream);
                    break;
                case 515:
                    ReadDoublePacket(stream);
                    break;
                case 516:
                    ReadStringPacket(stream);
                    break;
                case 517:
                    ReadFlagPacket(stream);
                    break;
                case 520:
                    ReadEntityUpdate(stream);
                    break;
                case 549:
                    ReadCounters(stream);
                    break;
                case 574:
                    ahgz(stream);
                    break;
                case 638:
                    ReadFloatPacket(stream);
                    break;
                case 1048:
                    ReadEntry(stream);
                    break;
                case 2146:
                    ReadCalcSettings(stream);
                    break;
                case 2150:
                    this.ReadRecords(stream, ahef.lpz());
                    break;
                case 2151:
                    ahfa(stream);
                    // Byte 12 of the payload decides the action; values other than 2 are ignored.
                    if (ahen[12] == 2)
                    {
                        ahef.lny().qkl(ahen);
                    }
                    break;
                case 2152:
                    ahfa(stream);
                    // Byte 12 selects between the parameterless ReadRecord and ReadEntries; any
                    // other value does nothing.
                    if (ahen[12] == 2)
                    {
                        ReadRecord();
                    }
                    else if (ahen[12] == 3)
                    {
                        ReadEntries();
                    }
                    break;
                case 2161:
                    ahfa(stream);
                    if (ahen[12] == 5)
                    {
                        int im = BitConverter.ToInt32(ahen, 23);
                        // Keeps the largest value seen in tce across all such records.
                        if (im > ahed.tce)
                        {
                            ahed.tce = im;
                        }
                        ReceiveLoop(stream);
                    }
                    else
                    {
                        // The list is created on first use; case 2165 shares it.
                        if (ahef.lqh() == null)
                        {
                            ahef.lot(new ArrayList());
                        }
                        // Rebuilds the raw record as a two-byte id, a two-byte length and then the
                        // payload. The first two bytes of each GetBytes result are copied, which
                        // are the low-order bytes in the platform's byte order.
                        byte[] data = new byte[ahel + 4];
                        Array.Copy(BitConverter.GetBytes(recordId), 0, data, 0, 2);
                        Array.Copy(BitConverter.GetBytes(ahel), 0, data, 2, 2);
                        Array.Copy(ahen, 0, data, 4, ahen.Length);
                        ahef.lqh().Add(data);
                    }
                    break;
                case 2162:
                    ParseBody(stream);
                    break;
                case 2165:
                    if (ahef.lqh() == null)
                    {
                        ahef.lot(new ArrayList());
                    }
                    this.ahew(stream, (int)recordId);
                    ahef.lqh().Add(ahen);
                    break;
                case 2167:
                    ParseSection(stream);
                    break;
                case 2169:
                    ahhc(stream);
                    break;
                case 2171:
                    ProcessCellRecord(stream);
                    break;
                case 2174:
                    this.ReadSheetRecord(stream, ahef.lod());
                    break;
                case 2187:
                    ApplyFlags(stream);
                    break;
                case 2197:
                    {
                        ahfa(stream);
                        LineLayout layout = null;
                        // Extracts bits 3 to 5 of byte 12, because shift binds tighter than &. For
                        // example, 0x10 gives 16 >> 3 = 2, which matches.
                        if ((ahen[12] >> 3 & 7) == 2)
                        {
                            layout = ahef.lod().agsn();
                        }
                        if (layout != null)
                        {
                            this.ParseCellRecords(layout, stream);
                        }
                        break;
                    }
                default:
                    // Any id without a case is skipped by reading its length and moving past that
                    // many bytes.
                    ahel = stream.bblo(ahem);
                    stream.bblm((int)ahel);
                    break;
            }
        }
    }
}
