using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Parser.Biff_Records;


/// <summary>
/// Summary description for WindowProtect.
/// </summary>
[RecordType(TBIFFRecord.WindowProtect)]
[CLSCompliant(false)]
internal class WindowProtectRecord : BiffRecordRaw
{
    #region Fields
    const int DEF_RECORD_SIZE = 2;

    [FieldLayout(0, 2)]
    private ushort m_flag;
    #endregion

    #region Properties
    /// <summary>
    /// Gets whether the window is protected.
    /// </summary>
    /// <value>True if the window is protected.</value>
    public bool IsProtected()
    {
        return m_flag == 1 ? true : false;
    }

    /// <summary>
    /// Sets whether the window is protected.
    /// </summary>
    public void SetProtected(bool value)
    {
        m_flag = (ushort)(value ? 1 : 0);
    }


	/// <summary>
	/// Size of record (in bytes). Used while reading operations.
	/// </summary>
	/// <value>Length of record (in bytes).</value>
	public override int DataSize
	{
		get{return DEF_RECORD_SIZE;}
	}

    public override int InternalDataSize
    {
        get { return DEF_RECORD_SIZE; }
    }
	#endregion

	#region Methods
	/// <summary>
	/// Empty constructor (used for filled record while reading).
	/// </summary>
    public WindowProtectRecord(){}
	/// <summary>
	/// Constructor that reads the record from a stream.
	/// </summary>
    public WindowProtectRecord(Stream iStream, out int iReadBytes) : base(iStream, out iReadBytes) { }
    public WindowProtectRecord(int iLength) : base(iLength) { }

	/// <summary>
	/// Parse structure from byte array.
	/// </summary>
	/// <param name="arrBytes">Data array</param>
	/// <param name="iOffset">Offset in data array</param>
    public override void ParseStructure(DataProvider arrBytes, int iOffset, int iRecordLength, MellaRio.ExcelVersion version)
    {
        m_flag = arrBytes.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider arrBuff, int iOffset, MellaRio.ExcelVersion version)
    {
        m_iLength = DEF_RECORD_SIZE;
        arrBuff.WriteUInt16(iOffset, m_flag);
    }

	#endregion
}
