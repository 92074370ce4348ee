/*
 * Decodes individual records of a binary sheet stream into the program's cell, sheet, chart-layout
 * and number-format objects. Most methods call ReadNextRecord first, then read bit flags and
 * BitConverter fields at fixed offsets of the shared agno buffer and pass them to setters. Several
 * methods choose a TokenKind5 from their flags. WriteFormatRecord then rewrites the kind already
 * stored on cellData, so it must run after one of the methods that sets that kind.
 * ReadTableRecords loops over record types read through agnm.bblo, dispatches the known ones and
 * skips the rest by their length, until its nesting depth returns to zero.
 */
using System;
using System.IO;

internal partial class SheetRecordReader2
{
    /// <summary>
    /// Stores bit 0 of the first payload byte through akuz and sets token kind 0x3B.
    /// </summary>
    private void WriteSingleFlag(CellData cellData)
    {
        ReadNextRecord();
        cellData.akuz((this.agno[0] & 1) != 0);
        cellData.akur((TokenKind5)0x3B);
    }

    /// <summary>
    /// Same as WriteSingleFlag, but also stores bit 1 through akvt and sets kind 0x3A instead.
    /// </summary>
    private void WriteDoubleFlags(CellData cellData)
    {
        ReadNextRecord();
        cellData.akuz((this.agno[0] & 1) != 0);
        cellData.akvt((this.agno[0] & 2) != 0);
        cellData.akur((TokenKind5)0x3A);
    }

    /// <summary>
    /// Bit 2 goes to akvt. Bits 0 and 1 pick the kind: with bit 0 clear the kind is 0, with only
    /// bit 0 set it is 1, and with both set it is 2. For example, byte 0x05 gives akvt(true) and
    /// kind 1.
    /// </summary>
    private void WriteTripleFlags(CellData cellData)
    {
        ReadNextRecord();
        bool flag = (this.agno[0] & 1) != 0;
        bool flag2 = (this.agno[0] & 2) != 0;
        cellData.akvt((this.agno[0] & 4) != 0);
        if (!flag)
        {
            cellData.akur((TokenKind5)0x0);
            return;
        }
        if (!flag2)
        {
            cellData.akur((TokenKind5)0x1);
            return;
        }
        cellData.akur((TokenKind5)0x2);
    }

    /// <summary>
    /// Kind byte values 0 to 3 each select an AttributeRecord from cellData, and values 0 to 2 set
    /// a flag on cellData first. Any other value leaves attributes null, so nothing more is read.
    /// </summary>
    private void ReadRecordEntries(CellData cellData)
    {
        ReadNextRecord();
        AttributeRecord attributes = null;
        byte kind = this.agno[0];
        switch (kind)
        {
            case 0:
                cellData.akvl(true);
                attributes = cellData.akvm();
                break;
            case 1:
                cellData.akur(true);
                attributes = cellData.akvf();
                break;
            case 2:
                cellData.akvi(true);
                attributes = cellData.akuy();
                break;
            case 3:
                attributes = cellData.akwf();
                break;
        }
        if (attributes != null)
        {
            // The record that follows must have type 4103, or an IOException is thrown.
            // ReadBorderProperties then consumes that record into the chosen attributes.
            this.agnn = this.agnm.bblo(this.agnl);
            if (this.agnn != 4103)
            {
                throw new IOException("Out of range bound-sheet type!");
            }
            this.ReadBorderProperties(attributes);
        }
    }

    private void WriteCellValueRecord(CellData cellData)
    {
        this.ReadNextRecord();
        bool flag = (this.agno[4] & 1) != 0;
        // When bit 0 of byte 4 is clear, only kind 0x3F is set and the rest of the payload is
        // ignored.
        if (!flag)
        {
            cellData.akur((TokenKind5)0x3F);
            return;
        }
        cellData.akvt((this.agno[4] & 4) != 0);
        cellData.akus((this.agno[4] & 2) != 0);
        cellData.akur((TokenKind5)0x0C);
        // Byte 2 values 1 and 2 map to OrientationKind 0 and 1. Any other value leaves the
        // orientation unset.
        cellData.akur((int)BitConverter.ToUInt16(this.agno, 0));
        byte b = this.agno[2];
        switch (b)
        {
            case 1:
                cellData.akur((OrientationKind)(0));
                return;
            case 2:
                cellData.akur((OrientationKind)(1));
                return;
        }
    }

