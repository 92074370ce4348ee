using System.IO;
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;


/// <summary>
/// Provides access to an "ExtSST" BIFF record.
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.ExtSST)]
internal class ExtSstRecord : BiffRecordBase3
{
	/// <summary>
	/// Count of items in one bucket (last bucket may have less items) (max. 8).
	/// </summary>
	[CLSCompliant(false)]
	public ushort BucketSize
	{
		get
		{
		    return fStringsInBucket;
		}
		set 
		{

		    fStringsInBucket = value;

		}
	}
	/// <summary>
	/// Reference to an array of bucket descriptors.
	/// </summary>
	[CLSCompliant(false)]
	public ExtSstInfoEntry[] InfoEntries
	{
		get 
		{

		    return fSubRecords;

		}
		set 
		{

		    fSubRecords = value;

		}
	}
	/// <summary>
	/// Fixed overhead of the record; always 0.
	/// </summary>
	public override int FixedOverhead
	{
		get 
		{

		    return 0;

		}
	}
	/// <summary>
	/// Indicates whether the last four bytes of the record hold the value 10.
	/// </summary>
	public bool IsCompactInfo
	{
	    get { return fIsCompactInfo; }
	}
	/// <summary>
	/// Shared string table the bucket descriptors are built from.
	/// </summary>
	public SharedStringTableRecord StringTable
	{
		get 
		{

		    return fStringTable;
                   
		}
		set 
		{

		    fStringTable = value;

		}
	}
    /// <summary>        
    /// Initializes a new instance of the <see cref="ExtSstRecord"/> class.
    /// </summary>
    public ExtSstRecord():base()
    {
        fStringsInBucket = 8;
    }
    /// <summary>
    /// Creates new instance of the class with specified data array as its data.
    /// </summary>
    /// <param name="iRecord">Record's id.</param>
	public ExtSstRecord(int iRecord)
		: base(iRecord)
    {
        fStringsInBucket = 8;
    }

    /// <summary>
    /// Called to get current record's data to save it to a common workbook 
    /// stream.
    /// </summary>
    /// <returns>Size of the written data.</returns>
    [CLSCompliant(false)]
    public override int WriteBody(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
    {
        BuildInfoEntries();

        return base.WriteBody(writer, provider, encryptor, offset);
    }

    /// <summary>
	/// Called to save current record's data to the memory data storage.
	/// </summary>
	/// <remarks>
	/// This method is called automaticly when saving a record to the data
	/// storage.
	/// </remarks>
	public override void Serialize(ExcelVersion version)
    {
        m_data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];

        SetUInt16(0, fStringsInBucket);

        int iPos = 2;
        m_iLength = iPos;
        if (fSubRecords != null)
        {
            for (int i = 0; i < fSubRecords.Length; i++)
            {
                fSubRecords[i].StreamPos = m_iLength;
                
                SetValue(m_iLength, fSubRecords[i].Data, 0, 8);

                m_iLength += 8;
            }
        }
	
	}
    /// <summary>
    /// Fills the bucket descriptors from the shared string table.
    /// </summary>
    /// <remarks>This method should be called before saving the record.</remarks>
    public void BuildInfoEntries()
    {
        int tablePosition = (int)fStringTable.StreamPos;
        int stringCount = (int)fStringTable.UniqueCount;
        if (stringCount <= 0)
            return;

        int[] charCounts = fStringTable.CharCounts;
        int[] offsets = fStringTable.Offsets;
        int index = 0;
        int bucket = 0;
        while (index < stringCount)
        {
            int charCount = charCounts[index];
            ExtSstInfoEntry entry = fSubRecords[bucket];
            entry.StreamPosition = tablePosition + offsets[index];
            entry.BucketOffset = (ushort)charCount;
            index += BucketSize;
            bucket++;
        }
    }


    /// <summary>
    /// Get the storage size of the record
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public override int GetRecordSize(ExcelVersion version)
    {
        return 2 + ((fSubRecords == null) ? 0 : fSubRecords.Length) * 8;
    }

    /// <summary>
	/// Parses ExtSST record's data.
	/// </summary>
	public override void Parse()
	{
        fStringsInBucket = ReadUInt16(0);
        int count = (m_iLength - 2) / 8;
        int dataLength = m_iLength - 2;
        if (dataLength % 8 != 0)
        {
            int marker = ReadInt32(m_iLength - 4);
            fIsCompactInfo = marker == 10;
            if (dataLength % 4 != 0 && fIsCompactInfo)
                throw new InvalidRecordException(RecordTableEnumerator.b("", 16));
        }

        this.InfoEntries = new ExtSstInfoEntry[count];

        int pos = 2;
        ByteArrayDataProvider memory = new ByteArrayDataProvider(this.m_data);
        using (memory)
        {
            for (int i = 0; i < count; i++)
            {
                ExtSstInfoEntry item =
                    (ExtSstInfoEntry)RecordFactory.GetRecord(TBIFFRecord.ExtSSTInfoSub);
                item.StreamPos = this.StreamPos + pos;
                item.ParseStructure(memory, pos, 8, ExcelVersion.Version97to2003);
                this.InfoEntries[i] = item;
                pos += 8;
            }
        }
	}

    #region Fields
    ///<summary>Count of items in one bucket (last bucket may have less items) (max. 8).</summary>
	private ushort fStringsInBucket;
	///<summary>Reference to an array of bucket descriptors.</summary>
	private ExtSstInfoEntry[] fSubRecords;
	///<summary>Flag read from the end of the record.</summary>
	private bool fIsCompactInfo;
	///<summary>Reference to the shared string table.</summary>
	private SharedStringTableRecord fStringTable;
    #endregion
}
