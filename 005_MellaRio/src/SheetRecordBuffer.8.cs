/*
 * Reads and writes fields of BIFF records held in one byte buffer (dataProvider), where each
 * record starts with a 2-byte type and a 2-byte length, and where field widths are 16-bit for the
 * 97–2003 layout and 32-bit for 2007 and later, as chosen by Version(). The cell readers find a
 * column's record through FindRecord or SeekRecord and check its type code. They then decode a
 * number, string, error name or token array from it, returning 0, null or NaN when the record is
 * missing or of another kind. GetStoreSize first runs WriteRecordsWithState and then reports
 * _streamLen less one header. FillStream copies the buffer to a writer, either in one piece or
 * record by record through an encryptor.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;

// ReSharper disable InconsistentNaming

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
    #region Write Helper

    /// <summary>
    /// Writes num as the first field after the 4-byte record header. It takes 2 bytes in the
    /// 97–2003 layout and 4 bytes otherwise, and any other version throws NotImplementedException.
    /// </summary>
    private void WriteSheetIndex(int pos, int num)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                dataProvider.WriteUInt16(pos + 4, (ushort) num);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                dataProvider.WriteInt32(pos + 4, num);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the second data field, which comes after the first field's 2 or 4 bytes. For example,
    /// a 97–2003 record at pos 100 holds its count at 106, and a 2007 record at 108.
    /// </summary>
    public int ReadRecordCount(int pos)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                return dataProvider.ReadUInt16(pos + 4 + 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return dataProvider.ReadInt32(pos + 4 + 4);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Mirrors ReadRecordCount, writing the same offset with the same width, so the two must change
    /// together.
    /// </summary>
    private void WriteRecordCount(int pos, int num)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                dataProvider.WriteUInt16(pos + 4 + 2, (ushort) num);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                dataProvider.WriteInt32(pos + 4 + 4, num);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the last field of a record whose data length is rec_len; with rec_len 12 in the
    /// 97–2003 layout it reads the signed 16-bit value at pos+14.
    /// </summary>
    private int ReadFieldValue(int pos, int rec_len)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                return dataProvider.ReadInt16(pos + 4 + rec_len - 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return dataProvider.ReadInt32(pos + 4 + rec_len - 4);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// When influenceByStyle is false, pos is moved past the header and the two leading fields (8
    /// bytes, or 12 for 2007 and later). When it is true, pos must already point at the word.
    /// </summary>
    [CLSCompliant(false)]
    public ushort ReadWordField(int pos, bool influenceByStyle)
    {
        if (!influenceByStyle)
        {
            pos += 8;
            switch (Version())
            {
                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                case ExcelVersion.Version2016:
                    pos += 4;
                    break;
            }
        }
        return dataProvider.ReadUInt16(pos);
    }

    /// <summary>
    /// Always applies the header-plus-two-fields skip that ReadWordField applies only when
    /// influenceByStyle is false.
    /// </summary>
    private void WriteWordField(int pos, ushort num)
    {
        pos += 4 + 4;
        switch (Version())
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                pos += 4;
                break;
        }
        dataProvider.WriteUInt16(pos, num);
    }

    /// <summary>
    /// Walks every record from the start of the buffer, advancing with SkipRecord, and hands only
    /// Formula records to FormulaRecord2.uyp.
    /// </summary>
    internal void ScanRecords()
    {
        for (var pos = 0; pos < _streamLen; pos = SkipRecord(pos))
        {
            var recType = (TBIFFRecord) dataProvider.ReadInt16(pos);
            if (recType == TBIFFRecord.Formula)
                FormulaRecord2.uyp(dataProvider, pos);
        }
    }

    /// <summary>
    /// Treats the value read by ReadRecordCount as the index of the first stored entry, and count
    /// as the byte stride between entries. Example: in the 97–2003 layout, start 2, first 4 and
    /// count 6 give pos+8+12, that is pos+20.
    /// </summary>
    private void WriteWordIndexed(int pos, ushort num, int first, int count)
    {
        var start = ReadRecordCount(pos);
        pos += 8;
        switch (Version())
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                pos += 4;
                break;
        }
        pos += count*(first - start);
        dataProvider.WriteUInt16(pos, num);
    }

    #endregion

    /// <summary>
    /// These explicit members return -1 markers, and the StreamPos setter discards its value.
    /// </summary>
    TBIFFRecord IRecordStorage.TypeCode
    {
        get { return (TBIFFRecord) (-1); }
    }

    int IRecordStorage.RecordCode
    {
        get { return -1; }
    }

    bool IRecordStorage.NeedDataArray
    {
        get { return true; }
    }

    long IRecordStorage.StreamPos
    {
        get { return -1L; }
        set { }
    }

    /// <summary>
    /// The 4 subtracted bytes are one record header; Math.Max keeps an empty buffer from giving a
    /// negative size.
    /// </summary>
    public int GetStoreSize(ExcelVersion version)
    {
        WriteRecordsWithState();
        return Math.Max(0, _streamLen - 4);
    }

    public int FillStream(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        // The provider must be a BiffDataWriter, because its iuk() buffer is the staging area; any
        // other provider type throws InvalidCastException here.
        var dataWriter = (BiffDataWriter) provider;
        var bytes = dataWriter.iuk();
        // Without an encryptor the whole buffer goes out in a single write.
        if (encryptor == null)
        {
            dataProvider.WriteInto(writer, 0, _streamLen, bytes);
            return _streamLen;
        }

        var localOffset = 0;
        var tail = 0;
        var strmLen = bytes.Length;
        while (localOffset < _streamLen)
        {
            var typeCode = dataProvider.ReadInt16(localOffset);
            int length = dataProvider.ReadUInt16(localOffset + 2);
            // offset tracks the absolute stream position; the header bytes count toward it but are
            // not encrypted.
            offset += 4;
            localOffset += 4;
            // Flushes the staging buffer when this header plus its data would not fit. Example:
            // with an 8224-byte buffer, tail 8200 and length 30 need 8234 bytes, so the first 8200
            // bytes are written and tail resets to 0.
            if (tail + length + 4 > strmLen)
            {
                dataWriter.WriteInto(writer, 0, tail, bytes);
                tail = 0;
            }
            dataWriter.WriteInt16(tail, typeCode);
            tail += 2;
            dataWriter.WriteInt16(tail, (short) length);
            tail += 2;
            dataProvider.CopyTo(localOffset, bytes, tail, length);
            // Only the record data in the staging buffer is encrypted, keyed by its position in
            // the stream.
            encryptor.Encrypt(dataWriter, tail, length, offset);
            tail += length;
            offset += length;
            localOffset += length;
        }
        // Writes whatever remains staged after the last record.
        if (tail != 0)
            dataWriter.WriteInto(writer, 0, tail, bytes);
        return _streamLen;
    }

    /// <summary>
    /// 0x0205 is the BIFF BOOLERR record. A nonzero high byte in the decoded value marks an error
    /// code, so only a non-error value is returned, and every other case gives 0.
    /// </summary>
    public int ReadFormulaRow(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found) return 0;
        if (dataProvider.ReadInt16(pos) != 0x0205) return 0;
        var value = CellRecord8.acdw(dataProvider, pos, Version());
        if ((value & 0xff00) != 0) return 0;
        return value;
    }

    /// <summary>
    /// Type 6 is the BIFF FORMULA record, and a result whose top two bytes are 0xFFFF with low byte
    /// 1 is a boolean. The byte at bits 16–23 is returned in place without shifting, so a stored 1
    /// comes back as 0x10000.
    /// </summary>
    public int ReadCellColumn(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found) return 0;
        if (dataProvider.ReadInt16(pos) != 6) return 0;
        var value = (ulong) FormulaRecord2.uys(dataProvider, pos, Version());
        if ((value & 0xFFFF0000000000FFUL) != 0xFFFF000000000001UL) return 0;
        return (int) (value & 0xff0000UL);
    }

    /// <summary>
    /// Counterpart of ReadFormulaRow: only a BOOLERR value with a nonzero high byte is turned into
    /// an error name, taken from its low byte.
    /// </summary>
    public string ReadCellString(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found) return null;
        if (dataProvider.ReadInt16(pos) != 0x0205) return null;
        var value = CellRecord8.acdw(dataProvider, pos, Version());
        if ((value & 0xff00) == 0) return null;
        return GetErrorName(value & 0x00ff);
    }

    /// <summary>
    /// Accepts a FORMULA result with top bytes 0xFFFF and low byte 2, and names the error code held
    /// in bits 16–23 after shifting it down.
    /// </summary>
    public string ReadNumberFormat(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found) return null;
        if (dataProvider.ReadInt16(pos) != 6) return null;
        var value = (ulong) FormulaRecord2.uys(dataProvider, pos, Version());
        if ((value & 0xFFFF0000000000FFUL) != 0xFFFF000000000002UL) return null;
        return GetErrorName((int) ((value & 0xff0000UL) >> 16));
    }

    /// <summary>
    /// RK values found by SeekRecord are read as a 32-bit word 2 bytes past pos. Otherwise the
    /// record type picks the decoder: 0x0203 NUMBER, 0x027e RK, or 0x00fd LABELSST, whose text is
    /// parsed as a date. Every other outcome is NaN.
    /// </summary>
    public double ReadCellValue(int column)
    {
        bool found;
        bool isRk;
        var pos = SeekRecord(column, out found, out isRk, true);
        if (!found) return double.NaN;
        if (isRk)
            return RkNumberRecord.DecodeRkNumber(dataProvider.ReadInt32(pos + 2));

        var type = dataProvider.ReadInt16(pos);
        switch (type)
        {
            case 0x0203:
                return FormulaTextDecoder.__nd4735e3a265e16eee03f5971(dataProvider, pos, Version());
            case 0x027e:
                {
                    var num = RkNumberRecord.ReadRkInt(dataProvider, pos, Version());
                    return RkNumberRecord.DecodeRkNumber(num);
                }
            case 0x00fd:
                {
                    var sstIndex = LabelSstRecord.ReadIndex(dataProvider, pos, Version());
                    var numstr = workbook.InnerSST[sstIndex].ijw();
                    // The worksheet indexer is given sheetIndex and the one-based column, hence
                    // column + 1.
                    var fmt = ((IWorksheet) worksheet)[sheetIndex, column + 1].NumberFormat;
                    var range = ((IWorksheet) worksheet)[sheetIndex, column + 1] as XlsRange;
                    if (!ContainsName(fmt))
                        return double.NaN;
                    // Only the first section of a multi-section format, the part before the first
                    // ';', is used as the parse pattern.
                    var semicolonPosition = fmt.IndexOf(';');
                    if (semicolonPosition != -1)
                        fmt = fmt.Remove(semicolonPosition, fmt.Length - semicolonPosition);
                    DateTime dt;
                    if (!DateTime.TryParseExact(numstr, fmt, CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out dt))
                        return double.NaN;
                    // When the cell is an XlsRange, awn may supply a replacement date; if it
                    // returns false, the parsed date stands.
                    if (range != null)
                    {
                        DateTime dtResult;
                        if (range.awn(numstr, out dtResult))
                            dt = dtResult;
                    }
                    return dt.ToOADate();
                }
        }

        return double.NaN;
    }

    /// <summary>
    /// Counts how many entries of labels occur as substrings of the format. The result is true only
    /// when at least two do, so a single match is rejected.
    /// </summary>
    private bool ContainsName(string numstr)
    {
        var count = 0;
        foreach (var t in labels)
        {
            if (numstr.Contains(t))
                count++;
        }
        return count > 1;
    }

    /// <summary>
    /// Accepts FORMULA records only; anything else, including a missing cell, yields NaN.
    /// </summary>
    public double ReadDoubleValue(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (found && dataProvider.ReadInt16(pos) == 6)
            return FormulaRecord2.uzb(dataProvider, pos, Version());
        return double.NaN;
    }

    public string ReadSstString(int column, SSTDictionary sst)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found) return null;
        var type = dataProvider.ReadInt16(pos);
        switch (type)
        {
            case 0x00fd:
                {
                    var sstIndex = LabelSstRecord.ReadIndex(dataProvider, pos, Version());
                    return RichTextString2.iju(sst[sstIndex]);
                }
            // LABEL (0x0204) and RSTRING (0x00d6) keep their text after the header and the row,
            // column and XF fields. The offset is 10 in the 97–2003 layout and 14 for later
            // versions.
            case 0x0204:
            case 0x00d6:
                {
                    var offset = 10;
                    if (Version() != ExcelVersion.Version97to2003)
                        offset += 4;
                    int len;
                    return dataProvider.ReadString16Bit(pos + offset, out len);
                }
        }
        return null;
    }

    public string ReadRecordText(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (!found)
            return null;
        return ReadRecordString(pos);
    }

    /// <summary>
    /// A string formula result lives in a STRING record right after the FORMULA record. This method
    /// therefore steps over the formula's data and checks the next record, returning null if the
    /// formula is the last record or is not followed by STRING.
    /// </summary>
    public string ReadRecordString(int pos)
    {
        var recType = (TBIFFRecord) dataProvider.ReadInt16(pos);
        if (recType != TBIFFRecord.Formula)
            return null;
        var recLen = dataProvider.ReadInt16(pos + 2);
        pos += 4 + recLen;
        if (pos >= _streamLen)
            return null;
        recType = (TBIFFRecord) dataProvider.ReadInt16(pos);
        if (recType != TBIFFRecord.String)
            return null;
        pos += 4;
        // The STRING data begins with a 16-bit character count, followed by the text.
        var strlen = dataProvider.ReadInt16(pos);
        int len;
        return dataProvider.ReadString(pos + 2, strlen, out len, false);
    }

    /// <summary>
    /// Returns the parsed token array of a FORMULA record, or null for any other record type or a
    /// missing cell.
    /// </summary>
    public Ptg[] ReadFormulaTokens(int column)
    {
        bool found;
        var pos = FindRecord(column, out found);
        if (found && dataProvider.ReadInt16(pos) == 6)
            return FormulaRecord2.uyt(dataProvider, pos, Version());
        return null;
    }
}