    private void WriteNumericRecord(CellData cellData)
    {
        ReadNextRecord();
        // Kind byte 0 returns before anything else is stored. Values 1 and 2 set kinds 0x2E and
        // 0x31. Other values set no kind but still go through the remaining fields.
        byte kind = this.agno[0];
        switch (kind)
        {
            case 0:
                return;
            case 1:
                cellData.akur((TokenKind5)0x2E);
                break;
            case 2:
                cellData.akur((TokenKind5)0x31);
                break;
        }
        // Unless byte 1 equals 1, byte 2 picks both the PageSetupKind2 and where its value is read
        // from: 0 reads an int16 at offset 4, 1 an int16 at 6, 2 a double at 12, and 3 stores
        // akvm(false) with no number.
        if (this.agno[1] != 1)
        {
            byte b2 = this.agno[2];
            switch (b2)
            {
                case 0:
                    cellData.akur((PageSetupKind2)0x0);
                    cellData.akur((double)BitConverter.ToInt16(this.agno, 4));
                    break;
                case 1:
                    cellData.akur((PageSetupKind2)0x1);
                    cellData.akur((double)BitConverter.ToInt16(this.agno, 6));
                    break;
                case 2:
                    cellData.akur((PageSetupKind2)0x2);
                    cellData.akur(BitConverter.ToDouble(this.agno, 12));
                    break;
                case 3:
                    cellData.akur((PageSetupKind2)0x3);
                    cellData.akvm(false);
                    break;
            }
        }
        // These two uint16 fields at offsets 8 and 10, and bit 0 of byte 20, are stored whatever
        // the branches above chose.
        cellData.akuy((int)BitConverter.ToUInt16(this.agno, 8));
        cellData.akvt((int)BitConverter.ToUInt16(this.agno, 10));
        cellData.akvt((this.agno[20] & 1) != 0);
    }

    private void WriteDimensionRecord(CellData cellData)
    {
        this.ReadNextRecord();
        cellData.akve((int)BitConverter.ToUInt16(this.agno, 0));
        cellData.akvi((int)BitConverter.ToUInt16(this.agno, 2));
        cellData.akvt((this.agno[4] & 1) != 0);
        cellData.akwe((this.agno[4] & 2) != 0);
        // The kind depends on what akvh() returns after the values above are stored: non-zero
        // gives 0x23, zero gives 0x2C.
        if (cellData.akvh() != 0)
        {
            cellData.akur((TokenKind5)0x23);
            return;
        }
        cellData.akur((TokenKind5)0x2C);
    }

    /// <summary>
    /// The kind defaults to 0x28 when bit 0 is clear. With bit 0 set, bit 1 chooses between 0x29
    /// and 0x2A. Bit 2 goes to akvt in every case.
    /// </summary>
    private void WriteFlaggedCode(CellData cellData)
    {
        ReadNextRecord();
        bool flag = (this.agno[0] & 1) != 0;
        bool flag2 = (this.agno[0] & 2) != 0;
        cellData.akvt((this.agno[0] & 4) != 0);
        TokenKind5 arg = (TokenKind5)0x28;
        if (flag)
        {
            if (!flag2)
            {
                arg = (TokenKind5)0x29;
            }
            else
            {
                arg = (TokenKind5)0x2A;
            }
        }
        cellData.akur(arg);
    }

    /// <summary>
    /// Skips 12 bytes through agnm.bblm without filling agno. cellData is not touched.
    /// </summary>
    private void WriteEmptyRecord(CellData cellData)
    {
        this.agnm.bblm(12);
    }

