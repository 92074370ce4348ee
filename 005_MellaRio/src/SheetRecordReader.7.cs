/*
 * Decodes fixed-layout binary records into sheet objects. Most methods first call LoadChunk to
 * fill recordData, then read fields at fixed byte offsets with BitConverter, turning small codes
 * into enum values and bit flags into booleans. ParseRecordBody drives the process: it builds a
 * CellRecord3 for its target, then reads record ids from recordStream and passes each to a helper.
 * Ids it does not know are skipped by their length, and the loop runs until the nesting opened by
 * id 4147 is closed by id 4148. ParseCellRecord loads a new chunk only when it is given no
 * existing entry; otherwise it reuses recordData as already loaded.
 */
using System;
using System.IO;
using System.Text;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Builds one Cell from the current record and attaches it to A_2 when given, or appends it to
    /// agnd as a new CellEntry2. The last step applies A_1's style to it.
    /// </summary>
    private void ParseCellRecord(RangeCell A_0, RangeCell A_1, CellEntry2 A_2)
    {
        // With an existing entry the caller has already loaded the record, so only the new-entry
        // path reads a chunk here.
        if (A_2 == null)
        {
            LoadChunk();
        }
        // Linear is the fallback, so a type byte outside 0..4 yields a Linear cell.
        CellDataType2 c = CellDataType2.Linear;
        switch (recordData[0])
        {
            case 0:
                // Type 0 is split by byte 1. For example, bytes 0,1 give Linear, while 0,3 give
                // Polynomial, and byte 1 is later stored as aufs = 3.
                c = recordData[1] == 1 ? CellDataType2.Linear : CellDataType2.Polynomial;
                break;
            case 1:
                c = CellDataType2.Exponential;
                break;
            case 2:
                c = CellDataType2.Logarithmic;
                break;
            case 3:
                c = CellDataType2.Power;
                break;
            case 4:
                c = CellDataType2.MovingAverage;
                break;
        }
        Cell r = A_0.MergedRanges().hca(A_0.MergedRanges().hcb(c));
        if (A_2 != null)
        {
            A_2.aree = r;
        }
        else
        {
            agnd.Add(new CellEntry2(r, 1));
        }
        // Byte 1 is reused as the type's parameter: the count for MovingAverage, or aufs for
        // Polynomial. Other types ignore it.
        if (c == CellDataType2.MovingAverage)
        {
            r.augo((int)recordData[1]);
        }
        else if (c == CellDataType2.Polynomial)
        {
            r.aufs = recordData[1];
        }
        // A NaN at offset 2 means "not set", so augj is called only for a real number.
        double intercept = BitConverter.ToDouble(recordData, 2);
        if (!double.IsNaN(intercept))
        {
            r.augj(intercept);
        }
        r.augo(recordData[10] == 1);
        r.augh(recordData[11] == 1);
        r.augh(BitConverter.ToDouble(recordData, 12));
        r.augg(BitConverter.ToDouble(recordData, 20));
        // A non-empty value text from A_1 overrides the defaults: augg(false) is called and the
        // text is passed to augh.
        if (A_1.GetValueText() != null && A_1.GetValueText() != "")
        {
            r.augg(false);
            r.augh(A_1.GetValueText());
        }
        r.aret(A_1.GetPrimaryStyle());
    }

    /// <summary>
    /// The ushort at offset 0 picks the sheet node that becomes A_0's value.
    /// </summary>
    private void ReadChildRecords(RangeCell A_0)
    {
        LoadChunk();
        A_0.SetValue(GetSheetNode((int)BitConverter.ToUInt16(recordData, 0)));
    }

    /// <summary>
    /// A CellRecord3 built for A_0 collects every sub-record until the matching end record. Bit 0
    /// of byte 6 sets osl.
    /// </summary>
    private void ParseRecordBody(object A_0)
    {
        LoadChunk();
        bool flag = false;
        CellRecord3 record = new CellRecord3(A_0);
        if ((recordData[6] & 1) != 0)
        {
            record.osl = true;
        }
        if (A_0 is RangeCell)
        {
            RangeCell cell = (RangeCell)A_0;
            ushort num3 = BitConverter.ToUInt16(recordData, 0);
            // 65534 hands off to ReadRecords and returns at once, so none of the sub-records below
            // are read here.
            if (num3 == 65534)
            {
                ReadRecords();
                return;
            }
            // 65535 formats the RangeCell itself, taking its index from offset 4. Any other value
            // is an index passed to Notes().kgm.
            if (num3 == 65535)
            {
                cell.SetFormatting(record);
                cell.SetIndex((int)BitConverter.ToUInt16(recordData, 4));
            }
            else
            {
                BoundsSource source = cell.Notes().kgm((int)num3);
                source.abde(record);
                // A_0 is replaced here, so that id 4108 below takes the BoundsSource branch. flag
                // also enables the "no line or area" default applied at 4148.
                A_0 = source;
                flag = true;
            }
        }
        else if (A_0 is DrawingObject)
        {
            DrawingObject drawingObject = (DrawingObject)A_0;
            drawingObject.Group(record);
        }
        // depth counts the open 4147 records. hasLine and hasArea record whether a 4103 or a 4106
        // record was seen.
        int depth = 0;
        bool hasLine = false;
        bool hasArea = false;
        while (true)
        {
            agms = recordStream.bbkt(recordBuffer);
            ushort uInt16 = agms;
            switch (uInt16)
            {
                // Ids 10 and 574 abort the parse with an IOException instead of being skipped.
                case 10:
                case 574:
                    throw new IOException();
                case 2212:
                    ReadRecordPayload(record);
                    break;
                case 4103:
                    ParseStyleRecord(record.otb());
                    hasLine = true;
                    break;
                case 4105:
                    ApplyColorStyle(record.otf());
                    break;
                case 4106:
                    ApplyFormat(record.ota());
                    hasArea = true;
                    break;
                case 4107:
                    WritePageOffsets(record.oth());
                    break;
                case 4108:
                    // How the 4108 payload is read depends on the current target's type. For a
                    // DrawingObject only byte 0 is kept, in agnf.
                    if (A_0 is RangeCell)
                    {
                        ParseBorderRecord(((RangeCell)A_0).ValidationRule());
                    }
                    else if (A_0 is BoundsSource)
                    {
                        ParseBorderRecord(((BoundsSource)A_0).abdx());
                    }
                    else if (A_0 is DrawingObject)
                    {
                        LoadChunk();
                        agnf = recordData[0];
                    }
                    else
                    {
                        // A target of any other type still consumes the record:
                        // ParseBorderRecord(null) skips 4 bytes.
                        ParseBorderRecord((BorderRecord2)null);
                    }
                    break;
                case 4147:
                    depth++;
                    WriteRecordTrailer();
                    break;
                case 4148:
                    // A BoundsSource that had neither a 4103 nor a 4106 record gets argb(true) on
                    // otb() and BorderStyle8.None on ota(). This is checked at every 4148, not
                    // only the outermost one.
                    if (flag && !hasArea && !hasLine)
                    {
                        record.otb().argb(true);
                        record.ota().oqu(BorderStyle8.None);
                    }
                    WriteRecordFooter();
                    depth--;
                    // The method returns only when a 4148 brings depth back to zero, or when an
                    // IOException is thrown.
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4156:
                    ReadCellValue(record.ota());
                    break;
                case 4189:
                    ReadFlagBits(record);
                    break;
                case 4191:
                    ParseCellFlags(record);
                    break;
                case 4198:
                    ReadStringArray(record.ota());
                    break;
                default:
                    // Unknown ids are skipped by reading their length and passing it to bbkr.
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr((int)recordLength);
                    break;
            }
        }
    }

    private void ReadRecordPayload(CellRecord3 A_0)
    {
        LoadChunk();
        // Widening to long before adding 8 stops the sum from overflowing. The copy is limited to
        // the bytes that follow offset 16. For example, a value of 100 with recordLength 60 gives
        // size 108 and copies 44 bytes.
        long size = (long)BitConverter.ToInt32(recordData, 20) + 8;
        if (size < 0)
        {
            throw new IOException();
        }
        int num = (int)Math.Min(size, (long)(recordLength - 16));
        A_0.ose = new byte[num];
        Array.Copy((Array)recordData, 16, (Array)A_0.ose, 0, num);
    }

    private void ReadFlagBits(CellRecord3 A_0)
    {
        LoadChunk();
        // Bits 0, 1 and 2 of byte 0 map, in that order, to otb, oss and otm.
        A_0.otb((recordData[0] & 1) != 0);
        A_0.oss((recordData[0] & 2) != 0);
        A_0.otm((recordData[0] & 4) != 0);
    }

    private void ParseCellFlags(CellRecord3 A_0)
    {
        LoadChunk();
        // Byte 0 picks the family (0 for box and pyramid, 1 for cylinder and cone), and byte 1
        // picks the variant. Other values leave A_0 unchanged.
        byte shape = recordData[0];
        switch (shape)
        {
            case 0:
                switch (recordData[1])
                {
                    case 0:
                        A_0.oss(CellAlignment.Box);
                        break;
                    case 1:
                        A_0.oss(CellAlignment.Pyramid);
                        break;
                    case 2:
                        A_0.oss(CellAlignment.PyramidToMax);
                        break;
                }
                break;
            case 1:
                switch (recordData[1])
                {
                    case 0:
                        A_0.oss(CellAlignment.Cylinder);
                        break;
                    case 1:
                        A_0.oss(CellAlignment.Cone);
                        break;
                    case 2:
                        A_0.oss(CellAlignment.ConeToMax);
                        break;
                }
                break;
        }
    }

    private void ParseBorderRecord(BorderRecord2 A_0)
    {
        // A null target still consumes 4 bytes, without calling LoadChunk.
        if (A_0 == null)
        {
            recordStream.bbkr(4);
            return;
        }
        LoadChunk();
        // Only set bits are applied, so clear bits never reset an edge, and bits 2 and 3 are
        // ignored. For example, 0x12 sets Percent and CategoryName.
        bool flag = (recordData[0] & 1) != 0;
        if (flag)
        {
            A_0.aean(BorderEdge.Value, flag);
        }
        flag = (recordData[0] & 2) != 0;
        if (flag)
        {
            A_0.aean(BorderEdge.Percent, flag);
        }
        flag = (recordData[0] & 16) != 0;
        if (flag)
        {
            A_0.aean(BorderEdge.CategoryName, flag);
        }
        flag = (recordData[0] & 32) != 0;
        if (flag)
        {
            A_0.aean(BorderEdge.BubbleSize, flag);
        }
    }

    private void ReadRowIndex(RangeCell A_0)
    {
        LoadChunk();
        // The ushort at offset 6 is stored in columnIndex.
        columnIndex = BitConverter.ToUInt16(recordData, 6);
    }

    private string ReadString()
    {
        LoadChunk();
        // Byte 2 is the character count, and byte 3 picks UTF-16 (two bytes per character) or
        // ASCII. For example, a count of 5 with byte 3 set decodes 10 bytes from offset 4.
        byte num = recordData[2];
        if (num == 0)
        {
            return "";
        }
        if (recordData[3] != 0)
        {
            return Encoding.Unicode.GetString(recordData, 4, 2 * num);
        }
        return Encoding.ASCII.GetString(recordData, 4, num);
    }

    private void ParseCellValue(RangeCell A_0)
    {
        LoadChunk();
        // num is the ushort length of the token bytes at offset 6. num1, at offset 4, becomes rank
        // when the target is a formula.
        int num = BitConverter.ToUInt16(recordData, 6);
        int num1 = BitConverter.ToUInt16(recordData, 4);
        if (num == 0)
        {
            return;
        }
        // The copy starts at the length field, so numArray[0..1] holds the length and numArray[2]
        // holds the first token byte.
        byte[] numArray = new byte[num + 2];
        Array.Copy((Array)recordData, 6, (Array)numArray, 0, num + 2);
        BinaryStream stream = FormulaFactory.apiz(styleTable, builder);
        // The first token's code, in groups whose values differ by 32, picks the kind written
        // ahead of the bytes. A reference whose length is not 7, or an area whose length is not
        // 11, is also marked Other.
        switch (numArray[2])
        {
            case 57:
            case 89:
            case 121:
                stream.__n5feceb66ffc86f38d952786c(CellType.Name);
                break;
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
                stream.__n5feceb66ffc86f38d952786c(CellType.Reference);
                if (num != 7)
                {
                    stream.__n5feceb66ffc86f38d952786c(CellType.Other);
                }
                break;
            case 59:
            case 61:
            case 91:
            case 93:
            case 123:
            case 125:
                stream.__n5feceb66ffc86f38d952786c(CellType.Area);
                if (num != 11)
                {
                    stream.__n5feceb66ffc86f38d952786c(CellType.Other);
                }
                break;
            default:
                stream.__n5feceb66ffc86f38d952786c(CellType.Other);
                break;
        }
        stream.__n5feceb66ffc86f38d952786c(numArray);
        // Byte 0 selects where the result goes: 0 stores the raw bytes, 1 a formula with rank, 2 a
        // comment, and 3 the stream as the value. Any other value drops it.
        switch (recordData[0])
        {
            case 0:
                A_0.SetValue((object)numArray);
                break;
            case 1:
                A_0.SetFormula(stream);
                A_0.rank = num1;
                break;
            case 2:
                A_0.SetComment(stream);
                break;
            case 3:
                A_0.SetValue(stream);
                break;
        }
    }

    private void ParseSheetOptions(RecordBase5 A_0)
    {
        LoadChunk();
        A_0.rle((recordData[0] & 4) != 0);
        A_0.rks((recordData[2] & 1) != 0);
    }

    private void ParseCellStyle(CellData A_0)
    {
        LoadChunk();
        // When bit 3 of byte 8 is set, bit 2 is clear and byte 4 is 5, txw(false) is called. This
        // runs before the tzb check, so it applies even when no node is styled.
        if ((recordData[8] & 8) != 0 && (recordData[8] & 4) == 0 && recordData[4] == 5)
        {
            A_0.txw(false);
        }
        if (!A_0.tzb())
        {
            return;
        }
        AttributeNode node = A_0.tyb();
        // Bit 0 of byte 8 leaves the node unchanged. Here that is a plain return, unlike
        // ParseStyleRecord, which calls argb first.
        bool flag = (recordData[8] & 1) != 0;
        if (flag)
        {
            return;
        }
        // Solid is set first, so a pattern code outside 0..8 keeps Solid. Code 5 calls arfl(false)
        // instead.
        node.arfc(FillKind.Solid);
        switch (recordData[4])
        {
            case 0:
                node.arfc(FillKind.Solid);
                break;
            case 1:
                node.arfc(FillKind.Dash);
                break;
            case 2:
                node.arfc(FillKind.Dot);
                break;
            case 3:
                node.arfc(FillKind.DashDot);
                break;
            case 4:
                node.arfc(FillKind.DashDotDot);
                break;
            case 5:
                node.arfl(false);
                break;
            case 6:
                node.arfc(FillKind.DarkGray);
                break;
            case 7:
                node.arfc(FillKind.MediumGray);
                break;
            case 8:
                node.arfc(FillKind.LightGray);
                break;
        }
        switch (recordData[6])
        {
            case 0:
                node.aret(Alignment6.Narrow);
                break;
            case 1:
                node.aret(Alignment6.Medium);
                break;
            case 2:
                node.aret(Alignment6.Wide);
                break;
            case 255:
                node.aret(Alignment6.Hairline);
                break;
        }
        // An index of 64 or more at byte 10 leaves the color as it is. Otherwise the color is read
        // from the start of the record.
        if (recordData[10] < 64)
        {
            node.arfc(ReadColor(recordData, 0));
        }
    }

    private void ParseStyleRecord(AttributeNode A_0)
    {
        LoadChunk();
        // With bit 0 of byte 8 set, only argb(true) is applied, and the weight, color and pattern
        // are skipped.
        bool flag = (recordData[8] & 1) != 0;
        if (flag)
        {
            A_0.argb(flag);
            return;
        }
        A_0.arfc(FillKind.Solid);
        switch (recordData[6])
        {
            case 0:
                A_0.aret(Alignment6.Narrow);
                break;
            case 1:
                A_0.aret(Alignment6.Medium);
                break;
            case 2:
                A_0.aret(Alignment6.Wide);
                break;
            case 255:
                A_0.aret(Alignment6.Hairline);
                break;
        }
        // A byte 10 below 64 is looked up in the style table's palette through tcm().rcd.
        int num1 = recordData[10];
        if (num1 < 64)
        {
            A_0.aret(styleTable.tcm().rcd(num1));
        }
        switch (recordData[4])
        {
            case 0:
                A_0.arfc(FillKind.Solid);
                break;
            case 1:
                A_0.arfc(FillKind.Dash);
                break;
            case 2:
                A_0.arfc(FillKind.Dot);
                break;
            case 3:
                A_0.arfc(FillKind.DashDot);
                break;
            case 4:
                A_0.arfc(FillKind.DashDotDot);
                break;
            case 5:
                A_0.arfl(false);
                break;
            case 6:
                A_0.arfc(FillKind.DarkGray);
                break;
            case 7:
                A_0.arfc(FillKind.MediumGray);
                break;
            case 8:
                A_0.arfc(FillKind.LightGray);
                break;
        }
    }

    private void ParseRowHeader(ObjectHandler A_0)
    {
        LoadChunk();
        // The ushort at offset 0 is passed to otq.
        A_0.otq((int)BitConverter.ToUInt16(recordData, 0));
    }
}
