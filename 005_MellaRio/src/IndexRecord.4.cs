/*
 * Reads and writes a BIFF Index record made of a 16-byte header of four 32-bit integers and then a
 * variable-length list of 32-bit offsets. ParseStructure fills the fields from a DataProvider in
 * header order and then the offsets. InfillInternalData writes them back in the same order, after
 * taking the length from GetStoreSize. WriteRecord first copies positions from StreamPositions
 * into the offset array, then hands off to the base FillStream.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections.Generic;
using System.IO;

[RecordType(TBIFFRecord.Index)]
[CLSCompliant(false)]
internal class IndexRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Header size: four 4-byte integers at offsets 0, 4, 8 and 12.
    /// </summary>
    private const int DEF_FIXED_SIZE = 16;
    /// <summary>
    /// Size of each offset entry that follows the header.
    /// </summary>
    private const int DEF_SUB_ITEM_SIZE = 4;

    [FieldLayout(0, 4, true)]
    private int m_iFirstRow;
    [FieldLayout(4, 4, true)]
    private int m_iLastRow;
    [FieldLayout(8, 4, true)]
    private int m_iFirstXf;
    [FieldLayout(12, 4, true)]
    private int m_iLastXf;
    /// <summary>
    /// Offset entries after the header; their count sets the record's variable size.
    /// </summary>
    private int[] data;
    /// <summary>
    /// Source for CopyStreamPositions, where entry i's StreamPos goes into data[i].
    /// </summary>
    private List<StreamEntry> m_lstOffsets;

    public int LastRowIndex
    {
        get
        {
            return this.m_iLastRow;
        }
        set
        {
            this.m_iLastRow = value;
        }
    }

    public int FirstXfIndex
    {
        get
        {
            return this.m_iFirstXf;
        }
        set
        {
            this.m_iFirstXf = value;
        }
    }

    public int[] DbCellOffsets
    {
        get
        {
            return this.data;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            // The setter accepts no more than 2048 entries.
            if (value.Length > 2048)
            {
                throw new ArgumentOutOfRangeException(string.Format(""));
            }
            this.data = value;
        }
    }

    public int FirstRowIndex
    {
        get
        {
            return this.m_iFirstRow;
        }
    }

    public int LastXfIndex
    {
        get
        {
            return this.m_iLastXf;
        }
    }

    public override int MinimumStoreSize
    {
        get
        {
            return DEF_FIXED_SIZE;
        }
    }

    internal List<StreamEntry> StreamPositions
    {
        get
        {
            return this.m_lstOffsets;
        }
        set
        {
            this.m_lstOffsets = value;
        }
    }

    public IndexRecord()
    {
    }

    public IndexRecord(Stream data, out int iLength)
        : base(data, out iLength)
    {
    }

    public IndexRecord(int recordId)
        : base(recordId)
    {
    }

    public override int WriteRecord(BinaryWriter writer, DataProvider pubData, IEncryptor encryptor, int iOffset)
    {
        // Positions are copied first so that the bytes FillStream writes hold the current stream
        // positions.
        CopyStreamPositions();
        return base.FillStream(writer, pubData, encryptor, iOffset);
    }

    public override void ParseStructure(DataProvider pubData, int iOffset, int nextrecordposition, ExcelVersion version)
    {
        this.m_iFirstRow = pubData.ReadInt32(iOffset);
        iOffset += 4;
        this.m_iLastRow = pubData.ReadInt32(iOffset);
        iOffset += 4;
        this.m_iFirstXf = pubData.ReadInt32(iOffset);
        iOffset += 4;
        this.m_iLastXf = pubData.ReadInt32(iOffset);
        iOffset += 4;
        // A length that is not a multiple of 4 is rejected here, so the loop below reads only
        // whole integers.
        CheckDataLength();
        // For example, a record length of 28 gives (28 - 16) / 4 = 3 entries.
        this.data = new int[(m_iLength - DEF_FIXED_SIZE) / DEF_SUB_ITEM_SIZE];

        for (int i = 0; iOffset < m_iLength; ++i)
        {
            this.data[i] = pubData.ReadInt32(iOffset);
            iOffset += 4;
        }
    }

    public override void InfillInternalData(DataProvider pubData, int iOffset, ExcelVersion version)
    {
        // Sets the length to the header plus 4 bytes per entry before writing.
        m_iLength = GetStoreSize(version);
        pubData.WriteInt32(iOffset, m_iFirstRow);
        iOffset += 4;
        pubData.WriteInt32(iOffset, m_iLastRow);
        iOffset += 4;
        pubData.WriteInt32(iOffset, m_iFirstXf);
        iOffset += 4;
        pubData.WriteInt32(iOffset, m_iLastXf);
        iOffset += 4;
        // With no array, only the 16-byte header is written, which matches GetStoreSize3 returning
        // 16.
        if (data != null)
        {
            int max = data.Length;
            for (int i = 0; i < max; ++i)
            {
                pubData.WriteInt32(iOffset, data[i]);
                iOffset += 4;
            }
        }
    }

    private void CheckDataLength()
    {
        if (m_iLength % DEF_SUB_ITEM_SIZE != 0)
        {
            throw new InvalidRecordException(string.Format(""));
        }
    }

    /// <summary>
    /// Returns early if either the array or the list is null, and leaves the array unchanged.
    /// </summary>
    public void CopyStreamPositions()
    {
        if (this.data == null)
        {
            return;
        }
        int index = 0;
        if (this.m_lstOffsets == null)
        {
            return;
        }
        // The list's count, not the array's, bounds the loop.
        for (int max = this.m_lstOffsets.Count; index < max; ++index)
        {
            StreamEntry offset = this.m_lstOffsets[index];
            long fileOffset = offset.StreamPos;
            // The cast narrows each long stream position to 32 bits.
            this.data[index] = (int)fileOffset;
        }
    }

    public override int GetStoreSize3(ExcelVersion version)
    {
        int length;
        if (this.data == null)
        {
            length = 0;
        }
        else
        {
            length = data.Length;
        }
        // For example, 3 entries give 16 + 3 * 4 = 28 bytes.
        return DEF_FIXED_SIZE + length * DEF_SUB_ITEM_SIZE;
    }
}