    private void WriteFormatRecord(CellData cellData)
    {
        // Six int16 fields at offsets 0 to 10 go to the active sheet, followed by flags from byte
        // 12. Bit 0 is stored inverted, so a clear bit passes true to rot.
        this.ReadNextRecord();
        this.activeSheet.roz((int)BitConverter.ToInt16(this.agno, 0));
        this.activeSheet.rqn((int)BitConverter.ToInt16(this.agno, 2));
        this.activeSheet.rpf(BitConverter.ToInt16(this.agno, 4));
        this.activeSheet.rot(BitConverter.ToInt16(this.agno, 6));
        this.activeSheet.rpe((int)BitConverter.ToInt16(this.agno, 8));
        this.activeSheet.rpf((int)BitConverter.ToInt16(this.agno, 10));
        this.activeSheet.rpb((this.agno[12] & 4) != 0);
        this.activeSheet.rqw((this.agno[12] & 32) != 0);
        this.activeSheet.rot((this.agno[12] & 1) == 0);
        bool flag = (this.agno[12] & 2) != 0;
        // Remaps the kind set earlier, for example 0x06 from WriteStyleRecord becomes 0x09. Kinds
        // not listed here stay unchanged.
        TokenKind5 kind = cellData.akux();
        switch (kind)
        {
            case (TokenKind5)0x00:
                cellData.akur((TokenKind5)0x03);
                return;
            case (TokenKind5)0x01:
                cellData.akur((TokenKind5)0x04);
                return;
            case (TokenKind5)0x02:
                cellData.akur((TokenKind5)0x05);
                return;
            case (TokenKind5)0x06:
                cellData.akur((TokenKind5)0x09);
                return;
            case (TokenKind5)0x07:
                cellData.akur((TokenKind5)0x0A);
                return;
            case (TokenKind5)0x08:
                cellData.akur((TokenKind5)0x0B);
                return;
            // Kind 0x0E splits on bit 1 of byte 12: clear gives 0x11, set gives 0x12.
            case (TokenKind5)0x0E:
                if (!flag)
                {
                    cellData.akur((TokenKind5)0x11);
                    return;
                }
                cellData.akur((TokenKind5)0x12);
                return;
            case (TokenKind5)0x0F:
                cellData.akur((TokenKind5)0x13);
                return;
            case (TokenKind5)0x10:
                cellData.akur((TokenKind5)0x14);
                return;
            case (TokenKind5)0x25:
            case (TokenKind5)0x26:
            case (TokenKind5)0x27:
            case (TokenKind5)0x28:
            case (TokenKind5)0x29:
            case (TokenKind5)0x2A:
                cellData.akur((TokenKind5)0x2B);
                return;
            case (TokenKind5)0x2C:
                cellData.akur((TokenKind5)0x2D);
                return;
            case (TokenKind5)0x2F:
                cellData.akur((TokenKind5)0x30);
                return;
            // Kinds 0x45 and 0x46 change only when rrm() is 90 and rrk() is 0. Otherwise they are
            // kept.
            case (TokenKind5)0x45:
                if (this.activeSheet.rrm() == 90 && this.activeSheet.rrk() == 0)
                {
                    cellData.akur((TokenKind5)0x47);
                }
                return;
            case (TokenKind5)0x46:
                if (this.activeSheet.rrm() == 90 && this.activeSheet.rrk() == 0)
                {
                    cellData.akur((TokenKind5)0x48);
                }
                return;
        }
    }

