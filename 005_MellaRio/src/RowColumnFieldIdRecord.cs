using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.RowColumnFieldId)]
internal class RowColumnFieldIdRecord : BiffRecordRaw, IRecordStorage
{
	#region Fields
	private UInt16[] m_rgnxFieldOrder;

	#endregion

	#region Cloning
	/// <summary>
	/// Initializes a new instance of the <see cref="RowColumnFieldIdRecord"/> class.
	/// </summary>
	public RowColumnFieldIdRecord() { }

	#endregion

	#region Construct and infill
	/// <summary>
	/// Initializes a new instance of the <see cref="RowColumnFieldIdRecord"/> class.
	/// </summary>
	/// <param name="iBuffer">The buffer.</param>
	/// <param name="iOffSet">The buffer offset.</param>
	public RowColumnFieldIdRecord(System.IO.Stream iBuffer, out int iOffSet)
		: base(iBuffer, out iOffSet) { }

	/// <summary>
	/// Create record from size
	/// </summary>
	/// <param name="iSize">Length or size of the record</param>
	public RowColumnFieldIdRecord(int iSize)
		: base(iSize) { }

	#endregion

	#region Properties

	[CLSCompliant(false)]
	public UInt16[] Entries
	{
		get { return m_rgnxFieldOrder; }
		set
		{
			if (value == null)
				throw new ArgumentNullException();

			m_rgnxFieldOrder = value;
		}
	}

	#endregion

	#region Construct and infill

	/// <summary>
	/// Parses the structure.
	/// </summary>
	/// <param name="iDataProvider">The data provider.</param>
	/// <param name="iPosition">The data provider position.</param>
	/// <param name="iStreamPos">The stream position.</param>
	/// <param name="iVersion">The BIFF version.</param>
	public override void ParseStructure(DataProvider iDataProvider, int iPosition, int iStreamPos, ExcelVersion iVersion)
	{
		int nCnt = m_iLength / 2;
		m_rgnxFieldOrder = new UInt16[nCnt];
		for (int i = 0; i < nCnt; i++)
		{
			m_rgnxFieldOrder[i] = iDataProvider.ReadUInt16(iPosition);
			iPosition += 2;
		}
	}


	/// <summary>
	/// Infills the internal data.
	/// </summary>
	/// <param name="iDataProvider">The data provider.</param>
	/// <param name="iPosition">The data provider position.</param>
	/// <param name="iVersion">The BIFF version.</param>
	public override void InfillInternalData(DataProvider iDataProvider, int iPosition, ExcelVersion iVersion)
	{
		m_iLength = m_rgnxFieldOrder.Length * 2;
		iDataProvider.WriteByte(iPosition + m_iLength - 1, 0x0);
		for (int i = 0, nCnt = m_rgnxFieldOrder.Length; i < nCnt; i++)
		{
			iDataProvider.WriteUInt16(iPosition, m_rgnxFieldOrder[i]);
			iPosition += 2;
		}
	}

	/// <summary>
	/// Gets the length of the record data.
	/// </summary>
	/// <param name="version">The BIFF version.</param>
	/// <returns>Length of the record data.</returns>
	public override int GetRecordLength(ExcelVersion version)
	{
		return m_rgnxFieldOrder.Length * 2;
	}

	#endregion
}
