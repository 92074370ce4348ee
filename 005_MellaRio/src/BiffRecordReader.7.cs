/*
 * Rewrites and serializes a buffer of worksheet cell records held in dataProvider, whose used
 * length is dataLength. Runs of adjacent RK or Blank cells can be collapsed into one MulRK or
 * MulBlank record. In the other direction, MeasureRecords and ShiftRecords replace existing MulRK
 * and MulBlank records with the larger record sets from GetBiffRecords, moving the bytes around
 * them. The collapsing methods share a CopyCursor: Start is the read position and End the write
 * position, and each call advances both. The field helpers find row, column and XF offsets by
 * ExcelVersion: 2-byte fields for 97 to 2003, 4-byte fields for 2007 and later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    #region Private Methods

    /// <summary>
    /// Collapses a run of RK records that starts at cursor.Start and has strictly consecutive
    /// columns; rows are not compared. If the run holds one record, it is copied unchanged through
    /// CopyRecordBytes. Otherwise a MulRK is written and the position just past the last merged RK
    /// is returned. Example: RK records in columns 3, 4, 5 and then 7 give a count of 3.
    /// </summary>
    private int FindRecordEnd(object state)
    {
        TBIFFRecord currRecordType;
        int currColumn;
        int recordCount;
        CopyCursor cursor = (CopyCursor)state;
        int currPos = cursor.Start;
        int firstColumn = this.ReadLastColumn(currPos);
        int lastColumn = firstColumn;

        //recordlength
        int offset = 4 + this.dataProvider.ReadInt16(currPos + 2);
        currPos += offset;

        while (currPos < this.dataLength)
        {
            currRecordType = (TBIFFRecord)this.dataProvider.ReadInt16(currPos);
            if (currRecordType != TBIFFRecord.RK)
            {
                break;
            }

            currColumn = this.ReadLastColumn(currPos);
            if (lastColumn + 1 != currColumn)
            {
                break;
            }

            //recordlength
            currPos += 4 + this.dataProvider.ReadInt16(currPos + 2);
            lastColumn = currColumn;
        }

        recordCount = lastColumn - firstColumn + 1;
        if (recordCount <= 1)
        {
            // A lone RK gains nothing from a MulRK wrapper.
            return this.CopyRecordBytes(state);
        }

        this.WriteMulRkRecord(cursor, recordCount);
        this.SetModified(true);
        return currPos;
    }

    /// <summary>
    /// Works like FindRecordEnd but for Blank records, producing a MulBlank. It advances cursor.End
    /// by the bytes written and moves cursor.Start to the first record not merged, which is also
    /// the return value.
    /// </summary>
    private int WriteRecords(object state)
    {
        TBIFFRecord type;
        int currColumn;
        int currRecordLen;
        int newRecordLen;
        BiffRecordRaw buffer;
        CopyCursor cursor = (CopyCursor)state;
        int startPos = cursor.Start;
        int writePos = cursor.End;

        int firstColumn = this.ReadLastColumn(startPos);
        int lastColumn = firstColumn;

        //recordlength
        int offset = 4 + this.dataProvider.ReadInt16(startPos + 2);

        startPos += offset;
        while (startPos < this.dataLength)
        {
            type = (TBIFFRecord)this.dataProvider.ReadInt16(startPos);

            if (type != TBIFFRecord.Blank)
            {
                break;
            }

            currColumn = this.ReadLastColumn(startPos);
            if (lastColumn + 1 != currColumn)
            {
                break;
            }

            //recordlength
            startPos += 4 + this.dataProvider.ReadInt16(startPos + 2);

            lastColumn = currColumn;
        }

        currRecordLen = lastColumn - firstColumn + 1;
        if (currRecordLen <= 1)
        {
            return this.CopyRecordBytes(state);
        }

        // MulBlank body is row (2), first column (2), one 2-byte XF per cell, then last column
        // (2). Example: 3 cells give 2*3+6 = 12.
        newRecordLen = 2 * currRecordLen + 6;

        buffer = this.ReadMulBlankRecord(cursor.Start, currRecordLen);
        this.dataProvider.WriteInt16(writePos, (short)buffer.RecordCode);
        writePos += 2;
        this.dataProvider.WriteInt16(writePos, (short)newRecordLen);
        writePos += 2;

        buffer.InfillInternalData(this.dataProvider, writePos, this.GetExcelVersion());
        // Adds the 4-byte header so cursor.End moves past the whole new record.
        newRecordLen += 4;

        cursor.End += newRecordLen;
        cursor.Start = startPos;
        this.SetModified(true);

        return startPos;
    }

    /// <summary>
    /// Builds a BIFF8 MulRK at cursor.End from count RK records at cursor.Start. Each RK is 14
    /// bytes: header 4, row 2, column 2, XF 2, RK value 4. Each copied cell is its 6-byte
    /// XF-plus-value pair. Example: count 3 gives body length 6+18 = 24, so 28 bytes replace 42. It
    /// always returns null, and its result is only used through the cursor.
    /// </summary>
    private MulRkRecord WriteMulRkRecord(CopyCursor cursor, int count)
    {
        int readPos;
        int writePos;
        int newRecordLen;
        byte[] buffer;
        short firstColumn;
        short lastColumn;

        if (this.GetExcelVersion() != ExcelVersion.Version97to2003)
        {
            throw new NotSupportedException();
        }

        readPos = cursor.Start;
        writePos = cursor.End;
        // A read position before PendingColumn clears the pending row and column markers to -1.
        // ReadMulRkRecord and ReadMulBlankRecord apply the same rule.
        if (readPos < this.PendingColumn)
        {
            this.PendingColumn = -1;
            this.PendingRow = -1;
        }

        this.dataProvider.WriteInt16(writePos, (short)TBIFFRecord.MulRK);
        readPos += 2;
        writePos += 2;
        newRecordLen = 6 + 6 * count;
        this.dataProvider.WriteInt16(writePos, (short)newRecordLen);
        readPos += 2;
        writePos += 2;

        buffer = new byte[6];
        // Copies the row and first column of the first RK unchanged as the MulRK's leading 4
        // bytes.
        this.dataProvider.ReadArray(readPos, buffer, 4);
        firstColumn = this.dataProvider.ReadInt16(readPos + 2);
        lastColumn = (short)(firstColumn + count - 1);
        this.dataProvider.WriteBytes(writePos, buffer, 0, 4);
        writePos += 4;

        // Skips the header, row and column of the first RK to land on its XF field.
        readPos = cursor.Start + 4 + 4;
        int i = 0;
        while (i < count)
        {
            this.dataProvider.ReadArray(readPos, buffer);
            this.dataProvider.WriteBytes(writePos, buffer, 0, 6);
            readPos += 14;
            writePos += 6;
            i++;
        }

        this.dataProvider.WriteInt16(writePos, lastColumn);
        writePos += 2;
        cursor.End = writePos;
        // Undoes the 8-byte lead-in so Start points at the start of the record after the run.
        cursor.Start = readPos - 4 - 4;
        return null;
    }

    /// <summary>
    /// Builds a MulRkRecord object from count consecutive 14-byte RK records without writing
    /// anything. The XF comes from ReadXfIndex and the RK value from byte 10 of each record.
    /// </summary>
    private MulRkRecord ReadMulRkRecord(int currPos, int count)
    {
        ushort xfIndex;
        int value;
        MulRkRecord mulRkRecord;

        if (currPos < this.PendingColumn)
        {
            this.PendingColumn = -1;
            this.PendingRow = -1;
        }

        mulRkRecord = (MulRkRecord)RecordFactory2.CreateRecord(TBIFFRecord.MulRK);
        mulRkRecord.Row = this.ReadRowNumber(currPos);
        mulRkRecord.FirstColumn = this.ReadLastColumn(currPos);
        mulRkRecord.LastColumn = mulRkRecord.FirstColumn + count - 1;
        List<MulRkRecord.RkCell> rkRecs = new List<MulRkRecord.RkCell>(count);
        int i = 0;
        while (i < count)
        {
            xfIndex = this.ReadXfIndex(currPos, false);
            value = this.dataProvider.ReadInt32(currPos + 10);
            MulRkRecord.RkCell rkRec = new MulRkRecord.RkCell(xfIndex, value);
            rkRecs.Add(rkRec);
            currPos += 14;
            i++;
        }

        mulRkRecord.RKRec = rkRecs;
        return mulRkRecord;
    }

    /// <summary>
    /// Builds a MulBlankRecord from count consecutive Blank records. Each is 10 bytes in BIFF8:
    /// header 4, row 2, column 2, XF 2.
    /// </summary>
    private MulBlankRecord ReadMulBlankRecord(int currPos, int count)
    {
        ushort xfIndex;
        MulBlankRecord mulBlankRecord;

        if (currPos < this.PendingColumn)
        {
            this.PendingColumn = -1;
            this.PendingRow = -1;
        }

        mulBlankRecord = (MulBlankRecord)RecordFactory2.CreateRecord(TBIFFRecord.MulBlank);
        mulBlankRecord.Row = this.ReadRowNumber(currPos);
        mulBlankRecord.FirstColumn = this.ReadLastColumn(currPos);
        mulBlankRecord.LastColumn = mulBlankRecord.FirstColumn + count - 1;
        List<ushort> xfIndexes = new List<ushort>(count);
        int i = 0;
        while (i < count)
        {
            xfIndex = this.ReadXfIndex(currPos, false);
            xfIndexes.Add(xfIndex);
            currPos += 10;
            i++;
        }

        mulBlankRecord.XFRow = xfIndexes;
        return mulBlankRecord;
    }

    /// <summary>
    /// Walks every record and returns the offsets of MulRK and MulBlank records. It also sums how
    /// many bytes they would grow if rewritten as cell count times per-cell store size, minus their
    /// current length. The two record objects are reused as scratch parsers for every match.
    /// </summary>
    private List<int> MeasureRecords(MulBlankRecord mulBlank, MulRkRecord mulRk, out int growth)
    {
        IRecordHolder record;
        int length;
        growth = 0;
        int currPos = 0;
        List<int> list = new List<int>();

        while (currPos < this.dataLength)
        {
            record = this.ParseRecordAt(currPos, mulBlank, mulRk, out length);
            if (record != null)
            {
                growth = growth + ((record.LastColumn - record.FirstColumn + 1) * record.GetStoreSize(this.GetExcelVersion()) - length);
                list.Add(currPos);
            }

            currPos += length;
        }

        return list;
    }

    /// <summary>
    /// Expands the records at the measured offsets, working from last to first so no unmoved byte
    /// is overwritten. Each step slides everything after the record by the remaining shift. It then
    /// writes the expanded records at the record's old address. That data is carried forward when
    /// the earlier record's step moves its tail by the smaller remaining shift. Example: total
    /// shift 20, last record grows 12, so its tail moves 20 and the earlier tail moves 8.
    /// </summary>
    private void ShiftRecords(List<int> offsets, int shift, MulBlankRecord mulBlank, MulRkRecord mulRk, bool flag)
    {
        int mulAddr;
        int currOffsetLoc;
        IRecordHolder record;
        int endPos;
        int writeLen;
        int newSize;
        BiffRecordRaw[] records;

        this.dataLength += shift;
        int num3 = this.dataLength;

        for (int i = offsets.Count - 1; i >= 0; i--)
        {
            mulAddr = offsets[i];
            record = this.ParseRecordAt(mulAddr, mulBlank, mulRk, out currOffsetLoc);

            endPos = mulAddr + currOffsetLoc;
            // Bytes from this record's end up to the old end of the region handled so far, which
            // includes the previous record's rewritten bytes.
            writeLen = (num3 - shift) - endPos;

            if (writeLen > 0)
            {
                this.dataProvider.MoveMemory(endPos + shift, endPos, writeLen);
            }

            newSize = (record.LastColumn - record.FirstColumn + 1) * record.GetStoreSize(this.GetExcelVersion());
            records = record.GetBiffRecords(flag);
            this.WriteRawRecords(mulAddr, records);
            num3 = endPos + shift;
            // Removes this record's own growth, leaving the shift that still applies to data
            // before it.
            shift -= newSize - currOffsetLoc;
        }
    }

    /// <summary>
    /// Reads the header at position and returns length as body size plus 4. For MulRK or MulBlank
    /// it also parses the body into the supplied instance and returns it; for any other type it
    /// returns null.
    /// </summary>
    private IRecordHolder ParseRecordAt(int position, MulBlankRecord mulBlank, MulRkRecord mulRk, out int length)
    {
        IRecordHolder record = null;
        TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(position);
        int size = this.dataProvider.ReadInt16(position + 2);
        length = size + 4;
        switch (recordType)
        {
            case TBIFFRecord.MulRK:
                mulRk.Length = size;
                mulRk.ParseStructure(this.dataProvider, position + 4, 0, this.GetExcelVersion());
                record = mulRk;
                break;

            case TBIFFRecord.MulBlank:
                mulBlank.Length = size;
                mulBlank.ParseStructure(this.dataProvider, position + 4, 0, this.GetExcelVersion());
                record = mulBlank;
                break;

            default:break;
        }

        return record;
    }

    /// <summary>
    /// Writes the records that the parsed multi-cell record produces, starting at position.
    /// </summary>
    private void WriteParsedRecord(int position, IRecordHolder record, bool flag)
    {
        BiffRecordRaw[] buffers = record.GetBiffRecords(flag);
        this.WriteRawRecords(position, buffers);
    }

    /// <summary>
    /// The row is the first body field, right after the 4-byte header. Unlisted versions throw
    /// NotImplementedException.
    /// </summary>
    public int ReadRowNumber(int position)
    {
        switch (this.GetExcelVersion())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadUInt16(position + 4);

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(position + 4);

            default:
                throw new NotImplementedException();
        }
    }

    private void WriteRowNumber(int position, int value)
    {
        switch (this.GetExcelVersion())
        {
            case ExcelVersion.Version97to2003:
                this.dataProvider.WriteUInt16(position + 4, (ushort)value);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                this.dataProvider.WriteInt32(position + 4, value);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the field right after the row: offset 6 for 2-byte BIFF8 fields, offset 8 when rows
    /// are 4 bytes.
    /// </summary>
    public int ReadLastColumn(int position)
    {
        switch (this.GetExcelVersion())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadUInt16(position + 4 + 2);

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(position + 4 + 4);

            default:
                throw new NotImplementedException();
        }
    }

    private void WriteLastColumn(int position, int value)
    {
        switch (this.GetExcelVersion())
        {
            case ExcelVersion.Version97to2003:
                this.dataProvider.WriteUInt16(position + 4 + 2, (ushort)value);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                this.dataProvider.WriteInt32(position + 4 + 4, value);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the final field of a record body whose size is length, which is 2 bytes or 4 bytes by
    /// version.
    /// </summary>
    private int ReadTrailingIndex(int position, int length)
    {
        switch (this.GetExcelVersion())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadInt16(position + 4 + length - 2);

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(position + 4 + length - 4);

            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// With isDirect the position already points at the XF. Otherwise it is a record start, and the
    /// XF lies past the header, row and column: 8 bytes in BIFF8, 12 in 2007 and later.
    /// </summary>
    [CLSCompliant(false)]
    public ushort ReadXfIndex(int position, bool isDirect)
    {
        if (!isDirect)
        {
            position += 8;
            ExcelVersion version = this.GetExcelVersion();
            if (version == ExcelVersion.Version2007
                || version == ExcelVersion.Version2010
                || version == ExcelVersion.Version2013
                || version == ExcelVersion.Version2016)
            {
                position += 4;
            }
        }

        return this.dataProvider.ReadUInt16(position);
    }

    /// <summary>
    /// Writes to the same XF offset that ReadXfIndex uses for a record start.
    /// </summary>
    private void WriteXfIndex(int position, ushort xfIndex)
    {
        int xfPos = position + 4 + 4;
        ExcelVersion version = this.GetExcelVersion();
        if (version == ExcelVersion.Version2007
            || version == ExcelVersion.Version2010
            || version == ExcelVersion.Version2013
            || version == ExcelVersion.Version2016)
        {
            xfPos += 4;
        }

        this.dataProvider.WriteUInt16(xfPos, xfIndex);
    }

    /// <summary>
    /// Passes every Formula record in the buffer to FormulaRecord4.ResetRecord; SkipRecord moves to
    /// the next header.
    /// </summary>
    internal void ProcessFormulaRecords()
    {
        int currPos = 0;
        TBIFFRecord type;
        while (currPos < this.dataLength)
        {
            type = (TBIFFRecord)this.dataProvider.ReadInt16(currPos);

            if (type == TBIFFRecord.Formula)
            {
                FormulaRecord4.ResetRecord(this.dataProvider, currPos);
            }

            currPos = this.SkipRecord(currPos);
        }
    }

    /// <summary>
    /// Sets the XF of one cell inside a multi-cell record. The cell array begins after header, row
    /// and first column, and cells are cellSize apart. Example: BIFF8, first column 2, column 5,
    /// cellSize 6 gives 8+18 = 26. The column is expected to be at or after the first column.
    /// </summary>
    private void WriteIndexedXf(int position, ushort xfIndex, int column, int cellSize)
    {
        int num = this.ReadLastColumn(position);
        position += 8;
        ExcelVersion version = this.GetExcelVersion();
        if (version == ExcelVersion.Version2007
            || version == ExcelVersion.Version2010
            || version == ExcelVersion.Version2013
            || version == ExcelVersion.Version2016)
        {
            position += 4;
        }

        position += cellSize * (column - num);
        this.dataProvider.WriteUInt16(position, xfIndex);
    }
    #endregion

    #region IRecordStorage Members

    /// <summary>
    /// The reader is a container of records rather than one record, so its type, code and stream
    /// position report -1 and the position setter ignores values.
    /// </summary>
    TBIFFRecord IRecordStorage.TypeCode
    {
        get { return (TBIFFRecord)(-1); }
    }

    int IRecordStorage.RecordCode
    {
        get { return -1; }
    }

    bool IRecordStorage.NeedDataArray
    {
        get
        {
            return true;
        }
    }

    long IRecordStorage.StreamPos
    {
        get { return -1; }
        set { }
    }

    #endregion

    #region IRecordStorage Method

    /// <summary>
    /// Calls the parameterless WriteRecords and then reports the buffer length minus 4. It is
    /// clamped so a buffer of 4 bytes or fewer yields 0.
    /// </summary>
    public int GetStoreSize(ExcelVersion version)
    {
        this.WriteRecords();
        return Math.Max(0, this.dataLength - 4);
    }

    /// <summary>
    /// Writes the record bytes to iwriter and returns dataLength. dataProvider must be a
    /// ByteArrayDataProvider, since its buffer is used as scratch space. offset is the stream
    /// position of the first byte written.
    /// </summary>
    public int FillStream(BinaryWriter iwriter, DataProvider dataProvider, IEncryptor encryptor, int offset)
    {
        int pos;
        ByteArrayDataProvider m_WorkSheetDataProvider;
        byte[] pBuffer;
        int j;
        int bufferLength;
        short rtype;
        int reclen;

        if (iwriter == null)
        {
            throw new ArgumentNullException();
        }

        m_WorkSheetDataProvider = (ByteArrayDataProvider)dataProvider;
        pBuffer = m_WorkSheetDataProvider.GetBuffer();

        // With no encryptor, the whole used range goes out in one call.
        if (encryptor == null)
        {
            this.dataProvider.WriteInto(iwriter, 0, this.dataLength, pBuffer);
            return this.dataLength;
        }

        pos = 0;
        j = 0;
        bufferLength = pBuffer.Length;

        while (pos < this.dataLength)
        {
            rtype = this.dataProvider.ReadInt16(pos);
            reclen = this.dataProvider.ReadUInt16(pos + 2);

            // offset tracks the stream position, including the 4-byte header, so the encryptor
            // sees each body at its true file offset.
            offset += 4;
            pos += 4;

            // The scratch buffer is flushed when the next record would not fit.
            if (bufferLength < j + reclen + 4)
            {
                m_WorkSheetDataProvider.WriteInto(iwriter, 0, j, pBuffer);
                j = 0;
            }

            m_WorkSheetDataProvider.WriteInt16(j, rtype);
            j += 2;
            m_WorkSheetDataProvider.WriteInt16(j, (short)reclen);
            j += 2;
            this.dataProvider.CopyTo(pos, pBuffer, j, reclen);

            // Only the body is encrypted; the type and length stay plain.
            encryptor.Encrypt(m_WorkSheetDataProvider, j, reclen, (long)offset);

            j += reclen;

            offset += reclen;
            pos += reclen;
        }

        if (j != 0)
        {
            m_WorkSheetDataProvider.WriteInto(iwriter, 0, j, pBuffer);
        }

        return this.dataLength;
    }
    #endregion
}