    private void WriteStyleRecord(CellData cellData)
    {
        this.ReadNextRecord();
        // The int16 at offset 0 is negated before it is stored, so a stored 5 becomes -5.
        cellData.akvm(-BitConverter.ToInt16(this.agno, 0));
        cellData.akvt((int)BitConverter.ToInt16(this.agno, 2));
        bool flag = (this.agno[4] & 1) != 0;
        bool flag2 = (this.agno[4] & 2) != 0;
        bool flag3 = (this.agno[4] & 4) != 0;
        cellData.akvt((this.agno[4] & 8) != 0);
        TokenKind5 arg;
        // Bit 0 picks the base kind, 0x0E when clear or 0x06 when set. Bit 1 moves it to the next
        // kind, and bit 2 to the one after. For example, byte 0x07 gives 0x08, which
        // WriteFormatRecord later maps to 0x0B.
        if (!flag)
        {
            arg = (TokenKind5)0x0E;
            if (flag2)
            {
                arg = flag3 ? (TokenKind5)0x10 : (TokenKind5)0x0F;
            }
        }
        else
        {
            arg = (TokenKind5)0x06;
            if (flag2)
            {
                arg = flag3 ? (TokenKind5)0x08 : (TokenKind5)0x07;
            }
        }
        cellData.akur(arg);
    }

    private void ReadTableRecords()
    {
        // The header record is decoded into the layout before the loop, so the loop begins at the
        // record after it.
        this.activeSheet.rpf(true);
        ChartLayoutInfo layout = this.activeSheet.rpe();
        ReadCellValue(layout);
        // Counts 4147 records as openings and 4148 records as closings. The first 4148 that brings
        // the count back to zero commits the block to the layout through adzi and ends the method.
        int depth = 0;
        CellBlock block = new CellBlock(this.agnr, this.activeSheet);
        while (true)
        {
            // A fresh record type is read on each pass. Every branch that continues has already
            // consumed its record's body.
            this.agnn = this.agnm.bblo(this.agnl);
            ushort recordType = this.agnn;
            if (recordType > 2205)
            {
                if (recordType > 4133)
                {
                    switch (recordType)
                    {
                        case 4146:
                            ReadCellRecord((BlockContext)block);
                            continue;
                        case 4147:
                            depth++;
                            ResetModeTwo();
                            continue;
                        case 4148:
                            ClearModeTwo();
                            depth--;
                            if (depth == 0)
                            {
                                block.adzi(layout, true);
                                return;
                            }
                            continue;
                        case 4175:
                            this.ApplyOffsets(layout);
                            continue;
                    }
                }
                else if (recordType == 2213)
                {
                    ReadNextRecord();
                    // Copies exactly agnp bytes into a new array owned by the block, instead of
                    // keeping a reference to the shared agno buffer.
                    block.adzf = new byte[this.agnp];
                    Array.Copy(this.agno, 0, block.adzf, 0, this.agnp);
                    continue;
                }
                else if (recordType == 4133)
                {
                    this.WriteCellRecord(block, false);
                    continue;
                }
            }
            else
            {
                // Record types 10 and 574 are not accepted inside this block and throw an
                // IOException.
                if (recordType == 10 || recordType == 574)
                {
                    throw new IOException("Unexpected record.");
                }
                if (recordType == 2205)
                {
                    ReadNextRecord();
                    block.adze = new byte[this.agnp];
                    Array.Copy(this.agno, 0, block.adze, 0, this.agnp);
                    continue;
                }
            }
            // Any other type, including unmatched values above 2205, is skipped: its length is
            // read and that many bytes are passed over.
            this.agnp = this.agnm.bblo(this.agnl);
            this.agnm.bblm((int)this.agnp);
        }
    }

