/*
 * Turns the payload of an OBJ BIFF record into an ordered list of sub-records and writes that list
 * back out. ParseStructure walks the payload; each sub-record has a 4-byte header holding a 16-bit
 * type and a 16-bit size. CreateSubRecord clamps each size to the record's bounds and picks the
 * sub-record class. A Cmo sub-record sets the object type passed to any later LbsData sub-record.
 * InfillInternalData and GetDataLength both add up per-sub-record sizes for the target version,
 * and the lookups and AddRecord work on the same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[RecordType(TBIFFRecord.OBJ)]
internal partial class ObjRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    /// <summary>
    /// Sub-records in stream order, which is the order InfillInternalData writes and IndexOfRecord
    /// searches.
    /// </summary>
    private List<ObjSubRecord> m_records = new List<ObjSubRecord>();

    public ObjSubRecord[] GetRecordArray()
    {
        return m_records.ToArray();
    }

    /// <summary>
    /// Returns the live list, so a caller's changes alter this record, unlike the copy from
    /// GetRecordArray.
    /// </summary>
    public List<ObjSubRecord> GetRecordList()
    {
        return m_records;
    }

    public override bool IsStorage()
    {
        return true;
    }

    public ObjRecord()
    {
    }

    public ObjRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ObjRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length,
                                        ExcelVersion version)
    {
        // startOffset is kept because CreateSubRecord measures bounds from the record start, not
        // from the current position.
        int startOffset = offset;
        int endOffset = offset + m_iLength;
        // Stays otGroup until a Cmo sub-record has been read.
        TObjType objType = TObjType.otGroup;

        // The do-while parses at least one sub-record, even when m_iLength is zero.
        do
        {
            ObjSubRecord record = CreateSubRecord(provider, offset, startOffset, objType);
            m_records.Add(record);

            // From here on, the value of ynd() is the object type for every later sub-record of
            // this record.
            if (record.fbh() == TObjSubRecordType.ftCmo)
            {
                ObjCmoRecord cmo = (ObjCmoRecord)record;
                objType = cmo.ynd();
            }

            // Adds 4 for the header to the data size; a sub-record of 18 data bytes moves offset
            // ahead by 22.
            offset += record.fbi() + 4;
        }
        while (offset < endOffset);
    }

    public override void InfillInternalData(DataProvider provider, int offset,
                                            ExcelVersion version)
    {
        // The length is rebuilt from zero, and each sub-record is written right after the one
        // before it.
        m_iLength = 0;
        int count = m_records.Count;

        for (int i = 0; i < count; i++)
        {
            ObjSubRecord record = m_records[i];
            record.__n5feceb66ffc86f38d952786c(provider, offset);
            int size = record.__n5feceb66ffc86f38d952786c(version);
            m_iLength += size;
            offset += size;
        }
    }

    /// <summary>
    /// Adds the same per-version sizes that InfillInternalData adds into m_iLength, without writing
    /// anything.
    /// </summary>
    public override int GetDataLength(ExcelVersion version)
    {
        int result = 0;
        int count = m_records.Count;

        for (int i = 0; i < count; i++)
        {
            ObjSubRecord record = m_records[i];
            result += record.__n5feceb66ffc86f38d952786c(version);
        }

        return result;
    }

    protected ObjSubRecord CreateSubRecord(DataProvider provider, int offset, int startOffset, TObjType objType)
    {
        TObjSubRecordType type = (TObjSubRecordType)provider.ReadInt16(offset);
        ushort size = provider.ReadUInt16(offset + 2);

        int dataSize = size;

        // For LbsData, or a declared size that runs past Length, the data runs to the record end.
        // The 4-byte header is taken off, plus 4 more when the Int32 at Length - 4 is zero.
        // Example: startOffset 0, Length 40, offset 30, trailing zero: 40 - 30 - 8 = 2.
        if (type == TObjSubRecordType.ftLbsData || size + offset + 4 > Length)
        {
            int headerSize = 4;
            if (provider.ReadInt32(Length - 4) == 0)
                headerSize += 4;
            dataSize = Length - offset - headerSize + startOffset;
        }

        if (type == TObjSubRecordType.ftEnd)
            dataSize = 0;

        // The data is limited to the bytes left after this header and is never negative. Example:
        // startOffset 0, Length 40, offset 30 gives 6, so a declared size of 10 becomes 6.
        int available = startOffset + Length - offset - 4;
        if (dataSize > available)
            dataSize = available;
        if (dataSize < 0)
            dataSize = 0;
        size = (ushort)dataSize;

        byte[] data = new byte[size];
        provider.ReadArray(offset + 4, data);

        // Any type not listed falls back to ObjDataSubRecord, which still gets its raw bytes.
        switch (type)
        {
            case TObjSubRecordType.ftEnd:
                return new ObjEndRecord(type, size, data);
            case TObjSubRecordType.ftMacro:
                return new ObjMacroRecord(size, data);
            case TObjSubRecordType.ftCf:
                return new ObjIdRecord(TObjSubRecordType.ftCf, size, data);
            case TObjSubRecordType.ftPioGrbit:
                return new ObjPioGrbitRecord(TObjSubRecordType.ftPioGrbit, size, data);
            case TObjSubRecordType.ftCbls:
                return new ObjCblsRecord(type, size, data);
            case TObjSubRecordType.ftRbo:
                return new ObjRboRecord(size, data);
            case TObjSubRecordType.ftSbs:
                return new ObjSbsRecord(type, size, data);
            case TObjSubRecordType.ftNts:
                return new ObjSubRecordData(type, size, data);
            case TObjSubRecordType.ftSbsFormula:
                return new ObjSbsFormulaRecord(type, size, data);
            case TObjSubRecordType.ftRboData:
                return new ObjRboSubRecord(size, data);
            case TObjSubRecordType.ftCblsData:
                return new ObjCblsDataRecord(type, size, data);
            case TObjSubRecordType.ftLbsData:
                // Only LbsData gets objType: the type from the latest Cmo, or otGroup if there was
                // none.
                return new ComboBoxRecord(type, size, data, objType);
            case TObjSubRecordType.ftCblsFmla:
                return new ObjCblsFmlaRecord(type, size, data);
            case TObjSubRecordType.ftCmo:
                return new ObjCmoRecord(type, size, data);
            default:
                return new ObjDataSubRecord(type, size, data);
        }
    }

    public void AddRecord(ObjSubRecord record)
    {
        m_records.Add(record);
    }

    public ObjSubRecord FindRecord(TObjSubRecordType type)
    {
        int index = IndexOfRecord(type);
        if (index < 0)
            return null;
        else
            return m_records[index];
    }

    public int IndexOfRecord(TObjSubRecordType type)
    {
        // The first match wins, and the result stays -1 when no sub-record has the type.
        int result = -1;
        int count = m_records.Count;

        for (int i = 0; i < count; i++)
        {
            ObjSubRecord record = m_records[i];
            if (record.fbh() == type)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    public object Clone()
    {
        ObjRecord clone = (ObjRecord)base.Clone();
        clone.m_records = ArrayCopyHelper.slt<ObjSubRecord>(m_records);
        return clone;
    }
}
