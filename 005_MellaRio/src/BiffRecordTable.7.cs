/*
 * Reads and rewrites cell records held as a flat BIFF byte run in dataProvider, and writes that
 * run to a stream, encrypting it record by record when an encryptor is given. Most readers first
 * resolve a cell key through ReadNextOffset, then check the record id at that offset and decode
 * the value with BoolErrCell or FormulaRecord3. Formula results are classified by a tag in their
 * raw 64-bit cached value, and string results come from a String record directly after the
 * formula. WriteRecord updates a formula's cached result and its trailing String record in place,
 * and the properties at the end pack options into the flags2 bit field.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
    /// <summary>
    /// Writes bytes 0 to dataEnd of dataProvider to A_0 and returns dataEnd. A_1 must be a
    /// BiffDataBuffer, whose backing array serves as the scratch space for encrypted output. A_3 is
    /// the stream position handed to the encryptor, and it advances with every byte written.
    /// </summary>
    public int FillStream(BinaryWriter A_0, DataProvider A_1, IEncryptor A_2, int A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("窓ﾟअย怮㊰矲㙴ऄ戶က怸㙺毼㙾氀訂磄蟆Ɉʊ", 10));
        }
        BiffDataBuffer buffer = (BiffDataBuffer)A_1;
        byte[] data = buffer.GetBuffer();
        // Without an encryptor the records go out unchanged in one write, and the scratch buffer
        // is not touched.
        if (A_2 == null)
        {
            dataProvider.WriteInto(A_0, 0, dataEnd, data);
            return dataEnd;
        }
        int readOffset = 0;
        int writeOffset = 0;
        int limit = data.Length;
        while (readOffset < dataEnd)
        {
            // Each record starts with a 4-byte header: a 16-bit id, then a 16-bit payload length.
            short sid = dataProvider.ReadInt16(readOffset);
            int length = dataProvider.ReadUInt16(readOffset + 2);
            // The header counts toward the encryptor's stream position but is copied without
            // encryption, so only the payload is passed to Encrypt.
            A_3 += 4;
            readOffset += 4;
            // Flushes the scratch buffer before it would overflow. For example, with a 8224-byte
            // buffer, 8200 bytes already queued and a 30-byte record, 8200+30+4 is 8234, which is
            // more than 8224, so the buffer is written and reset first.
            if (writeOffset + length + 4 > limit)
            {
                buffer.WriteInto(A_0, 0, writeOffset, data);
                writeOffset = 0;
            }
            buffer.WriteInt16(writeOffset, sid);
            writeOffset += 2;
            buffer.WriteInt16(writeOffset, (short)length);
            writeOffset += 2;
            // The payload is copied into the scratch buffer and encrypted there, so dataProvider
            // keeps the plain bytes.
            dataProvider.CopyTo(readOffset, data, writeOffset, length);
            A_2.Encrypt(buffer, writeOffset, length, A_3);
            writeOffset += length;
            A_3 += length;
            readOffset += length;
        }
        // Writes out whatever is still queued after the last record.
        if (writeOffset != 0)
        {
            buffer.WriteInto(A_0, 0, writeOffset, data);
        }
        return dataEnd;
    }

    /// <summary>
    /// Returns the boolean value of a BoolErr cell as an int. It returns 0 when the cell is
    /// missing, is not a BoolErr record, or holds an error, so a false value and these cases look
    /// the same.
    /// </summary>
    public int ReadFormulaInt(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return 0;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.BoolErr)
        {
            return 0;
        }
        int value = BoolErrCell.ReadValue(dataProvider, offset, Version);
        // A nonzero high byte marks an error. A value of 0x0001 returns 1, while 0x0107 returns 0.
        if ((value & 0xFF00) != 0)
        {
            return 0;
        }
        return value;
    }

    /// <summary>
    /// Checks whether a formula cell's cached result is a boolean and, if so, returns bits taken
    /// from that result. In every other case it returns 0.
    /// </summary>
    public int GetFormulaIndex(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return 0;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.Formula)
        {
            return 0;
        }
        ulong data = (ulong)FormulaRecord3.ReadRawValue(dataProvider, offset, Version);
        // A cached result whose top 16 bits are all set and whose low byte is 1 is a boolean
        // result; other tags or an ordinary double fail this test.
        if ((data & 0xFFFF0000000000FFul) != 0xFFFF000000000001ul)
        {
            return 0;
        }
        return (int)(data & 0xFF0000ul);
    }

    /// <summary>
    /// Returns the error name for a BoolErr cell that holds an error. It returns null when the cell
    /// is missing, holds a boolean, or is another record type.
    /// </summary>
    public string GetErrorString(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return null;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.BoolErr)
        {
            return null;
        }
        int value = BoolErrCell.ReadValue(dataProvider, offset, Version);
        if ((value & 0xFF00) == 0)
        {
            return null;
        }
        return LookupErrorName(value & 0xFF);
    }

    /// <summary>
    /// Same as GetErrorString, but for a formula whose cached result is tagged as an error (low
    /// byte 2). The error code is taken from bits 16 to 23: a raw value of 0xFFFF000000070002
    /// yields code 7, which is then looked up.
    /// </summary>
    public string GetErrorStringFromResult(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return null;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.Formula)
        {
            return null;
        }
        ulong data = (ulong)FormulaRecord3.ReadRawValue(dataProvider, offset, Version);
        if ((data & 0xFFFF0000000000FFul) != 0xFFFF000000000002ul)
        {
            return null;
        }
        return LookupErrorName((int)((data & 0xFF0000ul) >> 16));
    }

    /// <summary>
    /// Counts how many entries of searchTerms occur as substrings of A_0. It returns true only when
    /// at least two of them match, so a single match gives false.
    /// </summary>
    private bool ContainsAnySearchTerm(string A_0)
    {
        int matches = 0;
        string[] terms = searchTerms;
        for (int i = 0; i < terms.Length; i++)
        {
            string term = terms[i];
            if (A_0.Contains(term))
            {
                matches++;
            }
        }
        return matches > 1;
    }

    /// <summary>
    /// Returns the cached double of a formula cell, or NaN when the cell is missing or is not a
    /// formula. What a tagged, non-numeric result decodes to depends on
    /// FormulaRecord3.ReadDoubleValue.
    /// </summary>
    public double ReadNumericValue(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return double.NaN;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.Formula)
        {
            return double.NaN;
        }
        return FormulaRecord3.ReadDoubleValue(dataProvider, offset, Version);
    }

    public string ReadStringValue(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return null;
        }
        return ReadStringRecord(offset);
    }

    /// <summary>
    /// A_0 must be the offset of a record, not a cell key. The method returns the text only when
    /// that record is a Formula and the very next record is a String; otherwise it returns null.
    /// </summary>
    public string ReadStringRecord(int A_0)
    {
        TBIFFRecord sid = (TBIFFRecord)dataProvider.ReadInt16(A_0);
        if (sid != TBIFFRecord.Formula)
        {
            return null;
        }
        int formulaLength = dataProvider.ReadInt16(A_0 + 2);
        // Skips the formula record: a 4-byte header plus its payload length.
        A_0 += 4 + formulaLength;
        // Guards against reading a header past the end of the record run when the formula is the
        // last record.
        if (A_0 >= dataEnd)
        {
            return null;
        }
        sid = (TBIFFRecord)dataProvider.ReadInt16(A_0);
        if (sid != TBIFFRecord.String)
        {
            return null;
        }
        A_0 += 4;
        // The String payload begins with a 16-bit character count, and the characters start two
        // bytes later.
        int stringLength = dataProvider.ReadInt16(A_0);
        int byteCount;
        return dataProvider.ReadString(A_0 + 2, stringLength, out byteCount, false);
    }

    public Ptg[] ReadFormulaTokens(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return null;
        }
        int sid = dataProvider.ReadInt16(offset);
        if (sid != (int)TBIFFRecord.Formula)
        {
            return null;
        }
        return FormulaRecord3.ReadTokens(dataProvider, offset, Version);
    }

    /// <summary>
    /// Maps a cell's record id to a value category, and returns Blank for missing cells and unknown
    /// ids. When A_1 is true, formulas are refined by their cached result; when it is false, they
    /// report only Formula.
    /// </summary>
    public XlsWorksheet.TRangeValueType GetValueType(int A_0, bool A_1)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return XlsWorksheet.TRangeValueType.Blank;
        }
        TBIFFRecord sid = (TBIFFRecord)dataProvider.ReadInt16(offset);
        switch (sid)
        {
            case TBIFFRecord.Number:
            case TBIFFRecord.RK:
            case TBIFFRecord.MulRK:
                return XlsWorksheet.TRangeValueType.Number;
            case TBIFFRecord.Label:
            case TBIFFRecord.LabelSST:
            case TBIFFRecord.RString:
                return XlsWorksheet.TRangeValueType.String;
            case TBIFFRecord.BoolErr:
                {
                    int value = BoolErrCell.ReadValue(dataProvider, offset, Version);
                    // A zero high byte means a boolean; anything else is an error code.
                    if ((value & 0xFF00) == 0)
                    {
                        return XlsWorksheet.TRangeValueType.Boolean;
                    }
                    return XlsWorksheet.TRangeValueType.Error;
                }
            case TBIFFRecord.Formula:
                if (A_1)
                {
                    return GetFormulaValueType(offset);
                }
                return XlsWorksheet.TRangeValueType.Formula;
            default:
                return XlsWorksheet.TRangeValueType.Blank;
        }
    }

    /// <summary>
    /// Starts from Formula and ORs in a flag for the cached result's kind. For example, pattern
    /// ...01 adds Boolean and ...02 adds Error. Pattern ...03 adds nothing. Any other value adds
    /// String when a String record follows the formula, and Number when it does not.
    /// </summary>
    private XlsWorksheet.TRangeValueType GetFormulaValueType(int A_0)
    {
        XlsWorksheet.TRangeValueType result = XlsWorksheet.TRangeValueType.Formula;
        ulong data = (ulong)FormulaRecord3.ReadRawValue(dataProvider, A_0, Version);
        ulong pattern = data & 0xFFFF0000000000FFul;
        if (pattern == 0xFFFF000000000001ul)
        {
            result |= XlsWorksheet.TRangeValueType.Boolean;
        }
        else if (pattern == 0xFFFF000000000002ul)
        {
            result |= XlsWorksheet.TRangeValueType.Error;
        }
        else if (pattern != 0xFFFF000000000003ul)
        {
            // The String check uses the same header-plus-length step as ReadStringRecord, so both
            // agree on where the trailing record sits.
            int length = dataProvider.ReadInt16(A_0 + 2);
            int nextOffset = A_0 + 4 + length;
            bool hasString = nextOffset < dataEnd && dataProvider.ReadInt16(nextOffset) == (int)TBIFFRecord.String;
            if (hasString)
            {
                result |= XlsWorksheet.TRangeValueType.String;
            }
            else
            {
                result |= XlsWorksheet.TRangeValueType.Number;
            }
        }
        return result;
    }

    public bool IsFormulaCell(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return false;
        }
        TBIFFRecord sid = (TBIFFRecord)dataProvider.ReadInt16(offset);
        return sid == TBIFFRecord.Formula;
    }

    /// <summary>
    /// True only when the cell is a formula and the record right after it is an Array record.
    /// </summary>
    public bool IsArrayFormula(int A_0)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            return false;
        }
        TBIFFRecord sid = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (sid != TBIFFRecord.Formula)
        {
            return false;
        }
        offset = NextRecordOffset(offset);
        // A formula that is the last record cannot be followed by an Array record.
        if (offset >= dataEnd)
        {
            return false;
        }
        sid = (TBIFFRecord)dataProvider.ReadInt16(offset);
        return sid == TBIFFRecord.Array;
    }

    /// <summary>
    /// Translates an error code through FormulaUtil.ErrorCodeToName, returning null for unknown
    /// codes instead of throwing.
    /// </summary>
    internal string LookupErrorName(int A_0)
    {
        IDictionary errorNames = FormulaUtil.ErrorCodeToName;
        if (errorNames.Contains(A_0))
        {
            return (string)errorNames[A_0];
        }
        return null;
    }

    /// <summary>
    /// Stores the owning workbook and this sheet's index for later use by other members.
    /// </summary>
    internal void AttachWorkbook(XlsWorkbook A_0, int A_1)
    {
        workbook = A_0;
        sheetIndex = A_1;
    }

    internal void AttachWorksheet(IInternalWorksheet A_0)
    {
        worksheet = A_0;
    }

    /// <summary>
    /// Replaces a formula cell's cached double with A_1 and swaps its String record for A_2.
    /// Passing a null A_2 only removes the old string. It throws when the cell key cannot be
    /// resolved.
    /// </summary>
    [CLSCompliant(false)]
    internal void WriteRecord(int A_0, double A_1, StringRecord4 A_2, int A_3)
    {
        bool found;
        int offset = ReadNextOffset(A_0, out found);
        if (!found)
        {
            throw new ApplicationException(RecordTableEnumerator.Decode("窟怪ﾘ╚ゲ奛术奎ࡌᴦ夾㙀ᓂ㙄媆ࡈᴊ夌ġſ趝裐㉒ḔЖҘ啚", 11));
        }
        FormulaRecord3.WriteDoubleValue(dataProvider, offset, Version, A_1);
        // Moves to the record after the formula, where an Array record and/or a String record may
        // follow.
        offset += dataProvider.ReadInt16(offset + 2) + 4;
        if (offset < dataEnd)
        {
            int sid = dataProvider.ReadInt16(offset);
            // An Array record may sit between the formula and its String record, so it is stepped
            // over first.
            if (sid == (int)TBIFFRecord.Array)
            {
                offset = NextRecordOffset(offset);
                sid = dataProvider.ReadInt16(offset);
            }
            if (sid == (int)TBIFFRecord.String)
            {
                // Removes the stale string result so that at most one String record follows the
                // formula once the new one is inserted.
                RemoveRecord(offset);
            }
        }
        if (A_2 == null)
        {
            return;
        }
        // The inserted size includes the 4-byte record header on top of the record's stored
        // payload size.
        int size = A_2.GetStoreSize(Version) + 4;
        InsertRecord(offset, 0, size, A_2, A_3);
    }

    public ushort RecordSize
    {
        get
        {
            return recordSize;
        }
        set
        {
            // Values above 8190 are rejected; anything up to that limit is stored as is.
            if (value > 8190)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("窟怪ﾘ╚ゲ奛术奎横ࡊⵊ嬌毎慒ࡔᩖ夘愚夜㽞椠挢暤㉦ᵨ檪帬皮灰ᡲ捴愶㽸檺愼䅾⽀", 0));
            }
            recordSize = value;
        }
    }

    public ushort OutlineLevel
    {
        get
        {
            return outlineLevel;
        }
        set
        {
            // The value is stored before the check, and any value other than 15 also sets IsDirty.
            // Assigning 15 leaves the dirty bit as it was, and this setter never clears it.
            outlineLevel = value;
            if (value != 15)
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Occupies the low three bits of flags2, so the range is 0 to 7.
    /// </summary>
    public ushort OutlineDepth
    {
        get
        {
            return (ushort)((int)flags2 & 7);
        }
        set
        {
            if (value > 7)
            {
                throw new ArgumentOutOfRangeException();
            }
            int flags = (int)flags2;
            // Clears the low three bits and keeps all others. For example, with flags 0x2B and a
            // value of 4, the mask gives 0x28 and the OR gives 0x2C.
            flags &= -8;
            flags |= value & 7;
            flags2 = (RowRecord.RecordFlags)flags;
        }
    }

    /// <summary>
    /// This and the following flag properties each set or clear one bit of flags2 and leave every
    /// other bit unchanged.
    /// </summary>
    public bool IsShared
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Shared) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Shared;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Shared;
            }
        }
    }

    public bool IsVolatile
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Volatile) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Volatile;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Volatile;
            }
        }
    }

    public bool IsLocked
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Locked) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Locked;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Locked;
            }
        }
    }

    public bool IsDirty
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Dirty) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Dirty;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Dirty;
            }
        }
    }

    public bool HasSpill
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Spill) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Spill;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Spill;
            }
        }
    }

    public bool IsAnchored
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.Anchored) != 0;
        }
        set
        {
            if (value)
            {
                flags2 |= RowRecord.RecordFlags.Anchored;
            }
            else
            {
                flags2 &= ~RowRecord.RecordFlags.Anchored;
            }
        }
    }

    /// <summary>
    /// Read-only: no member of this class sets this bit.
    /// </summary>
    public bool HasCachedValue
    {
        get
        {
            return (flags2 & RowRecord.RecordFlags.CachedValue) != 0;
        }
    }
}