    private void ReadCellValue(ChartLayoutInfo layout)
    {
        this.ReadNextRecord();
        // Bit 4 of byte 18 is stored whatever the other fields hold.
        bool flag = (this.agno[18] & 16) != 0;
        layout.abcr(flag);
        int point = BitConverter.ToInt32(this.agno, 0);
        int number = BitConverter.ToInt32(this.agno, 4);
        // The two int32 values at offsets 0 and 4, and the fields that depend on them, are applied
        // only when both are non-negative. The int32 values at offsets 8 and 12 are then stored
        // only when they are non-zero.
        if (point >= 0 && number >= 0)
        {
            layout.rlq(point);
            layout.rls(number);
            int xfIndex = BitConverter.ToInt32(this.agno, 8);
            if (xfIndex != 0)
            {
                layout.rlw(xfIndex);
            }
            xfIndex = BitConverter.ToInt32(this.agno, 12);
            if (xfIndex != 0)
            {
                layout.rlv(xfIndex);
            }
            bool hidden = (this.agno[18] & 4) != 0;
            bool hidden1 = (this.agno[18] & 8) != 0;
            layout.rlj(hidden);
            layout.rll(hidden1);
        }
        // Byte 16 values 0 to 4 map straight to ValueKind7. Value 7 becomes 3 when rlh() is true,
        // or 7 otherwise. Values 5, 6 and above 7 set nothing.
        byte b = this.agno[16];
        switch (b)
        {
            case 0:
                layout.abcr((ValueKind7)0);
                return;
            case 1:
                layout.abcr((ValueKind7)1);
                return;
            case 2:
                layout.abcr((ValueKind7)2);
                return;
            case 3:
                layout.abcr((ValueKind7)3);
                return;
            case 4:
                layout.abcr((ValueKind7)4);
                return;
            case 7:
                if (layout.rlh())
                {
                    layout.abcr((ValueKind7)3);
                    return;
                }
                layout.abcr((ValueKind7)7);
                return;
        }
    }

    private void ReadSignature()
    {
        // Skips 2 bytes and then requires the next record type to be 4146. That record is read
        // into the sheet's context from rqc().
        hasDimensions = true;
        agnm.bblm(2);
        ushort num = agnm.bblo(agnl);
        if (num != 4146)
        {
            throw new IOException("Unexpected Record Type!");
        }
        this.ReadCellRecord((BlockContext)this.activeSheet.rqc());
    }

    private void WriteNumberFormat(CellFormatSource format)
    {
        ReadNextRecord();
        // Byte 40 holds the flags for the five doubles at offsets 0, 8, 16, 24 and 32. A set bit
        // among bits 0 to 4 means the matching double is not applied.
        byte b = this.agno[40];
        // With bit 5 set, each stored value is an exponent and is turned into 10 raised to that
        // value. For example, a stored 2.0 becomes 100.
        bool isLog = (b & 32) != 0;
        format.tym(isLog);
        if ((b & 1) == 0)
        {
            if (!isLog)
            {
                format.tyl((object)BitConverter.ToDouble(this.agno, 0));
            }
            else
            {
                format.tyl((object)Math.Pow(10d, BitConverter.ToDouble(this.agno, 0)));
            }
        }
        if ((b & 2) == 0)
        {
            if (!isLog)
            {
                format.tyd((object)BitConverter.ToDouble(this.agno, 8));
            }
            else
            {
                format.tyd((object)Math.Pow(10d, BitConverter.ToDouble(this.agno, 8)));
            }
        }
        if ((b & 4) == 0)
        {
            if (!isLog)
            {
                // Offsets 0 and 16 both go to tyl. Offset 0 is boxed to object, so the two calls
                // can reach different overloads.
                format.tyl(BitConverter.ToDouble(this.agno, 16));
            }
            else
            {
                format.tyl(Math.Pow(10d, BitConverter.ToDouble(this.agno, 16)));
            }
        }
        if ((b & 8) == 0)
        {
            if (!isLog)
            {
                format.tyo(BitConverter.ToDouble(this.agno, 24));
            }
            else
            {
                format.tyo(Math.Pow(10d, BitConverter.ToDouble(this.agno, 24)));
            }
        }
        if ((b & 16) == 0)
        {
            if (!isLog)
            {
                format.tyj(BitConverter.ToDouble(this.agno, 32));
            }
            else
            {
                format.tyj(Math.Pow(10d, BitConverter.ToDouble(this.agno, 32)));
            }
        }
        format.tyq((b & 64) != 0);
        if ((b & 128) != 0)
        {
            // Bit 7 also calls tym, here with ChartDataKind 1, after the bool overload was called
            // for bit 5.
            format.tym((ChartDataKind)1);
        }
    }
}
