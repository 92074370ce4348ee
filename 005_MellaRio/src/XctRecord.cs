using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.XCT)]
internal partial class XctRecord : BiffRecordRaw
{
	#region Constants

	private const int DEF_RECORD_SIZE = 4;

	#endregion

	#region Fields

	[FieldLayout(0, 2)]
	private UInt16 _0x0579_ICRN;
	[FieldLayout(2, 2)]
	private UInt16 _0x0579_ICTN;

	#endregion

	#region Properties

	[CLSCompliant(false)]
	public UInt16 CrnCount
	{
		get { return _0x0579_ICRN; }
		set { _0x0579_ICRN = value; }
	}

	[CLSCompliant(false)]
	public UInt16 CrnIndex
	{
		get { return _0x0579_ICTN; }
		set { _0x0579_ICTN = value; }
	}

	[CLSCompliant(false)]
	public override int RecordLength
	{
		get { return DEF_RECORD_SIZE; }
	}

	[CLSCompliant(false)]
	public override int HeaderLength
	{
		get { return DEF_RECORD_SIZE; }
	}
	#endregion

	#region Cloning

	/// <summary>
	/// Initializes a new instance of the <see cref="XctRecord"/> class.
	/// </summary>
	public XctRecord() { }
	#endregion

	#region Construct and infill

	/// <summary>
	/// Initializes a new instance of the <see cref="XctRecord"/> class.
	/// </summary>
	/// <param name="iBuffer">The buffer.</param>
	/// <param name="iOffSet">The buffer offset.</param>
	public XctRecord(System.IO.Stream iBuffer, out int iOffSet)
		: base(iBuffer, out iOffSet) { }

	/// <summary>
	/// Create record from size
	/// </summary>
	/// <param name="iSize">Length or size of the record</param>
	public XctRecord(int iSize)
		: base(iSize) { }

	/// <summary>
	/// Parses the structure.
	/// </summary>
	/// <param name="iDataProvider">The data provider.</param>
	/// <param name="iPosition">The data provider position.</param>
	/// <param name="iStreamPos">The stream position.</param>
	/// <param name="iVersion">The BIFF version.</param>
	public override void ParseStructure(DataProvider iDataProvider, int iPosition, int iStreamPos, ExcelVersion iVersion)
	{
		_0x0579_ICRN = iDataProvider.ReadUInt16(iPosition);
		_0x0579_ICTN = iDataProvider.ReadUInt16(iPosition + 2);
	}

	/// <summary>
	/// Infills the internal data.
	/// </summary>
	/// <param name="iDataProvider">The data provider.</param>
	/// <param name="iPosition">The data provider position.</param>
	/// <param name="iVersion">The BIFF version.</param>
	public override void InfillInternalData(DataProvider iDataProvider, int iPosition, ExcelVersion iVersion)
	{
		m_iLength = DEF_RECORD_SIZE;

		iDataProvider.WriteUInt16(iPosition, _0x0579_ICRN);
		iDataProvider.WriteUInt16(iPosition + 2, _0x0579_ICTN);
	}
	#endregion
}
