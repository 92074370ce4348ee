using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for LabelSST record.
/// </summary>
[RecordType(TBIFFRecord.LabelSST)]
[CLSCompliant(false)]
internal class LabelSstRecord : BiffRecordBase, ICloneable
{
	/// <summary>
	/// Index to string table
	/// </summary>
	private int iSSTIndex;

	/// <summary>
	/// Index to string table
	/// </summary>
    [CLSCompliant(false)]
	public int SstIndex { get { return iSSTIndex; } set { iSSTIndex = value; } }

	/// <summary>
	/// Gets size of the record data.
	/// </summary>
	public override int DataSize
	{
		get { return 10; }
	}

	/// <summary>
	/// Gets minimum size of the record.
	/// </summary>
	public override int MinSize
	{
		get { return 10; }
	}

	/// <summary>
	/// Gets maximum size of the record.
	/// </summary>
	public override int MaxSize
	{
		get { return 10; }
	}

	public LabelSstRecord()
	{
	}

	/// <summary>
	/// Reads record data.
	/// </summary>
    [CLSCompliant(false)]
	protected override void ReadBody(DataProvider provider, int offset, ExcelVersion version)
	{
		SstIndex = provider.ReadInt32( offset );
	}

	/// <summary>
	/// Writes record data.
	/// </summary>
    [CLSCompliant(false)]
	protected override void WriteBody(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteInt32( offset, SstIndex );
	}

	/// <summary>
	/// Gets size of the record.
	/// </summary>
    [CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
        int retValue = 10;
        if (version != ExcelVersion.Version97to2003)
            retValue += 4;
        return retValue;
	}
    /// <summary>
    /// Writes record to array using specified provider and offset.
    /// </summary>
    /// <param name="data">DataProvider to use.</param>
    /// <param name="offset">Offset to begin writing.</param>
    /// <param name="SSTIndex">Value to set(writting).</param>
    /// <param name="version">The excel version.</param>
    public static void WriteValue(DataProvider data, int offset, int SSTIndex, ExcelVersion version)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        offset += 10;
        if (version != ExcelVersion.Version97to2003)
            offset += 4;

        data.WriteInt32(offset, (Int32)SSTIndex);
    }
    /// <summary>
    /// Reads record from array using specified provider and offset.
    /// </summary>
    /// <param name="data">DataProvider to use.</param>
    /// <param name="offset">Offset to begin reading.</param>
    /// <param name="version">The version os Excel</param>
    public static int ReadValue(DataProvider data, int offset, ExcelVersion version)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        offset += 10;
        if (version != ExcelVersion.Version97to2003)
            offset += 4;

        return (Int32)data.ReadInt32(offset);
    }
}
