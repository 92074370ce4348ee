/*
 * Reads and writes fields of cell records that sit back to back in the byte buffer held by
 * dataProvider. Each record starts with a 2-byte type code and a 2-byte length, so its data begins
 * at offset 4. Field offsets depend on Version2(): the 97-2003 layout uses 16-bit row and column
 * fields, while 2007 and later use 32-bit ones, which moves every later field by 2 or 4 bytes. The
 * cell getters first locate a record with SeekRecord or LocateRecord and check its type code, then
 * decode it, returning 0, null or NaN on any mismatch. FillStream copies the buffer to a writer,
 * rebuilding each header and encrypting record data when an encryptor is given.
 */
using System;
using System.Globalization;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
    /// <summary>
    /// Writes the field right after the 4-byte header, 16-bit wide in 97-2003 and 32-bit wide in
    /// later versions; any other version throws.
    /// </summary>
    private void WriteRecordField(int iPosition, int iRow)
    {
        ExcelVersion version = this.Version2();
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                // The ushort cast keeps only the low 16 bits, so a row of 70000 is stored as 4464.
                dataProvider.WriteUInt16(iPosition + 4, (ushort)iRow);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                dataProvider.WriteInt32(iPosition + 4, iRow);
                break;

            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads cell column index.
    /// </summary>
    /// <param name="iOffset">Cell record position.</param>
    public int ReadRecordField(int iOffset)
    {
        ExcelVersion version = ExcelVersion.Version97to2003;
        version = this.Version2();
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                // The column follows the row field, so its offset is the header plus the row
                // width: 6 bytes in 97-2003 and 8 in later versions.
                return dataProvider.ReadUInt16(iOffset + 4 + 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                //it will be Int32
                return dataProvider.ReadInt32(iOffset + 4 + 4);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Writes at the same offset that ReadRecordField reads from, so the two form a matching pair.
    /// </summary>
    private void WriteTrailingField(int iPosition, int iColumn)
    {
        ExcelVersion version = this.Version2();
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                dataProvider.WriteUInt16(iPosition + 4 + 2, (ushort)iColumn);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                dataProvider.WriteInt32(iPosition + 4 + 4, iColumn);
                break;

            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the last field of a record whose data is iSize bytes long, so the field ends exactly
    /// at 4 + iSize. With iOffset 100 and iSize 10, it reads 2 bytes at 112 in 97-2003 or 4 bytes
    /// at 110 in later versions.
    /// </summary>
    private int ReadSizedValue(int iOffset, int iSize)
    {
        ExcelVersion version = this.Version2();
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                return dataProvider.ReadInt16(iOffset + 4 + iSize - 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return dataProvider.ReadInt32(iOffset + 4 + iSize - 4);
            default:
                throw new NotImplementedException();
        }
    }

    [CLSCompliant(false)]
    public ushort ReadFlagsField(int iIndex, bool bReal)
    {
        // When bReal is false, iIndex is a record start and is moved past the header, row and
        // column: 8 bytes in 97-2003, 12 in later versions. A record at 40 in 2010 is read at 52.
        // When bReal is true, iIndex is used as an absolute position.
        if (!bReal)
        {
            iIndex += 8;

            ExcelVersion officeVersion = this.Version2();
            switch (officeVersion)
            {
                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                case ExcelVersion.Version2016:
                    iIndex += 4;
                    break;
            }
        }

        return dataProvider.ReadUInt16(iIndex);
    }

    /// <summary>
    /// Uses the same offset as ReadFlagsField with bReal false, so a value written here is read
    /// back there.
    /// </summary>
    private void WriteFlagsField(int iIndex, ushort nCount)
    {
        int iPosition = iIndex + 4 + 4;
        ExcelVersion officeVersion = this.Version2();

        switch (officeVersion)
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                iPosition += 4;
                break;
        }

        dataProvider.WriteUInt16(iPosition, nCount);
    }

    /// <summary>
    /// Visits every record from the start of the buffer up to dataLength and passes each Formula
    /// record to FormulaRecord.uys. The loop ends only if SkipRecord returns a later position.
    /// </summary>
    internal void ReadAllRecords()
    {
        int iPosition = 0;

        while (iPosition < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iPosition);

            if (code == TBIFFRecord.Formula)
            {
                FormulaRecord.uys(dataProvider, iPosition);
            }

            iPosition = SkipRecord(iPosition);
        }
    }

    /// <summary>
    /// Writes one 16-bit element of an array stored after the header, row and first-index fields.
    /// The element for iIndex lies (iIndex - first index) * iElementSize bytes in. With first index
    /// 3, iIndex 5 and element size 6 in 97-2003, it writes at iPosition + 8 + 12.
    /// </summary>
    private void WriteArrayElement(int iPosition, ushort value, int iIndex, int iElementSize)
    {
        int iFirstIndex = ReadRecordField(iPosition);
        iPosition += 8;

        ExcelVersion officeVersion = this.Version2();
        switch (officeVersion)
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                iPosition += 4;
                break;
        }

        iPosition += iElementSize * (iIndex - iFirstIndex);
        dataProvider.WriteUInt16(iPosition, value);
    }

    #region IRecordStorage Members

    /// <summary>
    /// The block reports -1 as its type code, record code and stream position, and setting
    /// StreamPos has no effect.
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
        get { return true; }
    }

    long IRecordStorage.StreamPos
    {
        get { return -1; }
        set { }
    }

    /// <summary>
    /// Returns storage size
    /// </summary>
    public int GetStoreSize(ExcelVersion version)
    {
        // PrepareSize runs first so dataLength is current. Four bytes are subtracted, and the
        // result is clamped at 0 so an empty block yields 0.
        PrepareSize();
        return Math.Max(0, dataLength - 4);
    }

    /// <summary>
    /// Stream worksheet data (without BOF and EOF)
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="provider"></param>
    /// <param name="encryptor"></param>
    /// <param name="offset"></param>
    public int FillStream(BinaryWriter writer, DataProvider provider,
        IEncryptor encryptor, int offset)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\x51\xAA\x83\xA8\x9A\xAE\xA1\x96\x8F\xAA\xD9\x87\x9F\xA0\x91\x8C", 12));
        }

        // The cast throws InvalidCastException for any other provider type. The array returned by
        // iul() is used as the output buffer and is overwritten.
        ByteArrayDataProvider excelProvider = (ByteArrayDataProvider)provider;
        byte[] pDataArray = excelProvider.iul();

        // Without an encryptor, the whole buffer goes out in one write with all headers unchanged.
        if (encryptor == null)
        {
            dataProvider.WriteInto(writer, 0, dataLength, pDataArray);
            return dataLength;
        }

        // Set the pointer to the start of the data
        int iPosition = 0;
        // iRecordCode is the read cursor in dataProvider, iPosition is the write cursor in
        // pDataArray, and offset is the stream position given to the encryptor.
        int iRecordCode = 0;
        int iLength;

        // Size of the output buffer
        int iRest = pDataArray.Length;

        Int16 iTypeCode;

        // Go through all the cell records
        while (iRecordCode < dataLength)
        {
            // Get the TypeCode of the current record
            iTypeCode = dataProvider.ReadInt16(iRecordCode);

            // Get the length of the current record
            iLength = (int)dataProvider.ReadUInt16(iRecordCode + 2);

            // The header bytes are counted before encryption, so the encryptor receives the stream
            // offset of the record data rather than of its header.
            offset += 4;
            iRecordCode += 4;

            // Flushes when the header and data of the next record would not fit. With a buffer of
            // 8224, iPosition 8000 and a length of 300, 8304 exceeds 8224, so the buffer is
            // written out and reused from 0.
            if (iRest < iPosition + iLength + 4)
            {
                // Flush the buffer
                excelProvider.WriteInto(writer, 0, iPosition, pDataArray);
                iPosition = 0;
            }

            // Write the header first
            excelProvider.WriteInt16(iPosition, iTypeCode);
            iPosition += 2;
            // The length goes back out as a 16-bit value, matching the ReadUInt16 that read it.
            excelProvider.WriteInt16(iPosition, (short)iLength);
            iPosition += 2;

            // Write the record data
            dataProvider.CopyTo(iRecordCode, pDataArray, iPosition, iLength);

            // Encrypt the record data
            encryptor.Encrypt(excelProvider, iPosition, iLength, offset);

            // Increment the pointer positions
            iPosition += iLength;
            // offset and the read cursor move by the same length, so the stream offset stays in
            // step with the source data.
            offset += iLength;
            iRecordCode += iLength;
        }

        // Writes out whatever remains in the buffer after the last record.
        if (iPosition != 0)
        {
            excelProvider.WriteInto(writer, 0, iPosition, pDataArray);
        }

        // Both branches return dataLength, the number of source bytes, not the number of bytes
        // written.
        return dataLength;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Handles only records with type code 517. It returns the value from CellRecord7.acdz when its
    /// high byte is zero and 0 otherwise. ReadShortStringValue handles the case where the high byte
    /// is nonzero.
    /// </summary>
    public int ReadCellFlags(int iCellPosition)
    {
        bool bExists;
        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return 0;

        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        if (iTypeCode != 517)
            return 0;

        int iValue = CellRecord7.acdz(dataProvider, iDataPos, this.Version2());
        if ((iValue & 0xFF00) != 0)
            return 0;

        return iValue;
    }

    /// <summary>
    /// Requires a type 6 record whose 64-bit value from uyv has its top 16 bits all set and a low
    /// byte of 1. It returns bits 16-23 without shifting them, so 0xFFFF000000010001 gives 65536.
    /// </summary>
    public int ReadFormulaTypeCode(int iCellPosition)
    {
        bool bExists;
        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return 0;

        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        if (iTypeCode != 6)
            return 0;

        ulong value = (ulong)FormulaRecord.uyv(dataProvider, iDataPos, this.Version2());
        if ((value & 0xFFFF0000000000FFUL) != 0xFFFF000000000001UL)
            return 0;

        return (int)(value & 0xFF0000UL);
    }

    /// <summary>
    /// Takes the same type 517 value as ReadCellFlags but requires a nonzero high byte, then passes
    /// the low byte to GetErrorName.
    /// </summary>
    public string ReadShortStringValue(int iCellPosition)
    {
        bool bExists;
        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return null;

        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        if (iTypeCode != 517)
            return null;

        int iValue = CellRecord7.acdz(dataProvider, iDataPos, this.Version2());
        if ((iValue & 0xFF00) == 0)
            return null;

        return GetErrorName(iValue & 0xFF);
    }

    /// <summary>
    /// Takes the same 64-bit pattern check as ReadFormulaTypeCode, but with a low byte of 2, and
    /// shifts bits 16-23 down before passing them to GetErrorName.
    /// </summary>
    public string ReadLongStringValue(int iCellPosition)
    {
        bool bExists;
        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return null;

        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        if (iTypeCode != 6)
            return null;

        ulong value = (ulong)FormulaRecord.uyv(dataProvider, iDataPos, this.Version2());
        if ((value & 0xFFFF0000000000FFUL) != 0xFFFF000000000002UL)
            return null;

        return GetErrorName((int)((value & 0xFF0000UL) >> 16));
    }

    /// <summary>
    /// Returns the numeric value of the cell
    /// </summary>
    /// <param name="iCellPosition"></param>
    public double ReadCellNumericValue(int iCellPosition)
    {
        // When LocateRecord reports a real record, a 32-bit value at iDataPos + 2 is decoded by
        // RkRecord.SetValue. Otherwise the value is chosen by type code: 515, 638 and 253 are
        // handled, and any other code gives NaN.
        bool bRealRec;
        bool bExists;

        int iDataPos = LocateRecord(iCellPosition, out bExists, out bRealRec, true);
        if (!bExists)
            return double.NaN;

        if (bRealRec)
            return RkRecord.SetValue(dataProvider.ReadInt32(iDataPos + 2));

        int iStringType = dataProvider.ReadInt16(iDataPos);

        if (iStringType == 515)
        {
            return CellNumberReader.__nd4735e3a265e16eee03f5971(dataProvider, iDataPos, this.Version2());
        }

        if (iStringType == 638)
        {
            int iRkValue = RkRecord.ReadRawInt(dataProvider, iDataPos, this.Version2());
            return RkRecord.SetValue(iRkValue);
        }

        if (iStringType != 253)
            return double.NaN;

        // For type 253, the text comes from the workbook SST and becomes a number only when the
        // cell's number format parses it as a date.
        int iSstIndex = LabelSstRecord.ReadValue(dataProvider, iDataPos, this.Version2());
        string strValue = workbook.InnerSST[iSstIndex].ikb();
        // The worksheet indexer is given iCellPosition + 1 for both the format and the range
        // lookup.
        string strTmp = ((IWorksheet)worksheet)[sheetIndex, iCellPosition + 1].NumberFormat;
        XlsRange tmpRange = ((IWorksheet)worksheet)[sheetIndex, iCellPosition + 1] as XlsRange;

        if (!ContainsDateToken(strTmp))
            return double.NaN;

        // Only the format part before the first ';' is used as the parse pattern, so
        // "dd/mm/yyyy;@" becomes "dd/mm/yyyy".
        int semIndex = strTmp.IndexOf(';');
        if (semIndex != -1)
        {
            strTmp = strTmp.Remove(semIndex, strTmp.Length - semIndex);
        }

        DateTime tmpValue;
        if (!DateTime.TryParseExact(strValue, strTmp, CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpValue))
            return double.NaN;

        DateTime parsedValue;
        // avs can replace the parsed date, but only after TryParseExact has succeeded; a failed
        // exact parse has already returned NaN.
        if (tmpRange != null && tmpRange.avs(strValue, out parsedValue))
        {
            tmpValue = parsedValue;
        }

        return tmpValue.ToOADate();
    }

    /// <summary>
    /// Counts how many entries of Placeholders occur as substrings of str. It returns true only for
    /// two or more matches, so a format matching a single entry is not treated as a date.
    /// </summary>
    private bool ContainsDateToken(string str)
    {
        int iMatches = 0;
        string[] tokens = Placeholders;

        for (int i = 0; i < tokens.Length; i++)
        {
            string tmp = tokens[i];
            if (str.Contains(tmp))
                iMatches++;
        }

        return iMatches > 1;
    }

    public double ReadDoubleValue(int iCellPosition)
    {
        bool bExists;

        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return double.NaN;

        // Only type 6 records are decoded, through FormulaRecord.uze; other types and missing
        // cells give NaN.
        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        if (iTypeCode != 6)
            return double.NaN;

        return FormulaRecord.uze(dataProvider, iDataPos, this.Version2());
    }

    /// <summary>
    /// Reads the string value.
    /// </summary>
    /// <param name="iCellPosition">The cell position.</param>
    /// <param name="sst">The SST.</param>
    public string ReadSharedString(int iCellPosition, SSTDictionary sst)
    {
        bool bExists;

        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return null;

        int iTypeCode = dataProvider.ReadInt16(iDataPos);

        // Type 253 resolves an SST index through CellFormatRecord.ijz, while types 516 and 214
        // read a string stored inline in the record.
        if (iTypeCode == 253)
        {
            int iIndex = LabelSstRecord.ReadValue(dataProvider, iDataPos, this.Version2());
            return CellFormatRecord.ijz(sst[iIndex]);
        }

        if (iTypeCode != 516 && iTypeCode != 214)
        {
            return null;
        }

        // The inline string starts at data offset 10 in 97-2003, or 14 when the wider row and
        // column fields are used.
        int iOffset = 10;
        if (this.Version2() != ExcelVersion.Version97to2003)
        {
            iOffset += 4;
        }

        int iDataLength;
        string Value = dataProvider.ReadString16Bit(iDataPos + iOffset, out iDataLength);
        return Value;
    }

    /// <summary>
    /// Gets the string value that follows the formula of the cell.
    /// </summary>
    /// <param name="iCellPosition">The cell position.</param>
    public string ReadStringValue(int iCellPosition)
    {
        bool bExists;
        int iDataPos = SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return null;
        return ReadRecordString(iDataPos);
    }

    /// <summary>
    /// Expects a Formula record followed directly by a String record. It skips the formula using
    /// its length field and returns null if either record is absent.
    /// </summary>
    public string ReadRecordString(int iRecordPos)
    {
        TBIFFRecord iTypecode = (TBIFFRecord)dataProvider.ReadInt16(iRecordPos);
        if (iTypecode != TBIFFRecord.Formula)
            return null;

        int iCalcLength = dataProvider.ReadInt16(iRecordPos + 2);
        iRecordPos += 4 + iCalcLength;

        // A Formula record at the end of the buffer has no String record after it.
        if (iRecordPos >= dataLength)
            return null;

        iTypecode = (TBIFFRecord)dataProvider.ReadInt16(iRecordPos);
        if (iTypecode != TBIFFRecord.String)
            return null;

        // Past the String header comes a 16-bit character count, and the characters start 2 bytes
        // later.
        iRecordPos += 4;
        int iLength = dataProvider.ReadInt16(iRecordPos);
        int iRealLength;
        return dataProvider.ReadString(iRecordPos + 2, iLength, out iRealLength, false);
    }

    public Ptg[] ReadFormulaTokens(int iCellPosition)
    {
        bool bExists;
        int iDataPos = this.SeekRecord(iCellPosition, out bExists);
        if (!bExists)
            return null;
        int iTypeCode = dataProvider.ReadInt16(iDataPos);
        // Formula tokens are decoded by FormulaRecord.uyw only for type 6 records; anything else
        // gives null.
        if (iTypeCode != 6)
            return null;

        return FormulaRecord.uyw(dataProvider, iDataPos, this.Version2());
    }

    #endregion
}
